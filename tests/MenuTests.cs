/*
 * Walks the game from the splash through the main menu into the case menu, covering its settings
 * demo, settings panels, carousel, level grids, locks and back navigation. ToMainMenu starts the
 * game, signs out of Play Games if signed in, marks FirstRun unless a first run is wanted, and
 * waits past the splash. ToCases builds on it: it marks the settings demo as played, writes
 * integer "Key=value" prefs, then taps TapToContinue into the case menu. ShopTests and LevelTests
 * reuse ToCases as their way in.
 */
using UnityEngine;
using Xunit;
using static Support;

/// <summary>
/// Putting every class in the shared Game collection stops xUnit from running them in parallel with
/// one another.
/// </summary>
[Collection("Game")]
public class MenuTests
{
	// From the start to the main menu, signed out; a later run has FirstRun set.
	static void ToMainMenu(bool firstRun = false)
	{
		Support.Start();
		if (PlayGameServices.isSignedIn()) PlayGameServices.signOut();
		// FirstRun=1 gives the later-run path; leaving it unset gives the Welcome path tested
		// below.
		if (!firstRun) PlayerPrefs.SetInt("FirstRun", 1);
		// 3.5 s is enough for the splash to hand over to mainMenu, which happens between 2.5 and
		// 3.5 s.
		Support.Run("wait 3.5");
	}

	// A later run past the settings demo, on the case carousel, with the given "Key=value" prefs.
	internal static void ToCases(params string[] prefs)
	{
		ToMainMenu();
		PlayerPrefs.SetInt("SettingsDemoPlayed", 1);
		// Each pref is split at '=' and its value parsed with int.Parse, so only integer prefs go
		// through here; a value that is not an integer throws FormatException.
		foreach (string p in prefs) PlayerPrefs.SetInt(p.Split('=')[0], int.Parse(p.Split('=')[1]));
		Support.Run("tap TapToContinue", "wait 0.2");
	}

	[Fact]
	public void SplashLoadsTheMainMenuAfterItsWaitKeepingTheManagers()
	{
		Support.Start();
		// At 2.5 s the splash is still loaded; at 3.5 s the main menu is, and both managers are
		// still active.
		Support.Run("wait 2.5");
		Assert.Equal("Splash", Application.loadedLevelName);
		Support.Run("wait 1");
		Assert.Equal("mainMenu", Application.loadedLevelName);
		Assert.True(On("AdAndIAPManager") && On("Inters_YoyoImageCache"));
	}

	[Fact]
	public void FirstTapToContinueWelcomesThenPlayOpensTheCaseMenu()
	{
		ToMainMenu(true);
		Support.Run("tap TapToContinue");
		Assert.True(On("Welcome") && On("Play"));
		Assert.False(On("TapToContinue"));
		// The first tap already stores FirstRun as 1.
		Assert.Equal(1, PlayerPrefs.GetInt("FirstRun"));
		Support.Run("tap Play", "wait 0.1");
		Assert.Equal("ChapterMenu", Application.loadedLevelName);
	}

	[Fact]
	public void LaterRunsGoStraightOnFromTapToContinue()
	{
		ToMainMenu();
		Support.Run("tap TapToContinue", "wait 0.1");
		Assert.Equal("ChapterMenu", Application.loadedLevelName);
	}

	[Fact]
	public void TheIntroBringsUpMoreGamesWhichOpensItsAddress()
	{
		ToMainMenu();
		Assert.False(On("MoreGames"));
		// More Games appears only after 2 more seconds of the intro.
		Support.Run("wait 2");
		Assert.True(On("MoreGames") && On("Play"));
		Assert.Contains("[url] https://play.example/", Support.Run("tap MoreGames"));
	}

	[Fact]
	public void SoundButtonTogglesSoundEnabledAndItsSprite()
	{
		ToMainMenu();
		// Each tap flips the stored flag and the sprite. Turning sound off also sets the audio
		// listener's volume to 0.
		Support.Run("tap Sound");
		Assert.Equal(1, PlayerPrefs.GetInt("SoundEnabled"));
		Assert.Equal("SOUND-ON-N", Get<UISprite>("Sound").spriteName);
		Support.Run("tap Sound");
		Assert.Equal(0, PlayerPrefs.GetInt("SoundEnabled"));
		Assert.Equal("SOUND-OFF-N", Get<UISprite>("Sound").spriteName);
		Assert.Equal(0f, AudioListener.volume);
	}

	[Fact]
	public void GoogleButtonSignsInAndOut()
	{
		ToMainMenu();
		Support.Run("tap GPlusSignIn");
		Assert.True(PlayGameServices.isSignedIn());
		Assert.Equal("GPlusSignOut", Get<UISprite>("GPlusSignIn").spriteName);
		Support.Run("tap GPlusSignIn");
		Assert.False(PlayGameServices.isSignedIn());
		Assert.Equal("GPlusSignIn", Get<UISprite>("GPlusSignIn").spriteName);
	}

	[Fact]
	public void BackKeyAsksToQuitNoStaysYesQuits()
	{
		ToMainMenu();
		Support.Run("key Escape");
		Assert.True(On("QuitConfirmation"));
		Support.Run("tap No");
		Assert.False(On("QuitConfirmation"));
		Assert.Contains("[app] quit", Support.Run("key Escape", "tap Yes"));
	}

	[Fact]
	public void FirstVisitRunsTheSettingsDemo()
	{
		ToMainMenu();
		Support.Run("tap TapToContinue", "wait 0.1");
		Assert.True(On("Settings") && On("CloseButton"));
		// In the demo the Controls tab is hidden and Close has its collider off until a mode is
		// picked. Picking tilt stores Accelerometer, shows the tilt tutorial and enables Close.
		Assert.False(On("ControlsTab"));
		Assert.False(Get<BoxCollider>("CloseButton").enabled);
		Support.Run("tap TiltModeButton");
		Assert.Equal("Accelerometer", PlayerPrefs.GetString("ControlMode"));
		Assert.True(On("TutorialControls") && Get<BoxCollider>("CloseButton").enabled);
		Support.Run("tap CloseButton");
		Assert.Equal(1, PlayerPrefs.GetInt("SettingsDemoPlayed"));
		Assert.False(On("Settings"));
		Assert.True(On("ChaptersPlane") && On("TopRightButtons"));
	}

	[Fact]
	public void FlipSteeringInTheDemoShowsTheWheelOfTheStoredSide()
	{
		ToMainMenu();
		Support.Run("tap TapToContinue", "wait 0.1", "tap FlipSteering");
		Assert.Equal("LeftHanded", PlayerPrefs.GetString("ControlMode"));
		Assert.True(On("SteeringWheelLeft") && !On("SteeringWheelRight"));
	}

	// The case menu started on its own, with no ad manager from the splash.
	[Fact]
	public void TheSettingsDemoRunsWithoutTheAdManager()
	{
		// Start with a scene name loads the case menu directly, without the splash. Its output is
		// joined with the next run's, so exception text from either one fails the check.
		string o = Support.Start("ChapterMenu") + Support.Run("wait 0.1", "tap FlipSteering");
		Assert.DoesNotContain("Exception", o);
		Assert.True(On("Settings") && On("SteeringWheelLeft"));
	}

	[Fact]
	public void SettingsChooseControlsFlipSteeringAndKeepTiltSensitivityInRange()
	{
		ToCases();
		Support.Run("tap SettingsButton", "tap SteeringModeButton", "tap FlipSteering");
		Assert.Equal("LeftHanded", PlayerPrefs.GetString("ControlMode"));
		Assert.True(On("SteeringWheelLeft") && !On("SteeringWheelRight"));
		// Dragging the sensitivity slider 300 to the right stores 0.9, dragging it 300 to the left
		// stores 0.3, and reset stores 0.6, halfway between them.
		Support.Run("tap TiltModeButton", "press SensitivitySlider", "drag SensitivitySlider 300 0", "release");
		Assert.True(On("TiltModeSelected") && !On("SteeringModeSelected"));
		Assert.Equal(0.9f, PlayerPrefs.GetFloat(SettingsControl.kAccelerometerSensitivityKey));
		Support.Run("press SensitivitySlider", "drag SensitivitySlider -300 0", "release");
		Assert.Equal(0.3f, PlayerPrefs.GetFloat(SettingsControl.kAccelerometerSensitivityKey));
		Support.Run("tap ResetSensitivity");
		Assert.Equal(0.6f, PlayerPrefs.GetFloat(SettingsControl.kAccelerometerSensitivityKey));
	}

	[Fact]
	public void SettingsTutorialsPageAndTheAutoRepairTabToggles()
	{
		ToCases("AvailableAutoRepairs=3");
		// Two right taps from page 1 reach page 3, where the right arrow hides; one left tap
		// returns to page 2.
		Support.Run("tap SettingsButton", "tap TutorialsTab", "tap TutorialRight", "tap TutorialRight");
		Assert.Equal("PageIndicator3", Get<UISprite>("TutorialPages").spriteName);
		Assert.False(On("TutorialRight"));
		Support.Run("tap TutorialLeft");
		Assert.Equal("PageIndicator2", Get<UISprite>("TutorialPages").spriteName);
		Support.Run("tap AutoRepairTab");
		Assert.Equal("3", Get<UILabel>("AutoRepairCount").text);
		Support.Run("tap AutoRepairOnOffButton");
		Assert.Equal(1, PlayerPrefs.GetInt("AutoRepairOn"));
		Assert.Equal("AUTO-REPAIR-ON", Get<UISprite>("GreenOnOff").spriteName);
	}

	[Fact]
	public void SwipingTheCarouselSnapsTheNearestCaseToTheCentre()
	{
		ToCases();
		Support.Run("swipe -250", "wait 1");
		Transform c = GameObject.Find("ChaptersPlane").transform.Find("1");
		// The snapped case sits within 0.02 of x 0, scaled past 1.9. Its page marker turns to the
		// -N sprite and case 0's marker to -D.
		Assert.True(Mathf.Abs(c.position.x) < 0.02f && c.localScale.x > 1.9f);
		Assert.Equal("PAGE-MARKERS-N", Get<UISprite>("CasePage1").spriteName);
		Assert.Equal("PAGE-MARKERS-D", Get<UISprite>("CasePage0").spriteName);
	}

	[Fact]
	public void TheStarterCaseOpensItsGridWithItsIntroProgressAndStars()
	{
		ToCases("Case1Progress=2", "Ch2Lv1StarCount=2");
		// The first tap shows the FreeChapter intro, and StartCase dismisses it before the grid is
		// used.
		Support.Run("tap 0");
		Assert.True(On("FreeChapter"));
		Support.Run("tap StartCase");
		Assert.False(On("FreeChapter"));
		Assert.Equal("Case 1", Get<UILabel>("TopLeftText").text);
		levelButtonSetup second = Get<levelButtonSetup>("Ch2:Lv1");
		Assert.False(second.lockSprite.enabled);
		// With 2 stars stored for Ch2:Lv1, the star at index 1 shows and the one at index 2 does
		// not.
		Assert.True(second.stars[1].enabled && !second.stars[2].enabled);
		Assert.False(Get<levelButtonSetup>("Ch3:Lv1").lockSprite.enabled);
		Assert.True(Get<levelButtonSetup>("Ch4:Lv1").lockSprite.enabled);
	}

	[Fact]
	public void ALockedPackShowsTheNotEnoughStarsPopupUntilClosed()
	{
		ToCases();
		Support.Run("swipe -250", "wait 1", "tap 1");
		Assert.True(On("ChapterUnlockPopup"));
		// The popup asks for 25 stars, the total at which a pack unlocks in LevelTests.
		Assert.Equal("25", Get<UILabel>("PopupStarCount").text);
		Support.Run("tap ClosePopup");
		Assert.False(On("ChapterUnlockPopup") || On("LevelsPlane"));
		Assert.True(On("ChaptersPlane"));
	}

	[Fact]
	public void APackUnlockedByItsFlagOpensItsGrid()
	{
		// Ch1Unlocked=1 lets case 2 open on its PackLevels grid; Case2Progress=4 leaves Ch1:Lv7
		// open and Ch2:Lv7 locked.
		ToCases("Ch1Unlocked=1", "Case2Progress=4");
		Support.Run("swipe -250", "wait 1", "tap 1", "tap StartCase");
		Assert.Equal("Case 2", Get<UILabel>("TopLeftText").text);
		Assert.True(On("PackLevels") && !On("FreeLevels"));
		Assert.False(Get<levelButtonSetup>("Ch1:Lv7").lockSprite.enabled);
		Assert.True(Get<levelButtonSetup>("Ch2:Lv7").lockSprite.enabled);
	}

	[Fact]
	public void LevelGridPagesBySwipeAndArrows()
	{
		// With FreeChapter=1, tap 0 opens the grid at once, without the intro that StartCase
		// otherwise dismisses.
		ToCases("FreeChapter=1");
		Support.Run("tap 0", "wait 0.1", "swipe -300", "wait 1");
		Assert.Equal("PAGE-MARKERS-N", Get<UISprite>("LevelPage2").spriteName);
		Assert.True(On("LeftArrow") && !On("RightArrow"));
		// A swipe of -300 moves to page 2, the last, where only the left arrow shows and the plane
		// has slid left past x -1.9.
		Assert.True(GameObject.Find("LevelsPlane").transform.position.x < -1.9f);
		Support.Run("tap LeftArrow", "wait 1");
		Assert.Equal("PAGE-MARKERS-N", Get<UISprite>("LevelPage1").spriteName);
		Assert.True(On("RightArrow"));
	}

	[Fact]
	public void TappingAnUnlockedLevelLoadsItsChapterScene()
	{
		ToCases("FreeChapter=1", "Case1Progress=1");
		Support.Run("tap 0", "tap Ch2:Lv1", "wait 0.1");
		// Tapping a level stores the chapter and level to load, then the chapter's scene loads.
		Assert.Equal(2, PlayerPrefs.GetInt("LoadingChapter"));
		Assert.Equal(1, PlayerPrefs.GetInt("LoadingLevel"));
		Assert.Equal("Chapter_02_NYCD", Application.loadedLevelName);
	}

	[Fact]
	public void BackWalksTheOpenedScreensAndHomeReturnsToTheCases()
	{
		ToCases("FreeChapter=1");
		Support.Run("tap 0", "tap SettingsButton");
		Assert.True(On("Settings"));
		Support.Run("tap BackButton");
		Assert.True(On("FreeLevels") && !On("Settings"));
		Support.Run("tap StoreButton", "tap HomesButton");
		Assert.True(On("ChaptersPlane"));
		Assert.False(On("StoreGroup") || On("BackButton"));
	}

	[Fact]
	public void TheBackKeyLeavesEachScreen()
	{
		ToCases("FreeChapter=1");
		Support.Run("tap 0", "key Escape");
		Assert.True(On("ChaptersPlane") && !On("LevelsPlane"));
		Support.Run("tap StoreButton", "key Escape");
		Assert.False(On("StoreGroup"));
		Support.Run("tap SettingsButton", "key Escape");
		Assert.False(On("Settings"));
		// Escape from the bare carousel goes back to mainMenu.
		Support.Run("key Escape", "wait 0.1");
		Assert.Equal("mainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void TrophiesSignInFirstThenShowTheAchievements()
	{
		ToCases();
		// ToMainMenu signed out, so the trophies button signs in before it shows the achievements.
		string o = Support.Run("tap TrophiesButton");
		Assert.True(PlayGameServices.isSignedIn());
		Assert.Contains("[games] achievements", o);
	}
}
