/*
 * Survives scene loads and, once at startup, fetches the promo configuration, saves any new
 * interstitial frequency, then downloads the promo image into the static wwwUrl. bUrlLoad becomes
 * true only after that download finishes without error, and Inter_YoyoHeadImage checks it before
 * using the texture.
 */
using UnityEngine;
using System.Collections;

public class Inters_YoyoImageCache : MonoBehaviour 
{
	public static WWW wwwUrl;
	public static bool bUrlLoad;

	void Awake()
    {
        DontDestroyOnLoad(gameObject);	
		// Reset here so readers see false until Start's image download succeeds.
		bUrlLoad = false;
    }

	public static int InterstitFreq
	{
		get { return PlayerPrefs.GetInt("InterstitFreq"); }
		set { 
			
			PlayerPrefs.SetInt("InterstitFreq", value);
			PlayerPrefs.Save();
		}
	}

	IEnumerator Start () 
	{
		
		WWW req = new WWW("https://promo.example/games/init?game_id=csi_android_uni");
		yield return req;
		
		if (req.error == null)
		{
			var reqData = MiniJSON.jsonDecode(req.text) as Hashtable;
			var result = reqData["result"] as Hashtable;
			var promo = result != null ? result["ingame_promo"] as Hashtable : null;

			if(result != null)
			{
				int newFreq = InterstitFreq;

				if(result["interstitial_freq "] != null)
				{
					bool isInt = int.TryParse(result["interstitial_freq "].ToString().Trim(), out newFreq);				
					if(isInt)
					{
						InterstitFreq = newFreq;
					}
				}
			}

			if(promo != null)
			{
				wwwUrl = new WWW(promo["image_url"].ToString());
				yield return wwwUrl;
				bUrlLoad = wwwUrl.error == null;
			}
		}
	}

	void Update () 
	{	
	}
}
