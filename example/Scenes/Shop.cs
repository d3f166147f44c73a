// The shop group shared by the store prefab and the chapter scenes' UI root: tabs, pages, buy buttons, the free-repair offer.
using UnityEngine;

public static partial class Scenes
{
	// Builds the shop group (hidden) under uiRoot and wires GameManager's shop fields; its buttons send to gm's object.
	public static GameObject Shop(GameObject uiRoot, GameManager gm)
	{
		// t is GameManager's own object and receives every buy and tab message. The store group
		// and each page below start inactive.
		GameObject t = gm.gameObject, shop = gm.storeGroup = Build.Go("StoreGroup", uiRoot, false);
		// Returns the sprite added to the new button. Its sprite name defaults to Buy; the tabs
		// pass TAB-N instead.
		UISprite Buy(GameObject parent, string name, string function, string sprite = "Buy")
		{
			return Build.Button(parent, name, t, function).Add<UISprite>(s => s.spriteName = sprite);
		}

		// The four tabs, in the order of storeButtons/storeButtonLabels: auto repair, chapters, deals, restore.
		string[] tabs = { "StoreAutoRepairTab", "StoreChaptersTab", "StoreDealsTab", "StoreRestoreTab" };
		string[] tabHandlers = { "OnStoreAutoRepairButtonClicked", "OnStoreChaptersButtonClicked", "OnStoreDealsButtonClicked", "OnRestorePurchasesClicked" };
		string[] tabTexts = { "AUTO REPAIR", "CHAPTERS", "DEALS", "RESTORE PURCHASES" };
		// The four arrays share the order of the tabs array, so push[0] is the auto repair tab and
		// push[3] the restore tab.
		var push = new UIPushButton[4];
		gm.storeButtons = new GameObject[4];
		gm.storeButtonLabels = new UILabel[4];
		for (int i = 0; i < 4; i++)
		{
			UISprite sp = Buy(shop, tabs[i], tabHandlers[i], "TAB-N");
			gm.storeButtons[i] = sp.gameObject;
			push[i] = sp.gameObject.Add<UIPushButton>(p => { p.target = sp; p.normalSprite = "TAB-N"; p.pressedSprite = "TAB-P"; });
			gm.storeButtonLabels[i] = Build.Label(sp.gameObject, "Label", tabTexts[i]);
		}
		gm.StoreAutoRepairPushButton = push[0];
		gm.StoreChaptersPushButton = push[1];
		gm.StoreDealsPushButton = push[2];
		gm.StoreRestorePurchasesPushButton = push[3];

		// Auto repair page: the free offer (rate us for 25 repairs), then the 25, 60 and unlimited packs with their backgrounds.
		GameObject ar = gm.storeAutoRepairGroup = Build.Go("AutoRepairGroup", shop, false);
		gm.FreeAutoRepair = Build.Go("FreeAutoRepair", ar, false);
		// The free offer's button is built inside an inactive FreeAutoRepair group, and that
		// button's object is what AutoRepairFreeBG holds.
		gm.AutoRepairFreeBG = Buy(gm.FreeAutoRepair, "FreeAutoRepairButton", "OnFreeAutoRepairClicked", "AutoRepair25_free").gameObject;
		string[] packs = { "25", "60", "Unlimited" };
		string[] packHandlers = { "On25AutoRepairsButtonClicked", "On60AutoRepairsButtonClicked", "OnUnlimitedAutoRepairsButtonClicked" };
		var groups = new GameObject[3];
		var backs = new GameObject[3];
		var buys = new UISprite[3];
		for (int i = 0; i < 3; i++)
		{
			// For i = 1 this builds AutoRepairs60Group, the background sprite AutoRepair60, the
			// button Buy60AutoRepairs calling On60AutoRepairsButtonClicked, and the label "60 AUTO
			// REPAIRS". ToUpper turns Unlimited into "UNLIMITED".
			groups[i] = ar.Child("AutoRepairs" + packs[i] + "Group");
			backs[i] = Build.Sprite(groups[i], packs[i] + "AutoRepairBG", "AutoRepair" + packs[i]).gameObject;
			buys[i] = Buy(groups[i], "Buy" + packs[i] + "AutoRepairs", packHandlers[i]);
			Build.Label(groups[i], packs[i] + "AutoRepairsButtonLabel", packs[i].ToUpper() + " AUTO REPAIRS");
		}
		gm.AutoRepairs25Group = groups[0]; gm.AutoRepairs60Group = groups[1]; gm.AutoRepairsUnlimitedGroup = groups[2];
		gm.AutoRepair25BG = backs[0]; gm.AutoRepair60BG = backs[1]; gm.UnlimitedAutoRepairBG = backs[2];
		gm.autoRepair25Button = buys[0]; gm.autoRepair60Button = buys[1]; gm.unlimitedAutoRepairButton = buys[2];

		GameObject ch = gm.storeChaptersGroup = Build.Go("ChaptersGroup", shop, false);
		gm.chapters12Button = Buy(ch.Child("Chapters12"), "BuyChapters12", "Chapter12BuyButtonClicked");
		// The inner assignment stores the Chapters34 group object in chapter34Button, and the
		// outer one stores the buy sprite in chapters34Button. The next line follows the same
		// pattern for Chapters1234.
		gm.chapters34Button = Buy(gm.chapter34Button = ch.Child("Chapters34"), "BuyChapters34", "Chapter34BuyButtonClicked");
		gm.chapters1234Button = Buy(gm.chapter1234Button = ch.Child("Chapters1234"), "BuyChapters1234", "OnUnlockAllChaptersButtonClicked");
		Build.Label(gm.chapter1234Button, "Chapter1234ButtonLabel", "ALL 80 LEVELS");

		gm.storeDealsGroup = Build.Go("DealsGroup", shop, false);
		GameObject deal = gm.storeDealsGroup.Child("UnlockEverything");
		gm.unlockEverythingButton = Buy(deal, "BuyEverything", "OnUnlockEverythingButtonClicked");
		Build.Label(deal, "UnlockEverythingButtonLabel", "UNLOCK EVERYTHING");

		gm.storeRestorePurchases = Build.Go("RestoreGroup", shop, false);
		Build.Button(gm.storeRestorePurchases, "RestoreInfoButton", t, "OnRestorePurchasesButtonClicked");

		// Both rating popups start inactive. AdAndIAPManager switches ThankYouForRating on when it
		// pays out the free repairs.
		gm.RateUsFirst = Build.Go("RateUsFirst", shop, false);
		Build.Button(gm.RateUsFirst, "RateUsButton", t, "FreeAutoRepairOKClicked");
		Build.Button(gm.RateUsFirst, "RateUsLaterButton", t, "DismissFreeAutoRepairPopUp");
		gm.ThankYouForRating = Build.Go("ThankYouForRating", shop, false);
		Build.Button(gm.ThankYouForRating, "ThanksOKButton", t, "ThanksForRatingOKClicked");
		return shop;
	}
}
