/*
 * Opens the LevelEditor scene with Application.isPlaying false and drives its editor components
 * with set commands, which write a component field, and move commands, which move objects. The
 * line-arrow tests lay arrows from the start point to EndPoint. With the scene's spacing, a
 * 10-unit line gets 5 arrows 2 units apart, each lying 0.1 above the ground with its up vector
 * along the line. Positions and directions are compared within 0.01, because they come from float
 * rotation math.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class EditorTests
{
	/// <summary>
	/// A field name and a value are appended to form a set command on ArrowLine's
	/// EditorLevelArrowCreator.
	/// </summary>
	const string Line = "set ArrowLine EditorLevelArrowCreator ";

	/// <summary>
	/// Copies the direct children into an array, so later destruction or creation in the hierarchy
	/// doesn't change what a test holds.
	/// </summary>
	static Transform[] Children(string name) { return GameObject.Find(name).transform.Cast<Transform>().ToArray(); }

	static void Near(Vector3 want, Vector3 got) { Assert.True((want - got).magnitude < 0.01f, want + " != " + got); }

	static Transform[] LayLine(params string[] more)
	{
		Support.Start("LevelEditor", true);
		Support.Run("move EndPoint 10 0 0", Line + "createLineArrows true");
		Support.Run(more);
		return Children("ArrowHolder");
	}

	[Fact]
	public void TickingCreateLaysRoundedDistanceOverSpacingArrowsFlatAlongTheLine()
	{
		Support.Start("LevelEditor", true);
		Assert.False(Application.isPlaying);
		// With spacing 3 on a 10-unit line, 10 / 3 ≈ 3.33 rounds to 3 arrows at x 0, 3 and 6. Each
		// has its up vector along +x and its forward vector pointing down.
		Support.Run(Line + "distanceBetweenArrows 3", "move EndPoint 10 0 0", Line + "createLineArrows true");
		Transform[] arrows = Children("ArrowHolder");
		Assert.Equal(3, arrows.Length);
		for (int i = 0; i < 3; i++)
		{
			Near(new Vector3(3 * i, 0.1f, 0), arrows[i].position);
			Near(Vector3.right, arrows[i].up);
			Near(Vector3.down, arrows[i].forward);
		}
	}

	[Fact]
	public void MovingAPointReLaysTheArrows()
	{
		// Moving EndPoint to (0,0,10) re-lays the same 5 arrows along z, 2 units apart.
		Transform[] arrows = LayLine("move EndPoint 0 0 10");
		Assert.Equal(5, arrows.Length);
		for (int i = 0; i < 5; i++) { Near(new Vector3(0, 0.1f, 2 * i), arrows[i].position); Near(Vector3.forward, arrows[i].up); }
	}

	[Fact]
	public void WhenFewerFitTheSurplusIsDestroyed()
	{
		Transform[] before = LayLine();
		Support.Run("move EndPoint 6 0 0");
		// A 6-unit line fits 6 / 2 = 3 arrows. The first three transforms are kept in order, and
		// the other two compare equal to null because they have been destroyed.
		Assert.Equal(before.Take(3), Children("ArrowHolder"));
		Assert.True(before.Skip(3).All(t => t == null));
	}

	[Fact]
	public void CommittedArrowsAreNoLongerMoved()
	{
		Transform[] arrows = LayLine(Line + "commitLineArrows true", "move EndPoint 0 0 10");
		// Committing clears createLineArrows, so the later move leaves the 5 arrows on the x axis.
		Assert.False(GameObject.Find("ArrowLine").GetComponent<EditorLevelArrowCreator>().createLineArrows);
		Assert.Equal(5, arrows.Length);
		for (int i = 0; i < 5; i++) Near(new Vector3(2 * i, 0.1f, 0), arrows[i].position);
	}

	[Fact]
	public void DeleteDestroysOnlyTheUncommittedArrows()
	{
		Transform[] committed = LayLine(Line + "commitLineArrows true");
		Support.Run("move EndPoint 0 0 6", Line + "createLineArrows true");
		// After committing, a 6-unit line along z adds 3 new arrows to the 5 committed ones,
		// giving 8. Delete removes only the 3 new ones.
		Assert.Equal(8, Children("ArrowHolder").Length);
		Support.Run(Line + "deleteLineArrows true");
		Assert.Equal(committed, Children("ArrowHolder"));
	}

	[Fact]
	public void InvertingTurnsForwardArrowsAroundAndSwapsLeftAndRight()
	{
		Support.Start("LevelEditor", true);
		Transform[] from = Children("ArrowsToInvert");
		Vector3[] pos = from.Select(t => t.position).ToArray(), up = from.Select(t => t.up).ToArray();
		Support.Run("set ArrowInverter EditorLevelArrowInverter invertArrows true");
		Transform[] to = Children("ArrowsToInvert");
		Assert.True(from.All(t => t == null));
		Assert.Equal(new[] { "ForwardSprite(Clone)", "RightSprite(Clone)", "LeftSprite(Clone)" }, to.Select(t => t.name));
		// Each old child is replaced by a clone at the same position, in the order Forward, Right,
		// Left. Only the first clone's up vector is reversed; the other two keep theirs.
		for (int i = 0; i < 3; i++) { Near(pos[i], to[i].position); Near(i == 0 ? -up[0] : up[i], to[i].up); }
	}

	[Fact]
	public void ASingleArrowTurnsTowardTheHandleOnlyBeyondHalfAUnit()
	{
		Support.Start("LevelEditor", true);
		Support.Run("set ArrowHandle EditorSingleArrowCreator createLeftArrow true", "move ArrowHandle 0.3 0 10");
		Transform arrow = Children("ArrowHolder").Single();
		Assert.Equal("LeftSprite(Clone)", arrow.name);
		Near(new Vector3(0, 0.1f, 10), arrow.position);
		// At 0.3 sideways the handle is under half a unit off, so the arrow keeps pointing up.
		Near(Vector3.up, arrow.up);
		Support.Run("move ArrowHandle 3 0 10", "wait 0.05");
		Near(new Vector3(0, 0.1f, 10), arrow.position);
		// At 3 units sideways it is past half a unit, so the arrow turns to +x while staying at
		// (0,0.1,10).
		Near(Vector3.right, arrow.up);
	}

	[Fact]
	public void MoveModeCarriesTheArrowAndTheNextArrowTakesItsRotation()
	{
		Support.Start("LevelEditor", true);
		Support.Run("set ArrowHandle EditorSingleArrowCreator createRightArrow true", "move ArrowHandle 0 0 14", "wait 0.05",
			"set ArrowHandle EditorSingleArrowCreator move true", "move ArrowHandle 5 0 14");
		Transform right = Children("ArrowHolder").Single();
		// In move mode, moving the handle to x 5 carries the right arrow to x 5 while its z stays
		// at 10.
		Near(new Vector3(5, 0.1f, 10), right.position);
		Support.Run("set ArrowHandle EditorSingleArrowCreator createStraightArrow true", "wait 0.05");
		Transform straight = Children("ArrowHolder")[1];
		Assert.Equal("ForwardSprite(Clone)", straight.name);
		Near(new Vector3(5, 0.1f, 14), straight.position);
		Near(Vector3.forward, straight.up);
		// The new straight arrow appears at the handle and points forward, and the right arrow now
		// points forward too.
		Near(Vector3.forward, right.up);
	}

	[Fact]
	public void FixCameraPointsEveryButtonAtItsObjectAndResetsItself()
	{
		Support.Start("LevelEditor", true);
		Support.Run("set UICamera EditorCameraFix fixCamera true");
		GameObject cam = GameObject.Find("UICamera");
		// The flag is cleared again after one run, and every UIButtonMessage under UICamera
		// targets the camera's own object.
		Assert.False(cam.GetComponent<EditorCameraFix>().fixCamera);
		Assert.All(cam.GetComponentsInChildren<UIButtonMessage>(), b => Assert.Same(cam, b.target));
	}

	[Fact]
	public void PathGenNumbersItsNodes()
	{
		Support.Start("LevelEditor", true);
		Transform[] nodes = Children("Path");
		Assert.Equal(new[] { "1", "2", "3", "4" }, nodes.Select(t => t.name));
		// The children are named 1 to 4 in order, and PathGen.nodes holds the same transforms in
		// the same order.
		Assert.Equal(nodes, GameObject.Find("Path").GetComponent<PathGen>().nodes);
	}
}
