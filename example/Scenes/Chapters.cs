// The chapter scenes: the UI root with GameManager (camera, HUD, popup, pause, settings, level-over screens), the level data,
// parking spots, level arrows, walls, and the Resources they load (vehicles, passenger animations, music, trophy atlas).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

public static partial class Scenes
{
	static readonly string[] chapterScenes = { "Chapter_01_SBD", "Chapter_02_NYCD", "Chapter_03_911", "Chapter_04_LAX" };

	// Spots "name x z yaw": a vehicle faces its +x, so yaw 0 drives along +x. Spots are 10 units square, 12 apart on a lane,
	// laid so that each level's end spot lies straight ahead of (or, from a spot it just reached, behind) its start spot;
	// chapter 2 level 3 starts turned by 90 degrees and needs the wheel.
	static readonly string[] chapterSpots =
	{
		"Spot1 0 0 0,Spot4 12 0 0,Spot2 24 0 0,Spot5 36 0 0,Spot3 48 0 180,Spot6 60 0 180",
		"Spot1 0 0 0,Spot5 12 0 0,Spot2 24 0 180,Spot6 36 0 0,Spot3 0 24 0,Spot4 12 24 0,Spot7 0 -24 0,Spot8 12 -24 0",
		"Spot1 0 0 0,Spot2 12 0 0,Spot7 24 0 0,Spot5 0 24 0,Spot6 12 24 0,Spot3 24 24 0,Spot4 36 24 0,Spot8 48 24 0",
		"Spot1 0 6 0,Spot2 12 6 0,Spot3 24 6 0,Spot7 36 6 0,Spot5 48 6 0,Spot4 60 6 0,Spot6 24 18 90",
	};

	// Walls (layer 11) "x z length": behind the first spots and beyond the last ones.
	static readonly string[] chapterWalls =
	{
		"-10 0 12,70 0 12", "-10 0 12,-10 24 12,-10 -24 12,46 0 60", "-10 0 12,-10 24 12,58 12 40", "-10 6 12,70 6 12",
	};

	static float[] Numbers(string s, int skip = 0) { return s.Split(' ').Skip(skip).Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray(); }

	static string[] Range(int from, int to) { return Enumerable.Range(from, to - from + 1).Select(i => i.ToString()).ToArray(); }

	static void Chapter(int n)
	{
		string scene = chapterScenes[n - 1], xml = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "levels", scene + ".xml"));
		Build.Go("ConfigManager").Add<ConfigManager>(c => c.chapterData = new TextAsset(xml) { name = scene });

		GameObject spots = Build.Go("ParkingSpots");
		foreach (string spot in chapterSpots[n - 1].Split(','))
		{
			float[] p = Numbers(spot, 1);
			GameObject s = Build.Go(spot.Split(' ')[0], spots).At(p[0], 0f, p[1]);
			s.transform.localRotation = Quaternion.Euler(0f, p[2], 0f);
			s.Box(10f, 2f, 10f, true);
			s.Add<MeshRenderer>();
			s.Add<ParkingSpot>();
			s.Child("Target").At(0f, 0f, 1.5f).Add<Target>();
		}
		int w = 0;
		foreach (string wall in chapterWalls[n - 1].Split(','))
		{
			float[] p = Numbers(wall);
			GameObject g = Build.Go("Wall" + ++w, layer: 11).At(p[0], 0f, p[1]);
			g.Box(1f, 2f, p[2]);
			g.Add<MeshRenderer>();
		}

		// Each level's arrows (hidden until GameManager shows them) lie half way between its checkpoints' spots.
		GameObject arrows = Build.Go("LevelArrows", tag: "LevelArrowsHolder");
		foreach (XElement level in XDocument.Parse(xml).Root.Elements().Where(e => e.Name.LocalName.StartsWith("level")))
		{
			string l = level.Name.LocalName.Substring(5);
			GameObject holder = arrows.Child(l);
			int c = 0;
			foreach (XElement cp in level.Elements().Where(e => e.Name.LocalName.StartsWith("checkpoint")))
			{
				Vector3 a = spots.transform.Find((string)cp.Element("startposition")).position, b = spots.transform.Find((string)cp.Element("endposition")).position;
				GameObject arrow = holder.Child("l" + l + "c" + ++c).Child("Arrow");
				arrow.transform.position = (a + b) / 2f;
				arrow.Add<MeshRenderer>(r => r.enabled = false);
			}
		}

		GameObject root = ChapterUI();
		GameObject ai = Build.Go("AICarManager");
		ai.Add<AICarManager>();
		Traffic(ai, n);
		Ambient(root, n);
		// NGUI's root scale keeps the whole UI a few units wide; it sits high above the level (set last: children
		// keep their world place when parented).
		root.At(0f, 30f, 0f).transform.localScale = Vector3.one * (2f / 640f);
	}

	// The UI root carries the camera, and CameraMovement keeps it over the vehicle.
	static GameObject ChapterUI()
	{
		GameObject root = Build.Go("UI Root (2D)");
		root.Add<UIPanel>();
		GameManager gm = root.Add<GameManager>();
		root.Add<CameraMovement>();
		Build.Go("Camera", root, tag: "MainCamera").Add<Camera>(c => c.orthographicSize = 12f);
		gm.bgMusic = root.Add<AudioSource>(a => a.loop = true);
		GameObject B(GameObject parent, string name, string function, bool active = true) { return Build.Button(parent, name, root, function, active); }
		UISprite Icon(GameObject button, string sprite) { return Build.Sprite(button, "Icon", sprite); }
		GameObject Group(string name) { return Build.Go(name, root, false); }

		gm.loadingScreen = MenuLoading(root, false);
		gm.loadingScreenPanel = gm.loadingScreen.GetComponent<UIPanel>();
		gm.quitConfirmationScreen = MenuQuit(root, root);
		GooglePNS pns = Build.Go("GooglePNS").Add<GooglePNS>();

		// The level popup, frozen time until OK.
		GameObject pop = gm.popUp = Group("PopUp");
		gm.PopUpBG = pop.Child("PopUpBG");
		gm.PopUpBG.Add<UISlicedSprite>();
		gm.popUpLabel = Build.Label(pop, "PopUpText");
		gm.popUpChapterNameLabel = Build.Label(pop, "PopUpChapterName");
		gm.popUpLevelNumberLabel = Build.Label(pop, "PopUpLevelNumber");
		gm.popUpImage = Build.Tk<tk2dSprite>(pop.Child("PopUpImage"), Range(1, 4));
		B(pop, "PopUpOkButton", "PopUpOkButtonClicked");

		// The HUD: top text, timer, pause, and the anchored slider, wheel and damage meter that UpdateControlsHUD moves.
		gm.topPopUpHolder = root.Child("TopPopUpHolder");
		gm.topPopUp = Build.Label(gm.topPopUpHolder, "TopPopUp");
		gm.timerHolder = root.Child("TimerHolder");
		gm.minutesTimer = Build.Label(gm.timerHolder, "Minutes", "0");
		gm.secondsTimer = Build.Label(gm.timerHolder, "Seconds", "00");
		gm.pauseButton = B(root, "PauseButton", "PauseButtonClicked");
		GameObject anchor = root.Child("SliderAnchor");
		gm.sliderHUDAnchor = anchor.Add<UIAnchor>();
		Transform sliderBG = Build.Sprite(anchor, "SliderBG", "SLIDER-BG").transform;
		gm.sliderBar = anchor.Child("SliderOffset").Child("SliderBar");
		gm.sliderBar.Add<BoxCollider>();
		Transform knob = Build.Sprite(gm.sliderBar, "Knob", "SLIDER-KNOB").transform;
		gm.gasSliderControl = gm.sliderBar.Add<GasSliderControl>(s => { s.sliderBG = sliderBG; s.knob = knob; });
		anchor = root.Child("SteeringAnchor");
		gm.steeringHUDAnchor = anchor.Add<UIAnchor>();
		Transform wheelBG = Build.Sprite(anchor, "WheelBG", "WHEEL-BG").transform;
		gm.steeringWheel = anchor.Child("SteeringOffset").Child("SteeringWheel");
		gm.steeringWheel.Add<BoxCollider>();
		Build.Sprite(gm.steeringWheel, "Wheel", "WHEEL");
		gm.drivingWheelControl = gm.steeringWheel.Add<DrivingWheelControl>(d => d.wheelBG = wheelBG);
		anchor = root.Child("DamageMeterAnchor");
		gm.damageMeterHUDAnchor = anchor.Add<UIAnchor>();
		gm.damageMeter = anchor.Child("DamageMeter");
		gm.damageMeterLeftSprite = Build.Tk<tk2dSprite>(gm.damageMeter.Child("DamageMeterLeft"), Range(1, 11));
		gm.damageMeterRightSprite = Build.Tk<tk2dSprite>(gm.damageMeter.Child("DamageMeterRight"), Range(1, 11));

		// Pause menu and the settings group it shares with the level-over screens.
		gm.pauseMenu = Group("PauseMenu");
		B(gm.pauseMenu, "ResumeButton", "PauseMenuResumeButtonClicked");
		B(gm.pauseMenu, "PauseSettingsButton", "PauseMenuSettingsButtonClicked");
		Icon(gm.pauseScreenSoundButton = B(gm.pauseMenu, "PauseSoundButton", "SoundOnOffButtonClicked"), "SOUND-ON-P");
		gm.pauseSettingsGroup = ChapterSettings(root, gm);

		// Level over: the menu frame, then the screens GameManager switches between (each its own group).
		GameObject over = gm.levelOverMenu = Group("LevelOverMenu");
		gm.levelOverPanel = over.Add<UIPanel>();
		gm.levelOverBG = Build.Sprite(over, "LevelOverBG", "LEVEL-OVER-BG");
		gm.TopLeftDisplay = over.Child("TopLeftDisplay");
		gm.topLeftText = Build.Label(gm.TopLeftDisplay, "TopLeftText");
		GameObject top = gm.pauseSettingsGroup.GetComponent<SettingsControl>().TopRightButtons = gm.TopRightButtons = over.Child("TopRightButtons");
		gm.homeButton = Icon(gm.HomeButtonToMove = B(top, "HomeButton", "HomeButtonClicked"), "HOME-N");
		gm.settingsButton = Icon(gm.SettingsButtonToMove = B(top, "SettingsButton", "SettingsButtonClicked"), "SETTINGS-N");
		gm.trophiesButton = Icon(gm.TrophyCabinetButtonToMove = B(top, "TrophiesButton", "TrophyCabinetButtonClicked"), "TROPHIES-n");
		gm.RightButtons = over.Child("RightButtons");
		B(gm.RightButtons, "OptionsButton", "OptionsButtonClicked");
		B(gm.RightButtons, "StoreButton", "StoreButtonClicked");
		Icon(gm.levelOverScreensoundButton = B(gm.RightButtons, "LevelOverSoundButton", "SoundButtonClicked"), "SOUND-ON-N");
		gm.starCount = over.Child("StarCount");
		Build.Label(gm.starCount, "Label");
		gm.AutoRepairOnOffButton = AutoRepairSwitch(over, root);
		gm.topLeftBackButton = B(root, "TopLeftBackButton", "BackButtonClicked", false);

		GameObject home = gm.homeGroup = Group("HomeGroup");
		gm.levelCompleteGroup = home.Child("LevelCompleteGroup");
		gm.scoreLabel = Build.Label(gm.levelCompleteGroup, "Score");
		gm.levelCompleteStars = Range(1, 3).Select(i => Build.Sprite(gm.levelCompleteGroup, "Star" + i, "LOCKED-STAR")).ToArray();
		gm.levelOverButtonGroup = home.Child("LevelOverButtons");
		gm.nextLevelBG = B(gm.levelOverButtonGroup, "NextButton", "NextButtonClicked");
		gm.nextLevelBG.Add<UISprite>(s => s.spriteName = "NEXT");
		B(gm.levelOverButtonGroup, "RetryButton", "RetryButtonClicked");
		B(gm.levelOverButtonGroup, "LevelsButton", "LevelsButtonClicked");
		// The failed group stays on so that only the reason GameManager picks shows.
		gm.levelFailedGroup = root.Child("LevelFailedGroup");
		gm.levelFailedReasonText = Build.Label(gm.levelFailedGroup, "LevelFailedReason");
		gm.VehicleWrecked = Build.Sprite(gm.levelFailedGroup, "VehicleWrecked", "WRECKED", false).gameObject;
		gm.TimeUp = Build.Sprite(gm.levelFailedGroup, "TimeUp", "TIME-UP", false).gameObject;

		GameObject unlock = gm.levelCompleteUnlockPopup = Group("UnlockPopup");
		gm.levelCompleteUnlockPopupLabel = Build.Label(unlock, "UnlockText");
		B(unlock, "UnlockOkButton", "DismissUnlockPopup");

		GameObject options = gm.optionsGroup = Group("OptionsGroup");
		foreach (string b in new[] { "MoreGames", "Facebook", "Twitter", "Mail", "RateUs" }) B(options, b + "Button", b + "ButtonClicked");
		B(options, "OptionsTrophiesButton", "TrophyCabinetButtonClicked");
		gm.GoogleSignInOutBG = B(options, "GooglePlusButton", "GooglePlusButtonClicked");
		gm.GoogleSignInOutBG.Add<UISlicedSprite>(s => s.spriteName = "GPlusSignIn");
		pns.badge = options.Child("Badge", false);
		pns.badgeLabel = Build.Label(pns.badge, "BadgeLabel").gameObject;
		// The badge counts news behind More Games: opening them hides it.
		options.transform.Find("MoreGamesButton").gameObject.Add<UIButtonMessage>(m => { m.target = pns.gameObject; m.functionName = "HideBadges"; });

		GameObject done = gm.chapterCompleteGroup = Group("ChapterCompleteGroup");
		gm.chapterCompleteBG = Build.Sprite(done, "TrophyBG");
		gm.chapterCompleteLightBG = Build.Sprite(done, "TrophyLight");
		gm.chapterCompleteSprite = Build.Sprite(done, "Trophy");
		gm.chapterCompleteLabel = Build.Label(done, "TrophyName");
		gm.trophiesGroup = Group("TrophiesGroup");
		Shop(root, gm);

		// The first wreck's own screen: its auto-repair switch, and close (which replays the level).
		gm.FirstWreck = Group("FirstWreck");
		B(gm.FirstWreck, "FirstWreckAutoRepairButton", "FirstWreckAutoRepair").Add<UISlicedSprite>(s => s.spriteName = "AUTO-REPAIR-OFF");
		B(gm.FirstWreck, "FirstWreckCloseButton", "RetryButtonClicked");

		// The promo YoYo: a button that opens the promo, the loaded image and its tyre.
		GameObject yoyo = gm.YoYo = Group("YoYo");
		Build.Button(yoyo, "YoyoButton", null, "ImplementInterstitial").Add<Inters_Yoyo>();
		GameObject tyre = yoyo.Child("YoyoTyre");
		tyre.Add<Animation>();
		GameObject head = yoyo.Child("YoyoHead");
		head.Add<MeshRenderer>();
		head.Add<Inter_YoyoHeadImage>(h => h.yoyoObject = tyre);
		return root;
	}

	// The auto-repair switch with its on/off light and the count of repairs left (GameManager finds them by name).
	static GameObject AutoRepairSwitch(GameObject parent, GameObject target)
	{
		GameObject b = Build.Button(parent, "AutoRepairOnOffButton", target, "AutoRepairOnOffButtonClicked");
		b.Child("Background").Add<UISlicedSprite>(s => s.spriteName = "AUTO-REPAIR-BG");
		Build.Sprite(b, "GreenOnOff", "AUTO-REPAIR-OFF");
		Build.Sprite(b, "CountBG", "COUNT-BG");
		Build.Label(b, "AutoRepairCount", "0");
		return b;
	}

	// Settings (pause menu and level over), with the back button GameManager reroutes.
	static GameObject ChapterSettings(GameObject root, GameManager gm)
	{
		GameObject st = Build.Go("SettingsGroup", root, false);
		SettingsControl s = Settings(st, st, root);
		s.topRightButtonsOffset = st;
		gm.pauseSettingsBackButton = Build.Button(s.BackButtonGroup, "SettingsBackButton", root, "BackButtonClicked");
		return st;
	}

	// A player vehicle: the body (rigidbody, collider, PlayerVehicle) is driven by its two front wheels, rigidbodies joined
	// to it; PP1-PP4 at the corners are what a parking spot counts.
	static GameObject Vehicle(string name, float length, params string[] cargo)
	{
		GameObject v = Build.Go(name, tag: "PlayerVehicle");
		Rigidbody body = v.Add<Rigidbody>(r => r.useGravity = false);
		v.Box(length, 1f, 2f);
		float front = length / 2f - 0.7f, corner = length / 2f - 0.2f;
		GameObject Wheel(string side, float z)
		{
			GameObject w = v.Child("Front" + side + "Wheel").At(front, 0f, z);
			w.Add<Rigidbody>(r => r.useGravity = false);
			w.Add<HingeJoint>(j => j.connectedBody = body);
			return w;
		}
		PlayerVehicle p = v.Add<PlayerVehicle>(x =>
		{
			x.startingHealth = 5f; x.autoRepairSwingLength = 1f; x.maxTurnAngle = 30f; x.minimumDamageSpeed = 2f;
			x.angleLimit = 90f; x.steeringBounceBackSpeed = 180f;
		});
		p.frontLeftWheel = Wheel("Left", 0.8f);
		p.frontRightWheel = Wheel("Right", -0.8f);
		p.frontLeftWheelSprite = Build.Tk<tk2dSprite>(v.Child("FrontLeftWheelSprite").At(front, 0.1f, 0.8f), "Wheel").gameObject;
		p.frontRightWheelSprite = Build.Tk<tk2dSprite>(v.Child("FrontRightWheelSprite").At(front, 0.1f, -0.8f), "Wheel").gameObject;
		p.VehicleSprite = Build.Tk<tk2dSprite>(v.Child("VehicleSprite"), Range(1, 6)).gameObject;
		if (cargo.Length > 0) p.cargoSprite = Build.Tk<tk2dSprite>(v.Child("CargoSprite").At(0f, 0.2f, 0f), cargo);
		p.autoRepairBar = v.Child("AutoRepairBar").At(-0.5f, 0.5f, 1.5f);
		p.autoRepairBar.Add<MeshRenderer>(r => r.enabled = false);
		for (int i = 0; i < 4; i++) Build.Go("PP" + (i + 1), v, layer: 9).At(i < 2 ? corner : -corner, 0f, i % 2 == 0 ? 0.8f : -0.8f).Box(0.2f, 0.2f, 0.2f, true);
		p.ignitionClip = v.Sound("Ignition", 0.75f);
		p.engineClip = v.Sound("Engine");
		p.engineClip.loop = true;
		p.crashClip = v.Sound("Crash", 0.5f);
		p.levelCompleteSound = v.Sound("CheckPointReached");
		return v;
	}

	// A passenger animation: SchoolKidAnimation spawns walkers (TweenObject) between the points its AnimationManager gets.
	static GameObject Passengers(string name, string walker, int count)
	{
		GameObject prefab = Engine.Prefab(() =>
		{
			GameObject k = Build.Go(walker);
			var s = Build.Tk<tk2dAnimatedSprite>(k, walker + "1", walker + "2", walker + "3");
			s.anim = tk2dSpriteAnimation.Create(new tk2dSpriteAnimationClip("Walk", 6f, tk2dSpriteAnimationClip.WrapMode.Loop, walker + "1", walker + "2", walker + "3"));
			k.Add<TweenObject>();
			return k;
		});
		GameObject a = Build.Go(name);
		a.Add<SchoolKidAnimation>(k => { k.schoolKidPrefab = prefab; k.kidSpawnInterval = 0.5f; k.noOfKidsToSpawn = count; });
		a.Child("AnimationManager").Add<AnimationManager>();
		return a;
	}

	static void ChapterResources()
	{
		Build.Prefab("CH1/PlayerVehicle_BasicSchoolBus", () => Vehicle("PlayerVehicle_BasicSchoolBus", 5f));
		Build.Prefab("CH1/PlayerVehicle_UpgradedSchoolBus", () => Vehicle("PlayerVehicle_UpgradedSchoolBus", 5f));
		Build.Prefab("CH2/PlayerVehicle_NewYorkCab", () => Vehicle("PlayerVehicle_NewYorkCab", 4f));
		Build.Prefab("CH3/PlayerVehicle_Ambulance", () => Vehicle("PlayerVehicle_Ambulance", 4.5f));
		Build.Prefab("CH3/PlayerVehicle_FireEngine", () => Vehicle("PlayerVehicle_FireEngine", 5f));
		Build.Prefab("CH3/PlayerVehicle_PoliceCar", () => Vehicle("PlayerVehicle_PoliceCar", 4f));
		Build.Prefab("CH4/PlayerVehicle_LAXBus", () => Vehicle("PlayerVehicle_LAXBus", 5f, "Luggage"));
		Build.Prefab("CH4/PlayerVehicle_LAXLimo", () => Vehicle("PlayerVehicle_LAXLimo", 5f));
		Build.Prefab("CH1/SchoolKidAnimation", () => Passengers("SchoolKidAnimation", "SchoolKid", 3));
		Build.Prefab("CH2/PassengerAnimation", () => Passengers("PassengerAnimation", "Passenger", 1));
		Build.Prefab("CH2/CelebrityAnimation", () => Passengers("CelebrityAnimation", "Celebrity", 1));
		Build.Prefab("CH2/Passenger3Animation", () => Passengers("Passenger3Animation", "Passenger3", 1));
		foreach (string music in new[] { "SBD", "NYCD", "911RT", "LAX" }) Build.Resource("Music/" + music, () => new AudioClip(music, 60f));
		Build.Prefab("Trophies/TrophyAtlas", () => Build.Atlas("TrophyAtlas").gameObject);
	}
}
