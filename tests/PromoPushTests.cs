/*
 * Checks the promo config and image fetched at start, the YoYo widget on the level-over screen,
 * push registration, and pushed badges and addresses. Replies from the promo and push servers
 * arrive in real time, so Until polls frame by frame until a condition on the output gathered so
 * far holds. It fails after 10 s of wall-clock time. Level and LevelOver build on Until to wait
 * for the promo image before the level ends, and the tests then read the badge, the yoyo textures
 * or the recorded registrations.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static Support;

// The promo YoYo and push notifications, against the stand-in promo and push servers.
[Collection("Game")]
public class PromoPushTests
{
	// Frames run until done holds for the output so far; the servers answer on their own threads, in real time.
	static string Until(Func<string, bool> done)
	{
		string o = "";
		// Each pass advances 0.1 s of game time and appends that run's output. The limit is real
		// time measured by the Stopwatch, so slow frames mean fewer passes.
		for (var clock = Stopwatch.StartNew(); !done(o) && clock.Elapsed.TotalSeconds < 10; ) o += Support.Run("wait 0.1");
		// The condition is checked once more after the loop, so a timeout fails the test instead
		// of returning partial output.
		Assert.True(done(o));
		return o;
	}

	// Level 1 of the first case, as the case menu loads it (once the promo image is in, when asked).
	static string Level(bool promo = false)
	{
		string o = Support.Play(1, 1);
		// The image flag is waited on, but what is returned is Play's output.
		if (promo) Until(_ => Inters_YoyoImageCache.bUrlLoad);
		return o;
	}

	// The level played to its level-over screen.
	static void LevelOver()
	{
		Level(true);
		// The same drive as LevelTests' Drive(4.7f): gas at 50 for 4.7 s reaches the end spot of
		// level 1.
		Support.Run("tap PopUpOkButton", "press SliderBar", "drag SliderBar 0 50", "wait 4.7", "release", "wait 5");
		Assert.True(On("HomeGroup"));
	}

	static GameObject Badge { get { return Engine.AllObjects().First(g => g.name == "Badge"); } }
	static string BadgeText { get { return Engine.AllObjects().First(g => g.name == "BadgeLabel").GetComponent<UILabel>().text; } }

	[Fact]
	public void AtStartThePromoConfigSetsTheFrequencyAndItsImageIsFetched()
	{
		Support.Start();
		// The pref is set to 7 first, and the promo config's answer replaces it with 3. The
		// fetched image is 16 pixels wide.
		PlayerPrefs.SetInt("InterstitFreq", 7);
		Until(_ => Inters_YoyoImageCache.bUrlLoad);
		Assert.Equal(3, PlayerPrefs.GetInt("InterstitFreq"));
		Assert.Equal(16, Inters_YoyoImageCache.wwwUrl.texture.width);
	}

	[Fact]
	public void AtLevelOverTheYoyoShowsThePromoImageAndRolls()
	{
		LevelOver();
		Support.Run("wait 1.1");
		Assert.True(On("YoyoButton"));
		// The yoyo head uses the very texture object held in the cache, not a copy, as Assert.Same
		// checks.
		Assert.Same(Inters_YoyoImageCache.wwwUrl.texture, GameObject.Find("YoyoHead").renderer.material.mainTexture);
		Assert.True(GameObject.Find("YoyoTyre").animation.IsPlaying("YoyoTyreRoll"));
	}

	[Fact]
	public void TappingTheYoyoOpensThePromoOrAlertsWhenOffline()
	{
		LevelOver();
		// While offline, the tap raises the not-connected alert and opens no address; the network
		// is back on before the second tap.
		string o = Support.Run("network off", "tap YoyoButton", "network on");
		Assert.Contains("[alert] Not Connected: Network not available!", o);
		Assert.DoesNotContain("[url]", o);
		o = Support.Run("tap YoyoButton");
		// The lambda joins the tap's output with Until's own, because the address line may already
		// be in the tap's output.
		o += Until(x => (o + x).Contains("[url]"));
		Assert.Contains("[url] http://example.com/promo", o);
	}

	[Fact]
	public void TheDeviceRegistersWithThePushServer()
	{
		string o = Level();
		// The registration id is taken from the level's output. Last picks the newest server
		// record for it, in case the device registered more than once.
		string id = Regex.Match(o, @"registration id (\S+)").Groups[1].Value;
		Until(_ => Host.Server.Registrations.Any(r => r["registration_id"] == id));
		var reg = Host.Server.Registrations.Last(r => r["registration_id"] == id);
		Assert.Equal(("YOUR_PNS_APP_ID", "1.0", "production"), (reg["app_id"], reg["app_version"], reg["apns_env"]));
	}

	[Fact]
	public void APushSetsTheBadgeShowsItsCountAndOpensItsAddress()
	{
		Level();
		// The push payload is JSON with the badge as a string. After 2.1 s the address has been
		// opened, and the badge count of 4 is stored and shown.
		string o = Support.Run("tap PopUpOkButton", "push {\"badge\":\"4\",\"open_url\":\"http://example.com/news\"}", "wait 2.1");
		Assert.Contains("[url] http://example.com/news", o);
		Assert.Equal(4, GoogleCloudMessaging.getBadge());
		Assert.True(Badge.activeSelf);
		Assert.Equal("4", BadgeText);
		Support.Run("push {\"badge\":\"6\",\"open_url\":\"\"}", "wait 2.1");
		Assert.Equal("6", BadgeText);
	}

	[Fact]
	public void TheOptionsScreenShowsTheBadgeAndMoreGamesHidesIt()
	{
		LevelOver();
		Support.Run("push {\"badge\":\"2\",\"open_url\":\"\"}", "wait 2.1", "tap OptionsButton");
		Assert.True(On("Badge"));
		Assert.Equal("2", BadgeText);
		Support.Run("tap MoreGamesButton");
		Assert.False(On("Badge"));
	}
}
