/*
 * Covers the shop as reached from the case menu and from the level-over screen, the tabs and their
 * grayed-out states, ad banners and interstitials, options links, quitting, and purchases. Shop
 * enters the case carousel with the given prefs, opens the store and taps a tab, returning the
 * output. LevelOver plays a starter level until its time runs out, to reach the level-over home.
 * Purchases end in a failure alert unless GoogleIAB.TestGrantNextPurchase is first given the SKU,
 * as in the last theory.
 */
using UnityEngine;
using Xunit;
using static Support;

[Collection("Game")]
public class ShopTests
{
	static UISprite Sprite(string name) { return Get<UISprite>(name); }

	static string Shop(string tab, params string[] prefs)
	{
		MenuTests.ToCases(prefs);
		// The output of both taps is returned, so an alert raised by the tab tap itself can be
		// checked, as in RestoreFindsNothingOwned.
		return Support.Run("tap StoreButton", "tap " + tab);
	}

	[Fact]
	public void TheCaseMenuStoreButtonOpensTheShopOnItsChaptersPage()
	{
		MenuTests.ToCases();
		Support.Run("tap StoreButton");
		Assert.True(On("StoreGroup") && On("ChaptersGroup") && !On("DealsGroup"));
		Assert.Equal("TAB-P", Sprite("StoreChaptersTab").spriteName);
		Assert.Equal("SHOP", Get<UILabel>("TopLeftText").text);
	}

	[Fact]
	public void BuyAllOnTheNotEnoughStarsPopupOpensTheShop()
	{
		MenuTests.ToCases();
		Support.Run("swipe -250", "wait 1", "tap 1", "tap BuyAllLevels");
		Assert.False(On("ChapterUnlockPopup"));
		Assert.True(On("StoreGroup") && On("ChaptersGroup"));
	}

	[Fact]
	public void TabsSwitchThePages()
	{
		Shop("StoreDealsTab");
		Assert.True(On("DealsGroup") && !On("ChaptersGroup"));
		Assert.Equal("TAB-P", Sprite("StoreDealsTab").spriteName);
		Assert.Equal("TAB-N", Sprite("StoreChaptersTab").spriteName);
		Support.Run("tap StoreAutoRepairTab");
		Assert.True(On("AutoRepairGroup") && On("FreeAutoRepair") && !On("DealsGroup"));
		Assert.False(On("AutoRepairs25Group"));
	}

	[Fact]
	public void EveryBuyButtonIsRefusedWithAnAlertAndGrantsNothing()
	{
		Shop("StoreChaptersTab", "RatedForFreeAutoRepair=1");
		string o = Support.Run("tap BuyChapters12", "tap BuyChapters34", "tap BuyChapters1234", "tap StoreDealsTab", "tap BuyEverything",
			"tap StoreAutoRepairTab", "tap Buy25AutoRepairs", "tap Buy60AutoRepairs", "tap BuyUnlimitedAutoRepairs");
		// Splitting on the alert text gives one more piece than it has occurrences. All seven buy
		// buttons tapped above must fail.
		Assert.Equal(7, o.Split("[alert] Purchase Failed").Length - 1);
		foreach (string k in new[] { "AvailableAutoRepairs", "UnlimitedAutoRepair", "Ch1Unlocked", "Ch3Unlocked", "Bought25AutoRepairs" })
			Assert.Equal(0, PlayerPrefs.GetInt(k));
		Assert.Equal("Buy", Sprite("BuyUnlimitedAutoRepairs").spriteName);
	}

	[Fact]
	public void RestoreFindsNothingOwned()
	{
		Assert.Contains("[alert] Restore Purchases: No purchases to restore.", Shop("StoreRestoreTab"));
	}

	[Fact]
	public void ADealAlreadyOwnedSaysSoWithoutBilling()
	{
		// With packs Ch2, Ch3 and Ch4 unlocked plus unlimited repairs, the deal counts as owned
		// and no billing call is made. Dropping Ch4Unlocked sends the tap to billing, which
		// refuses it.
		string o = Shop("StoreDealsTab", "Ch2Unlocked=1", "Ch3Unlocked=1", "Ch4Unlocked=1", "UnlimitedAutoRepair=1") + Support.Run("tap BuyEverything");
		Assert.Contains("[alert] Already Purchased!", o);
		Assert.DoesNotContain("[billing] purchase", o);
		o = Shop("StoreDealsTab", "Ch2Unlocked=1", "Ch3Unlocked=1", "UnlimitedAutoRepair=1") + Support.Run("tap BuyEverything");
		Assert.Contains("[billing] purchase of unlockeverything refused", o);
	}

	[Fact]
	public void RatingForFreeRepairsGrantsThemOnceOnReturn()
	{
		Shop("StoreAutoRepairTab");
		Support.Run("tap FreeAutoRepairButton");
		Assert.True(On("RateUsFirst") && !On("StoreChaptersTab"));
		Assert.Contains("[url] market://", Support.Run("tap RateUsButton"));
		Assert.Equal(0, PlayerPrefs.GetInt("AvailableAutoRepairs"));
		// The 25 repairs arrive only after two pause and resume cycles following the rate link;
		// right after the link the count is still 0.
		Support.Run("pause", "resume", "pause", "resume");
		Assert.Equal(25, PlayerPrefs.GetInt("AvailableAutoRepairs"));
		Assert.True(On("ThankYouForRating"));
		Support.Run("tap ThanksOKButton");
		Assert.True(On("AutoRepairs25Group") && On("StoreChaptersTab") && !On("ThankYouForRating"));
	}

	[Fact]
	public void UnlimitedRepairsGrayOutTheRepairButtons()
	{
		Shop("StoreAutoRepairTab", "UnlimitedAutoRepair=1");
		Assert.Equal("AutoRepairInfinityDisabled", Sprite("UnlimitedAutoRepairBG").spriteName);
		Assert.Equal("AutoRepair60Disabled", Sprite("60AutoRepairBG").spriteName);
		Assert.False(On("BuyUnlimitedAutoRepairs") || On("Buy60AutoRepairs") || On("FreeAutoRepairButton"));
		// Adding RatedForFreeAutoRepair=1 also grays the 25-repair background and hides its buy
		// button.
		Shop("StoreAutoRepairTab", "UnlimitedAutoRepair=1", "RatedForFreeAutoRepair=1");
		Assert.Equal("AutoRepair25Disabled", Sprite("25AutoRepairBG").spriteName);
		Assert.False(On("Buy25AutoRepairs"));
	}

	[Fact]
	public void TheBannerHidesOnTheCarouselAndShowsOnTheLevelGrids()
	{
		MenuTests.ToCases("FreeChapter=1");
		Assert.Contains("[ads] banner shown", Support.Run("tap 0"));
		Assert.Contains("[ads] banner hidden", Support.Run("tap BackButton"));
	}

	[Fact]
	public void QuitFromTheCaseMenusConfirmation()
	{
		MenuTests.ToCases();
		// The activate command shows the dialog directly: No hides it, and Yes quits.
		Support.Run("activate QuitConfirmation", "tap No");
		Assert.False(On("QuitConfirmation"));
		Assert.Contains("[app] quit", Support.Run("activate QuitConfirmation", "tap Yes"));
	}

	// A starter level (80 s) played until its time runs out, with an interstitial due at every level over.
	static string LevelOver()
	{
		// FreeChapter=1 lets tap 0 open the grid straight away, and Case1Progress=19 is stored
		// before the grid opens.
		MenuTests.ToCases("FreeChapter=1", "Case1Progress=19");
		// The promo server's frequency lands when its answer arrives; one a level over is set after it.
		for (int i = 0; i < 100 && !Inters_YoyoImageCache.bUrlLoad; i++) Support.Run("wait 0.1");
		PlayerPrefs.SetInt("InterstitFreq", 1);
		Support.Run("tap 0", "tap Ch3:Lv3", "wait 0.1", "tap PopUpOkButton");
		// 82 s runs past the 80 s limit, so this run's output holds the banner and interstitial
		// lines of the level-over screen.
		return Support.Run("wait 82");
	}

	[Fact]
	public void TheLevelOverHomeShowsTheBannerAndAnInterstitial()
	{
		string o = LevelOver();
		Assert.True(On("HomeGroup"));
		Assert.Contains("[ads] banner shown", o);
		Assert.Contains("[ads] interstitial shown", o);
	}

	[Fact]
	public void TheLevelOverStoreButtonOpensTheShop()
	{
		LevelOver();
		Support.Run("tap StoreButton");
		Assert.True(On("StoreGroup") && On("ChaptersGroup") && !On("HomeGroup"));
	}

	[Fact]
	public void TheOptionsLinksOpenTheirAddresses()
	{
		LevelOver();
		string o = Support.Run("tap OptionsButton", "tap FacebookButton", "tap TwitterButton", "tap MailButton", "tap RateUsButton", "tap MoreGamesButton");
		foreach (string url in new[] { "https://facebook.example/", "https://twitter.example/", "mailto:", "market://", "https://play.example/" })
			Assert.Contains("[url] " + url, o);
	}

	[Fact]
	public void QuitFromALevelsConfirmation()
	{
		MenuTests.ToCases("FreeChapter=1");
		Support.Run("tap 0", "tap Ch1:Lv1", "wait 0.1", "activate QuitConfirmation");
		Assert.Contains("[app] quit", Support.Run("tap Yes"));
	}

	[Theory]
	[InlineData("StoreAutoRepairTab", "Buy25AutoRepairs", "twentyfiveautorepairs", "Buy", "AvailableAutoRepairs=25,Bought25AutoRepairs=1")]
	[InlineData("StoreAutoRepairTab", "Buy60AutoRepairs", "sixtyautorepairs", "Buy", "AvailableAutoRepairs=60,Bought25AutoRepairs=0")]
	[InlineData("StoreAutoRepairTab", "BuyUnlimitedAutoRepairs", "unlimitedautorepair", "Buy_Disabled", "UnlimitedAutoRepair=1,AvailableAutoRepairs=0")]
	[InlineData("StoreChaptersTab", "BuyChapters12", "chapters12", "Buy_Disabled", "Ch1Unlocked=1,Ch2Unlocked=1,Ch3Unlocked=0")]
	[InlineData("StoreChaptersTab", "BuyChapters34", "chapters34", "Buy_Disabled", "Ch3Unlocked=1,Ch4Unlocked=1,Ch2Unlocked=0")]
	[InlineData("StoreChaptersTab", "BuyChapters1234", "unlockalllevels", "Buy_Disabled", "Ch1Unlocked=1,Ch4Unlocked=1,UnlimitedAutoRepair=0")]
	[InlineData("StoreDealsTab", "BuyEverything", "unlockeverything", "Buy_Disabled", "Ch2Unlocked=1,Ch3Unlocked=1,UnlimitedAutoRepair=1")]
	public void APaidPurchaseGrantsWhatItsSkuNamesAndRefreshesTheShop(string tab, string button, string sku, string sprite, string grants)
	{
		Shop(tab, "RatedForFreeAutoRepair=1");
		UISprite buy = Sprite(button);
		// Without this call every buy button fails, as
		// EveryBuyButtonIsRefusedWithAnAlertAndGrantsNothing shows; with it, the next purchase of
		// this SKU succeeds.
		GoogleIAB.TestGrantNextPurchase(sku);
		Assert.Contains("[billing] purchased " + sku, Support.Run("tap " + button));
		// Each grant is a Key=value pair checked against PlayerPrefs. Zeros confirm that a
		// purchase leaves other items alone; for example, chapters12 leaves Ch3Unlocked at 0.
		foreach (string g in grants.Split(','))
			Assert.Equal(int.Parse(g.Split('=')[1]), PlayerPrefs.GetInt(g.Split('=')[0]));
		// The sprite reference was taken before the tap. Afterwards it reads Buy_Disabled for the
		// unlimited, chapter and deal items, and stays Buy for the 25 and 60 repair packs.
		Assert.Equal(sprite, buy.spriteName);
	}
}
