/*
 * Handles a promo tap. When the network is reachable, it fetches the promo configuration, stores
 * any new interstitial frequency in PlayerPrefs and opens the promo's click link.
 */
using UnityEngine;
using System.Collections;

public class Inters_Yoyo : MonoBehaviour 
{
	WWW wwwUrl;

	/// <summary>
	/// Uses the same PlayerPrefs key as Inters_YoyoImageCache.InterstitFreq, and every set is saved
	/// at once.
	/// </summary>
	public static int InterstitFreq
	{
		get { return PlayerPrefs.GetInt("InterstitFreq"); }
		set { 
			
			PlayerPrefs.SetInt("InterstitFreq", value);
			PlayerPrefs.Save();
		}
	}

	void Start () 
	{

	}

	private void ImplementInterstitial()
	{
		AdAndIAPManager.manager.AddFlurryLog("Promo Clicked");
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			EtceteraAndroid.showAlert("Not Connected", "Network not available!", "OK");			
		}
		else
		{
			print ("It Works Sir!");
			StartCoroutine("ImplementInters");
			print ("IntersStarted");
		}
	}

	IEnumerator ImplementInters()
	{
		Debug.Log("Getting Interstits");
		WWW req = new WWW("https://promo.example/games/init?game_id=csi_android_uni");
		yield return req;
		
		if (req.error == null)
		{
			// Expects the response to decode to a table; result and promo are each null-checked on
			// their own.
			var reqData = MiniJSON.jsonDecode(req.text) as Hashtable;
			var result = reqData["result"] as Hashtable;
			var promo = result != null ? result["ingame_promo"] as Hashtable : null;

			if(result != null)
			{
				// Starts from the stored value, and only a successful parse is saved: "5 " becomes
				// 5, while "five" leaves the setting unchanged.
				int newFreq = InterstitFreq;

				if(result["interstitial_freq "] != null)
				{
					bool isInt = int.TryParse(result["interstitial_freq "].ToString().Trim(), out newFreq);				
					if(isInt)
					{
						InterstitFreq = newFreq;
						Debug.Log("New Freq is " + InterstitFreq);
					}
				}
			}

			if(promo != null)
			{
				Debug.Log("ResultProm: " + promo["image_url"].ToString());
				Debug.Log("ClickUrl: " + promo["click_url"].ToString());

				Application.OpenURL(promo["click_url"].ToString());
			}
		}
	}

	void Update () 
	{	
	}
}
