// The menu scenes (Splash, mainMenu, ChapterMenu), the store prefab the case menu instantiates and the menus' Resources.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Every menu scene's root carries a UIPanel and a Camera child tagged MainCamera. ChapterMenu
	/// later reads this UIPanel back with GetComponent for its backgrounds.
	/// </summary>
	static GameObject MenuRoot()
	{
		GameObject root = Build.Go("UI Root (2D)");
		root.Add<UIPanel>();
		Build.Go("Camera", root, tag: "MainCamera").Add<Camera>();
		return root;
	}

	/// <summary>
	/// Returns the UISprite added to the button rather than the button, so callers that need the
	/// object take its gameObject.
	/// </summary>
	static UISprite MenuSpriteButton(GameObject parent, string name, GameObject target, string function, string sprite)
	{
		return Build.Button(parent, name, target, function).Add<UISprite>(s => s.spriteName = sprite);
	}

	// A button that reports both its press and its release (the case and level buttons).
	static GameObject MenuPressButton(GameObject parent, string name, GameObject target, string press, string release)
	{
		// The press message is set up through Build.Button. A second UIButtonMessage with the
		// OnRelease trigger is then added by hand, so one button carries both handlers.
		GameObject b = Build.Button(parent, name, target, press, true, UIButtonMessage.Trigger.OnPress);
		b.Add<UIButtonMessage>(m => { m.target = target; m.functionName = release; m.trigger = UIButtonMessage.Trigger.OnRelease; });
		return b;
	}

	static GameObject MenuQuit(GameObject parent, GameObject target)
	{
		// Built with the flag false, the same flag MenuLoading passes as active. Its Yes and No
		// buttons call QuitConfirmationYes and QuitConfirmationNo on the target.
		GameObject q = Build.Go("QuitConfirmation", parent, false);
		Build.Button(q, "Yes", target, "QuitConfirmationYes");
		Build.Button(q, "No", target, "QuitConfirmationNo");
		return q;
	}

	static GameObject MenuLoading(GameObject parent, bool active)
	{
		GameObject l = Build.Go("LoadingScreen", parent, active);
		UIPanel p = l.Add<UIPanel>();
		UISprite s = Build.Sprite(l, "LoadingBG", "BG2");
		// BackGroundControl gets both the background sprite and the loading screen's own UIPanel.
		// The main menu builds this screen active, while the chapter menu builds it inactive.
		l.Add<BackGroundControl>(b => { b.bGprite = s; b.thisPanel = p; });
		return l;
	}

	public static void Splash()
	{
		SplashScreenControl c = Build.Go("SplashScreenControl").Add<SplashScreenControl>(s => { s.mainMenuLoadWaitTime = 3f; s.bannerChangeFrequency = 1f; });
		c.splashScreens = new[] { new Material { name = "Splash1" }, new Material { name = "Splash2" } };
		c.banner = Build.Go("Banner");
		// The banner starts on the first of the two materials, so splashScreens must be filled
		// before this line.
		c.banner.Add<MeshRenderer>().material = c.splashScreens[0];
		// The ad manager is first created in the splash scene. Its Awake keeps it across scene
		// loads and destroys any later copy.
		Build.Go("AdAndIAPManager").Add<AdAndIAPManager>();
		Build.Go("Inters_YoyoImageCache").Add<Inters_YoyoImageCache>();
	}

	public static void MainMenu()
	{
		GameObject root = MenuRoot();
		MainMenuControl c = Build.Go("MainMenuControl", root).Add<MainMenuControl>();
		GameObject g = c.gameObject, anim = Build.Go("BGAnim", root);
		string[] frames = { "Intro1", "Intro2", "Intro3", "Intro4", "Intro5", "Intro6", "Intro7", "Intro8" };
		c.bgAnim = Build.Tk<tk2dAnimatedSprite>(anim, frames);
		// The clip uses the same eight frame names that were passed to Build.Tk for the sprite.
		c.bgAnim.anim = tk2dSpriteAnimation.Create(new tk2dSpriteAnimationClip("Intro", 8f, tk2dSpriteAnimationClip.WrapMode.Once, frames));
		c.bgAnim.playAutomatically = true;
		c.bgAnimSound = anim.Sound("IntroSound", 2f);
		c.IntroBG = Build.Sprite(root, "IntroBG", "INTRO-BG").gameObject;
		c.BtnTapToContinue = Build.Button(root, "TapToContinue", g, "TapToContinueClicked");
		c.WelcomeSprite = Build.Sprite(root, "Welcome", "WELCOME").gameObject;
		c.playButton = Build.Button(root, "Play", g, "PlayButtonClicked");
		c.moreGamesButton = Build.Button(root, "MoreGames", g, "MoreGamesButtonClicked", false);
		c.horizontalBar = Build.Sprite(root, "HorizontalBar", "BAR", false).gameObject;
		c.soundButtonUISprite = MenuSpriteButton(root, "Sound", g, "SoundButtonClicked", "SOUND-ON-N");
		c.GPlusSignInButton = MenuSpriteButton(root, "GPlusSignIn", g, "OnGooglePlusSignIn", "GPlusSignIn").gameObject;
		c.loadingScreen = MenuLoading(root, true).At(0f, 0f, 2000f); // out of view until Play brings it forward
		c.quitConfirmationScreen = MenuQuit(root, g);
	}

	public static void ChapterMenu()
	{
		GameObject root = MenuRoot();
		Build.Go("!ChapterMenuScene");
		ChapterMenuControl c = Build.Go("ChapterMenuControl", root).Add<ChapterMenuControl>(x => x.swipingSpeed = 0.03f);
		GameObject g = c.gameObject;
		c.backGrounds = new GameObject[2];
		for (int i = 0; i < 2; i++)
		{
			UISprite s = Build.Sprite(root, "BackGround" + i, "BG2");
			c.backGrounds[i] = s.gameObject;
			// Both backgrounds share the UIPanel that MenuRoot put on root, not a panel of their
			// own.
			s.gameObject.Add<BackGroundControl>(b => { b.bGprite = s; b.thisPanel = root.GetComponent<UIPanel>(); });
		}

		c.topRightButtonsOffset = Build.Go("TopRightButtonsOffset", root);
		// The chained assignment stores TopRightButtons, the child of the offset object, as the
		// holder. MenuSettings later passes both the offset and the holder on to SettingsControl.
		GameObject top = c.topRightButtonsHolder = c.topRightButtonsOffset.Child("TopRightButtons");
		c.homeButton = MenuSpriteButton(top, "HomeButton", g, "HomeButtonClicked", "HOME-P");
		c.settingsButton = MenuSpriteButton(top, "SettingsButton", g, "SettingsButtonClicked", "SETTINGS-N");
		c.trophiesButton = MenuSpriteButton(top, "TrophiesButton", g, "TrophyCabinetButtonClicked", "TROPHIES-n");
		c.soundBackGround = MenuSpriteButton(top, "SoundButton", g, "SoundButtonClicked", "SOUND-ON-N");
		c.storeButton = Build.Button(top, "StoreButton", g, "BuyAllChapters");
		// homesButton and homeButton both call HomeButtonClicked on the control.
		c.homesButton = Build.Button(top, "HomesButton", g, "HomeButtonClicked");
		c.topLeftText = Build.Label(root, "TopLeftText", "CASE SELECT");
		c.topLeftBackButton = Build.Button(root, "BackButton", g, "BackButtonClicked");
		c.starCount = Build.Go("StarCount", root);
		Build.Label(c.starCount, "TotalStarCount");

		// One slide width is read between these two markers, whose great-grandparent is switched on only while measuring.
		GameObject marks = Build.Go("SlideMarkers", root, false).Child("Anchor").Child("Panel");
		c.chapter1PositionObject = marks.Child("Chapter1Position");
		c.dummyRightObject = marks.Child("DummyRight").At(1f, 0f, 0f);

		c.trophiesObject = MenuTrophies(root);

		// The case carousel: buttons "0"-"4"; ChaptersPlane's sprites 0-3 show packs 1-4 and the last the free case.
		GameObject plane = c.chaptersPlane = Build.Go("ChaptersPlane", root);
		ChaptersPlane cp = plane.Add<ChaptersPlane>();
		cp.chapterMenuControl = c;
		// All six per-case arrays hold five entries and are filled at index k below, not at the
		// button index i.
		c.chapterButtons = new GameObject[5];
		cp.chapterSprites = new UISprite[5]; cp.chapterLabelStars = new UISprite[5]; cp.chapterLocks = new UISprite[5];
		cp.chapterLabels = new UILabel[5]; cp.chapterTexts = new UILabel[5]; cp.chapterUnlockStarCount = new UILabel[5];
		for (int i = 0; i < 5; i++)
		{
			GameObject b = c.chapterButtons[i] = MenuPressButton(plane, i.ToString(), g, "ChapterButtonPressed", "ChapterButtonReleased");
			// Button "0" fills slot 4, and buttons "1" to "4" fill slots 0 to 3. For example, i =
			// 2 gives k = 1, while i = 0 gives k = 4.
			int k = i == 0 ? 4 : i - 1;
			cp.chapterSprites[k] = Build.Sprite(b, "Plane");
			cp.chapterLabels[k] = Build.Label(b, "StarCount");
			cp.chapterLabelStars[k] = Build.Sprite(b, "Stars");
			cp.chapterTexts[k] = Build.Label(b, "Text", "CASE " + (i + 1));
			cp.chapterLocks[k] = Build.Sprite(b, "Lock", "Lock");
			// The unlock cost is read at i, in button order, not at k. This means
			// kStartsRequiredToUnlockChapters needs at least five entries and its first one
			// belongs to button "0".
			cp.chapterUnlockStarCount[k] = Build.Label(b, "StarsNeeded", ChapterMenuControl.kStartsRequiredToUnlockChapters[i].ToString());
			// Button "0" gets no Radar sprite; only buttons "1" to "4" do.
			if (i == 0) continue;
			Build.Tk<tk2dSprite>(b.Child("Radar"), "Radar");
		}
		cp.totalStarCount = Build.Label(root, "CasesStarTotal");
		cp.chapterUnlockPopup = Build.Go("ChapterUnlockPopup", root, false);
		cp.popupStarCount = Build.Label(cp.chapterUnlockPopup, "PopupStarCount");
		// The popup's two buttons send to the ChaptersPlane object, not to the ChapterMenuControl
		// object that the carousel buttons use.
		Build.Button(cp.chapterUnlockPopup, "ClosePopup", plane, "CloseChapterUnlockPopup");
		Build.Button(cp.chapterUnlockPopup, "BuyAllLevels", plane, "BuyAllLevelPack");
		c.chapterPageIndicatorObject = Build.Go("CasePageIndicators", root);
		c.chapterPageIndicators = new UISprite[5];
		// Indicator 0 starts with the N sprite and the other four with the D sprite.
		for (int i = 0; i < 5; i++) c.chapterPageIndicators[i] = Build.Sprite(c.chapterPageIndicatorObject, "CasePage" + i, i == 0 ? "PAGE-MARKERS-N" : "PAGE-MARKERS-D");

		// The level grids: two pages of buttons each, the starter case's and the packs'.
		GameObject levels = c.levelsPlane = Build.Go("LevelsPlane", root, false);
		c.freeLevelsParent = levels.Child("FreeLevels");
		c.lockedLevelsParent = levels.Child("PackLevels");
		// The four slide slots are split by MenuGrid: first = 0 fills slots 0 and 1 for the free
		// levels, and first = 2 fills slots 2 and 3 for the packs.
		c.levelsPlaneSlides = new GameObject[4];
		c.starterLevelButtons = MenuGrid(c.freeLevelsParent, c.levelsPlaneSlides, 0, g);
		c.levelButtons = MenuGrid(c.lockedLevelsParent, c.levelsPlaneSlides, 2, g);
		c.levelPageIndicatorObject = Build.Go("LevelPageIndicators", root, false);
		GameObject markers = c.levelPageIndicatorObject.Child("Markers");
		c.levelPageIndicators = new[] { Build.Sprite(markers, "LevelPage1"), Build.Sprite(markers, "LevelPage2") };
		// The arrow on the right shows the second page (the plane moves left), the one on the left the first.
		c.leftArrow = Build.Button(root, "LeftArrow", g, "RightArrowClicked", false);
		c.rightArrow = Build.Button(root, "RightArrow", g, "LeftArrowClicked", false);

		c.settingsObject = MenuSettings(root, c);
		InitialPopUpManager ip = Build.Go("InitialPopUp", root).Add<InitialPopUpManager>();
		c.InitialPopUp = ip.gameObject;
		ip.PopUpBG = Build.Sprite(ip.gameObject, "PopUpBG", "", false).gameObject;
		var pops = new GameObject[5];
		string[] popNames = { "FreeChapter", "Case2", "Case3", "Case4", "Case5" };
		// Each of the five popups is built inactive, and each StartCase button sends
		// OnCaseStartButtonClicked to the InitialPopUpManager object.
		for (int i = 0; i < 5; i++)
		{
			pops[i] = Build.Go(popNames[i], ip.gameObject, false);
			Build.Button(pops[i], "StartCase", ip.gameObject, "OnCaseStartButtonClicked");
		}
		ip.FreeChapter = pops[0]; ip.Case2 = pops[1]; ip.Case3 = pops[2]; ip.Case4 = pops[3]; ip.Case5 = pops[4];
		c.storeGroupPanel = Build.Go("StoreGroupPanel", root);
		// Unlike the main menu's, this loading screen starts inactive.
		c.loadingScreen = MenuLoading(root, false);
		c.quitConfirmationScreen = MenuQuit(root, g);
	}

	/// <summary>
	/// Builds 20 level buttons, ten per slide, and writes the two slide objects into slides[first]
	/// and slides[first + 1]. The array therefore needs at least first + 2 entries.
	/// </summary>
	static GameObject[] MenuGrid(GameObject parent, GameObject[] slides, int first, GameObject target)
	{
		var buttons = new GameObject[20];
		slides[first] = parent.Child("Slide" + first);
		slides[first + 1] = parent.Child("Slide" + (first + 1));
		for (int i = 0; i < 20; i++)
		{
			// i / 10 picks the slide: i = 13 goes to slides[first + 1] and is named Level14, with
			// the label "14".
			GameObject b = buttons[i] = MenuPressButton(slides[first + i / 10], "Level" + (i + 1), target, "LevelButtonPressed", "LevelButtonReleased");
			levelButtonSetup l = b.Add<levelButtonSetup>();
			l.buttonBackGround = Build.Sprite(b, "BG", "LEVEL-PANEL-D");
			l.stars = new[] { Build.Sprite(b, "Star1"), Build.Sprite(b, "Star2"), Build.Sprite(b, "Star3") };
			// The lock is a MeshRenderer on a Lock child, not a UISprite like the stars and the
			// background.
			l.lockSprite = b.Child("Lock").Add<MeshRenderer>();
			l.levelNumberLabel = Build.Label(b, "Number", (i + 1).ToString());
		}
		return buttons;
	}

	// The settings panel (case menu, pause menu and level over): the tabs, driving controls with the wheel/tilt choice,
	// flip and tilt sensitivity, tutorials and the auto-repair switch; sc holds the SettingsControl.
	static SettingsControl Settings(GameObject st, GameObject sc, GameObject target)
	{
		// All tabs are built under st but send to sc, where the SettingsControl lives. target is
		// passed on as the auto-repair target.
		SettingsControl s = sc.Add<SettingsControl>();
		s.autoRepairTarget = target;
		// Each tab's UIPushButton swaps its own sprite between TAB-N and TAB-P.
		UIPushButton Tab(string name, string function)
		{
			GameObject t = Build.Button(st, name, sc, function);
			UISprite sp = t.Add<UISprite>(x => x.spriteName = "TAB-N");
			return t.Add<UIPushButton>(p => { p.target = sp; p.normalSprite = "TAB-N"; p.pressedSprite = "TAB-P"; });
		}
		s.controlsButton = Tab("ControlsTab", "ShowDrivingControls");
		s.tutorialsButton = Tab("TutorialsTab", "ShowTutorials");
		s.autoRepairButton = Tab("AutoRepairTab", "ShowAutoRepairControls");
		s.BottomStrip = Build.Sprite(st, "BottomStrip").gameObject;

		GameObject dc = s.drivingControls = st.Child("DrivingControls");
		Build.Button(dc, "SteeringModeButton", sc, "UseSteeringWheel");
		Build.Button(dc, "TiltModeButton", sc, "UseAccelerometer");
		s.SteeringModeSelected = Build.Sprite(dc, "SteeringModeSelected", "SELECTED", false).gameObject;
		s.TiltModeSelected = Build.Sprite(dc, "TiltModeSelected", "SELECTED", false).gameObject;
		// Each toggle starts showing its off sprite, and UISpriteEnable holds both names to switch
		// between.
		GameObject Toggle(string name, string on, string off)
		{
			UISprite sp = Build.Sprite(dc, name, off);
			sp.gameObject.Add<UISpriteEnable>(e => { e.target = sp; e.enabledSprite = on; e.disabledSprite = off; });
			return sp.gameObject;
		}
		s.steeringWheelControls = Toggle("SteeringWheelControls", "STEERING-ON", "STEERING-OFF");
		s.steeringWheelLeft = Build.Sprite(s.steeringWheelControls, "SteeringWheelLeft").gameObject;
		s.steeringWheelRight = Build.Sprite(s.steeringWheelControls, "SteeringWheelRight").gameObject;
		s.tiltControls = Toggle("TiltControls", "TILT-ON", "TILT-OFF");
		s.FlipSteeringUI = MenuSpriteButton(dc, "FlipSteering", sc, "FlipSteering", "FlipSteering").gameObject;
		s.flipSteeringChecked = Build.Sprite(dc, "FlipSteeringChecked").gameObject;
		s.flipSteeringUnchecked = Build.Sprite(dc, "FlipSteeringUnchecked").gameObject;
		s.SliderControl = dc.Child("SliderControl");
		GameObject slider = s.SliderControl.Child("SensitivitySlider");
		s.slider = slider.Add<BoxCollider>();
		// Slider moves call UpdateAccelerometerSensitivity on sc.
		s.sensitivitySlider = slider.Add<UISlider>(u => { u.eventReceiver = sc; u.functionName = "UpdateAccelerometerSensitivity"; });
		s.sliderThumb = slider.Child("Thumb").Add<BoxCollider>();
		s.SliderResetCheck = dc.Child("SliderResetCheck");
		// This reads a BoxCollider off the object Build.Button returns, as MenuSettings does for
		// CloseButton.
		s.sliderResetButton = Build.Button(s.SliderResetCheck, "ResetSensitivity", sc, "ResetAccelerometerSensitivity").GetComponent<BoxCollider>();

		GameObject tc = s.tutorialControls = st.Child("TutorialControls", false);
		// The previous and next tutorial buttons send to the TutorialControls object itself, where
		// Tutorials is added.
		tc.Add<Tutorials>(t =>
		{
			t.steeringWheel = Build.Sprite(tc, "SteeringTutorial").gameObject;
			t.accelerometer = Build.Sprite(tc, "TiltTutorial").gameObject;
			t.damageMeter = Build.Sprite(tc, "DamageMeterTutorial").gameObject;
			t.stars = Build.Sprite(tc, "StarsTutorial").gameObject;
			t.leftArrow = Build.Button(tc, "TutorialLeft", tc, "PreviousTutorial");
			t.rightArrow = Build.Button(tc, "TutorialRight", tc, "NextTutorial");
			t.pageControl = Build.Sprite(tc, "TutorialPages", "PageIndicator1");
		});

		// The auto-repair controls are made as an inactive child of st, and target is passed to
		// them as well.
		AutoRepairSwitch(s.autoRepairControls = st.Child("AutoRepairControls", false), target);
		s.BackButtonGroup = st.Child("BackButtonGroup");
		return s;
	}

	static GameObject MenuSettings(GameObject root, ChapterMenuControl c)
	{
		GameObject g = c.gameObject, st = Build.Go("Settings", root, false);
		// The SettingsControl lives on a child of the settings object, and the chapter control
		// object is its target.
		SettingsControl s = Settings(st, st.Child("SettingsControl"), g);
		s.demoCompletionDelegate = g;
		s.topRightButtonsOffset = c.topRightButtonsOffset;
		s.TopRightButtons = c.topRightButtonsHolder;
		// The tutorials tab gets a second message, so one click calls ShowTutorials on the
		// settings control and SettingsTutorialsButtonClicked on the chapter control.
		s.tutorialsButton.gameObject.Add<UIButtonMessage>(m => { m.target = g; m.functionName = "SettingsTutorialsButtonClicked"; });

		// The demo's close button is usable only once a control type has been picked.
		s.CloseButton = Build.Button(st, "CloseButton", s.gameObject, "CompleteDemo", false);
		// With its collider off, the button takes no clicks; the gray close sprite marks that
		// state.
		s.CloseButton.GetComponent<BoxCollider>().enabled = false;
		Build.Sprite(s.CloseButton, "CloseSprite", "CLOSE").color = Color.gray;
		Build.Button(s.BackButtonGroup, "SettingsBackButton", g, "GoBackFromSettings");
		return st;
	}

	static GameObject MenuTrophies(GameObject root)
	{
		GameObject t = Build.Go("TrophyCabinet", root, false), holder = t.Child("TrophiesHolder");
		// Sets ScreenRatioMultiplier to 100 and movementSpeed to 50.
		TrophyMenuControl m = t.Add<TrophyMenuControl>(x => { x.ScreenRatioMultiplier = 100f; x.movementSpeed = 50f; });
		m.thisPanel = t.Add<UIPanel>();
		m.trophiesHolderTransform = holder.transform;
		m.trophiesBackGround = Build.Sprite(holder, "TrophiesBG");
		m.secondSlide = holder.Child("SecondSlide");
		m.trophieSprites = new UISprite[4];
		m.trophieSpriteBGs = new UISprite[4];
		for (int i = 0; i < 4; i++)
		{
			// The first two trophies go under TrophiesHolder and the last two under SecondSlide.
			// For example, i = 2 builds button "3" on the second slide.
			GameObject b = Build.Button(i < 2 ? holder : m.secondSlide, (i + 1).ToString(), t, "TrophyClicked");
			m.trophieSprites[i] = b.Add<UISprite>();
			m.trophieSpriteBGs[i] = Build.Sprite(b, "TrophyLight");
		}
		m.leftArrowButton = Build.Button(t, "TrophyLeftArrow", t, "LeftArrowClicked");
		m.rightArrowButton = Build.Button(t, "TrophyRightArrow", t, "RightArrowClicked");
		m.trophyMessage = Build.Go("TrophyMessage", t, false);
		m.trophyMessageText = Build.Label(m.trophyMessage, "TrophyMessageText");
		m.trophyDescriptionText = Build.Label(m.trophyMessage, "TrophyDescriptionText");
		Build.Button(m.trophyMessage, "TrophyOkButton", t, "TrophyOkButtonClicked");
		Build.Button(t, "TrophyBackButton", t, "BackButtonClicked");
		return t;
	}

	// The shared store prefab: a UI root with GameManager and the shop group under its camera.
	static GameObject MenuStore()
	{
		// GameManager sits on the prefab's root, so every shop button that Shop wires sends to
		// this root. The shop group itself is built under the Camera child.
		GameObject r = Build.Go("UI Root (2D)StoreNew");
		r.Add<UIPanel>();
		GameManager gm = r.Add<GameManager>();
		r.Add<CameraMovement>();
		GameObject cam = Build.Go("Camera", r);
		cam.Add<Camera>();
		gm.topLeftBackButton = Build.Go("StoreBackAnchor", r);
		Shop(cam, gm);
		return r;
	}

	/// <summary>
	/// Registers three prefabs by path: the two atlases and the store UI root, which MenuStore
	/// builds when needed.
	/// </summary>
	static void MenuResources()
	{
		Build.Prefab("ChapterMenu/ChapterBGsAtlas_1", () => Build.Atlas("ChapterBGsAtlas_1").gameObject);
		Build.Prefab("BackGround/BackGroundAtlas", () => Build.Atlas("BackGroundAtlas").gameObject);
		Build.Prefab("UI Root (2D)StoreNew", MenuStore);
	}
}
