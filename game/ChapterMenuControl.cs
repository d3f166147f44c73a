/*
 * Drives the chapter ("case") selection scene: a swipeable carousel of chapter buttons, a two-page
 * grid of level buttons, and settings, store and trophy screens that share one UI. Awake reads
 * saved progress and flags from PlayerPrefs, lays out the carousel, embeds a store group taken
 * from a loaded prefab, and opens the carousel, a level grid or the first-run settings demo.
 * Update handles per-frame input: dragging and snapping the carousel, easing the centred chapter
 * to its enlarged scale, swiping between level pages, and Escape. Each screen-opening method
 * records its screen in openedScreens through UpdateScreens, and BackButtonClicked pops that list
 * to reopen the previous screen. A chosen level is written to PlayerPrefs before its chapter scene
 * is loaded.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChapterMenuControl : MonoBehaviour {


	
	/// <summary>
	/// Star totals indexed by chapter; SetUpChaptersAndLevels shows a chapter's lock overlay while
	/// TotalStarCount is below its entry. Chapter 0 is never checked. Example: with 70 stars,
	/// chapters 1 (25) and 2 (60) lose the overlay, while chapters 3 (120) and 4 (200) keep it.
	/// </summary>
	public static int[] kStartsRequiredToUnlockChapters = new int[] {0, 25, 60, 120, 200};

	
	/// <summary>
	/// Screens recorded in openedScreens; newScreen holds the one most recently opened.
	/// BackButtonClicked only knows how to reopen some of these, and Escape acts only on
	/// onChapters, the two level screens and onStore.
	/// </summary>
	public enum ChaptersScreen
	{
		onChapters,
		onStarterLevels,
		onPackLevels,
		onSettings,
		onSettingsDemoFirstTime,
		onTrophies,
		onStore,
		onSettingsTutorials,
		none
	}
	
	public GameObject topRightButtonsOffset;
	
	/// <summary>
	/// When true, Update records the pointer position and returns before any carousel, level or
	/// Escape handling. Updating lastTouchPosition keeps a drag from jumping once input resumes.
	/// </summary>
	public bool IgnoreTouches
	{
		get
		{
			return ignoreTouches;
		}
		set
		{
			ignoreTouches = value;
		}
	}

	public GameObject starCount;

	public GameObject InitialPopUp;

	/// <summary>
	/// Captured in Awake so HomeButtonClicked and BackButtonClicked can put the star counter back
	/// after BuyAllChapters pushes it 10 units along z.
	/// </summary>
	private Vector3 starCountDefaultPosition; 

	public GameObject homesButton;
	public GameObject storeButton;
	public GameObject[] chapterButtons;
	public GameObject chaptersPlane;
	public GameObject[] levelButtons;
	public GameObject[] starterLevelButtons;
	public GameObject levelsPlane;
    public GameObject freeLevelsParent;
	public GameObject lockedLevelsParent;
	public GameObject[] levelsPlaneSlides;
	public UISprite[] chapterPageIndicators;
	public UISprite[] levelPageIndicators;
	public GameObject FirstTimeSettingsBottomStrip;
	public GameObject FirstTimeSettingsControlsButton;
	public GameObject FirstTimeSettingsTutorialsButton;
	public GameObject FirstTimeSettingsAutorepairButton;

	public UISprite trophiesButton;
	public UISprite settingsButton;
	public UISprite homeButton;

	public GameObject settingsObject;
	public GameObject trophiesObject;
	public GameObject chapterPageIndicatorObject;
	public GameObject levelPageIndicatorObject;
	public GameObject chapter1PositionObject;
	public GameObject dummyRightObject;
	public UISprite soundBackGround;
	public UISprite rightHandSelectBox;
	public UISprite leftHandSelectBox;
	public UILabel topLeftText;
	public GameObject topLeftBackButton;
	public GameObject leftArrow;
	public GameObject rightArrow;
	public GameObject loadingScreen;
	
	public GameObject quitConfirmationScreen;

	public GameObject FreeAutoRepair;
	public GameObject AutoRepairs25Group;
	public GameObject AutoRepairs60Group;
	public GameObject AutoRepairsUnlimitedGroup;

	public GameObject RateUsFirst;
	public GameObject ThankYouForRating;

	public GameObject tutorialsObject;

	public float swipingSpeed;

	public float slideMoveThreshold;

	public GameObject[] backGrounds;

	public UISprite mainBackGround;
	public GameObject topRightButtonsHolder;

	/// <summary>
	/// Scale factor for the centred chapter button. ChapterButtonReleased accepts a tap only once a
	/// button's x scale passes 1.5 times the base, which only the enlarged button can reach.
	/// </summary>
	float sBMulti = 2f;

	bool onChapterSelection; //the flag to determine whether the player is in the chapter selection screen
	bool onLevelSelection; //flag to determine whether the player is in the level selection screen.
	/// <summary>
	/// Cleared on release while the carousel snaps back, and set again once the snap reaches its
	/// target.
	/// </summary>
	bool enableTouch; //flag to stop user input during the snap action that is taken by this script.
	bool swiping;
	bool bouncingBack;
	GameObject[] chapterObjects;
	GameObject lastPressedChapterButton;
	GameObject lastPressedLevelButton;
	
	private bool ignoreTouches = false;
	
	/// <summary>
	/// i and j are shared loop fields. The closest-chapter loop in Update uses i as its bound,
	/// which SetUpChaptersAndLevels and Update set to chapterNos.
	/// </summary>
	int i, j, chapterNos, startingHeight, startingWidth;
	/// <summary>
	/// targetX is the world x the chapters plane snaps to. levelPlaneTargetX is the level plane's
	/// page target: either 0 or -2 times distanceBetweenChapterSlides. velocity is the SmoothDamp
	/// state for the snap.
	/// </summary>
	float distanceBetweenAdjucantChapters, distanceBetweenChapterSlides, targetX, levelPlaneTargetX, lastTargetX, velocity;
	Vector3 lastTouchPosition, touchStartPosition, tapEndPosition, tapStartPosition, touchEndPosition;
	/// <summary>
	/// Target scale for each chapter button. Update eases the real scales toward these, and
	/// UpdateChapterButtonScales rewrites them as the centred chapter changes.
	/// </summary>
	Vector3[] chapterScales;
	Vector3 sBSize;
	float closestDistance;
	int targetj;
	bool isGod;
	bool settingChapterAndLevelsFlag;
	bool levelSelectionTouch;
	
	bool isSignedIn;
	/// <summary>
	/// Set when the trophy button is pressed while signed out; Update then shows achievements as
	/// soon as sign-in completes.
	/// </summary>
	bool waitingToAuthenticate = false;
	
	public GameObject storeGroupPanel;
	
	GameObject loadedCamera;
	GameManager loadedCameraGMReference;
	GameObject loadedCameraStoreGroup;
	
	float timeTaken = 0f;
	
	/// <summary>
	/// The order matters here. openedScreens and chapterNo must exist before any screen is opened,
	/// and LoadCamera must run before SettingsButtonClicked, which dereferences
	/// loadedCameraStoreGroup and loadedCameraGMReference.
	/// </summary>
	void Awake()
	{
		print("Ad enabled playerprefs(chaptermenu) = " + PlayerPrefs.GetInt("AdEnabled"));
		GameObject totalStarCountObj = starCount.transform.FindChild("TotalStarCount").gameObject;
		UILabel totalStarCountLabel = totalStarCountObj.GetComponent<UILabel>();
		int totalStarCount = PlayerPrefs.GetInt("TotalStarCount");
		
		// The denominator is fixed text; it is not computed from chapter or level counts.
		totalStarCountLabel.text = totalStarCount.ToString() + "/300";
		
		print("1 = " + (timeTaken += Time.deltaTime));

		starCountDefaultPosition = starCount.transform.position;
		homesButton.SetActive(false);
		storeButton.SetActive(true);
		
		isSignedIn = PlayGameServices.isSignedIn();
		print("2 = " + (timeTaken += Time.deltaTime));
		NGUITools.SetActive(loadingScreen, true);
		// The loading screen stays up for one second of scaled time, then
		// HideLoadingScreenAfterLevelLoad hides it.
		Invoke("HideLoadingScreenAfterLevelLoad", 1f);
		
		
		NGUITools.SetActive(topLeftBackButton, false);
		print("3 = " + (timeTaken += Time.deltaTime));
		// The level arrows and page indicator start hidden, because the carousel is the default
		// screen.
		UpdateArrows(false, levelPlaneTargetX);
		print("4 = " + (timeTaken += Time.deltaTime));
		isGod = false;
		openedScreens = new List<ChaptersScreen>();
		chapterNo = 0;
		settingChapterAndLevelsFlag = true;
		levelSelectionTouch = false;
		
		if(AdAndIAPManager.manager)
		{
			print ("Manager found!!!!");
			AdAndIAPManager.manager.CreateBannerAd();
		}
		
		IgnoreTouches = false;
		enableTouch = true;
		swiping = false;
		bouncingBack = false;
		onChapterSelection = true;
		velocity = 0;
		// Starts at a value targetX is unlikely to hold, so the first frame runs the targetX sync
		// branch in Update.
		lastTargetX = -100;
		
		// A missing sound key defaults to on, so UpdateSoundButtonDisplay below reads a stored
		// value.
		if(!PlayerPrefs.HasKey("SoundEnabled"))
		{
			PlayerPrefs.SetInt("SoundEnabled", 1);
			PlayerPrefs.Save ();
		}
		
		print("5 = " + (timeTaken += Time.deltaTime));
		UpdateSoundButtonDisplay();
		print("6 = " + (timeTaken += Time.deltaTime));

		// Zero never matches a real screen size, so Update calls SetUpChaptersAndLevels again on
		// its first frame, after layout sizes are known.
		startingHeight = 0;
		startingWidth = 0;

		SetUpChaptersAndLevels();
		print("7 = " + (timeTaken += Time.deltaTime));
		
		ToggleBannerAd(false);
		
		// A one-shot flag set by UpdateLevelsStarsAndUnlock before it reloads this scene. It is
		// reset to 0 here so only that next load opens straight onto a level grid.
		if(PlayerPrefs.GetInt("ShowLevelsOnChapterMenuScene") == 1)
		{
			print("showing the levels on launch of chapter menu");
			PlayerPrefs.SetInt("ShowLevelsOnChapterMenuScene", 0);
			PlayerPrefs.Save();

			NGUITools.SetActive(levelsPlane, true);
			
			if(PlayerPrefs.GetInt("FromStarterSection") == 0)
			{
				// LoadedPack is the pack whose grid was last shown. It is fed back into
				// UpdateLevelsStarsAndUnlock to rebuild that grid's buttons and title.
				chapterNo = PlayerPrefs.GetInt("LoadedPack");

				print("FromStarterSection = false");

				openedScreens.Add(ChaptersScreen.onPackLevels);
				newScreen = ChaptersScreen.onPackLevels;

				UpdateLevelsStarsAndUnlock(chapterNo);
				print("8 = " + (timeTaken += Time.deltaTime));
				NGUITools.SetActive(lockedLevelsParent, true);
				NGUITools.SetActive(freeLevelsParent, false);
				UpdateTopRightDisplay("lockedlevels");
				print("9 = " + (timeTaken += Time.deltaTime));
			}
			else
			{
				print("FromStarterSection = true");
				chapterNo = 0;

				openedScreens.Add(ChaptersScreen.onStarterLevels);
				newScreen = ChaptersScreen.onStarterLevels;
				UpdateStarterLevelStars();
				print("10 = " + (timeTaken += Time.deltaTime));
				NGUITools.SetActive(lockedLevelsParent, false);
				NGUITools.SetActive(freeLevelsParent, true);
				UpdateTopRightDisplay("freelevels");
				print("11 = " + (timeTaken += Time.deltaTime));
				// Opening the starter grid resets both the chapter and the pack to 0.
				PlayerPrefs.SetInt("LoadingChapter", 0);
				PlayerPrefs.SetInt("LoadedPack", 0);	
				PlayerPrefs.Save();
			}
			
			onLevelSelection = true;
			onChapterSelection = false;
			NGUITools.SetActive (chaptersPlane, false);
			NGUITools.SetActive(settingsObject, false);
			NGUITools.SetActive(trophiesObject, false);
			NGUITools.SetActive(topLeftBackButton, true);
			
			
			// The same fixed position the Open*Chapter methods use, with the plane on its first
			// page.
			levelsPlane.transform.position = new Vector3(0, -0.18f, 2);
			UpdateArrows(true, 0);
			print("12 = " + (timeTaken += Time.deltaTime));
		}
		else
		{
			openedScreens.Add(ChaptersScreen.onChapters);
			UpdateTopRightDisplay("home");
			print("13 = " + (timeTaken += Time.deltaTime));
		}
		
		// The background scales and the top-right button offset are applied through short Invoke
		// delays rather than during Awake.
		Invoke ("UpdateBackGrounds", 0.01f);
		
		print("14 = " + (timeTaken += Time.deltaTime));
		Invoke ("UpdateTopRightButtonDistance", 0.01f);
		
		print("15 = " + (timeTaken += Time.deltaTime));
		
		// SettingsDemoPlayed stays 0 until SettingsDemoFinished sets it, so the settings demo
		// opens on every scene load until then.
		bool demo = PlayerPrefs.GetInt("SettingsDemoPlayed", 0) == 0;
		if(demo)
		{
			SettingsControl.IsDemo = true;
			
			LoadCamera();
			SettingsButtonClicked();
			
		}
		else
		{
			LoadCamera();
			print("16 = " + (timeTaken += Time.deltaTime));
		}
		
		// Refreshes the root UIPanel so the widgets moved above, including any demo offset, are
		// redrawn.
		topRightButtonsOffset.transform.root.gameObject.GetComponent<UIPanel>().Refresh();
		print("17 = " + (timeTaken += Time.deltaTime));
	}
	
	void HideLoadingScreenAfterLevelLoad()
	{
		NGUITools.SetActive(loadingScreen, false);
	}
	
	/// <summary>
	/// Instantiates the store prefab only to reuse its GameManager's storeGroup. The group is
	/// detached, the prefab's own camera child is destroyed and CameraMovement is disabled, so only
	/// this scene's camera renders. The group is then parented under storeGroupPanel at 0.4 scale,
	/// and the menu methods toggle it on and off.
	/// </summary>
	void LoadCamera()
	{
		loadedCamera = (GameObject)Resources.Load("UI Root (2D)StoreNew");
		loadedCamera = Instantiate(loadedCamera, transform.position, transform.rotation) as GameObject;
		loadedCameraGMReference = loadedCamera.GetComponent<GameManager>();
		
		loadedCameraStoreGroup = loadedCameraGMReference.storeGroup;
		loadedCameraStoreGroup.transform.parent = null;
		Destroy(loadedCamera.GetComponentInChildren<Camera>().gameObject);
		loadedCamera.GetComponent<CameraMovement>().Disable();
		
		loadedCameraStoreGroup.transform.parent = storeGroupPanel.transform;
		loadedCameraStoreGroup.transform.localPosition = Vector3.zero;
		loadedCameraStoreGroup.transform.localRotation = Quaternion.identity;
		loadedCameraStoreGroup.transform.localScale = 0.4f * Vector3.one;
		// Called after reparenting and rescaling, so the buttons are laid out for the group's new
		// transform.
		loadedCameraGMReference.UpdateStoreButtonsPositions();
	}
	
	void UpdateTopRightButtonDistance()
	{
		topRightButtonsHolder.transform.localPosition = new Vector3(0, -33, 0);
	}
	
	void UpdateBackGrounds()
	{
		// Copies element 0's scale onto every other background; element 0 is the reference and is
		// left unchanged.
		for(int i = 1; i < backGrounds.Length; i ++)
		{
			backGrounds[i].transform.localScale = backGrounds[0].transform.localScale;
		}
	}
	
	/// <summary>
	/// Lays out the chapter carousel and the level slides from the distance between two marker
	/// objects. Awake calls it once, and Update calls it again on its first frame.
	/// </summary>
	void SetUpChaptersAndLevels()
	{
		// The marker objects' ancestor is activated only while positions are read, and deactivated
		// again further down.
		NGUITools.SetActive(chapter1PositionObject.transform.parent.transform.parent.transform.parent.gameObject, true);
		chapterNos = chapterButtons.Length;
		// The chapter buttons are reparented only on the first call, so later calls just
		// reposition and rescale them.
		if(chapterObjects == null)
		{
		chapterObjects = new GameObject[chapterNos];
		for(i = 0; i < chapterNos; i ++)
		{
			chapterButtons[i].transform.position = Vector3.zero;
			chapterButtons[i].transform.rotation = Quaternion.identity;
			chapterObjects[i] = chapterButtons[i];
			// Each chapter button needs at least two UIButtonMessage components. Both are pointed
			// at this object so ChapterButtonPressed and ChapterButtonReleased receive its events.
			chapterObjects[i].GetComponentsInChildren<UIButtonMessage>()[0].target = this.gameObject;
			chapterObjects[i].GetComponentsInChildren<UIButtonMessage>()[1].target = this.gameObject;
			chapterObjects[i].transform.parent = chaptersPlane.transform;
			chapterObjects[i].transform.localPosition = new Vector3(0, 0, 0);
		}
		}
		
		int totalStarCount = PlayerPrefs.GetInt("TotalStarCount");
		// Starts at 1, so chapter 0 never shows an overlay; chapters beyond the threshold table
		// are skipped as well.
		for(int i = 1; i < chapterNos; ++i)
		{
			if(i < kStartsRequiredToUnlockChapters.Length)
			{
				tk2dSprite lockOverlaySprite = chapterObjects[i].GetComponentInChildren<tk2dSprite>();
				if(lockOverlaySprite)
				{
					lockOverlaySprite.renderer.enabled =
						(totalStarCount < kStartsRequiredToUnlockChapters[i]);
				}
			}
		}
		
		// One slide width in world units. Carousel spacing, level page placement and the arrow
		// paging all derive from it.
		distanceBetweenChapterSlides = (dummyRightObject.transform.position.x - chapter1PositionObject.transform.position.x);
		
		// Slides 0 and 2 sit at the first page and slides 1 and 3 one page-step (2 slide widths)
		// to the right. This matches the 0 to -2 width range of levelPlaneTargetX.
		levelsPlaneSlides[0].transform.localPosition = new Vector3(0 * distanceBetweenChapterSlides, 0, 0);
		levelsPlaneSlides[1].transform.localPosition = new Vector3(2 * distanceBetweenChapterSlides, 0, 0);
		
		levelsPlaneSlides[2].transform.localPosition = new Vector3(0 * distanceBetweenChapterSlides, 0, 0);
		levelsPlaneSlides[3].transform.localPosition = new Vector3(2 * distanceBetweenChapterSlides, 0, 0);
		
		levelPlaneTargetX = 0;
		
		chaptersPlane.transform.position = new Vector3(chaptersPlane.transform.position.x, -0.15f, chaptersPlane.transform.position.z);

		NGUITools.SetActive(chapter1PositionObject.transform.parent.transform.parent.transform.parent.gameObject, false);
		i = chapterNos;
		// Arranges the chapters in a loop around chapter 0. Indices up to half the count go to the
		// right and the rest wrap to the left. With 5 chapters (i/2 = 2), chapters 0, 1 and 2 sit
		// at +0, +1 and +2 slides, while chapters 3 and 4 sit at -2 and -1.
		for(j = 0; j < i; j ++)
		{
			if(j <= i/2)
			{
				chapterObjects[j].transform.localPosition = new Vector3(chapter1PositionObject.transform.position.x + j*distanceBetweenChapterSlides, chapterObjects[0].transform.localPosition.y, chapterObjects[0].transform.localPosition.z);
			}
			else
			{
				chapterObjects[j].transform.localPosition = new Vector3(chapter1PositionObject.transform.position.x - (i - j)*distanceBetweenChapterSlides, chapterObjects[0].transform.localPosition.y, chapterObjects[0].transform.localPosition.z);
			}
			chapterObjects[j].transform.localScale = new Vector3(chapter1PositionObject.transform.lossyScale.x, chapter1PositionObject.transform.lossyScale.y, chapter1PositionObject.transform.lossyScale.z);
		}

		// Base scale taken after the lossyScale copy. Chapter 0 starts enlarged and the others at
		// base, matching the first frame's centred chapter.
		sBSize = chapterObjects[0].transform.localScale;
		// Five fixed entries, one for each chapter index that the easing loop in Update and
		// UpdateChapterButtonScales write or read.
		chapterScales = new Vector3[]{(sBSize * sBMulti), sBSize, sBSize, sBSize, sBSize};
		chapterObjects[0].transform.localScale = sBSize * sBMulti;
	}
	
	// Update is called once per frame
	void Update () {
		
		// Completes a trophy request made while signed out: once the service reports sign-in,
		// achievements are shown a single time.
		if(!isSignedIn 
			&& waitingToAuthenticate
			&& PlayGameServices.isSignedIn())
		{
			PlayGameServices.showAchievements();
			waitingToAuthenticate = false;
		}
		
		if(IgnoreTouches)
		{
			lastTouchPosition = Input.mousePosition;
			
			return;
		}
		if(onChapterSelection)
			ToggleBannerAd(false);
		
		// Because the flag is cleared here, the layout is redone only once, on the first frame,
		// and later screen-size changes are ignored. On that frame the scale easing below is
		// skipped.
		if((startingHeight != Screen.height || startingWidth != Screen.width) && settingChapterAndLevelsFlag)
		{
			SetUpChaptersAndLevels();
			startingHeight = Screen.height;
			startingWidth = Screen.width;
			settingChapterAndLevelsFlag = false;
		}
		else if(onChapterSelection)
		{
			i = chapterNos;
			for(j = 0; j < i; j ++)
			{
				// Moves each scale a fraction 10 × deltaTime of the remaining gap toward its
				// target every frame. Example: at 60 fps, about 17% of the gap closes per frame.
				chapterObjects[j].transform.localScale-= (chapterObjects[j].transform.localScale - chapterScales[j]) * Time.deltaTime * 10;
			}
		}

		// Off the carousel, targetX follows the plane's current x, so returning to the carousel
		// starts from the plane's real position.
		if(lastTargetX != targetX)
		{
			if(onChapterSelection)
			{
				lastTargetX = targetX;
			}
			else
			{
				targetX = chaptersPlane.transform.position.x;
			}
		}
						
		// A timeScale at or below 0.5 (for example a paused game) blocks carousel input, as does
		// an unfinished snap, which clears enableTouch.
		if(enableTouch && Time.timeScale > 0.5f)
		{
			if(Input.GetButtonDown("Fire1") && onChapterSelection)
			{
				lastTouchPosition = Input.mousePosition;
				touchStartPosition = Input.mousePosition;
				swiping = true;
			}

			// Finds the chapter whose world x is nearest 0, which is the centred one, and re-seats
			// its two neighbours one slide width to each side. Indices wrap, so the carousel can
			// turn past either end. Example with 5 chapters: centre 0 has neighbours 1 and 4.
			closestDistance = 10000;
			int targetj = -1;
			for(j = 0; j < i; j ++)
			{
				float dist = Mathf.Abs(chapterObjects[j].transform.position.x);
				if(dist < closestDistance)
				{
					closestDistance = dist;
					targetj = j;
				}
			}
			
			int nextIndex = (targetj < chapterNos - 1) ? targetj + 1 : 0;
			int prevIndex = (targetj > 0) ? targetj - 1 : chapterNos - 1;
			chapterObjects[nextIndex].transform.localPosition = chapterObjects[targetj].transform.localPosition + new Vector3(distanceBetweenChapterSlides, 0, 0);
			chapterObjects[prevIndex].transform.localPosition = chapterObjects[targetj].transform.localPosition - new Vector3(distanceBetweenChapterSlides, 0, 0);
		}//enabletouch checker over

		if(swiping)
		{
			// The drag delta is scaled by 100 / Screen.width, so the same fraction of the screen
			// moves the plane the same distance at any resolution.
			float swipeAmount = Input.mousePosition.x - lastTouchPosition.x;
			lastTouchPosition = Input.mousePosition;
			if(onChapterSelection)
			{
				chaptersPlane.transform.Translate(new Vector3(swipeAmount * swipingSpeed * 100/Screen.width, 0, 0));
				closestDistance = 10000;
				targetj = -1;
				for(j = 0; j < i; j ++)
				{
					float dist = Mathf.Abs(chapterObjects[j].transform.position.x);
					if(dist < closestDistance)
					{
						closestDistance = dist;
						targetj = j;
					}
				}
				// Enlarges whichever chapter is nearest the centre during the drag, so the
				// highlight follows the finger.
				if(targetj != -1)
				{
					UpdateChapterButtonScales(targetj);
				}
			}
		}
		
		if(bouncingBack)
		{
			// Within 0.015 units the plane is snapped exactly onto targetX and input is
			// re-enabled; otherwise SmoothDamp eases it there over about 0.1 seconds.
			if(Mathf.Abs(chaptersPlane.transform.position.x - targetX) < 0.015)
			{
				chaptersPlane.transform.position = new Vector3(targetX, chaptersPlane.transform.position.y, chaptersPlane.transform.position.z);
				bouncingBack = false;
				enableTouch = true;
			}
			else
			{
				float smoothX = Mathf.SmoothDamp(chaptersPlane.transform.position.x, targetX, ref velocity, 0.1f);
				chaptersPlane.transform.position = new Vector3(smoothX, chaptersPlane.transform.position.y, chaptersPlane.transform.position.z);
			}
		}
		
		//mouse isn't held down check
		if(Input.GetButtonUp("Fire1") && onChapterSelection)
		{
			touchEndPosition = Input.mousePosition;
            swiping = false;
			bouncingBack = true;
			// Input stays off until the snap above finishes, so a new drag cannot start mid-snap.
			enableTouch = false;
			
			i = chapterNos;
			closestDistance = 10000;
			targetj = -1;
			for(j = 0; j < i; j ++)
			{
				float dist = Mathf.Abs(chapterObjects[j].transform.position.x);
				if(dist < closestDistance)
				{
					closestDistance = dist;
					targetj = j;
				}
			}
			if(targetj != -1)
			{
				// The plane shift that moves the nearest chapter to world x = 0. Example: plane at
				// 1.3 and chapter at 0.4 gives targetX 0.9.
				targetX = chaptersPlane.transform.position.x - chapterObjects[targetj].transform.position.x;
			}
		}
		
		if(onLevelSelection && Time.timeScale > 0.5f)
		{
			if(Input.GetButtonDown("Fire1"))
			{
				touchStartPosition = Input.mousePosition;
				levelSelectionTouch = true;
			}
			if(levelSelectionTouch && Input.GetButtonUp("Fire1") && onLevelSelection)
			{
				touchEndPosition = Input.mousePosition;
				levelSelectionTouch = false;
				// A horizontal swipe longer than a tenth of the screen width turns the page;
				// shorter drags are treated as taps. Example: on a 1280-pixel screen the threshold
				// is 128 pixels, and a finger moving left calls LeftArrowClicked.
				if(touchStartPosition.x - touchEndPosition.x > Screen.width/10f)
				{
					LeftArrowClicked();
				}
				else if(touchStartPosition.x - touchEndPosition.x < -Screen.width/10f)
				{
					RightArrowClicked();
				}
			}
			// Each frame the level plane moves 7.5 × deltaTime of the way toward its page target,
			// an exponential ease.
			levelsPlane.transform.Translate(((levelPlaneTargetX - levelsPlane.transform.position.x) * Time.deltaTime * 7.5f),0,0);
		}
		
		//escape key confuguration
		if(Input.GetKeyUp(KeyCode.Escape) && newScreen == ChaptersScreen.onChapters)
		{
			Application.LoadLevelAsync("MainMenu");
		}
		else if(Input.GetKeyUp(KeyCode.Escape) && (newScreen == ChaptersScreen.onPackLevels || newScreen == ChaptersScreen.onStarterLevels))
		{
			print ("Ideally, it should go to the chapter selection menu.");
			BackButtonClicked();
		}
		else if(Input.GetKeyUp(KeyCode.Escape) && newScreen == ChaptersScreen.onStore)
		{
			BackButtonClicked();
		}
	}
	
	/// <summary>
	/// Moves the page target one page-step of two slide widths and clamps it to the two valid
	/// pages, 0 and -2 widths. Extra presses at either end leave the target unchanged.
	/// </summary>
	void LeftArrowClicked()
	{
		levelPlaneTargetX -= 2 * distanceBetweenChapterSlides;
		levelPlaneTargetX = Mathf.Clamp(levelPlaneTargetX, -2 * distanceBetweenChapterSlides, 0);
		UpdateArrows(true, levelPlaneTargetX);
	}
	
	void RightArrowClicked()
	{
		levelPlaneTargetX += 2 * distanceBetweenChapterSlides;
		levelPlaneTargetX = Mathf.Clamp(levelPlaneTargetX, -2 * distanceBetweenChapterSlides, 0);
		UpdateArrows(true, levelPlaneTargetX);
	}
	
	/// <summary>
	/// With state true, it shows the level page indicator and the one arrow that points to the
	/// other page, chosen by comparing the target with 0 and -2 widths within 0.1. The parameter
	/// shadows the field of the same name. With state false, it hides both arrows and the level
	/// indicator.
	/// </summary>
	void UpdateArrows(bool state, float levelPlaneTargetX)
	{
		if(state)
		{
			NGUITools.SetActive(chapterPageIndicatorObject, false);
			NGUITools.SetActive(levelPageIndicatorObject, true);
			
			if(PlayerPrefs.GetInt("FromStarterSection") == 1)
			{
				// The starter grid moves the indicator pair to x 18; the pack grids keep it at 0.
				// The arrow and sprite logic is the same for both.
				levelPageIndicators[0].transform.parent.transform.localPosition = new Vector3(18, 35, 0);
				
				if(Mathf.Abs(levelPlaneTargetX) < 0.1f)
				{
					NGUITools.SetActive(leftArrow, false);
					NGUITools.SetActive(rightArrow, true);
					levelPageIndicators[0].spriteName = "PAGE-MARKERS-N";
					levelPageIndicators[1].spriteName = "PAGE-MARKERS-D";
				}
				else if(Mathf.Abs(levelPlaneTargetX + 2 * distanceBetweenChapterSlides) < 0.1f)
				{
					NGUITools.SetActive(leftArrow, true);
					NGUITools.SetActive(rightArrow, false);
					levelPageIndicators[0].spriteName = "PAGE-MARKERS-D";
					levelPageIndicators[1].spriteName = "PAGE-MARKERS-N";
				}
			}
			else
			{
				levelPageIndicators[0].transform.parent.transform.localPosition = new Vector3(0, 35, 0);
				
				if(Mathf.Abs(levelPlaneTargetX) < 0.1f)
				{
					NGUITools.SetActive(leftArrow, false);
					NGUITools.SetActive(rightArrow, true);
					levelPageIndicators[0].spriteName = "PAGE-MARKERS-N";
					levelPageIndicators[1].spriteName = "PAGE-MARKERS-D";
				}
				else if(Mathf.Abs(levelPlaneTargetX + 2 * distanceBetweenChapterSlides) < 0.1f)
				{
					NGUITools.SetActive(leftArrow, true);
					NGUITools.SetActive(rightArrow, false);
					levelPageIndicators[0].spriteName = "PAGE-MARKERS-D";
					levelPageIndicators[1].spriteName = "PAGE-MARKERS-N";
				}
			}
		}
		else
		{
			NGUITools.SetActive(leftArrow, false);
			NGUITools.SetActive(rightArrow, false);
			NGUITools.SetActive(levelPageIndicatorObject, false);
		}
	}
	
	/// <summary>
	/// Only sets target scales and indicator sprites; Update's easing loop applies the scales over
	/// later frames. chapterPageIndicators needs one entry per chapter.
	/// </summary>
	void UpdateChapterButtonScales(int targetj)
	{
		int i = chapterNos;
		for(j = 0; j < i; j ++)
		{
			if(j == targetj)
			{
				chapterScales[j] = sBSize * sBMulti;
				chapterPageIndicators[j].spriteName = "PAGE-MARKERS-N";
			}
			else
			{
				chapterScales[j] = sBSize;
				chapterPageIndicators[j].spriteName = "PAGE-MARKERS-D";
			}
		}
	}
	
	
	
	
	
	/// <summary>
	/// Resets to the carousel. openedScreens is cleared, then UpdateScreens pushes onChapters, so
	/// the history restarts with a single entry.
	/// </summary>
	void HomeButtonClicked()
	{
		// Like the other screen changes, this first dismisses any free auto-repair or rating popup
		// still open in the embedded store's GameManager.
		if(GameManager.freeAutoRepairClicked)
		{
			loadedCameraGMReference.DismissFreeAutoRepairPopUp();
		}
		
		if(GameManager.ratedForFreeAutoRepair)
		{
			loadedCameraGMReference.ThanksForRatingOKClicked();
		}
		storeButton.SetActive(true);
		homesButton.SetActive(false);
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("Screen", "Shop");
		AddFlurryLog("Case select - Home Button", parameters);
		starCount.transform.position = starCountDefaultPosition;
		openedScreens.Clear();
		newScreen = ChaptersScreen.onChapters;
		UpdateScreens();
		NGUITools.SetActive(settingsObject, false);
		NGUITools.SetActive(levelsPlane, false);
		NGUITools.SetActive(trophiesObject, false);
		NGUITools.SetActive(loadedCameraStoreGroup, false);
		NGUITools.SetActive(topLeftBackButton, false);
		NGUITools.SetActive(chapterPageIndicatorObject, true);
		NGUITools.SetActive(chaptersPlane, true);
		onChapterSelection = true;
		onLevelSelection = false;
		UpdateTopRightDisplay("home");
		UpdateArrows(false, levelPlaneTargetX);
	}
	
	void SettingsDemo()
	{
		storeButton.SetActive(false);
		homesButton.SetActive(false);
		newScreen = ChaptersScreen.onSettingsDemoFirstTime;
		UpdateScreens();
	}
	
	void SettingsButtonClicked()
	{
		// The analytics source is read from newScreen before it is changed, so it names the screen
		// the player came from. Any other screen leaves it empty.
		string source = string.Empty;
		if(newScreen == ChaptersScreen.onChapters)
		{
			source = "Case Select Screen";
		}
		else if(newScreen == ChaptersScreen.onPackLevels
			|| newScreen == ChaptersScreen.onStarterLevels)
		{
			source = "Level Select Screen";
		}
		
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("Source : ", source);
		AddFlurryLog("Settings", parameters);
		
		if(GameManager.freeAutoRepairClicked)
		{
			loadedCameraGMReference.DismissFreeAutoRepairPopUp();
		}
		
		if(GameManager.ratedForFreeAutoRepair)
		{
			loadedCameraGMReference.ThanksForRatingOKClicked();
		}
		storeButton.SetActive(true);
		homesButton.SetActive(false);
		starCount.SetActive(false);
		AddFlurryLog("Open Settings");
		newScreen = ChaptersScreen.onSettings;
		UpdateScreens();
		onChapterSelection = false;
		onLevelSelection = false;
		NGUITools.SetActive(chaptersPlane, false);
		NGUITools.SetActive(levelsPlane, false);
		NGUITools.SetActive(trophiesObject, false);
		NGUITools.SetActive(loadedCameraStoreGroup, false);
		NGUITools.SetActive(settingsObject, true);
		NGUITools.SetActive(topLeftBackButton, true);
		NGUITools.SetActive(chapterPageIndicatorObject, false);
		UpdateTopRightDisplay("settings");
		UpdateArrows(false, levelPlaneTargetX);
		bool demo = PlayerPrefs.GetInt("SettingsDemoPlayed", 0) == 0;
		print("isDemo = " + demo);
		// During the first-run demo the top-right buttons are pushed to z = 100.
		if(demo)
		{
			print ("Adding offset to top right button");
			if(topRightButtonsOffset)
			{
				topRightButtonsOffset.transform.localPosition = new Vector3(0, 0, 100);
			}
			else
			{
				print("TopRightButtonOffset not found.");
			}
		}
		// Without a UIPanel on the root, Debug.Break pauses the editor.
		if(topRightButtonsOffset.transform.root.gameObject.GetComponent<UIPanel>())
		{
			print ("All ok till this point.");
			topRightButtonsOffset.transform.root.gameObject.GetComponent<UIPanel>().Refresh();
		}
		else
		{
			print("Breaks here.");
			Debug.Break();
		}
	}
	
	void TrophyCabinetButtonClicked()
	{
		if(GameManager.freeAutoRepairClicked)
		{
			loadedCameraGMReference.DismissFreeAutoRepairPopUp();
		}
		
		if(GameManager.ratedForFreeAutoRepair)
		{
			loadedCameraGMReference.ThanksForRatingOKClicked();
		}
		
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("Screen","Main Menu");
		print("-------TrophyCabinetButtonClicked!");
		AddFlurryLog("Achievement", parameters);
		
		// Signed in, achievements open at once. Otherwise authentication starts, and Update opens
		// achievements when sign-in succeeds. newScreen and openedScreens are left unchanged.
		if(isSignedIn)
		{
			PlayGameServices.showAchievements();
		}
		else
		{
			waitingToAuthenticate = true;
			PlayGameServices.authenticate();
		}
		
	}
	
	/// <summary>
	/// Treats openedScreens as a history stack. It pops the current entry and then reopens the new
	/// top by calling that screen's opener, which pushes it again. Example: [onChapters,
	/// onPackLevels, onStore] with newScreen onStore becomes [onChapters, onPackLevels,
	/// onPackLevels] after OpenPackedChapter.
	/// </summary>
	public void BackButtonClicked()
	{
		if(GameManager.freeAutoRepairClicked)
		{
			loadedCameraGMReference.DismissFreeAutoRepairPopUp();
		}
		
		if(GameManager.ratedForFreeAutoRepair)
		{
			loadedCameraGMReference.ThanksForRatingOKClicked();
		}
		
		starCount.transform.position = starCountDefaultPosition;
		print ("BackButtonClicked :" + openedScreens.Count);
		if(openedScreens.Count > 0)
		{
		print ("Removing : " + (openedScreens.Count - 1));
		openedScreens.RemoveAt(openedScreens.Count - 1);
		}
		// When the new top matches the screen now shown (as after the example above), it recurses
		// to pop again. An empty stack falls through to HomeButtonClicked.
		if(openedScreens.Count > 0)
		{
			if(openedScreens[openedScreens.Count - 1] == newScreen)
			{
				BackButtonClicked();
			}
			else
			{
				print ("BackButtonClicked :" + openedScreens[openedScreens.Count - 1]);
				switch(openedScreens[openedScreens.Count - 1])
				{
					case ChaptersScreen.onChapters:
						HomeButtonClicked();
						starCount.SetActive(true);
						break;
					
					case ChaptersScreen.onTrophies:
						TrophyCabinetButtonClicked();
						print("-------TrophyCabinetButtonClicked------");
						storeButton.SetActive(true);
						homesButton.SetActive(false);
						break;
					
					case ChaptersScreen.onSettings:
						SettingsButtonClicked();
						storeButton.SetActive(true);
						homesButton.SetActive(false);
						break;
					
					case ChaptersScreen.onStarterLevels:
						OpenStarterChapter();
						storeButton.SetActive(true);
						homesButton.SetActive(false);
						break;
					
					case ChaptersScreen.onPackLevels:
						OpenPackedChapter();
						storeButton.SetActive(true);
						homesButton.SetActive(false);
						break;
						
					case ChaptersScreen.onStore:
						OpenStore();
						storeButton.SetActive(false);
						homesButton.SetActive(true);
						break;
						
					// onSettingsTutorials, onSettingsDemoFirstTime and none have no case and only
					// print. The popped screen stays recorded as newScreen.
					default:
						print("something wrong inthe openedScreens list");
						break;
				}
			levelSelectionTouch = false;
			}
		}
		else
		{
			print("load home scene");
			HomeButtonClicked();
		}
	}
	
	/// <summary>
	/// The stored value flips between 1 and 0, and any value other than 1 counts as off.
	/// UpdateSoundButtonDisplay then applies it.
	/// </summary>
	void SoundButtonClicked()
	{
		if(PlayerPrefs.GetInt("SoundEnabled") == 1)
		{
			print ("ChapterMenuControl - Turn off the sound.");
			PlayerPrefs.SetInt("SoundEnabled", 0);
			PlayerPrefs.Save ();
			AddFlurryLog("Mute Sound");
		}
		else
		{
			print ("ChapterMenuControl - Turn on the sound.");
			PlayerPrefs.SetInt("SoundEnabled", 1);
			PlayerPrefs.Save ();
			AddFlurryLog("Unmute Sound");
		}
		UpdateSoundButtonDisplay();
	}
	
	/// <summary>
	/// Mutes by setting AudioListener.volume to 0, which silences all audio in the scene.
	/// </summary>
	void UpdateSoundButtonDisplay()
	{
		if(PlayerPrefs.GetInt("SoundEnabled") == 1)
		{
			soundBackGround.spriteName = "SOUND-ON-N";
			AudioListener.volume = 1;
		}
		else
		{
			soundBackGround.spriteName = "SOUND-OFF-N";
			AudioListener.volume = 0;
		}
	}
	
	/// <summary>
	/// Records the press so ChapterButtonReleased can tell a tap on this button from a drag or from
	/// a release over another button.
	/// </summary>
	void ChapterButtonPressed(GameObject chapter)
	{
		lastPressedChapterButton = chapter;
		tapStartPosition = Input.mousePosition;
	}
	
	void ChapterButtonReleased(GameObject chapter)
	{
		Debug.Log ("Chapter name = " + chapter.name);
		tapEndPosition = Input.mousePosition;
		// A tap needs the same button pressed and released, with less than 10 pixels of horizontal
		// movement. It must also be the enlarged centred chapter, so tapping a side chapter only
		// drags the carousel.
		if(chapter == lastPressedChapterButton && Mathf.Abs(tapStartPosition.x - tapEndPosition.x) < 10)
		{
			if(chapter.transform.localScale.x > sBSize.x * 1.5f)
			{
				// The GameObject name must hold the chapter index. If parsing fails, chapterNo
				// becomes 0 and the starter chapter opens.
				int.TryParse(chapter.name, out chapterNo);
				PlayerPrefs.SetInt("LoadingChapter", chapterNo);
				PlayerPrefs.SetInt("LoadedPack", chapterNo);
				PlayerPrefs.Save();
				
				if(chapterNo == 0)
				{
					AddFlurryLog("Open Case 1");
				}
				
				if(chapterNo > 0)
				{
					print ("First Time Flurry enters.");
					switch(chapterNo)
					{
						case 1:
							AddFlurryLog("Open Case 2");
							break;
						case 2:
							AddFlurryLog("Open Case 3");
							break;
						case 3:
							AddFlurryLog("Open Case 4");
							break;
						case 4:
							AddFlurryLog("Open Case 5");
							break;
					}
					
					bool canLoadChapter = false;
					int starcount = PlayerPrefs.GetInt("TotalStarCount");
					if(chapterNo < 5)
					{
						// Opening a chapter depends on the Ch{n}Unlocked key alone, not on the
						// star thresholds that drive the lock overlays.
						canLoadChapter = PlayerPrefs.GetInt(string.Format("Ch{0}Unlocked",chapterNo)) == 1;
						Debug.Log ("canLoadChapter = " + canLoadChapter);
					}
					
					if(canLoadChapter || isGod)
					{
						string caseName = "Case" + chapter.name;
						// A PlayerPrefs key named after the chapter object marks its first visit;
						// the intro popup is shown once and the key is set to 1.
						if(PlayerPrefs.GetInt(chapter.name) == 0)
						{
							Debug.Log(string.Concat(chapter.name, " being played for the first time."));
							print ("CaseName = " + caseName);
							InitialPopUp.gameObject.SendMessage("ShowPopUp",caseName, SendMessageOptions.RequireReceiver);
							PlayerPrefs.SetInt(chapter.name, 1);
						}
						else
						{
							Debug.Log(string.Concat(chapter.name, " has been played before."));
						}
						OpenPackedChapter();
						
					}
					else
					{
						// Locked chapters send OpenChapterUnlockPopup with the chapter index;
						// having no receiver is tolerated.
						chaptersPlane.SendMessage("OpenChapterUnlockPopup",chapterNo, SendMessageOptions.DontRequireReceiver);
						ToggleBannerAd(false);
						AddFlurryLog("Not enough stars " + GetChapterName());
						Debug.Log("Not enough stars " + GetChapterName());
					}
				}
				else
				{
					OpenStarterChapter();
				}
			}
		}//innermost if. player not sliding the chapter and is clicking the chapter
		
		if(InitialPopUpManager.CasePopUpShown)
		{
			print ("Hide the ad banner!");
			MoPubAndroid.hideBanner(true);
		}
		
	}//chapter released over
	
	/// <summary>
	/// Opens the store on its chapters section from the store button. It hides the store button,
	/// shows the home button and pushes the star counter 10 units along z.
	/// </summary>
	void BuyAllChapters()
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("Source : ", "Store Button");
		AddFlurryLog("Open Chapters", parameters);
		starCount.transform.position = new Vector3(starCount.transform.position.x, starCount.transform.position.y, starCount.transform.position.z + 10);
		homesButton.SetActive(true);
		homesButton.transform.localPosition = new Vector3(-0.15f, -40f, -4.961517f);
		storeButton.SetActive(false);
		print("purchasing item");
		OpenStore();
		loadedCameraGMReference.OnStoreChaptersButtonClicked();
		
		//This is to set the arrow buttons
		if(chapterNo > 2)
		{
			loadedCameraGMReference.OnStoreGroupRightArrowClick(null);
		}
	}
	
	/// <summary>
	/// Shows the pack level grid for chapterNo. FromStarterSection 0 is what a scene reload and
	/// UpdateArrows read to pick the pack layout.
	/// </summary>
	void OpenPackedChapter()
	{
		print ("OpenPackedChapter");
		newScreen = ChaptersScreen.onPackLevels;
		PlayerPrefs.SetInt("FromStarterSection", 0);
		PlayerPrefs.Save();
		UpdateScreens();

		// If chapterNo is 0, this call reloads the scene instead, and the lines below run against
		// a scene that is being replaced.
		UpdateLevelsStarsAndUnlock(chapterNo);
		NGUITools.SetActive(levelsPlane, true);
		NGUITools.SetActive(lockedLevelsParent, true);
		NGUITools.SetActive(freeLevelsParent, false);
		UpdateTopRightDisplay("lockedlevels");
		onLevelSelection = true;
		onChapterSelection = false;
		NGUITools.SetActive (chaptersPlane, false);
		NGUITools.SetActive(settingsObject, false);
		NGUITools.SetActive(trophiesObject, false);
		NGUITools.SetActive(topLeftBackButton, true);
		NGUITools.SetActive(chapterPageIndicatorObject, false);
		NGUITools.SetActive(loadedCameraStoreGroup, false);
		// Every open starts the grid on its first page, with the plane placed there directly
		// instead of easing in.
		levelPlaneTargetX = 0;

		levelsPlane.transform.position = new Vector3(0, -0.18f, 2);
		UpdateArrows(true, levelPlaneTargetX);
	}

	void OpenStarterChapter()
	{
		print ("OpenFreeChapter from LevelsButtonClicked");
		// A FreeChapter key of 0 means first entry: the popup is shown once and the key is then
		// set to 1.
		if(PlayerPrefs.GetInt("FreeChapter") == 0)
		{
			Debug.Log("FreeChapter being played for the first time.");
			PlayerPrefs.SetInt("FreeChapter", 1);
			InitialPopUp.gameObject.SendMessage("ShowPopUp","FreeChapter", SendMessageOptions.RequireReceiver);
		}
		else
		{
			Debug.Log("FreeChapter has been played before.");
		}
		
		print ("OpenStarterChapter");
		newScreen = ChaptersScreen.onStarterLevels; 
		UpdateScreens();
		// UpdateArrows below and any later scene reload read FromStarterSection 1 to choose the
		// starter layout.
		PlayerPrefs.SetInt("FromStarterSection", 1);
		PlayerPrefs.Save();
		UpdateStarterLevelStars();
		NGUITools.SetActive(levelsPlane, true);
		NGUITools.SetActive(freeLevelsParent, true);
		NGUITools.SetActive(lockedLevelsParent, false);
		UpdateTopRightDisplay("freelevels");
		onLevelSelection = true;
		onChapterSelection = false;
		NGUITools.SetActive (chaptersPlane, false);
		NGUITools.SetActive(settingsObject, false);
		NGUITools.SetActive(trophiesObject, false);
		NGUITools.SetActive(topLeftBackButton, true);
		NGUITools.SetActive(chapterPageIndicatorObject, false);
		NGUITools.SetActive(loadedCameraStoreGroup, false);
		levelPlaneTargetX = 0;
		levelsPlane.transform.position = new Vector3(0, -0.18f, 2);
		UpdateArrows(true, levelPlaneTargetX);
	}
	
	void OpenStore()
	{
		newScreen = ChaptersScreen.onStore; 
		UpdateScreens();
		
		onLevelSelection = false;
		onChapterSelection = false;
		UpdateTopRightDisplay("store");
		NGUITools.SetActive(levelsPlane, false);
		NGUITools.SetActive(levelPageIndicatorObject, false);
		UpdateArrows(false, levelPlaneTargetX);

		NGUITools.SetActive(loadedCameraStoreGroup, true);
		NGUITools.SetActive(chaptersPlane, false);
		NGUITools.SetActive(settingsObject, false);
		NGUITools.SetActive(trophiesObject, false);
		NGUITools.SetActive(topLeftBackButton, true);
		NGUITools.SetActive(chapterPageIndicatorObject, false);
	}
	
	/// <summary>
	/// Fills the 20-button grid (5 groups of 4) in the order rowNo + lvlPack × 4, numbering buttons
	/// 1 to 20. Buttons numbered up to Case{pack+1}Progress + 1 are unlocked. Example: pack 1 with
	/// Case2Progress 5 unlocks buttons 1 to 6.
	/// </summary>
	void UpdateLevelsStarsAndUnlock(int currentPack)
	{
		print("Current Pack : " + currentPack);
		int levelUpdatedAs = 1;
		int loadedCasePlus1 = currentPack + 1;
		int caseUnlockedLevel = PlayerPrefs.GetInt("Case" +  loadedCasePlus1  + "Progress")+1;
		Debug.Log("Case Unlocked Level : " + caseUnlockedLevel);
		print ("UpdateLevelsStarsAndUnlock: currentPack - " + currentPack + "\n");
		// Pack 0 does not fill the grid. It sets the two flags and reloads this scene, and Awake
		// then opens the starter grid through UpdateStarterLevelStars.
		if(currentPack == 0)
		{
			NGUITools.SetActive(loadingScreen, true);
			PlayerPrefs.SetInt("ShowLevelsOnChapterMenuScene", 1);
			PlayerPrefs.SetInt("FromStarterSection", 1);
			Application.LoadLevel("ChapterMenu");
		}
		else
		{
			for(int lvlPack = 0; lvlPack < 5; lvlPack ++)
			{
				for(int rowNo = 0; rowNo < 4; rowNo ++)
				{
					bool levelUnlocked;
					if(levelUpdatedAs <= caseUnlockedLevel)
					{
						levelUnlocked = true;
					}
					else
					{
						levelUnlocked = false;
					}
					// levelButtons needs at least 20 entries, each carrying levelButtonSetup.
					levelButtonSetup button = levelButtons[rowNo + (lvlPack * 4)].GetComponent<levelButtonSetup>();
					button.UpdateState(levelUnlocked,
										PlayerPrefs.GetInt(string.Format("Ch{0}Lv{1}StarCount", rowNo + 1, lvlPack + 1 + (5 * currentPack))),
										rowNo + 1 + (lvlPack * 4));
					// The name encodes the row as Ch and the level as Lv, for example "Ch3:Lv7"
					// for row 2 in group 1 of pack 1. LevelButtonReleased parses it back to pick
					// the scene and the level.
					button.name = string.Format("Ch{0}:Lv{1}", rowNo + 1, lvlPack + 1 + (5 * currentPack));
					levelUpdatedAs ++;
				}
			}
		}
		print ("UpdateLevelsStarsAndUnlock EXIT");
	}

	/// <summary>
	/// Same 20-button fill as UpdateLevelsStarsAndUnlock with a pack offset of 0, unlocked from
	/// Case1Progress and written to starterLevelButtons.
	/// </summary>
	void UpdateStarterLevelStars()
	{
		print ("Update Starter Level Stars And Unlock");
		int levelUpdatedAs = 1;
		int caseUnlockedLevel = PlayerPrefs.GetInt("Case1Progress")+1;
		Debug.Log("Case Unlocked Level : " + caseUnlockedLevel);
		
		for(int lvlPack = 0; lvlPack < 5; lvlPack ++)
		{
			for(int rowNo = 0; rowNo < 4; rowNo ++)
			{
				bool levelUnlocked;
				if(levelUpdatedAs <= caseUnlockedLevel)
				{
					levelUnlocked = true;
				}
				else
				{
					levelUnlocked = false;
				}
				levelButtonSetup button = starterLevelButtons[rowNo + (lvlPack * 4)].GetComponent<levelButtonSetup>();
				button.UpdateState(levelUnlocked,
					PlayerPrefs.GetInt(string.Format("Ch{0}Lv{1}StarCount", rowNo + 1, lvlPack + 1)),
					rowNo + 1 + (lvlPack * 4));
				
				print ("Chapter number = " + chapterNo);
				print ("Ch" + (chapterNo + 1) + "Progress = " + PlayerPrefs.GetInt("Ch{0}Progress", chapterNo + 1));
				button.name = string.Format("Ch{0}:Lv{1}", rowNo + 1, lvlPack + 1);
				levelUpdatedAs ++;
			}
		}
	}
	
	void LevelButtonPressed(GameObject level)
	{
		lastPressedLevelButton = level;
		tapStartPosition = Input.mousePosition;
	}
	
	/// <summary>
	/// A tap needs the press and release on the same button within 20 horizontal pixels, and the
	/// button's lockSprite reference must be set.
	/// </summary>
	void LevelButtonReleased(GameObject level)
	{
		tapEndPosition = Input.mousePosition;
		levelButtonSetup button = level.GetComponent<levelButtonSetup>();
		print ("Level name from LevelButtonReleased = " + level.name);
		print ("button.lockSprite = " + button.lockSprite);
		if(button.lockSprite && level == lastPressedLevelButton && Mathf.Abs(tapStartPosition.x - tapEndPosition.x) < 20)
		{
			int levelNumber = 1;
			if(chapterNo > 0)
			{
				// Names of six or more characters are split on ':' and the two characters after
				// "Ch" and "Lv" are cut off. Example: "Ch3:Lv7" gives chapterNo 3 and level 7.
				// Shorter names keep level 1 and the current chapterNo.
				if(level.name.Length >= 6)
				{
					string[] nameParts = level.name.Split(new char[]{':'});
					chapterNo = int.Parse(nameParts[0].Substring(2));
					levelNumber = int.Parse(nameParts[1].Substring(2));
				}
				PlayerPrefs.SetInt("LoadingLevel", levelNumber);
				PlayerPrefs.Save();
				print ("Screwing up here as well(up) = " + PlayerPrefs.GetInt("LoadingLevel"));
				LoadChapter(chapterNo);
			}
			else
			{
				if(level.name.Length >= 6)
				{
					string[] nameParts = level.name.Split(new char[]{':'});
					chapterNo = int.Parse(nameParts[0].Substring(2));
					levelNumber = int.Parse(nameParts[1].Substring(2));
				}
				// Only the starter branch stores LoadingChapter; the pack branch keeps the value
				// ChapterButtonReleased saved.
				PlayerPrefs.SetInt("LoadingChapter", chapterNo);
				PlayerPrefs.SetInt("LoadingLevel", levelNumber);
				print ("Screwing up here as well(down) =  " + PlayerPrefs.GetInt("LoadingLevel"));
				PlayerPrefs.Save();
				LoadChapter(chapterNo);
			}
		}
	}
	
	/// <summary>
	/// Shows the loading screen and hides the banner before loading a scene. Numbers other than 1
	/// to 4 load nothing and leave the loading screen up.
	/// </summary>
	void LoadChapter(int chapterNo)
	{
		NGUITools.SetActive(loadingScreen, true);
		loadingScreen.GetComponentInChildren<UIPanel>().Refresh();
		ToggleBannerAd(false);
		switch(chapterNo)
		{
			case 1:
				Application.LoadLevel("Chapter_01_SBD");
				break;
			case 2:
				Application.LoadLevel("Chapter_02_NYCD");
				break;
			case 3:
				Application.LoadLevel("Chapter_03_911");
				break;
			case 4:
				Application.LoadLevel("Chapter_04_LAX");
				break;
		}
	}
	
	/// <summary>
	/// Resets all three top-right sprites, then highlights the one for buttonName and sets the
	/// title and banner. An unknown name leaves the title as it was. Example: "trophies" and
	/// "lockedlevels" scale the title to 0.5 × 0.8 = 0.4.
	/// </summary>
	void UpdateTopRightDisplay(string buttonName)
	{
		homeButton.spriteName = "HOME-N";
		settingsButton.spriteName = "SETTINGS-N";
		trophiesButton.spriteName = "TROPHIES-n";
		float scale = 1;
		switch(buttonName)
		{
			case "home":
				homeButton.spriteName = "HOME-P";
				topLeftText.text = "CASE SELECT";
				ToggleBannerAd(false);
				break;
			
			case "settings":
				settingsButton.spriteName = "SETTINGS-P";
				topLeftText.text = "SETTINGS";
				ToggleBannerAd(false);
				break;
			
			case "trophies":
				trophiesButton.spriteName = "TROPHIES-P";
				topLeftText.text = "TROPHY COLLECTION";
				ToggleBannerAd(false);
				scale = 0.8f;
				break;
			
			case "lockedlevels":
				print ("First Time Flurry enters.");
				// The pack title comes from LoadedPack 1 to 4; other values keep the previous
				// title.
				switch(PlayerPrefs.GetInt("LoadedPack"))
				{
					case 1:
						topLeftText.text = "Case 2";
						break;
					case 2:
						topLeftText.text = "Case 3";
						break;
					case 3:
						topLeftText.text = "Case 4";
						break;
					case 4:
						topLeftText.text = "Case 5";
						break;
				}
				ToggleBannerAd(true);
				scale = 0.8f;
				break;
			
			case "freelevels":
				topLeftText.text = "Case 1";
				ToggleBannerAd(true);
				break;
				
			case "store":
				topLeftText.text = "SHOP";
				ToggleBannerAd(false);
				AddFlurryLog("Open Store");
				break;
		}
		topLeftText.gameObject.transform.localScale = new Vector3(0.5f, 0.5f, 1) * scale;
	}
	
	void QuitConfirmationYes()
	{
		print ("Quit the game from ChapterMenu.");
		if(AdAndIAPManager.manager)
		AdAndIAPManager.manager.QuitApplication();
	}
	
	void QuitConfirmationNo()
	{
		print ("Quit the damn game.");
		NGUITools.SetActive(quitConfirmationScreen, false);
		if(AdAndIAPManager.manager)
		AdAndIAPManager.manager.smartToggleBannerAd(true);
		// Restores timeScale to 1, so Update's input gates (timeScale > 0.5) accept input again.
		Time.timeScale = 1;
	}
	
	/// <summary>
	/// This and the next two helpers forward only when AdAndIAPManager.manager exists, so the menu
	/// still runs without it.
	/// </summary>
	private void AddFlurryLog(string log)
	{
		if(AdAndIAPManager.manager)
			AdAndIAPManager.manager.AddFlurryLog(log);
	}
	
	void AddFlurryLog(string log, Dictionary<string, string> parameters)
	{
		if(AdAndIAPManager.manager)
			AdAndIAPManager.manager.AddFlurryLogWithParameters(log, parameters);
	}
	
	private void ToggleBannerAd(bool state)
	{
		if(AdAndIAPManager.manager)
			AdAndIAPManager.manager.ToggleBannerAd(state);
	}
	
	List<ChaptersScreen> openedScreens;
	ChaptersScreen newScreen;
	/// <summary>
	/// Pushes on every call and never checks for repeats; BackButtonClicked's recursion pops the
	/// duplicates this creates.
	/// </summary>
	void UpdateScreens()
	{
		openedScreens.Add(newScreen);
	}
	/// <summary>
	/// Index of the open chapter or pack. ChapterButtonReleased parses it from the button name and
	/// LevelButtonReleased overwrites it with the row parsed from a level name.
	/// </summary>
	int chapterNo;
	
	void AutoRepairSettingDelegate()
	{
		AutoRepairOnOffButtonClicked(null);
	}

	/// <summary>
	/// A null button (from AutoRepairSettingDelegate or the tutorials screen) skips the on/off
	/// toggle and only refreshes the visuals. The controls are found by GameObject.Find, which
	/// finds active objects only, so nothing changes while the settings UI is hidden.
	/// </summary>
	void AutoRepairOnOffButtonClicked(GameObject button)
	{
		UISprite sprite;
		print ("Why the heck is it getting here?");
		if(button)
		{
			print ("auto repair toggle button clicked");
			if(PlayerPrefs.GetInt("AutoRepairOn") == 1)
			{
				print ("Turn the damn AutoRepair button OFF!");
				Dictionary<string, string> parameters = new Dictionary<string, string>();
				parameters.Add("Level", "Main Menu");
				AddFlurryLog("Auto Repair OFF", parameters);
				
				PlayerPrefs.SetInt("AutoRepairOn", 0);
				PlayerPrefs.Save();
				
			}
			else if(PlayerPrefs.GetInt("AutoRepairOn") == 0)
			{

				print ("Turn the damn AutoRepair button ON!");
				Dictionary<string, string> parameters = new Dictionary<string, string>();
				parameters.Add("Level", "Main Menu");
				AddFlurryLog("Auto Repair ON", parameters);
				
				PlayerPrefs.SetInt("AutoRepairOn", 1);
				PlayerPrefs.Save();
			}
		}
		#region Auto Repair visual
		button = GameObject.Find("AutoRepairOnOffButton");
		if(button)
		{
			
			// With repairs available, the button toggles and shows the on/off sprite. With none,
			// its message is rerouted to BuyAutoRepairButtonClicked and its collider is widened
			// for the buy banner.
			if(PlayerPrefs.GetInt("UnlimitedAutoRepair") == 1
				|| PlayerPrefs.GetInt("AvailableAutoRepairs") > 0)
			{
				button = GameObject.Find ("AutoRepairOnOffButton");
				button.GetComponent<UIButtonMessage>().functionName = "AutoRepairOnOffButtonClicked";
				button = GameObject.Find("GreenOnOff");
				print("Button = " + button);
				sprite = button.GetComponent<UISprite>();
				sprite.enabled = true;
				button.GetComponent<UISprite>().spriteName = (PlayerPrefs.GetInt ("AutoRepairOn") == 1) ? "AUTO-REPAIR-ON" : "AUTO-REPAIR-OFF";
				button = GameObject.Find("CountBG");
				button.GetComponent<UISprite>().enabled = true;
			}
			else
			{
				button = GameObject.Find ("AutoRepairOnOffButton");
				button.GetComponent<UIButtonMessage>().functionName = "BuyAutoRepairButtonClicked";
				button.GetComponent<BoxCollider>().center = new Vector3(9.5f, 4f, 0f);
				button.GetComponent<BoxCollider>().size = new Vector3(561f, 110f, 0f);
				UISlicedSprite buyBannerSprite = button.GetComponentInChildren<UISlicedSprite>();
				buyBannerSprite.spriteName = "BUY-AUTO-REPAIR";
				button = GameObject.Find("GreenOnOff");
				sprite = button.GetComponent<UISprite>();
				sprite.enabled = false;
				button = GameObject.Find("CountBG");
				button.GetComponent<UISprite>().enabled = false;
			}
		}
		#endregion
		button = GameObject.Find("AutoRepairCount");
		if(button)
		{
			UpdateAutoRepairCount(button.GetComponent<UILabel>());
		}
	}
	
	void BuyAutoRepairButtonClicked()
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("Source", "From Buy Auto Repair Button");
		AddFlurryLog("Open Store ", parameters);
		OpenStore();
		loadedCameraGMReference.OnStoreAutoRepairButtonClicked();
	}
	
	/// <summary>
	/// Unlimited repairs show an infinity sign at scale 55; otherwise the count is shown at scale
	/// 35, or blank text when it is 0 or less.
	/// </summary>
	void UpdateAutoRepairCount(UILabel label)
	{
		if(PlayerPrefs.GetInt("UnlimitedAutoRepair") == 1)
		{
			label.gameObject.transform.localScale = Vector3.one * 55f;
			label.text = "∞";
		}
		else
		{
			label.gameObject.transform.localScale = Vector3.one * 35f;
			if(PlayerPrefs.GetInt("AvailableAutoRepairs") > 0)
			{
				label.text = PlayerPrefs.GetInt("AvailableAutoRepairs").ToString();
			}
			else
			{
				
				label.text = string.Empty;
			}
		}
	}
	
	/// <summary>
	/// Reloads this scene asynchronously, which resets every field through Awake.
	/// </summary>
	void GoBackFromSettings()
	{
			Application.LoadLevelAsync("ChapterMenu");
	}
	/// <summary>
	/// Reuses the settings view but records onSettingsTutorials, which BackButtonClicked cannot
	/// reopen, then refreshes the auto-repair display.
	/// </summary>
	void SettingsTutorialsButtonClicked()
	{
		newScreen = ChaptersScreen.onSettingsTutorials; 
		
		print ("Current Screen is : onSettingsTutorials ");
		UpdateScreens();
		NGUITools.SetActive (chaptersPlane, false);
		NGUITools.SetActive(levelsPlane, false);
		NGUITools.SetActive(trophiesObject, false);
		NGUITools.SetActive(loadedCameraStoreGroup, false);
		NGUITools.SetActive(settingsObject, true);
		NGUITools.SetActive(topLeftBackButton, true);
		NGUITools.SetActive(chapterPageIndicatorObject, false);
		UpdateTopRightDisplay("settings");
		UpdateArrows(false, levelPlaneTargetX);
		AutoRepairOnOffButtonClicked(null);
	}
	
	int GetLevelNumberWithinCurrentPack()
	{
		int toRet = 0;
		int[] packStartLevels = new int[] {1, 6, 11, 16, 21};
		int loadedPack = PlayerPrefs.GetInt("LoadedPack");
		if(loadedPack >= 0 && loadedPack < 5)
		{
			toRet = chapterNo + (PlayerPrefs.GetInt("LoadingLevel") - packStartLevels[loadedPack]) * 4; 
			if(toRet > 20)
			{
				toRet %= 20;
			}
		}
		return toRet;
	}
	
	/// <summary>
	/// Maps LoadedPack 1 to 4 to a name for analytics messages; 0 and any other value fall to the
	/// default.
	/// </summary>
	string GetChapterName()
	{
		string toRet = string.Empty;
		int loadedPack = PlayerPrefs.GetInt("LoadedPack");
		int loadingLevel = 0;
		switch(loadedPack)
		{
			case 1:
				toRet = "Kidnapping";
				break;
			case 2:
				toRet = "Murder";
				break;
			case 3:
				toRet = "Narcotics";
				break;
			case 4:
				toRet = "National Threat";
				break;
			default:
				toRet = "Robbery";
				break;
		}
		return toRet;
	}
	
	#region Settings Confirmation screens
	/// <summary>
	/// Marks the demo as played so later scene loads skip it, then steps back through the screen
	/// history.
	/// </summary>
	void SettingsDemoFinished()
	{
		print("SettingsDemo set to 1");
		PlayerPrefs.SetInt("SettingsDemoPlayed", 1);
		PlayerPrefs.Save();
		BackButtonClicked();
	}
	#endregion
}
