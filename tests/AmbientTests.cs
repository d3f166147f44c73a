/*
 * Each test loads a level or the menu through TrafficTests, MenuTests or Support, then drives the
 * game with Support.Run command strings such as waits, taps, drags, swipes and screen changes. It
 * then asserts on transforms, sprites and labels looked up by object name. Fixed-time checks use
 * Until and plain waits, while Within polls a condition for events whose moment is allowed to
 * vary. All the tests share the Game collection, so xUnit runs none of them in parallel with
 * another test of that collection.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Support;

[Collection("Game")]
public class AmbientTests
{
	static Transform T(string name) { return GameObject.Find(name).transform; }

	// Samples every frame for up to the given seconds until the condition holds.
	static bool Within(float seconds, System.Func<bool> condition)
	{
		// The loop checks, then issues a 0.02 wait, and repeats while Time.time is before the
		// deadline, so it ends only if each wait moves game time forward. The check after the loop
		// catches a condition met on the last step. For example, with 8 seconds starting at time
		// 1.0, checks go on until time reaches 9.
		for (float end = Time.time + seconds; Time.time < end; Support.Run("wait 0.02")) if (condition()) return true;
		return condition();
	}

	[Fact]
	public void BirdsTakeOffFlyTowardTheCameraAndGoHomeFiveUnitsAway()
	{
		TrafficTests.Level(2, 1);
		Transform bird = T("Bird1"), cam = Camera.main.transform;
		Vector3 home = bird.position;
		Until(2.9f);
		// Up to time 2.9 the bird must sit exactly where it started, so it must not take off
		// before then.
		Assert.Equal(home, bird.position);
		Until(3.2f);
		float d = Flat(bird.position, cam.position);
		// By 3.2 it must fly at height exactly 2, and its Flat distance to the camera must lie
		// between 3 and 7.1.
		Assert.Equal(2f, bird.position.y);
		Assert.InRange(d, 3f, 7.1f);
		Support.Run("wait 0.3");
		// A smaller Flat distance 0.3 seconds later shows it is closing on the camera.
		Assert.True(Flat(bird.position, cam.position) < d);
		// Exact equality: within 8 seconds the bird must land back on precisely its starting
		// position.
		Assert.True(Within(8f, () => bird.position == home));
	}

	[Fact]
	public void ThePlaneLandsFromAnEndWithTheRunwayLightsOnThenOff()
	{
		TrafficTests.Level(4, 1);
		tk2dAnimatedSprite[] lights = GameObject.Find("RunWayLights").GetComponentsInChildren<tk2dAnimatedSprite>();
		Transform plane = T("AirBus");
		Until(1.1f);
		// The plane may start at either end. Starting left of zero (near -23) it must head to 20;
		// otherwise it heads to -23.
		float from = plane.position.x, to = from < 0f ? 20f : -23f;
		Assert.True(Mathf.Abs(from - 20f) < 1f || Mathf.Abs(from + 23f) < 1f);
		// The assert rounds to 3 decimal places, so only the first three decimals of the z value
		// must match.
		Assert.Equal(-0.9716527f, plane.position.z, 3);
		Assert.All(lights, l => Assert.True(l.Playing));
		Support.Run("wait 1");
		// After one more second it must have closed more than 5 units of the gap. For example,
		// from -23 toward 20 (a gap of 43) it must be less than 38 units from 20.
		Assert.True(Mathf.Abs(plane.position.x - to) < Mathf.Abs(from - to) - 5f);
		Until(9f);
		Assert.Equal(to, plane.position.x);
		// By time 9 the plane is exactly at its end, and every runway light has stopped on the off
		// sprite.
		Assert.All(lights, l => Assert.True(!l.Playing && l.CurrentSprite.name == "Police Side Light Off"));
	}

	[Fact]
	public void ThePlaneWrecksAVehicleStoppedOnTheRunway()
	{
		TrafficTests.Level(4, 1);
		// Steers, pushes the slider, and releases after 2.6 seconds; the 10-second wait gives the
		// plane time to arrive. The text that Run returns must contain the health line.
		string said = Support.Run("press SteeringWheel", "drag SteeringWheel 60 0", "press SliderBar", "drag SliderBar 0 60", "wait 2.6", "release", "wait 10");
		Assert.Contains("Health = -1", said);
		Assert.True(On("VehicleWrecked"));
	}

	[Fact]
	public void ThePlaneShadowCrossesTheViewAndGoesBack()
	{
		TrafficTests.Level(4, 1);
		Transform shadow = T("PlaneShadow"), cam = Camera.main.transform;
		Vector3 rest = new Vector3(25f, 2f, 0f);
		// The first flight leaves from where the camera was before it found the vehicle; the next one is seen whole.
		Assert.True(Within(8f, () => shadow.position == rest));
		// After resting, the shadow must leave the rest point within 12 seconds, which is the
		// flight the test watches.
		Assert.True(Within(12f, () => shadow.position != rest));
		float d = Flat(shadow.position, cam.position);
		// The lower bound of 3.9 is tighter than the birds' bound of 3 for the same kind of check.
		Assert.InRange(d, 3.9f, 7.1f);
		Support.Run("wait 0.3");
		Assert.True(Flat(shadow.position, cam.position) < d);
		// The shadow must return exactly to the rest point within 5 seconds of being seen.
		Assert.True(Within(5f, () => shadow.position == rest));
	}

	[Fact]
	public void FansTurn()
	{
		TrafficTests.Level(1, 1);
		// Records each fan's world rotation before the wait; index i-1 holds Fan i.
		Quaternion[] was = Enumerable.Range(1, 3).Select(i => T("Fan" + i).rotation).ToArray();
		Support.Run("wait 1");
		// Assert.Contains with a predicate passes if any one of Fan1 to Fan3 has a different
		// rotation after a second.
		Assert.Contains(Enumerable.Range(1, 3), i => T("Fan" + i).rotation != was[i - 1]);
	}

	[Fact]
	public void WaypointWalkersStartWhenSeenAndFollowTheirWaypoints()
	{
		TrafficTests.Level(2, 1);
		Vector3 near = T("Walkers1Walker1").position, far = T("Walkers2Walker1").position;
		Support.Run("wait 2");
		// After 2 seconds only the first group's WayPointSystem is enabled, and the second group's
		// walker has not moved at all.
		Assert.True(Get<WayPointSystem>("Walkers1").enabled);
		Assert.False(Get<WayPointSystem>("Walkers2").enabled);
		Assert.Equal(far, T("Walkers2Walker1").position);
		Assert.True(Flat(T("Walkers1Walker1").position, near) > 1.5f);
		// The first walker must have moved more than 1.5 units, then come within 0.4 of
		// Walkers1Point3 within 6 more seconds.
		Assert.True(Within(6f, () => Flat(T("Walkers1Walker1").position, T("Walkers1Point3").position) < 0.4f));
	}

	[Fact]
	public void PingPongWalkersReverseTheirRouteAtTheEnd()
	{
		TrafficTests.Level(2, 1);
		WayPointSystem w = Get<WayPointSystem>("Walkers1");
		// Waits up to 20 seconds for the list to start at Point4, then requires the whole list to
		// be in reverse order.
		Assert.True(Within(20f, () => w.wayPoints[0].name == "Walkers1Point4"));
		Assert.Equal(new[] { "Walkers1Point4", "Walkers1Point3", "Walkers1Point2", "Walkers1Point1" }, w.wayPoints.Select(p => p.name));
	}

	[Fact]
	public void AFakeShadowFollowsItsVehicle()
	{
		// The extra wait 3 is passed to Level so that the car has been moving before the first
		// check.
		TrafficTests.Level(2, 1, "wait 3");
		Transform car = T("AICar1"), shadow = T("AICarShadow1");
		Vector3 offset = car.GetComponent<FakeShadow>().shadowOffset;
		// Exact equality: the shadow sits at the car's position plus the FakeShadow offset, both
		// now and one second later, and shares the car's rotation.
		Assert.Equal(car.position + offset, shadow.position);
		Support.Run("wait 1");
		Assert.Equal(car.position + offset, shadow.position);
		Assert.Equal(car.rotation, shadow.rotation);
	}

	[Fact]
	public void ADragTurnsTheTouchLookCamera()
	{
		TrafficTests.Level(2, 1);
		Support.Run("swipe 300");
		// A 300 swipe turns by 300 × 5 / 60 = 25 degrees the negative way, which localEulerAngles
		// reports as 360 - 25 = 335. The check uses 1 decimal place.
		Assert.Equal(360f - 300f * 5f / 60f, T("LookCamera").localEulerAngles.y, 1);
	}

	[Fact]
	public void TheTrophyCabinetShowsWonTrophiesSlidesExplainsAndCloses()
	{
		TrafficTests.Level(2, 1);
		// Sets chapter 1's progress to the all-levels-finished value before the cabinet opens, so
		// its trophies count as won.
		PlayerPrefs.SetInt("Ch1Progress", GameManager.kProgressAfterFinishingAllLevels);
		Support.Run("activate TrophiesGroup");
		// The first trophy shows its won sprite and a lit TROPHY_LIGHT, while the second trophy's
		// light sprite is disabled.
		Assert.Equal("SBD-n", Get<UISprite>("FirstSlide/1").spriteName);
		Assert.Equal("TROPHY_LIGHT", Get<UISprite>("TrophyLight1").spriteName);
		Assert.Equal("NYCD-D", Get<UISprite>("FirstSlide/2").spriteName);
		Assert.False(Get<UISprite>("TrophyLight2").enabled);
		Assert.False(On("TrophyLeftArrow"));
		Support.Run("tap TrophyRightArrow", "wait 0.5");
		// One right-arrow tap and half a second slide the holder to x -745; only the left arrow is
		// then shown.
		Assert.Equal(-745f, T("TrophiesHolder").localPosition.x);
		Assert.True(On("TrophyLeftArrow") && !On("TrophyRightArrow"));
		Support.Run("tap SecondSlide/4");
		// Tapping a trophy on the second slide opens the message with its text; OK hides it, and
		// Back hides the whole cabinet.
		Assert.Equal("LAX AIRPORT DRIVER", Get<UILabel>("TrophyMessageText").text);
		Support.Run("tap TrophyOkButton");
		Assert.False(On("TrophyMessage"));
		Support.Run("tap TrophyBackButton");
		Assert.False(On("TrophyCabinet"));
	}

	[Fact]
	public void ThePauseMenuBackgroundLoadsItsAtlasWhileShown()
	{
		TrafficTests.Level(2, 1, "tap PauseButton");
		UISprite bg = Get<UISprite>("PauseBackGround");
		// The background has its atlas while the pause menu is open and none after Resume.
		Assert.Equal("BG2", bg.spriteName);
		Assert.NotNull(bg.atlas);
		Support.Run("tap ResumeButton");
		Assert.Null(bg.atlas);
	}

	[Fact]
	public void TheStretchInverseKeepsItsWidgetsAspectWhenTheScreenChanges()
	{
		TrafficTests.Level(2, 1, "wait 0.1");
		Transform frame = T("StretchInverseFrame");
		float x = frame.localScale.x;
		// The check compares the ratio of the world x and y scales rather than their values, so it
		// holds at any size.
		Assert.Equal(1f, frame.lossyScale.x / frame.lossyScale.y, 3);
		Support.Run("screen 640 960", "wait 0.1");
		// Switching to portrait 640×960 must widen the frame's local x scale while keeping the
		// ratio at 1.
		Assert.True(frame.localScale.x > x);
		Assert.Equal(1f, frame.lossyScale.x / frame.lossyScale.y, 3);
		Support.Run("screen 960 640", "wait 0.1");
		// Going back to 960×640 restores the original x scale to 3 decimals.
		Assert.Equal(x, frame.localScale.x, 3);
	}

	[Fact]
	public void TutorialsPageFromTheTiltPageInTiltMode()
	{
		MenuTests.ToCases();
		Support.Run("tap SettingsButton", "tap TiltModeButton", "tap TutorialsTab");
		// With tilt mode chosen, the tutorials open on the tilt page with no left arrow. Right
		// goes on to the damage meter page and left comes back.
		Assert.True(On("TiltTutorial") && !On("SteeringTutorial") && !On("TutorialLeft"));
		Support.Run("tap TutorialRight");
		Assert.True(On("DamageMeterTutorial") && !On("TiltTutorial"));
		Support.Run("tap TutorialLeft");
		Assert.True(On("TiltTutorial") && !On("DamageMeterTutorial"));
		Assert.Equal("PageIndicator1", Get<UISprite>("TutorialPages").spriteName);
	}

	[Fact]
	public void PushButtonsAndSpriteEnableTogglesShowTheirSprites()
	{
		MenuTests.ToCases();
		Support.Run("tap SettingsButton", "tap TiltModeButton");
		// Initially the Controls tab and tilt are pressed or on, and the other pair is off.
		Assert.Equal("TAB-P", Get<UISprite>("ControlsTab").spriteName);
		Assert.Equal("TAB-N", Get<UISprite>("TutorialsTab").spriteName);
		Assert.Equal("TILT-ON", Get<UISprite>("TiltControls").spriteName);
		Assert.Equal("STEERING-OFF", Get<UISprite>("SteeringWheelControls").spriteName);
		Support.Run("tap SteeringModeButton");
		// Choosing steering swaps the two control sprites, and tapping Tutorials swaps the tab
		// sprites.
		Assert.Equal("STEERING-ON", Get<UISprite>("SteeringWheelControls").spriteName);
		Assert.Equal("TILT-OFF", Get<UISprite>("TiltControls").spriteName);
		Support.Run("tap TutorialsTab");
		Assert.Equal("TAB-P", Get<UISprite>("TutorialsTab").spriteName);
		Assert.Equal("TAB-N", Get<UISprite>("ControlsTab").spriteName);
	}
}
