/*
 * Drives the title screen: it starts Play Games services, plays the intro animation at half speed
 * and reveals the menu buttons when the animation's completion callback fires. The first tap on
 * continue shows a welcome screen and stores FirstRun; later taps go straight to loading the
 * chapter menu, which restores normal time scale. It also toggles the saved sound setting,
 * switches the sign-in button sprite every frame to match the sign-in state, opens a quit
 * confirmation on Escape and forwards analytics events through AdAndIAPManager.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MainMenuControl : MonoBehaviour 
{

	public UISprite soundButtonUISprite;

	public tk2dAnimatedSprite bgAnim;
	public AudioSource bgAnimSound;
	public GameObject loadingScreen;
	public GameObject quitConfirmationScreen;
	public GameObject IntroBG, BtnTapToContinue, WelcomeSprite, GPlusSignInButton, moreGamesButton, playButton, horizontalBar;
	/// <summary>
	/// True until the first Update, which schedules StartAnimation once and clears it.
	/// </summary>
	bool animationFlag;
	float timeTaken;
	bool clicked;
	UISprite googleSprite;
	Dictionary<string, string> logParameters;

	// Use this for initialization
	void Start () 
	{
		Application.targetFrameRate = 60;

		PlayGameServices.init("YOUR_CLIENT_ID.apps.googleusercontent.com", true, true, true);
		logParameters = new Dictionary<string, string>();
		logParameters.Add("Screen", "Home");

		print("Width = " + Screen.width);
		print("Height = " + Screen.height);
		print("Aspect ratio = " + Convert.ToDouble(Screen.width)/Convert.ToDouble(Screen.height));

		double aspectRatio = Convert.ToDouble(Screen.width)/Convert.ToDouble(Screen.height);

		WelcomeSprite.SetActive(false);
		playButton.SetActive(false);

		// Halves scaled time for the menu; PlayButtonClicked sets it back to 1 before loading the
		// next scene.
		Time.timeScale = 0.5f;
		animationFlag = true;
		googleSprite = GPlusSignInButton.gameObject.GetComponent<UISprite>();
		// When the intro clip completes, IntroScreenComplete hides it and shows the more-games,
		// play and bar objects.
		bgAnim.animationCompleteDelegate = IntroScreenComplete;
	}


	void StartAnimation()
	{
		if(PlayerPrefs.GetInt("SoundEnabled") == 1)
		{
			bgAnimSound.Play();	
		}
	}

	public void OnGooglePlusSignIn()
	{
		print("G+ clicked.");
		if(PlayGameServices.isSignedIn())
		{
			PlayGameServices.signOut();
			AdAndIAPManager.manager.AddFlurryLogWithParameters("Google Sign Out", logParameters);
			clicked = true;
		}
		else
		{
			PlayGameServices.authenticate();
			AdAndIAPManager.manager.AddFlurryLogWithParameters("Google Sign In", logParameters);
			clicked = true;
		}
	}

	public void IntroScreenComplete(tk2dAnimatedSprite sprite, int clipId)
	{
		bgAnim.gameObject.renderer.enabled = false;
		NGUITools.SetActive(moreGamesButton, true);
		NGUITools.SetActive(playButton, true);
		NGUITools.SetActive(horizontalBar, true);
	}

	// Update is called once per frame
	void Update () 
	{
		if(PlayGameServices.isSignedIn()){
				googleSprite.spriteName = "GPlusSignOut";
		}else{
			googleSprite.spriteName = "GPlusSignIn";
		}

		if(animationFlag)
		{
			// Invoke counts in scaled time, so at timeScale 0.5 the 0.1 s delay lasts about 0.2 s
			// of real time.
			Invoke("StartAnimation", 0.1f);
			animationFlag = false;
		}

		if(Input.GetKeyUp(KeyCode.Escape))
		{
			NGUITools.SetActive(quitConfirmationScreen, true);
		}
	}

	void TapToContinueClicked()
	{
		moreGamesButton.SetActive(false);
		GPlusSignInButton.SetActive(false);
		// GetInt returns 0 for an unset key, so the very first tap shows the welcome screen and
		// later taps start the game.
		if(PlayerPrefs.GetInt("FirstRun") == 1)
		{
			PlayButtonClicked();
		}
		else
		{
			print("Turn off the intro BG.");
			PlayerPrefs.SetInt("FirstRun", 1);
			IntroBG.SetActive(false);
			BtnTapToContinue.SetActive(false);
			WelcomeSprite.SetActive(true);
			playButton.SetActive(true);
		}
	}

	void PlayButtonClicked()
	{
		print("Play button clicked");

		Destroy(IntroBG);
		Time.timeScale = 1;
		// Places the loading screen at the centre with z -15 while ChapterMenu loads
		// asynchronously.
		loadingScreen.transform.localPosition = new Vector3(0, 0, -15);

		PlayerPrefs.SetInt("ShowLevelsOnChapterMenuScene", 0);
		PlayerPrefs.SetInt("FromStarterSection", 1);
		// Saved before the asynchronous load begins.
		PlayerPrefs.Save();
		AddFlurryLog("Start Game");
		Application.LoadLevelAsync ( "ChapterMenu" );
	}

	void MoreGamesButtonClicked()
	{
		print("MoreGames Clicked.");
		AdAndIAPManager.manager.OnMoreGamesClicked();
	}

	void SoundButtonClicked()
	{
		if(PlayerPrefs.GetInt("SoundEnabled") == 1)
		{
			PlayerPrefs.SetInt("SoundEnabled", 0);
			PlayerPrefs.Save();
		}
		else
		{
			PlayerPrefs.SetInt("SoundEnabled", 1);
			PlayerPrefs.Save();
		}
		// Applies the new setting at once by switching the sprite and the global listener volume.
		UpdateSoundButtonDisplay();
	}

	void UpdateSoundButtonDisplay()
	{
		if(PlayerPrefs.GetInt("SoundEnabled") == 1)
		{
			soundButtonUISprite.spriteName = "SOUND-ON-N";
			AudioListener.volume = 1;
		}
		else
		{
			soundButtonUISprite.spriteName = "SOUND-OFF-N";
			AudioListener.volume = 0;
		}
	}

	void QuitConfirmationYes()
	{
		print("Quit the game from MainMenu");
		// Unity object test: false when the manager is null or destroyed.
		if(AdAndIAPManager.manager)
		{
			AdAndIAPManager.manager.QuitApplication();
		}
	}

	void QuitConfirmationNo()
	{
		NGUITools.SetActive(quitConfirmationScreen, false);
	}

	void AddFlurryLog(string log)
	{
		if(AdAndIAPManager.manager)
		{
			AdAndIAPManager.manager.AddFlurryLog(log);
		}
	}
}
