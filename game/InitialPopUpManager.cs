/*
 * Shows one chapter introduction pop-up over a background and hides the banner ad while it is
 * open. ShowPopUp picks the panel from the case name, remembers it and sets the static
 * CasePopUpShown flag. OnCaseStartButtonClicked hides that panel and the background, brings the
 * banner back only when ads are enabled in PlayerPrefs, and clears the flag.
 */
using UnityEngine;

public class InitialPopUpManager : MonoBehaviour 
{
	/// <summary>
	/// Static, so any script can check whether a case pop-up is open.
	/// </summary>
	public static bool CasePopUpShown = false;

	public GameObject FreeChapter;
	public GameObject Case2;
	public GameObject Case3;
	public GameObject Case4;
	public GameObject Case5;
	public GameObject PopUpBG;
	
	private GameObject currentPopUp;

	void Start () 
	{
	}
	
	void Update () {
	
	
	}

	public void ShowPopUp(string CaseName)
	{
	    PopUpBG.gameObject.SetActive(true);
		// Names map one step ahead: "Case1" opens the Case2 panel, "Case4" opens Case5. An
		// unmatched name shows only the background and leaves currentPopUp unchanged.
		switch(CaseName)
		{
		case "FreeChapter":
			FreeChapter.gameObject.SetActive(true);
			currentPopUp = FreeChapter;
			print("Inside ShowPopUp for chapter " + CaseName);
			CasePopUpShown = true;
			MoPubAndroid.hideBanner(true);
			break;
		case "Case1":
			Case2.gameObject.SetActive(true);
			currentPopUp = Case2;
			print("Inside ShowPopUp for chapter " + CaseName);
			CasePopUpShown = true;
			MoPubAndroid.hideBanner(true);
			break;
		case "Case2":
			Case3.gameObject.SetActive(true);
			currentPopUp = Case3;
			print("Inside ShowPopUp for chapter " + CaseName);
			CasePopUpShown = true;
			MoPubAndroid.hideBanner(true);
			break;
		case "Case3":
			Case4.gameObject.SetActive(true);
			currentPopUp = Case4;
			print("Inside ShowPopUp for chapter " + CaseName);
			CasePopUpShown = true;
			MoPubAndroid.hideBanner(true);
			break;
		case "Case4":
			Case5.gameObject.SetActive(true);
			currentPopUp = Case5;
			print("Inside ShowPopUp for chapter " + CaseName);
			CasePopUpShown = true;
			MoPubAndroid.hideBanner(true);
			break;
		}
	}

	private void OnCaseStartButtonClicked()
	{
		// Relies on ShowPopUp having set currentPopUp first.
		currentPopUp.SetActive(false);
		PopUpBG.gameObject.SetActive(false);
		
		if(PlayerPrefs.GetInt("AdEnabled") == 1)
		{
			MoPubAndroid.hideBanner(false);
		}
		CasePopUpShown = false;
	}
}
