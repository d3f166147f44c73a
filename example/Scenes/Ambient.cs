// The chapter scenes' traffic (AI cars, roads, junctions) and ambient content: birds, fans, walkers, shadows,
// backgrounds, a look camera, a stretched panel, the airport plane and the trophy cabinet.
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	// Per chapter: the z of each parking row whose first spot (x 0, facing +x) starts levels, and the roads round the rows
	// ("x0 z0 x1 z1": a two-lane loop whose centre line is that rectangle, kept 6.5 units off the spots' centres).
	static readonly float[][] rows = { new[] { 0f }, new[] { 0f, 24f, -24f }, new[] { 0f, 24f }, new[] { 6f } };
	static readonly string[] chapterRoads =
	{
		"-6.5 -6.5 66.5 6.5", "-6.5 -6.5 42.5 6.5,-6.5 17.5 18.5 30.5,-6.5 -30.5 18.5 -17.5",
		"-6.5 -6.5 30.5 6.5,-6.5 17.5 54.5 30.5", "-6.5 -0.5 66.5 24.5",
	};

	static void Traffic(GameObject aiCarManager, int chapter)
	{
		AICarManager m = aiCarManager.GetComponent<AICarManager>();
		const int pool = 6;
		m.aiCar = new GameObject[pool];
		m.aiCarPathFollows = new PathFollow[pool];
		m.aiCarMoveToObjects = new MoveToObject[pool];
		m.nextPaths = new GameObject[pool];
		for (int i = 0; i < pool; i++)
		{
			// A parked car: scripts off, collider off, off the map; AICarManager starts it on a road node.
			GameObject car = Build.Go("AICar" + (i + 1), aiCarManager, layer: 12).At(1000f, 0f, 0f);
			car.Box(0.5f, 0.5f, 1f).enabled = false;
			car.Add<Rigidbody>(r => { r.isKinematic = true; r.useGravity = false; });
			Build.Tk<tk2dSprite>(car, "AICar" + (1 + i % 3));
			m.aiCar[i] = car;
			m.aiCarPathFollows[i] = car.Add<PathFollow>(p => p.enabled = false);
			AudioSource horn = car.Sound("Horn", 0.5f);
			m.aiCarMoveToObjects[i] = car.Add<MoveToObject>(t => { t.speed = 1.5f; t.turnSpeed = 3f; t.horn = horn; t.enabled = false; });
			m.nextPaths[i] = Build.Go("AICarMarker" + (i + 1), aiCarManager);
			GameObject shadow = Build.Go("AICarShadow" + (i + 1), aiCarManager);
			Build.Tk<tk2dSprite>(shadow, "CarShadow");
			car.Add<FakeShadow>(f => { f.vehicleGO = car.transform; f.shadowGO = shadow.transform; f.shadowOffset = new Vector3(0.08f, -0.05f, -0.08f); });
		}
		GameObject roads = Build.Go("Roads");
		Transform spots = GameObject.Find("ParkingSpots").transform;
		var paths = new System.Collections.Generic.List<GameObject>();
		// Behind each row's first spot, a short loop along the row whose lanes run where a vehicle's corners are.
		foreach (float z in rows[chapter - 1])
		{
			paths.Add(Road(roads, spots, -0.5f, z + 0.8f, -8.5f, z - 0.8f));
			Junction(roads, new Vector3(-6.5f, 0f, z), 90f, 0f, 270f, 180f);
		}
		foreach (string r in chapterRoads[chapter - 1].Split(','))
		{
			float[] c = Numbers(r);
			paths.Add(Road(roads, spots, c[0] + 0.8f, c[1] + 0.8f, c[2] - 0.8f, c[3] - 0.8f));
			paths.Add(Road(roads, spots, c[2] + 0.8f, c[1] - 0.8f, c[0] - 0.8f, c[3] + 0.8f));
		}
		float[] e = Numbers(chapterRoads[chapter - 1].Split(',')[0]);
		Junction(roads, new Vector3(e[2], 0f, (e[1] + e[3]) / 2f), 0f, 180f, 270f);
		m.aiPath = paths.ToArray();
	}

	// A one-way loop round the rectangle from corner (x0, z0) along x first; cars drive it against the node numbers.
	// A node on a parking spot is only a mark that cars drive through: it has no collider on layer 10, so AICarManager
	// never starts a car on it, wherever the player was last, and none starts inside or against a vehicle on a spot.
	static GameObject Road(GameObject parent, Transform spots, float x0, float z0, float x1, float z1)
	{
		GameObject road = Build.Go("Road" + (parent.transform.childCount + 1), parent);
		Vector3[] c = { new Vector3(x0, 0f, z0), new Vector3(x1, 0f, z0), new Vector3(x1, 0f, z1), new Vector3(x0, 0f, z1) };
		int n = 0;
		for (int s = 0; s < 4; s++)
		{
			Vector3 a = c[s], b = c[(s + 1) % 4];
			int steps = Mathf.Max(1, Mathf.RoundToInt(Vector3.Distance(a, b) / 2f));
			for (int j = 0; j < steps; j++)
			{
				Vector3 p = Vector3.Lerp(a, b, j / (float)steps);
				GameObject node = Build.Go((++n).ToString(), road, layer: 10).At(p.x, 0f, p.z);
				if (!spots.Cast<Transform>().Any(s => Mathf.Abs(p.x - s.position.x) < 5f && Mathf.Abs(p.z - s.position.z) < 5f)) node.Box(0.3f, 0.3f, 0.3f, true);
			}
		}
		road.Add<PathGen>();
		return road;
	}

	// A junction: one light per way through, each letting through only the cars that travel along its up
	// while it shows green or yellow.
	static void Junction(GameObject parent, Vector3 at, params float[] ways)
	{
		GameObject j = Build.Go("Junction" + (parent.GetComponentsInChildren<TrafficJunction>().Length + 1), parent).At(at.x, at.y, at.z);
		var signals = new TrafficSignal[ways.Length];
		for (int i = 0; i < ways.Length; i++)
		{
			GameObject s = Build.Go(j.name + "Signal" + (i + 1), j).At(0f, 0f, 0f);
			s.transform.localRotation = Quaternion.Euler(90f, ways[i], 0f);
			s.Box(2.2f, 2.2f, 2.2f, true);
			Build.Tk<tk2dSprite>(s, "Red", "Green", "Yellow");
			signals[i] = s.Add<TrafficSignal>();
		}
		j.Add<TrafficJunction>(t => t.trafficSignals = signals);
	}

	static void Ambient(GameObject uiRoot, int chapter)
	{
		GameManager gm = uiRoot.GetComponent<GameManager>();
		Transform cam = GameObject.FindWithTag("MainCamera").transform;
		GameObject world = Build.Go("Ambient");
		for (int i = 1; i <= 2; i++)
		{
			// Birds wait off the map and fly across the camera's view at their frequency.
			GameObject bird = Build.Go("Bird" + i, world).At(0f, 2f, 60f + i);
			var sprite = Build.Tk<tk2dAnimatedSprite>(bird, "1", "2", "3", "4");
			sprite.anim = tk2dSpriteAnimation.Create(new tk2dSpriteAnimationClip("Fly", 8f, tk2dSpriteAnimationClip.WrapMode.Loop, "1", "2", "3", "4"));
			sprite.playAutomatically = true;
			bird.Add<BirdFlyScript>(b => { b.cameraTransform = cam; b.frequency = 6f; b.speed = 2.5f; b.startingOffSet = 1f + 2f * i; b.birdSprite = sprite; });
		}
		for (int i = 1; i <= 3; i++)
		{
			GameObject fan = Build.Go("Fan" + i, world).At(-14f + 6f * i, 0.3f, 14f);
			Build.Tk<tk2dSprite>(fan, "Fan");
			fan.Add<FanContoller>();
		}
		// Walkers in view of the first start spot (they start at once, and go back and forth), and walkers far away.
		Walkers(world, "Walkers1", new Vector3(2f, 0f, rows[chapter - 1][0] - 11f), true);
		Walkers(world, "Walkers2", new Vector3(-40f, 0f, 40f), false);
		// A look-around camera that a drag turns.
		GameObject look = Build.Go("LookCamera", world).At(0f, 10f, 0f);
		look.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
		look.Add<Camera>(c => c.enabled = false);
		look.Add<TouchLook>();
		// A full-screen panel stretched to the screen, and a widget under it that keeps its own aspect.
		GameObject panel = Build.Go("StretchedPanel", uiRoot);
		UIPanel up = panel.Add<UIPanel>();
		UIStretch stretch = panel.Add<UIStretch>(s => s.style = UIStretch.Style.Both);
		UISprite frame = Build.Sprite(panel, "StretchInverseFrame", "Frame");
		frame.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
		frame.gameObject.Add<UIStretchScaleInverse>(s => { s.parentStretch = stretch; s.parentPanel = up; });
		// The pause menu's background, loaded from the background atlas while the menu shows.
		GameObject bg = Build.Go("PauseBackGround", gm.pauseMenu);
		UISprite bgSprite = bg.Add<UISprite>();
		UIPanel bgPanel = bg.Add<UIPanel>();
		bg.Add<BackGroundControl>(b => { b.bGprite = bgSprite; b.thisPanel = bgPanel; });
		if (chapter == 4) Airport(world, cam);
		TrophyCabinet(gm);
	}

	// A waypoint route with two walkers; the route starts when a walker is first seen.
	static void Walkers(GameObject parent, string name, Vector3 at, bool pingPong)
	{
		GameObject g = Build.Go(name, parent).At(at.x, at.y, at.z);
		WayPointSystem w = g.Add<WayPointSystem>();
		Vector3[] route = { new Vector3(0f, 0f, 0f), new Vector3(3f, 0f, 0f), new Vector3(3f, 0f, 2f), new Vector3(0f, 0f, 2f) };
		w.wayPoints = new Transform[route.Length];
		for (int i = 0; i < route.Length; i++) w.wayPoints[i] = g.Child(name + "Point" + (i + 1)).At(route[i].x, route[i].y, route[i].z).transform;
		w.wayPointSubjects = new Transform[2];
		for (int i = 0; i < 2; i++)
		{
			GameObject s = g.Child(name + "Walker" + (i + 1)).At(-0.5f - i, 0f, 0f);
			s.transform.localRotation = Quaternion.Euler(0f, 90f, 0f);
			Build.Tk<tk2dSprite>(s, "Walker");
			s.Add<WayPointSubject>(x => x.parentSystem = w);
			w.wayPointSubjects[i] = s.transform;
		}
		w.subjectMovementSpeed = 1.2f;
		w.subjectTurnSpeed = 4f;
		w.wayPointChangeDistance = 0.4f;
		w.pingPong = pingPong;
	}

	// Chapter 4: a plane lands along the runway with its lights on (a hit wrecks the vehicle); its shadow crosses the view.
	static void Airport(GameObject world, Transform cam)
	{
		GameObject lights = Build.Go("RunWayLights", world);
		for (int i = 0; i < 6; i++)
		{
			GameObject l = Build.Go("RunWayLight" + (i + 1), lights).At(-20f + 8f * i, 0.1f, -2.5f);
			var s = Build.Tk<tk2dAnimatedSprite>(l, "Police Side Light Off", "Police Side Light On");
			s.anim = tk2dSpriteAnimation.Create(new tk2dSpriteAnimationClip("Blink", 4f, tk2dSpriteAnimationClip.WrapMode.Loop, "Police Side Light On", "Police Side Light Off"));
		}
		GameObject plane = Build.Go("AirBus", world).At(20f, 0.5f, -0.9716527f);
		tk2dSprite ps = Build.Tk<tk2dSprite>(plane, "Airbus", "AirBus1");
		plane.Box(3f, 2f, 4f, true);
		plane.Add<Rigidbody>(r => { r.isKinematic = true; r.useGravity = false; });
		plane.Add<LAXAirBusScript>(a => { a.movementSpeed = 6f; a.frequency = 15f; a.airBusSprite = ps; a.runWayLightsParent = lights; });
		GameObject shadow = Build.Go("PlaneShadow", world);
		Build.Tk<tk2dSprite>(shadow, "PlaneShadow");
		shadow.Add<LAXPlaneShadow>(s => { s.cameraTransform = cam; s.frequency = 10f; s.speed = 4f; });
	}

	// The trophy cabinet in the level-over trophies group (shut; `activate TrophiesGroup` opens it): four trophies on two
	// slides, arrows, a message, back.
	static void TrophyCabinet(GameManager gm)
	{
		GameObject cab = Build.Go("TrophyCabinet", gm.trophiesGroup);
		TrophyMenuControl t = cab.Add<TrophyMenuControl>();
		t.thisPanel = cab.Add<UIPanel>();
		t.trophiesBackGround = Build.Sprite(cab, "TrophyCabinetBG");
		GameObject holder = cab.Child("TrophiesHolder");
		t.trophiesHolderTransform = gm.trophiesHolderTransform = holder.transform;
		GameObject first = holder.Child("FirstSlide");
		t.secondSlide = holder.Child("SecondSlide");
		t.trophieSprites = new UISprite[4];
		t.trophieSpriteBGs = new UISprite[4];
		for (int i = 0; i < 4; i++)
		{
			GameObject b = Build.Button(i < 2 ? first : t.secondSlide, (i + 1).ToString(), cab, "TrophyClicked").At(-200f + 400f * (i % 2), 0f, 0f);
			t.trophieSprites[i] = b.Add<UISprite>();
			t.trophieSpriteBGs[i] = Build.Sprite(b, "TrophyLight" + (i + 1));
		}
		t.leftArrowButton = Build.Button(cab, "TrophyLeftArrow", cab, "LeftArrowClicked");
		t.rightArrowButton = Build.Button(cab, "TrophyRightArrow", cab, "RightArrowClicked");
		Build.Button(cab, "TrophyBackButton", cab, "BackButtonClicked");
		t.trophyMessage = Build.Go("TrophyMessage", cab, false);
		t.trophyMessageText = Build.Label(t.trophyMessage, "TrophyMessageText");
		t.trophyDescriptionText = Build.Label(t.trophyMessage, "TrophyDescriptionText");
		Build.Button(t.trophyMessage, "TrophyOkButton", cab, "TrophyOkButtonClicked");
		t.ScreenRatioMultiplier = 100f;
		t.movementSpeed = 2000f;
	}
}
