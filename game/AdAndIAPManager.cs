/*
 * Keeps a single persistent manager that wraps the Android analytics, ad, billing and alert
 * plugins, with every unlock and counter stored in PlayerPrefs. Awake makes the first instance the
 * static manager, destroys later copies and subscribes static handlers to the plugin events once
 * per process. Purchases and restores both go through GiveItem, which maps a product id to
 * PlayerPrefs keys; RefreshStore then asks a GameManager in the scene to redraw its buy buttons.
 * Opening the rate link sets a flag, and the free auto repairs are paid on the next resume or
 * focus.
 */
using UnityEngine;
using System.Collections.Generic;

public class AdAndIAPManager : MonoBehaviour 
{
	public static AdAndIAPManager manager;

	private const string moreGamesURL = "https://play.example/store/apps/developer?id=DEVELOPER_NAME";
	private const string facebookURL = "https://facebook.example/GAME_PAGE";
	private const string twitterURL = "https://twitter.example/GAME_ACCOUNT";
	private const string rateUsURL = "market://details?id=APP_PACKAGE_NAME";
	private const string billingKey = "GOOGLE_PLAY_LICENSE_KEY";
	private const string rateNowButton = "Rate Now";
	// Every this many completed levels the rate us prompt comes up, until the player has rated.
	private const int rateUsLevelInterval = 5;
	private const int freeAutoRepairsForRating = 25;

	// Only these are owned for good; the auto repair packs are used up, so a restore skips them.
	private static readonly string[] restorableItems = { "unlimitedautorepair", "chapters12", "chapters34", "unlockalllevels", "unlockeverything" };

	/// <summary>
	/// Static, unlike the other flags, so it outlives any one instance.
	/// </summary>
	private static bool listening;
	private bool bannerCreated;
	/// <summary>
	/// Remembers what the current screen asked for, so smartToggleBannerAd can restore the banner
	/// without showing it on screens that hid it.
	/// </summary>
	private bool bannerWanted;
	private int interstitialCalls;
	private bool waitingForRatingReturn;

	void Awake()
	{
		// A duplicate destroys itself and returns before touching any plugin or PlayerPrefs.
		if(manager != null && manager != this)
		{
			Destroy(gameObject);
			return;
		}
		manager = this;
		DontDestroyOnLoad(gameObject);

		// First run: ads are on until something turns them off.
		if(!PlayerPrefs.HasKey("AdEnabled"))
		{
			PlayerPrefs.SetInt("AdEnabled", 1);
			PlayerPrefs.Save();
		}

		FlurryAndroid.onStartSession(GameConstants.FLURRY_ID);
		GoogleIAB.init(billingKey);
		// The plugin answers reach static handlers, hooked up once however many managers come and go.
		if(!listening)
		{
			listening = true;
			GoogleIABManager.purchaseSucceededEvent += OnPurchaseSucceeded;
			GoogleIABManager.purchaseFailedEvent += OnPurchaseFailed;
			GoogleIABManager.queryInventorySucceededEvent += OnRestoreSucceeded;
			GoogleIABManager.queryInventoryFailedEvent += OnRestoreFailed;
			EtceteraAndroidManager.alertButtonClickedEvent += OnAlertButtonClicked;
		}

		if(PlayerPrefs.GetInt("AdEnabled") == 1)
		{
			MoPubAndroid.requestInterstitial(GameConstants.INTERSTIT_ID);
		}
	}

	//==================================================	
	// Flurry
	//==================================================
	public void AddFlurryLog(string log)
	{
		FlurryAndroid.logEvent(log);
	}

	public void AddFlurryLogWithParameters(string log, Dictionary<string, string> parameters)
	{
		FlurryAndroid.logEvent(log, parameters);
	}

	//==================================================	
	// Ads: nothing shows while AdEnabled is not 1
	//==================================================
	public void CreateBannerAd()
	{
		if(!bannerCreated && PlayerPrefs.GetInt("AdEnabled") == 1)
		{
			MoPubAndroid.createBanner(GameConstants.MOPUB_ID);
			bannerCreated = true;
			bannerWanted = true;
		}
	}

	public void ToggleBannerAd(bool state)
	{
		bannerWanted = state;
		ShowBanner(state);
	}

	// Brings the banner back only if the screen underneath asked for one.
	public void smartToggleBannerAd(bool state)
	{
		ShowBanner(state && bannerWanted);
	}

	private void ShowBanner(bool state)
	{
		// hideBanner receives true unless the state is on and ads are enabled. For example,
		// ToggleBannerAd(true) with AdEnabled 0 still hides the banner.
		MoPubAndroid.hideBanner(!(state && PlayerPrefs.GetInt("AdEnabled") == 1));
	}

	// One interstitial every InterstitFreq level-over screens (the promo server sets it).
	public void ShowInterstitialAd()
	{
		if(PlayerPrefs.GetInt("AdEnabled") != 1)
		{
			return;
		}
		interstitialCalls++;
		// With InterstitFreq 3, calls 3, 6 and 9 show an ad; a value of 0 or below is clamped to
		// 1, so every call shows one. After each shown ad the next one is requested.
		if(interstitialCalls % Mathf.Max(1, Inters_YoyoImageCache.InterstitFreq) == 0)
		{
			MoPubAndroid.showInterstitial();
			MoPubAndroid.requestInterstitial(GameConstants.INTERSTIT_ID);
		}
	}

	//==================================================	
	// Rate us
	//==================================================
	public void CheckForRateUsPopUp()
	{
		if(PlayerPrefs.GetInt("RatedGame") == 1)
		{
			return;
		}
		// A missing key reads as 0, so the first completed level stores 1. The alert comes up at
		// counts 5, 10, 15 and so on.
		int levelsCompleted = PlayerPrefs.GetInt("RateUsLevelCount") + 1;
		PlayerPrefs.SetInt("RateUsLevelCount", levelsCompleted);
		PlayerPrefs.Save();
		if(levelsCompleted % rateUsLevelInterval == 0)
		{
			EtceteraAndroid.showAlert("Rate Us", "Enjoying the game? Please take a moment to rate it.", rateNowButton, "Later");
		}
	}

	private static void OnAlertButtonClicked(string button)
	{
		// The clicked label is compared with the same constant that was passed as the alert's
		// positive button.
		if(button == rateNowButton && manager != null)
		{
			manager.OpenRateUsLink();
		}
	}

	public void OpenRateUsLink()
	{
		// The shop's free auto repair offer pays out once, when the player comes back from rating.
		if(GameManager.ratedForFreeAutoRepair && PlayerPrefs.GetInt("RatedForFreeAutoRepair") == 0)
		{
			waitingForRatingReturn = true;
		}
		// RatedGame is set before the URL opens, so CheckForRateUsPopUp stops prompting from then
		// on.
		PlayerPrefs.SetInt("RatedGame", 1);
		PlayerPrefs.Save();
		Application.OpenURL(rateUsURL);
	}

	void OnApplicationPause(bool pauseStatus)
	{
		if(!pauseStatus)
		{
			GiveFreeAutoRepairsForRating();
		}
	}

	void OnApplicationFocus(bool focus)
	{
		if(focus)
		{
			GiveFreeAutoRepairsForRating();
		}
	}

	private void GiveFreeAutoRepairsForRating()
	{
		if(!waitingForRatingReturn)
		{
			return;
		}
		// The flag is cleared before paying, so when both pause and focus events fire on return,
		// the 25 repairs are still added only once.
		waitingForRatingReturn = false;
		PlayerPrefs.SetInt("AvailableAutoRepairs", PlayerPrefs.GetInt("AvailableAutoRepairs") + freeAutoRepairsForRating);
		PlayerPrefs.Save();
		GameManager shop = FindObjectOfType(typeof(GameManager)) as GameManager;
		if(shop != null && shop.ThankYouForRating != null)
		{
			shop.ThankYouForRating.SetActive(true);
		}
	}

	//==================================================	
	// Links and quit
	//==================================================
	public void QuitApplication()
	{
		Application.Quit();
	}

	public void OnMoreGamesClicked()
	{
		Application.OpenURL(moreGamesURL);
	}

	public void OpenFaceBookLink()
	{
		Application.OpenURL(facebookURL);
	}

	public void OpenTwitterLink()
	{
		Application.OpenURL(twitterURL);
	}

	public void OpenMailButtonClicked()
	{
		Application.OpenURL("mailto:?subject=" + MailEscape(GameConstants.AppName) + "&body=" + MailEscape(GameConstants.MAIL_SHARE_IPHONE));
	}

	private string MailEscape(string text)
	{
		// EscapeURL writes spaces as '+', which are swapped for %20 so the mail subject and body
		// show real spaces.
		return WWW.EscapeURL(text).Replace("+", "%20");
	}

	public void ShowEtceteraMessage(string title, string message, string button)
	{
		EtceteraAndroid.showAlert(title, message, button);
	}

	//==================================================	
	// In-app purchases
	//==================================================
	public void PurchaseItem(string sku)
	{
		GoogleIAB.purchaseProduct(sku);
	}

	public void RestorePurchases(GameObject button)
	{
		// The button argument is not used. Only the restorable product ids are queried.
		GoogleIAB.queryInventory(restorableItems);
	}

	private static void OnPurchaseSucceeded(string sku)
	{
		GiveItem(sku);
		RefreshStore();
	}

	private static void OnPurchaseFailed(string error)
	{
		EtceteraAndroid.showAlert("Purchase Failed", error, "OK");
	}

	private static void OnRestoreSucceeded(List<string> skus)
	{
		// Each returned id is granted again through GiveItem. For the restorable ids this only
		// sets flags to 1, so repeating a restore changes nothing.
		foreach(string sku in skus)
		{
			GiveItem(sku);
		}
		RefreshStore();
		EtceteraAndroid.showAlert("Restore Purchases", "Your purchases have been restored.", "OK");
	}

	private static void OnRestoreFailed(string error)
	{
		EtceteraAndroid.showAlert("Restore Purchases", error, "OK");
	}

	private static void GiveItem(string sku)
	{
		// An unknown id matches no case and changes nothing, though Save still runs afterwards.
		switch(sku)
		{
			case "twentyfiveautorepairs":
				AddAutoRepairs(25);
				// Only the 25 pack also records a Bought flag; the 60 pack just adds to the count.
				PlayerPrefs.SetInt("Bought25AutoRepairs", 1);
				break;
			case "sixtyautorepairs":
				AddAutoRepairs(60);
				break;
			case "unlimitedautorepair":
				PlayerPrefs.SetInt("UnlimitedAutoRepair", 1);
				break;
			case "chapters12":
				UnlockChapters(1, 2);
				break;
			case "chapters34":
				UnlockChapters(3, 4);
				break;
			case "unlockalllevels":
				UnlockChapters(1, 4);
				break;
			case "unlockeverything":
				UnlockChapters(1, 4);
				PlayerPrefs.SetInt("UnlimitedAutoRepair", 1);
				break;
		}
		PlayerPrefs.Save();
	}

	private static void AddAutoRepairs(int count)
	{
		PlayerPrefs.SetInt("AvailableAutoRepairs", PlayerPrefs.GetInt("AvailableAutoRepairs") + count);
	}

	private static void UnlockChapters(int first, int last)
	{
		// UnlockChapters(3, 4) sets Ch3Unlocked and Ch4Unlocked, while (1, 4) sets all four keys.
		for(int i = first; i <= last; i++)
		{
			PlayerPrefs.SetInt("Ch" + i + "Unlocked", 1);
		}
	}

	private static void RefreshStore()
	{
		GameManager shop = FindObjectOfType(typeof(GameManager)) as GameManager;
		// When the current scene has no GameManager, nothing is redrawn; the PlayerPrefs changes
		// are already saved.
		if(shop != null)
		{
			shop.UpdateAllStoreBuyButtons();
		}
	}
}
