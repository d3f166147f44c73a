/*
 * Tests of AI traffic and junction lights, each playing a level through Support as a player would
 * and then inspecting scene objects. Level starts the chapter and level, dismisses the popup and
 * runs any further commands. Manager and Driving read the car pool, and the tests check spawning,
 * path following, horns, parking, pool limits and light timing. The tests share game statics, so
 * the Game collection runs them one at a time.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Support;

[Collection("Game")]
public class TrafficTests
{
	// A level started as the case menu starts it, past its popup.
	internal static void Level(int chapter, int level, params string[] commands)
	{
		Support.Play(chapter, level);
		Support.Run("tap PopUpOkButton");
		Support.Run(commands);
	}

	/// <summary>
	/// Looked up on every read, so it always refers to the manager of the scene loaded by the
	/// latest Play.
	/// </summary>
	static AICarManager Manager { get { return GameObject.Find("AICarManager").GetComponent<AICarManager>(); } }
	/// <summary>
	/// Only followers with the component enabled count as driving, and parked pool cars stay in the
	/// array.
	/// </summary>
	static PathFollow[] Driving { get { return Manager.aiCarPathFollows.Where(p => p.enabled).ToArray(); } }

	[Fact]
	public void CarsAppearOnRoadNodesInTheRingAroundThePlayer()
	{
		Level(2, 1, "wait 2.2");
		PathFollow car = Assert.Single(Driving);
		Transform node = car.startPathNode;
		// Layer 10 and a PathGen parent tie the start node to the car's path, and the 5 to 8.2
		// ring is measured flat, ignoring height.
		Assert.Equal(10, node.gameObject.layer);
		Assert.Same(car.path, node.parent.GetComponent<PathGen>());
		Assert.InRange(Flat(node.position, PlayerVehicle.location), 5f, 8.2f);
		Assert.True(car.GetComponent<MoveToObject>().enabled && car.collider.enabled);
	}

	// On a fresh start the first pass runs round (0,0,0), beside chapter 4's first spot: no car may start under the bus.
	[Fact]
	public void ChapterFourLevelOneDrivesOffItsStartSpotUnderGas()
	{
		MenuTests.ToCases("Case1Progress=3");
		Support.Run("tap 0", "tap StartCase", "tap Ch4:Lv1", "wait 0.1", "tap PopUpOkButton", "press SliderBar", "drag SliderBar 0 60", "wait 4");
		// A flat distance over 5 from (0,0,6) shows the vehicle left its start spot.
		Assert.True(Flat(PlayerVehicle.location, new Vector3(0f, 0f, 6f)) > 5f);
	}

	[Fact]
	public void CarsDriveTheirPathNodeAfterNodeDownTheNumbers()
	{
		Level(2, 1, "wait 2.2");
		PathFollow car = Driving[0];
		int first = car.currentNode;
		Assert.Equal(car.path.nodes[first].position, car.nextNodeMarker.position);
		Vector3 from = car.transform.position;
		Support.Run("wait 1.8");
		// Nodes are driven downward by index: after 1.8 s the car has passed one node, and its
		// marker sits on the next lower node.
		Assert.Equal(first - 1, car.currentNode);
		Assert.Equal(car.path.nodes[first - 1].position, car.nextNodeMarker.position);
		Assert.True(Flat(car.transform.position, from) > 2f);
	}

	[Fact]
	public void CarsStopAndHonkWhenThePlayersVehicleIsAhead()
	{
		Level(2, 1, "wait 2.2");
		MoveToObject car = Driving[0].GetComponent<MoveToObject>();
		bool honked = false;
		// Sampling every 0.1 s for 6 s catches the horn while it plays, and hornCount must stay
		// within 0 to 3 at every sample.
		for (int i = 0; i < 60; i++)
		{
			Support.Run("wait 0.1");
			honked |= car.horn.isPlaying;
			Assert.InRange(MoveToObject.hornCount, 0, 3);
		}
		Vector3 stopped = car.transform.position;
		Support.Run("wait 1");
		Assert.True(honked);
		Assert.Equal(stopped, car.transform.position);
		Vector3 ahead = PlayerVehicle.location - stopped;
		// A positive dot product with the car's forward and a length under 4 put the player just
		// ahead of the stopped car.
		Assert.True(Vector3.Dot(ahead, car.transform.forward) > 0f && ahead.magnitude < 4f);
	}

	[Fact]
	public void CarsMoreThanSevenAndAHalfUnitsAwayAreParked()
	{
		Level(2, 1, "wait 3", "set AICarManager AICarManager aiCarCount 0");
		PathFollow car = Driving[0];
		Support.Run("press SliderBar", "drag SliderBar 0 60", "wait 5.5", "release", "wait 2.2");
		Assert.True(Flat(PlayerVehicle.location, new Vector3(-3f, 0f, 0f)) > 7.5f);
		Assert.Empty(Driving);
		Assert.False(car.collider.enabled || car.GetComponent<MoveToObject>().enabled);
		// A parked car is moved to (1000,0,0) with its path cleared.
		Assert.Equal(new Vector3(1000f, 0f, 0f), car.transform.position);
		Assert.Null(car.path);
	}

	[Fact]
	public void ABusyRingFillsThePoolWithAtMostThreeCarsAPath()
	{
		Level(2, 1, "set AICarManager AICarManager aiCarCount 25", "wait 2.2");
		Assert.Equal(Manager.aiCar.Length, Driving.Length);
		var perPath = Driving.GroupBy(p => p.path).Select(g => g.Count()).ToArray();
		// Every driving path carries one to three cars, and at least one carries three.
		Assert.All(perPath, n => Assert.InRange(n, 1, 3));
		Assert.Contains(3, perPath);
	}

	[Fact]
	public void JunctionLightsStartFiveSecondsApartAndCycleGreenYellowRed()
	{
		Level(1, 1);
		// Light joins the sprite name and layer, so "Green13" is a green sprite on layer 13.
		string Light(string name) { return GameObject.Find(name).GetComponent<tk2dSprite>().CurrentSprite.name + GameObject.Find(name).layer; }
		Until(1f);
		Assert.Equal(new[] { "Green13", "Red0", "Red0", "Red0" }, Enumerable.Range(1, 4).Select(i => Light("Junction1Signal" + i)));
		Until(3.5f);
		Assert.Equal("Yellow13", Light("Junction1Signal1"));
		Until(4.5f);
		Assert.Equal("Red0", Light("Junction1Signal1"));
		Until(5.5f);
		// Signals start 5 s apart: signal 1 turns yellow by 3.5 s and red by 4.5 s, signal 2 is
		// green by 5.5 s and signal 4 by 15.5 s.
		Assert.Equal("Green13", Light("Junction1Signal2"));
		Until(15.5f);
		Assert.Equal("Green13", Light("Junction1Signal4"));
		// Three lights: red 15 s; four lights: red 20 s.
		Until(19.5f);
		Assert.Equal("Green13", Light("Junction2Signal1"));
		Assert.Equal("Red0", Light("Junction1Signal1"));
		Until(24.5f);
		Assert.Equal("Green13", Light("Junction1Signal1"));
	}
}
