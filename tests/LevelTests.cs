/*
 * Drives whole levels through scripted input commands and checks the loaded scene, HUD labels,
 * vehicle transform, stored PlayerPrefs and the text each run emits. A test starts a level in one
 * of two ways: through the case menu with MenuTests.ToCases followed by taps, or directly with
 * Support's Play(chapter, level, prefs). It then taps PopUpOkButton before anything moves, because
 * time stays frozen while the briefing popup is up. Drive builds the command group that works the
 * gas slider, and the local Run flattens such groups and single commands into one list for
 * Support.Run. Any searches Engine.AllObjects by name rather than using GameObject.Find, which in
 * Unity returns only active objects.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;
using static Support;

// Playing a level: its start from the level data, the HUD, pause, driving, parking, damage, and the level-over screens.
[Collection("Game")]
public class LevelTests
{
	// Gas held at half for the given seconds: after the ignition 3 s cover one spot (12 units), 4.7 s two.
	static string[] Drive(float seconds, int gas = 50)
	{
		// Builds one command group. The wait is formatted with the invariant culture, so 4.7
		// becomes "4.7" and never "4,7" under a comma-decimal locale. A negative gas such as -50
		// drags the slider the other way, into reverse.
		return new[] { "press SliderBar", "drag SliderBar 0 " + gas, "wait " + seconds.ToString(CultureInfo.InvariantCulture), "release" };
	}

	/// <summary>
	/// Accepts a mix of single commands and string arrays such as the result of Drive. Run("tap X",
	/// Drive(3), "wait 2") becomes six commands, in order.
	/// </summary>
	static string Run(params object[] commands)
	{
		// Each argument that is a string[] is spliced in, and anything else is cast to string, so
		// an argument that is neither throws InvalidCastException.
		return Support.Run(commands.SelectMany(c => c as string[] ?? new[] { (string)c }).ToArray());
	}

	/// <summary>
	/// First throws InvalidOperationException when no object has the name; when several share it,
	/// the first in AllObjects order is used.
	/// </summary>
	static GameObject Any(string name) { return Engine.AllObjects().First(g => g.name == name); }
	static string Text(string name) { return Any(name).GetComponent<UILabel>().text; }
	/// <summary>
	/// Looked up afresh on each access by the PlayerVehicle tag, so it follows whichever object
	/// carries the tag at that moment, including a vehicle that replaced the first one.
	/// </summary>
	static Transform Vehicle { get { return GameObject.FindWithTag("PlayerVehicle").transform; } }

	[Fact]
	public void ChoosingAStarterLevelInTheCaseMenuStartsItFromItsData()
	{
		// Case1Progress=4 is stored before entering the menu. The grid button Ch1:Lv2 then opens a
		// popup reading LEVEL 5, so the number shown is not the button's grid position.
		MenuTests.ToCases("Case1Progress=4");
		Support.Run("tap 0", "tap StartCase", "tap Ch1:Lv2", "wait 0.1");
		Assert.Equal("Chapter_01_SBD", Application.loadedLevelName);
		Assert.Equal("Wait for the kids to board at the stop, then drive them to school and park in the marked spot.", Text("PopUpText"));
		Assert.Equal(" : LEVEL 5", Text("PopUpLevelNumber"));
		// The level waits frozen behind its popup until PopUpOkButton is tapped.
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(new Vector3(48f, 0f, 0f), Vehicle.position);
		Assert.Equal(180f, Vehicle.eulerAngles.y, 1);
		// Only the current checkpoint's spot is live: Spot3's collider is off, Spot2 is both
		// collidable and visible, and only the l2c1 arrow is lit.
		Assert.False(Any("Spot3").collider.enabled);
		Assert.True(Any("Spot2").collider.enabled && Any("Spot2").renderer.enabled);
		Assert.True(GameObject.Find("l2c1/Arrow").renderer.enabled);
		Assert.False(GameObject.Find("l1c1/Arrow").renderer.enabled);
		Support.Run("tap PopUpOkButton", "wait 1");
		// One second after OK, the spawned kid is at the bus's own x of 48, with z between -1.5
		// and 0, partway along the path to the bus at (48,0,0).
		Vector3 kid = GameObject.Find("SchoolKid(Clone)").transform.position;
		Assert.True(kid.x == 48f && kid.z > -1.5f && kid.z < 0f, "a kid walks from the stop to the bus: " + kid);
	}

	[Fact]
	public void OkOnThePopupResumesTimeAndShowsTheHud()
	{
		// Play(1, 1) loads chapter 1, level 1 directly; the popup is up and the HUD controls are
		// still hidden.
		Play(1, 1);
		Assert.False(On("SliderBar") || On("PauseButton"));
		Run("tap PopUpOkButton");
		Assert.Equal(1f, Time.timeScale);
		Assert.False(On("PopUp"));
		Assert.True(On("SliderBar") && On("SteeringWheel") && On("PauseButton") && On("TimerHolder") && On("DamageMeter"));
	}

	[Fact]
	public void TheTimerCountsDown()
	{
		Play(1, 1);
		Run("tap PopUpOkButton", "wait 3");
		// The timer starts at 2:00. After 3 s it reads 1:57, and 10 s later the seconds read 47,
		// one per second at time scale 1.
		Assert.Equal(("1", "57"), (Text("Minutes"), Text("Seconds")));
		Run("wait 10");
		Assert.Equal("47", Text("Seconds"));
	}

	[Fact]
	public void PauseByButtonOrBackKeyStopsTheLevelUntilResume()
	{
		Play(1, 1);
		// Pausing after one second of play freezes the timer: the 2 s waited at time scale 0 leave
		// the seconds at 59, and one second after resuming they read 58.
		Run("tap PopUpOkButton", "wait 1", "tap PauseButton", "wait 2");
		Assert.Equal(0f, Time.timeScale);
		Assert.True(On("ResumeButton") && !On("SliderBar"));
		Assert.Equal("59", Text("Seconds"));
		Run("tap ResumeButton", "wait 1");
		Assert.Equal("58", Text("Seconds"));
		Assert.True(On("SliderBar") && !On("ResumeButton"));
		// The Escape key pauses exactly as the button does.
		Run("key Escape");
		Assert.Equal(0f, Time.timeScale);
		Assert.True(On("ResumeButton"));
	}

	[Fact]
	public void ThePauseMenusSettingsCloseBackToThePause()
	{
		Play(1, 1);
		Run("tap PopUpOkButton", "tap PauseButton", "tap PauseSettingsButton");
		Assert.True(On("SettingsGroup") && !On("ResumeButton"));
		// Choosing tilt in the pause settings stores ControlMode, and after resuming the steering
		// wheel is gone.
		Run("tap TiltModeButton", "tap SettingsBackButton");
		Assert.True(On("ResumeButton") && !On("SettingsGroup"));
		Run("tap ResumeButton", "wait 0.1");
		Assert.Equal("Accelerometer", PlayerPrefs.GetString("ControlMode"));
		Assert.False(On("SteeringWheel"));
	}

	[Fact]
	public void GasMovesTheVehicleAfterTheIgnitionReverseBacksItAndLettingGoStopsIt()
	{
		Play(1, 1);
		// Half a second after pressing the gas the vehicle is still at x 0, the ignition delay.
		// After 2 s more of gas and 2 s of coasting it is past x 4.
		Run("tap PopUpOkButton", "press SliderBar", "drag SliderBar 0 50", "wait 0.5");
		Assert.Equal(0f, Vehicle.position.x);
		Run("wait 2", "release", "wait 2");
		float x = Vehicle.position.x;
		Assert.True(x > 4f, "moved forward to " + x);
		Run("wait 1");
		// Once the gas is released the vehicle stays put to two decimals, and the camera's x
		// matches the vehicle's x.
		Assert.Equal(x, Vehicle.position.x, 2);
		Assert.Equal(x, Camera.main.transform.position.x, 2);
		// Reverse at -50 for 1.5 s backs the vehicle more than 3 units behind the point where it
		// stopped.
		Run(Drive(1.5f, -50), "wait 1");
		Assert.True(Vehicle.position.x < x - 3f, "backed to " + Vehicle.position.x);
	}

	[Fact]
	public void TheSteeringWheelTurnsTheVehicleAndSpringsBack()
	{
		Play(1, 1);
		Run("tap PopUpOkButton", "press SteeringWheel", "drag SteeringWheel 45 0");
		Transform wheel = GameObject.Find("SteeringWheel").transform;
		// A drag of 45 to the right shows as 315 on the wheel's z axis, because Unity reports a
		// rotation of -45 as 315 in euler angles.
		Assert.Equal(315f, wheel.localEulerAngles.z, 1);
		Run("press SliderBar", "drag SliderBar 0 30", "wait 2");
		float yaw = Vehicle.eulerAngles.y;
		// The vehicle starts at yaw 0 here, so a yaw between 10 and 180 means a right turn. A left
		// turn wraps the other way, into 180 to 350, as in the tilt test.
		Assert.True(yaw > 10f && yaw < 180f, "turned right to " + yaw);
		// Pressing and releasing without a drag lets go of the wheel, and within half a second it
		// springs back to 0.
		Run("press SteeringWheel", "release", "wait 0.5");
		Assert.Equal(0f, wheel.localEulerAngles.z, 1);
	}

	[Fact]
	public void InTiltModeTheDeviceSteersWithTheStoredSensitivity()
	{
		Play(1, 1, ("ControlMode", "Accelerometer"), ("AccelSensitivity", 0.3f));
		Run("tap PopUpOkButton");
		Assert.False(On("SteeringWheel"));
		Assert.Equal(0.3f, Vehicle.GetComponent<PlayerVehicle>().TiltSensitivity);
		// A tilt vector with x at -0.3 leans the device left, and the yaw ends between 180 and
		// 350, a left turn.
		Run("tilt -0.3 0 -0.95", "press SliderBar", "drag SliderBar 0 30", "wait 2");
		float yaw = Vehicle.eulerAngles.y;
		Assert.True(yaw > 180f && yaw < 350f, "turned left to " + yaw);
	}

	[Fact]
	public void ParkingOnTheEndSpotPlaysItsAnimationThenSetsUpTheNextCheckpoint()
	{
		Play(1, 3);
		// Level 3 starts one spot short of its first checkpoint. Drive(3) covers those 12 units,
		// and the output reports the checkpoint complete while the kid is still present.
		string o = Run("tap PopUpOkButton", Drive(3), "wait 2");
		Assert.Contains("checkPoint complete", o);
		Assert.NotNull(GameObject.Find("SchoolKid(Clone)"));
		// Only after 8 s more do the next popup text and the next checkpoint appear: Spot4 is
		// switched off, Spot2 on, and the lit arrow moves from l3c1 to l3c2.
		Run("wait 8");
		Assert.Equal("All aboard! Now take the kids to school and park in the marked spot.", Text("PopUpText"));
		Assert.True(On("PopUp"));
		Assert.False(Any("Spot4").collider.enabled);
		Assert.True(Any("Spot2").collider.enabled);
		Assert.True(GameObject.Find("l3c2/Arrow").renderer.enabled);
		Assert.False(GameObject.Find("l3c1/Arrow").renderer.enabled);
	}

	[Fact]
	public void WhereTheVehicleChangesANewOneTakesOverAtTheSpot()
	{
		Play(4, 5);
		// In chapter 4, level 5, the first spot swaps vehicles: the LAX bus object is gone and a
		// limo stands at x 36, compared with no decimals.
		Run("tap PopUpOkButton", Drive(3), "wait 2");
		Assert.Null(GameObject.Find("PlayerVehicle_LAXBus(Clone)"));
		Assert.Equal(36f, GameObject.Find("PlayerVehicle_LAXLimo(Clone)").transform.position.x, 0);
	}

	[Fact]
	public void ChoosingAPackLevelInItsGridStartsItFromItsData()
	{
		MenuTests.ToCases("Ch1Unlocked=1", "Case2Progress=6");
		// The swipe of -250 brings case 1 to the centre. Ch1Unlocked=1 lets it open, and
		// Case2Progress=6 lets the Ch3:Lv7 button start a level.
		Support.Run("swipe -250", "wait 1", "tap 1", "tap StartCase", "tap Ch3:Lv7", "wait 0.1");
		Assert.Equal("Chapter_03_911", Application.loadedLevelName);
		Assert.Equal(("Case 2", " : LEVEL 7"), (Text("PopUpChapterName"), Text("PopUpLevelNumber")));
		Assert.Equal("There is a fire down the street. Get the fire engine to the marked spot.", Text("PopUpText"));
		Assert.Equal(("PlayerVehicle_FireEngine(Clone)", new Vector3(0f, 0f, 24f)), (Vehicle.name, Vehicle.position));
	}

	[Fact]
	public void AStartSpotElsewhereMovesTheVehicleThere()
	{
		Play(4, 4);
		// After the first spot of chapter 4, level 4, the vehicle is moved to the next start at
		// (24,0,18) and turned to yaw 90, and the cargo sprite switches to its luggage frame.
		Run("tap PopUpOkButton", Drive(3), "wait 2");
		Assert.Equal(new Vector3(24f, 0f, 18f), Vehicle.position);
		Assert.Equal(90f, Vehicle.eulerAngles.y, 1);
		Assert.Equal("Luggage", Any("CargoSprite").GetComponent<tk2dSprite>().CurrentSprite.name);
	}

	[Fact]
	public void CompletingALevelScoresItsStarsOnlyUpwards()
	{
		Play(1, 1);
		// Waiting 45 s before driving costs score: the first run scores between 70% and 90% and
		// earns two of three stars.
		string o = Run("tap PopUpOkButton", "wait 45", Drive(4.7f), "wait 5");
		Assert.Contains("[games] achievement ACHIEVEMENT_ID_FIRST_LEVEL", o);
		// The label is read by dropping its 7-character "SCORE: " prefix and the trailing %, then
		// turning a decimal comma into a point. For example, "SCORE: 83,33%" becomes 83.33.
		Assert.InRange(float.Parse(Text("Score").Substring(7).TrimEnd('%').Replace(',', '.'), CultureInfo.InvariantCulture), 70f, 90f);
		Assert.Equal(new[] { "UNLOCKED-STAR", "UNLOCKED-STAR", "LOCKED-STAR" }, new[] { 1, 2, 3 }.Select(i => Any("Star" + i).GetComponent<UISprite>().spriteName));
		// The first completion stores 2 stars for the level and 2 in the total, and sets
		// Ch1Progress and Case1Progress to 1.
		Assert.Equal((2, 2, 1, 1), (PlayerPrefs.GetInt("Ch1Lv1StarCount"), PlayerPrefs.GetInt("TotalStarCount"), PlayerPrefs.GetInt("Ch1Progress"), PlayerPrefs.GetInt("Case1Progress")));
		Run("tap RetryButton", "wait 0.1", "tap PopUpOkButton", Drive(4.7f), "wait 5");
		Assert.Equal("SCORE: 100.00%", Text("Score"));
		// The retry's 3 stars replace the stored 2 instead of adding to them, so the total goes
		// from 2 to 3, not 5, and the label shows that total out of 300.
		Assert.Equal((3, 3), (PlayerPrefs.GetInt("Ch1Lv1StarCount"), PlayerPrefs.GetInt("TotalStarCount")));
		Assert.Equal("3/300", Text("Label"));
	}

	[Fact]
	public void Reaching25StarsUnlocksAPackWithItsPopup()
	{
		// The 22 stored stars plus the 3 this run earns reach 25, which sets Ch1Unlocked and
		// raises the unlock popup.
		Play(1, 1, ("TotalStarCount", 22));
		Run("tap PopUpOkButton", Drive(4.7f), "wait 5");
		Assert.Equal(1, PlayerPrefs.GetInt("Ch1Unlocked"));
		Assert.Equal("You have unlocked the Kidnapping pack!", Text("UnlockText"));
		// While the unlock popup is open, the score label is disabled; OK closes the popup and
		// re-enables the label.
		Assert.False(Any("Score").GetComponent<UILabel>().enabled);
		Run("tap UnlockOkButton");
		Assert.False(On("UnlockPopup"));
		Assert.True(Any("Score").GetComponent<UILabel>().enabled);
	}

	[Fact]
	public void FinishingAChaptersLastLevelShowsItsTrophy()
	{
		// The stored Ch1Progress of 33554430 becomes 33554431 after this level, and in that state
		// the trophy screen appears instead of the level-over home.
		Play(1, 1, ("Ch1Progress", 33554430));
		Run("tap PopUpOkButton", Drive(4.7f), "wait 5");
		Assert.Equal(33554431, PlayerPrefs.GetInt("Ch1Progress"));
		Assert.True(On("ChapterCompleteGroup") && !On("HomeGroup"));
		Assert.Equal(("CHAPTER COMPLETE", "SCHOOL BUS DRIVER"), (Text("TopLeftText"), Text("TrophyName")));
		UISprite trophy = Any("Trophy").GetComponent<UISprite>();
		Assert.Equal(("SBD-n", "TrophyAtlas"), (trophy.spriteName, trophy.atlas.name));
		Run("tap TopLeftBackButton");
		// Back from the trophy returns to the level-over home, with Next available.
		Assert.True(On("HomeGroup") && On("NextButton"));
	}

	[Fact]
	public void HittingAWallFastLowersHealthAndTheDamageMeter()
	{
		Play(1, 1);
		// Reversing for 3 s hits a wall behind the start. Health falls from 5 to 4, the right
		// damage meter shows frame "3", and the vehicle stops short of x -8.
		Run("tap PopUpOkButton", Drive(3, -50), "wait 0.5");
		Assert.Equal(4f, Vehicle.GetComponent<PlayerVehicle>().GetHealth());
		Assert.Equal("3", Any("DamageMeterRight").GetComponent<tk2dSprite>().CurrentSprite.name);
		Assert.True(Vehicle.position.x > -8f, "stopped at the wall");
	}

	[Fact]
	public void AutoRepairSwingsItsBarAndGivesAPointBackForOneRepair()
	{
		Play(1, 1, ("AutoRepairOn", 1), ("AvailableAutoRepairs", 3));
		// One of the 3 stored auto-repairs is used up, leaving 2, while the bar is visible. About
		// 1.5 s later health is back to 5 and the bar is hidden.
		Run("tap PopUpOkButton", Drive(3, -50), "wait 0.7");
		Assert.True(Any("AutoRepairBar").renderer.enabled);
		Assert.Equal(2, PlayerPrefs.GetInt("AvailableAutoRepairs"));
		Run("wait 1.5");
		Assert.Equal(5f, Vehicle.GetComponent<PlayerVehicle>().GetHealth());
		Assert.False(Any("AutoRepairBar").renderer.enabled);
	}

	[Fact]
	public void AWreckFailsTheLevelAndTheFirstOneShowsItsOwnScreen()
	{
		Play(1, 1);
		// The set command lowers the bus component's startingHealth to 1 before play starts, so a
		// single crash wrecks the vehicle.
		string o = Run("set PlayerVehicle_BasicSchoolBus(Clone) PlayerVehicle startingHealth 1", "tap PopUpOkButton", Drive(3, -50), "wait 2");
		Assert.Contains("[analytics] event Lose Beginner 1 {Reason=Wrecked}", o);
		Assert.Equal("Wrecked", Text("LevelFailedReason"));
		// The wreck screen is shown instead of time-up, with the FirstWreck panel on top offering
		// auto-repair.
		Assert.True(On("VehicleWrecked") && !On("TimeUp") && On("FirstWreck"));
		Run("tap FirstWreckAutoRepairButton");
		Assert.Equal(1, PlayerPrefs.GetInt("AutoRepairOn"));
		Assert.Equal("AUTO-REPAIR-ON", Any("FirstWreckAutoRepairButton").GetComponent<UISlicedSprite>().spriteName);
		// After the close button, the output holds the close event and the briefing popup is up
		// again.
		o = Run("tap FirstWreckCloseButton", "wait 0.1");
		Assert.Contains("Wrecked Car Auto Repair - Close Button", o);
		Assert.True(On("PopUp"));
	}

	[Fact]
	public void RunningOutOfTimeFailsTheLevel()
	{
		Play(3, 3);
		// AI cars are set to zero before play, and the 82 s wait runs past the level's time limit.
		// Afterwards Case1Progress reads 11.
		Run("set AICarManager AICarManager aiCarCount 0", "tap PopUpOkButton", "wait 82");
		Assert.Equal("Timeup", Text("LevelFailedReason"));
		Assert.True(On("TimeUp") && !On("VehicleWrecked") && On("RetryButton"));
		Assert.Equal(11, PlayerPrefs.GetInt("Case1Progress"));
	}

	[Fact]
	public void EveryFifthCompletedLevelAsksForARating()
	{
		// This completion raises the stored count from 4 to 5, and the rate alert appears.
		Play(1, 1, ("RateUsLevelCount", 4));
		Assert.Contains("[alert] Rate Us", Run("tap PopUpOkButton", Drive(4.7f), "wait 5"));
		Assert.Equal(5, PlayerPrefs.GetInt("RateUsLevelCount"));
	}

	[Fact]
	public void TheLevelOverHomeNamesTheLoadedPack()
	{
		// LoadedPack 3 makes the home title read Narcotics, where the default run in the next test
		// reads Robbery.
		Play(1, 1, ("LoadedPack", 3));
		Run("tap PopUpOkButton", Drive(4.7f), "wait 5");
		Assert.StartsWith("Narcotics : LEVEL", Text("TopLeftText"));
	}

	[Fact]
	public void TheLevelOverScreensSwitchAndGoBack()
	{
		Play(1, 1);
		Run("tap PopUpOkButton", Drive(4.7f), "wait 5", "tap OptionsButton");
		Assert.Equal("OPTIONS", Text("TopLeftText"));
		// Tapping the Google+ button from the options screen signs in, so its sprite turns into
		// the sign-out image.
		Run("tap GooglePlusButton", "wait 0.1");
		Assert.Equal("GPlusSignOut", Any("GooglePlusButton").GetComponent<UISlicedSprite>().spriteName);
		// Escape from options, back from settings, and back from the shop each return to the home
		// group. Escape from the home group leaves for the ChapterMenu scene.
		Run("key Escape");
		Assert.True(On("HomeGroup") && !On("OptionsGroup"));
		Run("tap SettingsButton");
		Assert.True(On("SettingsGroup") && On("TopLeftBackButton"));
		Run("tap SettingsBackButton");
		Assert.Equal("Robbery : LEVEL 1", Text("TopLeftText"));
		Run("tap StoreButton");
		Assert.Equal("SHOP", Text("TopLeftText"));
		Run("tap TopLeftBackButton");
		Assert.True(On("HomeGroup") && !On("StoreGroup"));
		string o = Run("tap TrophiesButton", "wait 0.1");
		Assert.Contains("[games] achievements", o);
		Run("key Escape", "wait 0.1");
		Assert.Equal("ChapterMenu", Application.loadedLevelName);
	}

	// Next goes to the next chapter's same level, and from chapter 4 to chapter 1's next level.
	[Theory]
	[InlineData(1, "Chapter_02_NYCD", "LoadingChapter")]
	[InlineData(4, "Chapter_01_SBD", "LoadingLevel")]
	public void NextStartsTheNextLevel(int chapter, string scene, string key)
	{
		// Chapter 1 needs Drive(4.7f) to reach its end spot, while chapter 4 needs only Drive(3).
		// The stored key becomes 2: LoadingChapter for chapter 1, which moves on to Chapter_02,
		// and LoadingLevel for chapter 4, which wraps to Chapter_01.
		Play(chapter, 1, ("FromStarterSection", 1));
		Run("tap PopUpOkButton", Drive(chapter == 1 ? 4.7f : 3f), "wait 5", "tap NextButton", "wait 0.1");
		Assert.Equal(scene, Application.loadedLevelName);
		Assert.Equal(2, PlayerPrefs.GetInt(key));
		Assert.True(On("PopUp"));
	}

	// Levels opens the case menu on its level grid, Home on the cases.
	[Theory]
	[InlineData("LevelsButton", true)]
	[InlineData("HomeButton", false)]
	public void LevelsAndHomeGoBackToTheCaseMenu(string button, bool levels)
	{
		Play(1, 1);
		string o = Run("tap PopUpOkButton", Drive(4.7f), "wait 5", "tap " + button, "wait 0.1");
		Assert.Equal("ChapterMenu", Application.loadedLevelName);
		// The log line about showing the levels appears only when the Levels button was tapped.
		Assert.Equal(levels, o.Contains("showing the levels on launch of chapter menu"));
	}

	[Fact]
	public void NextAtTheEndOfThePackOpensTheShop()
	{
		Play(4, 5, ("FromStarterSection", 1));
		// This level has two spots, with a vehicle swap between them, and the second popup must be
		// dismissed before driving on. Next past the pack's end stays in Chapter_04_LAX and opens
		// the shop on its chapters page.
		Run("tap PopUpOkButton", Drive(3), "wait 2", "tap PopUpOkButton", Drive(3), "wait 3", "tap NextButton");
		Assert.Equal("Chapter_04_LAX", Application.loadedLevelName);
		Assert.Equal("SHOP", Text("TopLeftText"));
		Assert.True(On("ChaptersGroup"));
	}
}
