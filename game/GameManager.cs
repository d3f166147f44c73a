using UnityEngine;
using System.Xml.Serialization;
using System.Collections.Generic;

public class GameManager : MonoBehaviour
{
	/// <summary>
	/// Chapter progress is a bitmask in which completing level n of a chapter sets bit n-1 (see
	/// LevelComplete). This value has bits 0 through 24 set, so a chapter counts as finished once
	/// levels 1 to 25 of it have each been completed.
	/// </summary>
	public const int kProgressAfterFinishingAllLevels = 33554431;
	public GameObject starCount;
	public GameObject popUp;
	public UILabel popUpLabel;
	public GameObject PopUpBG;
	public UILabel popUpChapterNameLabel;
	public UILabel popUpLevelNumberLabel;
	public tk2dSprite popUpImage;

	public UILabel topPopUp;
	public GameObject topPopUpHolder;

	public GameObject pauseMenu;
	
	public GameObject pauseSettingsGroup;
	public GameObject pauseSettingsBackButton;

	public GameObject pauseButton;
	public GameObject pauseScreenSoundButton;
	
	public GameObject levelOverMenu;
	public GameObject levelOverScreensoundButton;
	
	public GameObject steeringWheel;
	public GameObject sliderBar;
	
	public UILabel minutesTimer;
	public UILabel secondsTimer;
	public GameObject timerHolder;
	
	public UILabel levelFailedReasonText;
	
	public GameObject damageMeter;
	public tk2dSprite damageMeterLeftSprite;
	public tk2dSprite damageMeterRightSprite;

	public GameObject YoYo;		// From game objects - only YoYo is toggled on off.

	public GameObject SettingsButtonToMove;
	public GameObject HomeButtonToMove;
	public GameObject TrophyCabinetButtonToMove;
	public GameObject nextLevelBG;
	public GameObject AutoRepairOnOffButton;

	public GameObject TopLeftDisplay;
	public GameObject TopRightButtons;

	public GameObject RightButtons;

	public GameObject FirstWreck;

	public UIAtlas PopUpTemble;

	// Rate Us for Free Auto Repairs - View in store screen
	public GameObject FreeAutoRepair;
	public GameObject AutoRepairs25Group;
	public GameObject AutoRepairs60Group;
	public GameObject AutoRepairsUnlimitedGroup;

	// RateUs splash screen - Match prefab between scenes
	public GameObject RateUsFirst;
	public GameObject ThankYouForRating;
	public GameObject AutoRepairFreeBG;
	public GameObject AutoRepair25BG;
	public GameObject AutoRepair60BG;
	public GameObject UnlimitedAutoRepairBG;
	public GameObject GoogleSignInOutBG;

	// load level stuff
	public UIPanel loadingScreenPanel;
	public AudioSource bgMusic;
	public GameObject loadingScreen;
	
	// quit stuff
	public GameObject quitConfirmationScreen;
				
	// cached scripts
	public DrivingWheelControl drivingWheelControl;
	public GasSliderControl gasSliderControl;
	public UIAnchor steeringHUDAnchor;
	public UIAnchor sliderHUDAnchor;
	public UIAnchor damageMeterHUDAnchor;	
	
	// level over GUI stuff
	public GameObject topLeftBackButton;
	
	public GameObject levelCompleteGroup;
	public GameObject levelFailedGroup;
	public GameObject levelOverButtonGroup;
	public GameObject nextLevelButton;
	public GameObject homeGroup;
	public GameObject chapterCompleteGroup;
	public GameObject optionsGroup;
	public GameObject storeGroup;
	public GameObject trophiesGroup;
	public Transform trophiesHolderTransform;
	
	// top LEFT button and text
	public UISprite trophiesButton;
	public UISprite settingsButton;
	public UISprite homeButton;
	public UILabel topLeftText;
	
	// chapter complete stuff
	public UISprite chapterCompleteSprite;
	public UISprite chapterCompleteLightBG;
	public UISprite chapterCompleteBG;
	public UILabel chapterCompleteLabel;
	
	/// <summary>
	/// Sub-screen of the level-over menu. LevelOverScreenUpdate hides the group of
	/// previousLevelOverScreen and shows the group of currentLevelOverScreen, so callers assign the
	/// current value first and then call it. none is the state before the level ends and has no
	/// group of its own.
	/// </summary>
	public enum LevelOverScreen
	{
		onHome,
		onSettings,
		onTrophies,
		onOptions,
		onStore,
		onChapterComplete,
		none
	}
	private LevelOverScreen currentLevelOverScreen;
	private LevelOverScreen previousLevelOverScreen;
	
	// store screen stuff
	public GameObject[] storeButtons;
	/// <summary>
	/// Indexed by the StoreScreen order: auto repair 0, chapters 1, deals 2, restore purchases 3.
	/// StoreScreenUpdate restyles the entry for the tab being left and the tab being entered.
	/// </summary>
	public UILabel[] storeButtonLabels;
	
	public GameObject[]	backGrounds;
	
	// 2.2 game update 	
	public UIPushButton StoreChaptersPushButton;
	public UIPushButton StoreDealsPushButton;
	public UIPushButton StoreAutoRepairPushButton;
	public UIPushButton StoreRestorePurchasesPushButton;
	
	public GameObject storeAutoRepairGroup;
	public GameObject storeChaptersGroup;
	public GameObject storeDealsGroup;
	public GameObject storeRestorePurchases;

	public UISprite storeGroupBottomBG;
	public UISprite levelOverBG;
	
	public UIPanel levelOverPanel;
	/// <summary>
	/// Tab of the store. StoreScreenUpdate compares it with previousStoreScreen to swap the visible
	/// group and the label styling, and it starts as none in both scene kinds.
	/// </summary>
	public enum StoreScreen
	{
		onAutoRepair, 
		onChapters, 
		onDeals, 
		onRestorePurchases,
		none
	}

	public enum TutorialDisplayState
	{
		eNotDisplayed,
		eSettingsChanged,
		eDisplayed
	}
	
	public GameObject storeLeftArrow;
	public GameObject storeRightArrow;
	public UISprite[] storePageIndicators;
	private int storePageNumber;
	
	public GameObject buyChaptersHolder;	
	private StoreScreen currentStoreScreen;
	private StoreScreen previousStoreScreen;

	public GameObject chapter34Button;
	public GameObject chapter1234Button;

	public UILabel scoreLabel;
	public UIFont whiteFont;
	public UIFont yellowFont;
	
	
	public UISprite autoRepair25Button;
	public UISprite autoRepair60Button;
	public UISprite unlimitedAutoRepairButton;
	public UISprite chapters12Button;
	public UISprite chapters34Button;
	public UISprite chapters1234Button;
	public UISprite unlockEverythingButton;

	// level complete stars and unlock popup
	public UISprite[] levelCompleteStars;
	public GameObject levelCompleteUnlockPopup;
	public UILabel levelCompleteUnlockPopupLabel;

	public GameObject inGameTutorialsGroup;

	// level failed reasons
	public GameObject VehicleWrecked;
	public GameObject TimeUp;
		
	// temp object used for instantiating next vehicle and level arrows
	private GameObject tempObject;
	
	// vehicles
	private GameObject[] playerVehicles;
	/// <summary>
	/// Indices into playerVehicles, read from each checkpoint's vehicleSpriteNo. Update swaps the
	/// vehicle prefab only when the next checkpoint's index differs from the current one; -1 is the
	/// value set in Start before the first checkpoint is read.
	/// </summary>
	private int currentVehicleType;
	private int nextVehicleType;
	
	//level arrows
	private bool waitForAnimationToComplete;
	
	/// <summary>
	/// Level time limit in seconds, parsed from levelData.time in Start. The visible countdown
	/// subtracts playTime from it, while the time-up test compares it with Time.time minus
	/// levelStartTime.
	/// </summary>
	private float timeToCompleteLevel;
	/// <summary>
	/// Vehicle health polled each frame from PlayerVehicle.GetHealth. A value below 0.25 fails the
	/// level, and the damage meter frame is named by 11 - 2*health rounded to an integer.
	/// </summary>
	private float health;
	/// <summary>
	/// Last health value drawn on the meter. Start, the popup OK handler and resume set it to -10
	/// so that the next Update comparison normally sees a change and sets the meter sprite again.
	/// </summary>
	private float lastHealth;

	// level start time
	private float levelStartTime;
	
	// chapter complete Trophy stuff
	private UIAtlas trophyAtlas;
	private Object atlasObject;
	
	// chapter stuff
	private GameObject[] chapterAnimations;
	private GameObject playerVehicle;
	private GameObject currentStartingPoint;
	private GameObject currentEndingPoint;
	/// <summary>
	/// Index of the next checkpoint to set up, not of the one being driven. Start and Update
	/// increment it right after preparing a checkpoint, so while checkpoint k (counted from 0) is
	/// driven it holds k+1. Ending animations therefore read index currentCheckPointNumber-1, and
	/// the level is complete once it reaches numberOfCheckPointsInLevel.
	/// </summary>
	private int currentCheckPointNumber;
	/// <summary>
	/// Index of the next popup text within the current checkpoint. The first popup is shown when
	/// the checkpoint is prepared, which leaves this at 1.
	/// </summary>
	private int currentPopUpNumber;
	/// <summary>
	/// chapterNumber comes from the level data and levelNumber is LoadingLevel. Together they form
	/// the star keys, the analytics ChapterAndLevel value and the in-game index from
	/// GetLevelNumberinGame.
	/// </summary>
	private int chapterNumber;
	private int levelNumber;
	private int numberOfCheckPointsInLevel;
	private int numberOfPopUpsInCheckPoint;
	/// <summary>
	/// Either "Wrecked" or "Timeup", set by Update before LevelFailed runs. It is shown on the fail
	/// screen, sent with the Lose event, and used by AutoRepairOnOffButtonClicked to pick which
	/// reason object to show.
	/// </summary>
	private string levelLoseReason;
	/// <summary>
	/// Level description from ConfigManager. String fields such as time, high scores, vehicle
	/// indices, rotation and AI car count are parsed where they are used, so a malformed value
	/// throws at that point.
	/// </summary>
	private LevelData levelData;
	/// <summary>
	/// Gates for Update's per-frame game logic. While gamePaused is set, the fail, timer and
	/// checkpoint checks are skipped. levelComplete and levelFailed are set back to false only in
	/// Start, so once either is set these checks stay off for this scene instance.
	/// </summary>
	private bool gamePaused;
	private bool levelComplete;
	private bool levelFailed;
	/// <summary>
	/// Scene object named ParkingSpots; the starting and ending point names in each checkpoint are
	/// looked up among its children.
	/// </summary>
	private GameObject parkingSpotsParent;
	/// <summary>
	/// Child of the LevelArrowsHolder-tagged object that is named after the level number. Its
	/// children are named l&lt;level&gt;c&lt;checkpoint&gt;, with checkpoints counted from 1, and
	/// hold the guide arrows for each checkpoint.
	/// </summary>
	private GameObject arrowsParent;
	
	private int minutes;
	private int seconds;
	private int previousMinutes;
	private int previousSeconds;
	/// <summary>
	/// Game time added up in Update's countdown branch. That branch is skipped while paused and
	/// after the level ends, so the score in LevelComplete uses only the time spent driving.
	/// </summary>
	private float playTime;

	private bool smartPause;
	/// <summary>
	/// False in the ChapterMenu scene. There, Start skips gameplay setup and Update skips the
	/// vehicle, timer and checkpoint work.
	/// </summary>
	private bool isGamesScene;
	
	private PlayerVehicle playerVehicleScript;
	/// <summary>
	/// Set when this wreck is the first one recorded under the FirstWreck preference. LevelFailed
	/// then keeps YoYo hidden and leaves the sound button alone, and RetryButtonClicked logs an
	/// extra event.
	/// </summary>
	private bool firstWreck = false;

	// check for sign in state
	private bool checkForSignInNow = false;
	
	private bool isTutorialLevel;
		
	/// <summary>
	/// Whichever of the left or right meter sprites UpdateControlsHUD chose for the control mode.
	/// Update draws the health frame into it.
	/// </summary>
	private tk2dSprite damageMeterSprite;

	private bool isSignedIn = false;

	/// <summary>
	/// Set by TrophyCabinetButtonClicked when it starts authentication. Update polls the sign-in
	/// state each frame, opens achievements once sign-in succeeds, and clears it.
	/// </summary>
	private bool waitingToAuthenticate = false;

	/// <summary>
	/// Static, so the free-auto-repair popup state is shared by every GameManager instance and kept
	/// across scene loads. The settings, home, back and trophy handlers close the matching popups
	/// while these are set.
	/// </summary>
	public static bool freeAutoRepairClicked = false;
	public static bool ratedForFreeAutoRepair = false;

	/// <summary>
	/// Stars from the latest LevelComplete, from 1 to 3. The Win analytics event sends it, so it
	/// must be set before StartWinLoseFlurryLogging("Win") runs.
	/// </summary>
	int levelWinStars;

	// score stuff
	private float levelHighScore;
	private int i;
	private float playerScore;
	private float perfectScore;

	// cached components used when toggling objects
	private Renderer[] renderers;
	/// <summary>
	/// Filled anew by ToggleObjects on each call.
	/// </summary>
	private Collider[] colliders;

	private float screenHalfDistance;
	
	private UISlicedSprite googleSprite;
	
	private UISlicedSprite popUpBGToBeReplaced;
	
	public ChapterMenuControl chapterMenuControl;

	public GameObject popUpOkButton;
	public GameObject topLeftBackBuuton;

	/// <summary>
	/// Read-only chapter number taken from the level data in Start. It stays 0 in the ChapterMenu
	/// scene because Start does not assign it there.
	/// </summary>
	public int ChapterNumber
	{
		get
		{
			return chapterNumber;
		}
	}

	
	//==================================================	
	// One Time Code
	//==================================================
	private void Start()
	{
		// Hides this scene's loading overlay, which the scene-change handlers turn on before
		// LoadLevelAsync. Both scene kinds do this.
		ToggleLoadingScreen(loadingScreen, false);

		storePageNumber = 1;
		
		// The ChapterMenu scene uses this component only for menus and the store. Gameplay setup
		// is skipped, and the store starts with no tab, so the first StoreScreenUpdate resets all
		// four tab labels through its none case.
		if(Application.loadedLevelName.Equals("ChapterMenu"))
		{
			isGamesScene = false;
			
			currentStoreScreen = GameManager.StoreScreen.none;
			previousStoreScreen = GameManager.StoreScreen.none;
		}
		else
		{
			playTime = 0;
			isGamesScene = true;
			smartPause = false;

			currentLevelOverScreen = LevelOverScreen.none;
			previousLevelOverScreen = LevelOverScreen.none;
			currentStoreScreen = GameManager.StoreScreen.none;
			previousStoreScreen = GameManager.StoreScreen.none;

			// levelStartTime feeds the time-up test in Update, which uses Time.time. The on-screen
			// countdown uses playTime instead.
			levelStartTime = Time.time;
			lastHealth = -10;
			waitForAnimationToComplete = false;
			currentCheckPointNumber = 0;
			currentPopUpNumber = 0;
			gamePaused = false;
			levelComplete = false;
			levelFailed = false;
			
			// Level index stored in PlayerPrefs before this scene loaded; NextButtonClicked writes
			// it for the next level. ConfigManager turns it into this level's LevelData, including
			// its chapter, checkpoints, time limit and high scores.
			levelNumber = PlayerPrefs.GetInt("LoadingLevel");
			ConfigManager configManager = GameObject.Find("ConfigManager").GetComponent<ConfigManager>(); 		
			levelData = configManager.ExtractLevelData(levelNumber);
			
			
			chapterNumber = levelData.chapterNumber;
			// The popup image's sprite is named by the chapter number, for example "3" for chapter
			// 3.
			popUpImage.SetSprite(chapterNumber.ToString ());
			
			numberOfCheckPointsInLevel = levelData.checkpoints.Count;
			nextVehicleType = 0;
			currentVehicleType = -1;
			previousMinutes = 0;
			previousSeconds = 0;

			// Logs the level start under the pack name and the level's number within its pack.
			StartWinLoseFlurryLogging("Start");

			// load full vehicle sprites and anims based on chapter
			AudioClip musicClip = null;
			// Each chapter loads its own vehicle prefabs and passenger animations. A checkpoint's
			// vehicleSpriteNo and each anim's animNo index these arrays, so level data may only
			// use indices that exist for its chapter. Chapters 3 and 4 load no animations, so
			// their levels must list no starting or ending anims.
			switch(chapterNumber)
			{
				case 1:
					playerVehicles = new GameObject[2];
					playerVehicles[0] = Resources.Load("CH1/PlayerVehicle_BasicSchoolBus") as GameObject;
					playerVehicles[1] = Resources.Load("CH1/PlayerVehicle_UpgradedSchoolBus") as GameObject;

					chapterAnimations = new GameObject[1];
					chapterAnimations[0] = Resources.Load("CH1/SchoolKidAnimation") as GameObject;

					musicClip = Resources.Load("Music/SBD") as AudioClip;
					break;
				
				case 2:
					playerVehicles = new GameObject[1];
					playerVehicles[0] = Resources.Load("CH2/PlayerVehicle_NewYorkCab") as GameObject;
					
					chapterAnimations = new GameObject[3];
					chapterAnimations[0] = Resources.Load("CH2/PassengerAnimation") as GameObject; 
					chapterAnimations[1] = Resources.Load("CH2/CelebrityAnimation") as GameObject; 
					chapterAnimations[2] = Resources.Load("CH2/Passenger3Animation") as GameObject;

					musicClip = Resources.Load("Music/NYCD") as AudioClip;
					break;
				
				case 3:
					playerVehicles = new GameObject[3];
					playerVehicles[0] = Resources.Load("CH3/PlayerVehicle_Ambulance") as GameObject;
					playerVehicles[1] = Resources.Load("CH3/PlayerVehicle_FireEngine") as GameObject;
					playerVehicles[2] = Resources.Load("CH3/PlayerVehicle_PoliceCar") as GameObject;

					musicClip = Resources.Load("Music/911RT") as AudioClip;
					break;
				
				case 4:
					playerVehicles = new GameObject[2];
					playerVehicles[0] = Resources.Load("CH4/PlayerVehicle_LAXBus") as GameObject;
					playerVehicles[1] = Resources.Load("CH4/PlayerVehicle_LAXLimo") as GameObject;

				musicClip = Resources.Load("Music/LAX") as AudioClip;
					break;
				default:
				print("something wrong with the chapter number");
					break;
			}
			// Loaded Pack
			int loadedPack = PlayerPrefs.GetInt("LoadedPack");
			// LoadedPack values 1 to 4 show the label one higher than the pack. Pack 0, an unset
			// key (which reads as 0) and any other value fall to the default label.
			switch(loadedPack)
			{
			    case 1:
					popUpChapterNameLabel.text = "Case 2";
			        break;
			    case 2:
					popUpChapterNameLabel.text = "Case 3";
			        break;
			    case 3:
					popUpChapterNameLabel.text = "Case 4";
			        break;
			    case 4:
					popUpChapterNameLabel.text = "Case 5";
			        break;
			    default:
					popUpChapterNameLabel.text = "Case 1";
			        break;
			}
					
			// musicClip stays null for a chapter outside 1 to 4, and the source is then played
			// with no clip.
			bgMusic.clip = musicClip;
			bgMusic.Play();

			isTutorialLevel = false;

			// Lays out the HUD for the saved control mode before the first popup or frame. It also
			// picks damageMeterSprite, which Update draws into.
			UpdateControlsHUD();
								
			
			// Both points are still null on a fresh Start, so this first-checkpoint setup runs
			// whenever level data was found. Update repeats much of the same sequence for later
			// checkpoints after a checkpoint clears both points.
			if(currentStartingPoint == null && currentEndingPoint == null && levelData != null)
			{
				// The AI car count is stored as a string in the level data and parsed here.
				GameObject.Find("AICarManager").GetComponent<AICarManager>().aiCarCount = int.Parse(levelData.numberOfAICars);
			
				currentVehicleType = int.Parse(levelData.checkpoints[currentCheckPointNumber].vehicleSpriteNo);
			
				// The first vehicle spawns at the origin. Further down, after the popup and arrows
				// are set up, it is moved onto the starting parking spot.
				playerVehicle = (GameObject)Instantiate(playerVehicles[int.Parse(levelData.checkpoints[currentCheckPointNumber].vehicleSpriteNo)], Vector3.zero, Quaternion.identity);
				/*Finding the cargoSprite value from the xml document and setting the same here*/
				if (playerVehicle != null )
				{
					playerVehicle.GetComponent<PlayerVehicle>().SetCargoSprite (levelData.checkpoints[currentCheckPointNumber].cargoSprite);
				}
				
				
				parkingSpotsParent = GameObject.Find("ParkingSpots");
				// The starting and ending point names in the checkpoint must match children of
				// ParkingSpots.
				currentStartingPoint = parkingSpotsParent.transform.Find(levelData.checkpoints[currentCheckPointNumber].startingPoint).gameObject;
				currentEndingPoint = parkingSpotsParent.transform.Find(levelData.checkpoints[currentCheckPointNumber].endingPoint).gameObject;	
			
				if(currentStartingPoint == null)
				{
					print("couldn't find this starting point:" + levelData.checkpoints[currentCheckPointNumber].startingPoint);
				}
				if(currentEndingPoint == null)
				{
					print("couldn't find this ending point:" + levelData.checkpoints[currentCheckPointNumber].endingPoint);
				}
			
			
				if(levelData.checkpoints[currentCheckPointNumber] == null )
				{
					print("no checkpoint data ata all");
				}
				// When the checkpoint has popups, the HUD is hidden and time is frozen with
				// gamePaused and timeScale 0. PopUpOkButtonClicked restores both.
				numberOfPopUpsInCheckPoint = levelData.checkpoints[currentCheckPointNumber].popUps.Count;
				if(numberOfPopUpsInCheckPoint > 0)
				{
					// toggle on off controls
					ToggleGameHUD(false);

					// The popup background sprite is replaced only when the checkpoint names one;
					// otherwise the scene's sprite name stays.
					popUpBGToBeReplaced = PopUpBG.gameObject.GetComponent<UISlicedSprite>();
					string popUpBGName = levelData.checkpoints[currentCheckPointNumber].popUpBGName;
					if( popUpBGName != null )
					{
						popUpBGToBeReplaced.spriteName = popUpBGName;
					}
					
					NGUITools.SetActive(popUp, true);
					popUpLabel.text = levelData.checkpoints[currentCheckPointNumber].popUps[currentPopUpNumber];
                    // Shows the level's position within its pack from
                    // GetLevelNumberWithinCurrentPack, not the raw LoadingLevel.
                    popUpLevelNumberLabel.text = string.Format(" : LEVEL {0}", GetLevelNumberWithinCurrentPack());
					currentPopUpNumber++;
				    gamePaused = true;
					Time.timeScale = 0;
				}
				
				topPopUp.text = levelData.checkpoints[currentCheckPointNumber].topPopUp;
				
				// The starting spot is switched off and the ending spot on; the ending spot's
				// parked flag is what Update watches to finish this checkpoint.
				currentStartingPoint.GetComponent<ParkingSpot>().ToggleParkingSpot(false);
				currentEndingPoint.GetComponent<ParkingSpot>().ToggleParkingSpot(true);
				
#region ------------------- Toggle off / on arrows  -------------------
	
				// Arrows for checkpoint k of level L sit under LevelArrowsHolder/L in an object
				// named l<L>c<k>, with k counted from 1. For example, the first checkpoint of
				// level 7 uses l7c1.
				arrowsParent = GameObject.FindGameObjectWithTag("LevelArrowsHolder");
				arrowsParent = arrowsParent.transform.Find(levelNumber.ToString()).gameObject;
				tempObject = arrowsParent.transform.Find("l" + levelNumber.ToString() + "c" + (currentCheckPointNumber+1).ToString()).gameObject;
				
				if(tempObject != null)
				{
					ToggleObjects(tempObject, true);
					tempObject = null;	// important so that we do not ttoggle visibility of the car at the end. we want that to stay off.
				}
				else
				{
					print("couldn't find the arrows for the level");
				} 
#endregion               
				// Keeps the vehicle's own height and its x and z tilt, and takes only the x/z
				// position and yaw from the starting spot. The yaw is offset by
				// vehicleStartYRotation: a spot at 90 degrees with an offset of 180 faces the
				// vehicle at 270.
				playerVehicle.transform.position = new Vector3(currentStartingPoint.transform.position.x, playerVehicle.transform.position.y, currentStartingPoint.transform.position.z);
				playerVehicle.transform.rotation = Quaternion.Euler(new Vector3(playerVehicle.transform.rotation.eulerAngles.x, currentStartingPoint.transform.rotation.eulerAngles.y + float.Parse(levelData.vehicleStartYRotation),playerVehicle.transform.rotation.eulerAngles.z));
								
				// Only startinganim entries are spawned here. A tovehicle animation runs from the
				// spot's Target to the vehicle, any other runs from the vehicle to the Target, and
				// the last one spawned is handed to the vehicle below.
				foreach(Anim anim in levelData.checkpoints[currentCheckPointNumber].anims)
				{
					if(anim.type.Equals("startinganim"))
					{
						tempObject = (GameObject)Instantiate(chapterAnimations[int.Parse(anim.animNo)], Vector3.zero, Quaternion.identity);
						if(anim.target.Equals("tovehicle"))
						{
							tempObject.GetComponentInChildren<AnimationManager>().StartSpawn( currentStartingPoint.GetComponentInChildren<Target>().gameObject.transform.position, playerVehicle.transform.position, true);	
						}
						else
						{
							tempObject.GetComponentInChildren<AnimationManager>().StartSpawn( playerVehicle.transform.position, currentStartingPoint.GetComponentInChildren<Target>().gameObject.transform.position, false);
						}			
					}
				}
					
				// animationObject is null when no starting animation was spawned. Update waits for
				// this field to become null before closing a checkpoint.
				playerVehicle.GetComponent<PlayerVehicle>().animationObject = tempObject;
				tempObject = null;
				// Moves past the checkpoint just prepared, keeping the counter one ahead as
				// described at its field.
				currentCheckPointNumber++;
			}
			else
			{
				print("No data for the respective level found");
			}
			
			// Parsed with int.Parse, so the level's time value must be a whole number of seconds.
			timeToCompleteLevel = int.Parse(levelData.time);
			
			// Removes loadingScreenLoadLevel from PlayerPrefs without saving. The end-of-level
			// paths in Update remove it again and do save.
			PlayerPrefs.DeleteKey("loadingScreenLoadLevel");
			System.GC.Collect();
		}
	}
	
	//==================================================	
	// Runs Every Update
	//==================================================
	private void Update()
	{
		// pressing back button on the level over screens
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			// Escape on the level-over home screen goes to the level list; on options, settings,
			// store or trophies it returns to home. Because && binds tighter than ||, the
			// settings, store and trophies cases do not test whether the level has ended.
			if((levelComplete || levelFailed) && currentLevelOverScreen == LevelOverScreen.onHome)
			{
				LevelsButtonClicked();
			}
			else if((levelComplete || levelFailed) && currentLevelOverScreen == LevelOverScreen.onOptions || currentLevelOverScreen == LevelOverScreen.onSettings || currentLevelOverScreen == LevelOverScreen.onStore || currentLevelOverScreen == LevelOverScreen.onTrophies)
				{
					BackButtonClicked();
				}
		}
		
		if(levelComplete || levelFailed)
		{
			// googleSprite is assigned in OptionsButtonClicked. Once checkForSignInNow is set, the
			// sprite follows the live sign-in state every frame after the level ends.
			if(checkForSignInNow)
			{
				if(PlayGameServices.isSignedIn())
				{
					googleSprite.spriteName = "GPlusSignOut";
				}
				else
				{
					googleSprite.spriteName = "GPlusSignIn";
				}
			}
		}
		
		if(!isSignedIn && waitingToAuthenticate)
		{
			if(PlayGameServices.isSignedIn())
			{
				PlayGameServices.showAchievements();
				waitingToAuthenticate = false;
			}
		}
		
		if(isGamesScene)
		{
			// Capture the player vehicle
			if (playerVehicleScript == null)
			{
				// Resolved lazily because Start spawns the vehicle. The checkpoint code replaces
				// this reference when it swaps the vehicle prefab.
				playerVehicleScript = playerVehicle.GetComponent<PlayerVehicle>();
			}
			
			// Damage Meter Stuff
			
			health = playerVehicleScript.GetHealth();
			// Redraws only on a change. The frame name is 11 - 2*health rounded, so health 2.5
			// gives frame "6" and health 4 gives "3".
			if(health != lastHealth)
			{
				lastHealth = health;
				damageMeterSprite.SetSprite(Mathf.RoundToInt(11-2*health).ToString());
			}
			
			//while level not over(complete or failed), check for vehicle destruction, out of time, out of destinations
			
			if(!gamePaused && !levelComplete && !levelFailed)
			{
				// Fails on health below 0.25, or when Time.time since the level started exceeds
				// the limit. The time check is held off while an ending animation plays and on a
				// tutorial level. With a 90 second limit, second 91 fails unless a checkpoint
				// animation is still running.
				if(health < 0.25f || ((Time.time - levelStartTime) > timeToCompleteLevel && !waitForAnimationToComplete && !isTutorialLevel))
				{
					levelFailed = true;
					
					// Reported as a wreck whenever health caused the failure, even if time had
					// also run out.
					if(health < 0.25f)
					{
						print("Wrecked your vehicle!");
						levelLoseReason = "Wrecked";
                        // A FirstWreck value of 0, which includes an unset key, means no earlier
                        // wreck. The first wreck hides the usual level-over controls and shows the
                        // FirstWreck panel, and the key is set so that later wrecks take the plain
                        // path.
                        if (PlayerPrefs.GetInt("FirstWreck") == 0)
                        {
                            print("Second!");
                            print("Chapter" + chapterNumber + " Level" + levelNumber);
                            Dictionary<string, string> parameters = new Dictionary<string, string>();
                            // Joins the two numbers as text, so chapter 2 level 5 is logged as
                            // "25".
                            parameters.Add("ChapterAndLevel", chapterNumber.ToString() + levelNumber.ToString());
                            AddFlurryLog("Wrecked Car Pop Up", parameters);

                            PlayerPrefs.SetInt("FirstWreck", 1);
							
							// GameManager -> arrows, overscreen lower button group, left and right buttons
							firstWreck = true;
							YoYo.SetActive(false);

							RightButtons.SetActive(false);

							starCount.SetActive(false);
							TopLeftDisplay.SetActive(false);
							TopRightButtons.SetActive(false);
                            levelOverButtonGroup.SetActive(false);
                            

							AutoRepairOnOffButton.SetActive(false);

                            FirstWreck.SetActive(true);

                        }
                        else
                        {
							firstWreck = false;
                        }
					}
					else
					{
						print("Ran out of time!");
						levelLoseReason = "Timeup";
					}
					
					levelFailedReasonText.text = levelLoseReason;
					
					// LevelFailed runs one second later while Update keeps running. levelFailed is
					// already set, so the fail, timer and checkpoint checks stop at once.
					Invoke("LevelFailed",1);

					PlayerPrefs.DeleteKey("loadingScreenLoadLevel");
					PlayerPrefs.Save();
					
					NGUITools.SetActive(pauseButton, false);
					playerVehicle.GetComponent<PlayerVehicle>().ToggleVehicleMovementOnState(false);
				}
				else
				{
					// Countdown to determine how much time is left
					playTime = playTime + Time.deltaTime;
	
					// Count down all of it in seconds
					minutes = Mathf.RoundToInt(timeToCompleteLevel - playTime)/60;
					seconds = Mathf.RoundToInt(timeToCompleteLevel - playTime) - minutes * 60;
			
					//Clamp the numbers so that they don't display -1 at the end
					minutes = Mathf.Clamp(minutes, 0, 1000);
					seconds = Mathf.Clamp(seconds, 0, 1000);

					// Update the label count for the minutes left
					if (previousMinutes != minutes)
					{
						// Labels are rewritten only when a value changes. Because previousMinutes
						// and previousSeconds start at 0, a label is not written while its value
						// is 0, so the scene's labels must already show 0 for that case.
						previousMinutes=minutes;	
						minutesTimer.text = minutes.ToString();
					}
		
					// Update the label count for the seconds left
					if(previousSeconds!=seconds)
					{
						previousSeconds=seconds;	
						if(seconds < 10)
						{
							// Pads single digits, so 7 seconds shows as "07".
							secondsTimer.text = seconds.ToString("0#");
						}
						else
						{
							secondsTimer.text = seconds.ToString();
						}
					}

					// A finished checkpoint clears both points in the parked branch below. On the
					// next frame this branch either ends the level or sets up the checkpoint at
					// index currentCheckPointNumber.
					if(currentStartingPoint == null && currentEndingPoint == null)
					{
						
						if(currentCheckPointNumber >= numberOfCheckPointsInLevel)
						{
							levelComplete = true;
							
							Invoke("LevelComplete",1);		//make this function run 1 second from now
							print("Level Complete");
							
							PlayerPrefs.DeleteKey("loadingScreenLoadLevel");
							PlayerPrefs.Save();
					
							NGUITools.SetActive(pauseButton, false);
							playerVehicle.GetComponent<PlayerVehicle>().ToggleVehicleMovementOnState(false);
						}
						else
						{
							// Shows the arrows of the checkpoint being set up, whose 1-based
							// number is currentCheckPointNumber+1, and hides those of the one just
							// finished. After the first checkpoint the counter is 1, so l<L>c2 is
							// shown and l<L>c1 hidden.
							tempObject = arrowsParent.transform.Find("l" + levelNumber.ToString() + "c" + (currentCheckPointNumber+1).ToString()).gameObject;
							
							if(tempObject != null)
							{
								ToggleObjects(tempObject, true);
								tempObject = null;	// important so that we do not ttoggle visibility of the car at the end. we want that to stay off.
							}
							else
							{
								print("couldn't find the level arrows for level: " + levelNumber + " checkpoint: " + (currentCheckPointNumber+1));
							} 
							tempObject = arrowsParent.transform.Find("l" + levelNumber.ToString() + "c" + (currentCheckPointNumber).ToString()).gameObject;
				
							if(tempObject != null)
							{
								ToggleObjects(tempObject, false);
								tempObject = null;	// important so that we do not ttoggle visibility of the car at the end. we want that to stay off.
							}
							else
							{
								print("couldn't find the object");
							}     
                
                			/* if the the vehicle type needs to be changed for the next point*/
							
							nextVehicleType = int.Parse(levelData.checkpoints[currentCheckPointNumber].vehicleSpriteNo);
							/*Spawning a new Player Vehicle once we reached the dropping destination*/
							if(nextVehicleType != currentVehicleType)
							{
								// A different vehicleSpriteNo swaps the prefab in place. The new
								// vehicle spawns at the old one's position and rotation, the old
								// one is destroyed, and the cached script is replaced so later
								// calls reach the new vehicle.
								tempObject = (GameObject)Instantiate(playerVehicles[int.Parse(levelData.checkpoints[currentCheckPointNumber].vehicleSpriteNo)], playerVehicle.transform.position, playerVehicle.transform.rotation);
								Destroy(playerVehicle);
								playerVehicle = tempObject;
								playerVehicleScript = playerVehicle.GetComponent<PlayerVehicle>();
                   			}

							/*Updating the current vehicle types and also back up player checkpoint that is being carried (for sound playing mechanism)*/
							if( playerVehicleScript == null )
							{
								playerVehicleScript = playerVehicle.GetComponent<PlayerVehicle>();
							}
							
							currentVehicleType = nextVehicleType;
							
							if (playerVehicle != null)
							{
								playerVehicle.GetComponent<PlayerVehicle>().SetCargoSprite(levelData.checkpoints[currentCheckPointNumber].cargoSprite);
							}
							
							// The new checkpoint's spots are looked up by name under ParkingSpots,
							// as in Start.
							currentStartingPoint = parkingSpotsParent.transform.Find(levelData.checkpoints[currentCheckPointNumber].startingPoint).gameObject;
							currentEndingPoint = parkingSpotsParent.transform.Find(levelData.checkpoints[currentCheckPointNumber].endingPoint).gameObject;	
			
							
							// move the vehicle to the next starting point if it differs from the last ending point
							 if(currentCheckPointNumber > 0 && levelData.checkpoints[currentCheckPointNumber-1].endingPoint != levelData.checkpoints[currentCheckPointNumber].startingPoint)
                             {
                                 // The vehicle is moved only when this checkpoint starts somewhere
                                 // other than where the last one ended; otherwise play continues
                                 // from where the player parked. Unlike Start, no
                                 // vehicleStartYRotation offset is added here.
                                 playerVehicle.transform.position = new Vector3(currentStartingPoint.transform.position.x, playerVehicle.transform.position.y, currentStartingPoint.transform.position.z);
                                 playerVehicle.transform.rotation = Quaternion.Euler(new Vector3(playerVehicle.transform.rotation.eulerAngles.x, currentStartingPoint.transform.rotation.eulerAngles.y, playerVehicle.transform.rotation.eulerAngles.z));
                             }
							
							// re-enable the brake and reverse restrictions
							playerVehicleScript.ToggleVehicleMovementOnState(true);
				
							// Popups restart from index 0 for this checkpoint. Unlike Start, the
							// popup background and the level number label keep their current
							// values.
							numberOfPopUpsInCheckPoint = levelData.checkpoints[currentCheckPointNumber].popUps.Count;
							currentPopUpNumber = 0;
							if(numberOfPopUpsInCheckPoint > 0)
							{
							
// toggle on off controls
ToggleGameHUD(false);

								NGUITools.SetActive(popUp, true);
								popUpLabel.text = levelData.checkpoints[currentCheckPointNumber].popUps[currentPopUpNumber];
								currentPopUpNumber++;
								gamePaused = true;
								Time.timeScale = 0;
							}
						
							topPopUp.text = levelData.checkpoints[currentCheckPointNumber].topPopUp;
							currentStartingPoint.GetComponent<ParkingSpot>().ToggleParkingSpot(false);
							currentEndingPoint.GetComponent<ParkingSpot>().ToggleParkingSpot(true);
						
							// Advances past the checkpoint just prepared, keeping the counter one
							// ahead.
							currentCheckPointNumber++;
						}
					}
					else
					{
						// parked is read from the current ending spot each frame. The first parked
						// frame spawns the ending animations, and later frames wait for the
						// vehicle's animationObject to clear.
						if(currentEndingPoint.GetComponent<ParkingSpot>().parked)
						{
							// waitForAnimationToComplete doubles as the first-frame guard. When an
							// ending animation exists it stays true, so this block runs once per
							// checkpoint. With no ending animation it stays false and
							// animationObject is null, so the checkpoint closes in the same frame.
							if(waitForAnimationToComplete == false)
							{
								print("checkPoint complete");
			
								currentEndingPoint.GetComponent<ParkingSpot>().ToggleParkingSpot(false);
	
								// disbale the brake and reverse restriction
								playerVehicleScript.ToggleVehicleMovementOnState(false);
								
								//Spawn anims
								waitForAnimationToComplete = false;		// assume that there's no animation
								// Ending animations belong to the checkpoint being driven, which
								// is index currentCheckPointNumber-1 because the counter runs one
								// ahead. The last one spawned becomes animationObject.
								foreach(Anim anim in levelData.checkpoints[currentCheckPointNumber-1].anims)
								{
									if(anim.type.Equals("endinganim"))
									{
										waitForAnimationToComplete = true;
										tempObject = (GameObject)Instantiate(chapterAnimations[int.Parse(anim.animNo)], Vector3.zero, Quaternion.identity);
										if(anim.target.Equals("tovehicle"))
										{
											tempObject.GetComponentInChildren<AnimationManager>().StartSpawn( currentEndingPoint.GetComponentInChildren<Target>().gameObject.transform.position, playerVehicle.transform.position, true);
										}
										else
										{
											tempObject.GetComponentInChildren<AnimationManager>().StartSpawn( playerVehicle.transform.position, currentEndingPoint.GetComponentInChildren<Target>().gameObject.transform.position, false);
										}			
									}
								}
								playerVehicleScript.animationObject = tempObject;
								tempObject = null;	// important so that we do not ttoggle visibility of the car at the end. we want that to stay off.
							}
													
							// The checkpoint closes once animationObject is null. Clearing both
							// points hands over to the setup branch on the next frame, while the
							// last checkpoint ends the level right here.
							if(playerVehicleScript.animationObject == null)
							{								
								currentStartingPoint = null;
								currentEndingPoint = null;
								waitForAnimationToComplete = false;
								
								playerVehicleScript.PlayCheckPointReachedSound();
								
								if(currentCheckPointNumber >= numberOfCheckPointsInLevel)
								{
									levelComplete = true;
									
									Invoke("LevelComplete",1);		//make this function run 1 second from now
									print("Level Complete");
									
									PlayerPrefs.DeleteKey("loadingScreenLoadLevel");
									PlayerPrefs.Save();
								
									NGUITools.SetActive(pauseButton, false);
									playerVehicle.GetComponent<PlayerVehicle>().ToggleVehicleMovementOnState(false);
								}
							}
						}
					}
			
				}	
			}
			
			// showing pause screen
			if(Input.GetKeyUp(KeyCode.Escape))
			{
				// Escape pauses during play. After the level ends, the level-over code at the top
				// of Update handles Escape instead.
				if(!levelFailed && !levelComplete)
				{
					PauseButtonClicked();
				}
			}
		}
		
		if(levelComplete)
		{
			// While the level is complete, YoYo follows the screen every frame: it is visible on
			// the home screen and hidden on any other screen or while the quit confirmation is
			// open.
			if(currentLevelOverScreen != LevelOverScreen.onHome || quitConfirmationScreen.activeSelf )
			{
				YoYo.gameObject.SetActive(false);
			}
			else
			{
				YoYo.gameObject.SetActive(true);
			}
		}
		
	}
	
	/// <summary>
	/// Going to the background pauses a running level through the normal pause menu and mutes
	/// output if sound is on. Returning restores the volume only when sound is enabled, and the
	/// game stays paused until the player resumes.
	/// </summary>
	private void OnApplicationPause(bool pauseStatus)
	{
		if(pauseStatus)
		{
			// pause the game IF not over
			if( isGamesScene && !gamePaused && !levelComplete && !levelFailed )
			{
				PauseButtonClicked();
			}

			// mute while the application is in the background
			if(PlayerPrefs.GetInt("SoundEnabled") == 1)
			{
				AudioListener.volume = 0;
			}
		}
		else if(PlayerPrefs.GetInt("SoundEnabled") == 1)
		{
			AudioListener.volume = 1;
		}
    }
	
	/// <summary>
	/// Places the slider, wheel and damage meter by the saved ControlMode. RightHanded puts the
	/// slider left and the wheel right, and LeftHanded reverses them. Any other value, including
	/// unset, uses the right-handed layout but hides the steering wheel. Each branch also selects
	/// the meter sprite that Update draws into and draws it once from the current health.
	/// </summary>
	private void UpdateControlsHUD()
	{
		if(PlayerPrefs.GetString("ControlMode").Equals("RightHanded" ) )
		{
			// Update Gas slider anchor and box collider position for both touch and tilt
			sliderHUDAnchor.side = UIAnchor.Side.Left;
			sliderBar.transform.parent.transform.localPosition = new Vector3(154.1509f, -42.32f, 0);
			
			// Update Steering Wheel anchor and box collider positions - for touch only.
			steeringHUDAnchor.side = UIAnchor.Side.Right;
			steeringWheel.transform.parent.transform.localPosition = new Vector3(-352.4358f, -300.3f, 0);
			
			// Update Damage Meter Anchor and box collider
			damageMeterHUDAnchor.side = UIAnchor.Side.BottomLeft;
			damageMeter.transform.localPosition = new Vector3(300f, 66f, 0);
			
			// Update damage meter sprite values
			(damageMeterRightSprite).gameObject.renderer.enabled = true;
			(damageMeterLeftSprite).gameObject.renderer.enabled = false;
			damageMeterSprite = damageMeterRightSprite;
			// When Start calls this, health is still 0, so the meter first shows frame "11" until
			// Update reads the vehicle.
			damageMeterSprite.SetSprite(Mathf.RoundToInt(11-2*health).ToString());
			steeringWheel.SetActive(true);
		
		}
		else if(PlayerPrefs.GetString("ControlMode").Equals("LeftHanded" ) )
		{

			// Update Gas slider anchor and box collider position for both touch and tilt
			sliderHUDAnchor.side = UIAnchor.Side.Right;
			sliderBar.transform.parent.transform.localPosition = new Vector3(-154.1509f, -42.32f, 0);
			
			// Update Steering Wheel anchor and box collider positions - for touch only.
			steeringHUDAnchor.side = UIAnchor.Side.Left;
			steeringWheel.transform.parent.transform.localPosition = new Vector3(352.4358f, -300.3f, 0);
			
			// Update Damage Meter Anchor and box collider
			damageMeterHUDAnchor.side = UIAnchor.Side.BottomRight;
			damageMeter.transform.localPosition = new Vector3(-300f, 66f, 0);
			
			// Update damage meter sprite values
			(damageMeterRightSprite).gameObject.renderer.enabled = false;
			(damageMeterLeftSprite).gameObject.renderer.enabled = true;
			damageMeterSprite = damageMeterLeftSprite;
			damageMeterSprite.SetSprite(Mathf.RoundToInt(11-2*health).ToString());
			steeringWheel.SetActive(true);
		}
		else
		{
			// Just show the SteeringHUDTouch by default.
			sliderHUDAnchor.side = UIAnchor.Side.Left;
			sliderBar.transform.parent.transform.localPosition = new Vector3(154.1509f, -42.32f, 0);
			
			steeringHUDAnchor.side = UIAnchor.Side.Right;
			steeringWheel.transform.parent.transform.localPosition = new Vector3(-352.4358f, -300.3f, 0);
			
			damageMeterHUDAnchor.side = UIAnchor.Side.BottomLeft;
			damageMeter.transform.localPosition = new Vector3(300f, 66f, 0);
		
			(damageMeterRightSprite).gameObject.renderer.enabled = true;
			(damageMeterLeftSprite).gameObject.renderer.enabled = false;
			damageMeterSprite = damageMeterRightSprite;
			damageMeterSprite.SetSprite(Mathf.RoundToInt(11-2*health).ToString());
			steeringWheel.SetActive(false);
		}
	}
	
	/// <summary>
	/// Loads the trophy atlas from Resources. LevelComplete calls this just before
	/// ShowChapterCompleteTrophy, which assigns the atlas to the chapter-complete sprites.
	/// </summary>
	private void LoadTrophyAtlas()
	{
		atlasObject = Resources.Load("Trophies/TrophyAtlas");
		trophyAtlas = (atlasObject as GameObject).GetComponent<UIAtlas>();
		
		print(trophyAtlas.name);
	}
	
	
	//==================================================	
	// called when the vehicle is wrecked or the time is up
	//==================================================
	private void LevelFailed()
	{
		// Runs through Invoke one second after Update sets levelFailed. It sets the sign-in
		// sprite, logs the loss, records case progress, plays sounds, and opens the level-over
		// menu on the home screen.
		if( PlayGameServices.isSignedIn() )
		{
			GoogleSignInOutBG.gameObject.GetComponent<UISlicedSprite>().spriteName = "GPlusSignOut";
		}
		else
		{
			GoogleSignInOutBG.gameObject.GetComponent<UISlicedSprite>().spriteName = "GPlusSignIn";
		}

		// Logging flurry for level lose
		StartWinLoseFlurryLogging("Lose");
		
		// Get Level number in game
		int levelNumberinGame = GetLevelNumberinGame();

		// Calculate progress for case i
		int progressIndex = GetLevelNumberWithinCurrentPack();
		
		// The case number comes from the in-game level index in blocks of 20, and an exact
		// multiple stays in the block it ends. Index 20 gives 20/20+1 = 2, corrected to 1, while
		// 21 gives 2.
		int tempCaseNo = levelNumberinGame / 20 + 1;
		if(levelNumberinGame % 20 == 0)
		{
			
			tempCaseNo = tempCaseNo - 1;
		}
		
		Debug.Log("Case No : " + tempCaseNo);
		
		// This write can only raise the stored value. It keeps the highest within-pack level
		// reached, so failing level 7 after reaching 9 leaves 9.
		int savedCaseProgress = PlayerPrefs.GetInt("Case"+tempCaseNo+"Progress");
		if(savedCaseProgress < progressIndex)
		{
			PlayerPrefs.SetInt("Case" + tempCaseNo +"Progress", progressIndex);
			PlayerPrefs.Save();
		}
		
		playerVehicleScript.LevelFailedSounds();
		
		NGUITools.SetActive(levelOverMenu, true);
		
		// For New WreckedCar PopUp up - to not pop-out YoYo. Added this condition
		if(firstWreck == false)
		{
			// While the first-wreck panel is showing, YoYo stays hidden, as Update left it when it
			// opened that panel.
			YoYo.gameObject.SetActive(true);
			print("Turn YoYo ON.");
		}

		// The failure and completion results share one level-over menu. Each path destroys the
		// other result's group before showing it.
		Destroy(levelCompleteGroup);
		
		// only update the sound button if it is not the popup from wrecking the vehicle
		if(levelOverScreensoundButton != null && firstWreck == false )
		{
			UpdateSoundButtonDisplay(levelOverScreensoundButton);	
		}
		
		// check if loading chapter complete, then don't need to alter button positions
		if( PlayerPrefs.GetInt("Ch" + chapterNumber + "Progress") <= (1 << (levelNumber - 1)) )
		{
			// Moves the button group when the chapter's progress mask is at most this level's own
			// bit. On level 3 (bit value 4), progress of 4 or less moves it, while progress
			// containing a higher level's bit leaves it in place.
			levelOverButtonGroup.transform.localPosition = new Vector3(93f, 215f, 0);
		}
		
		// Switching to home shows homeGroup and the banner through LevelOverScreenUpdate. This
		// object, which carries CameraMovement, then has that movement disabled and is moved to x
		// 100, z 100.
		currentLevelOverScreen = LevelOverScreen.onHome;
		LevelOverScreenUpdate();
		UpdateTopRightDisplay("home");		
		ShowInterstitialAd();
		ToggleBannerAd(true);
		gameObject.GetComponent<CameraMovement>().Disable();
		gameObject.transform.position = new Vector3(100f, gameObject.transform.position.y, 100f);
		// Called with null to refresh the auto-repair widgets and, since levelFailed is set, to
		// show the wrecked or time-up reason object.
		AutoRepairOnOffButtonClicked(null);

		int tempTotalStarCount = PlayerPrefs.GetInt("TotalStarCount");
		// Shows the saved star total over a fixed 300.
		starCount.transform.FindChild("Label").gameObject.GetComponent<UILabel>().text = tempTotalStarCount.ToString() + "/" + 300;
		print("totalStarCount.ToString() = " + tempTotalStarCount.ToString());
	}
	
	//==================================================	
	// called when all the destinations are completed and the level can move on
	//==================================================
	private void LevelComplete()
	{
		// Runs through Invoke one second after Update sets levelComplete. It scores the run,
		// stores stars and case progress, unlocks at most one chapter, sets the chapter progress
		// bit, and opens the chapter-complete or home screen before checking achievements.
		if( PlayGameServices.isSignedIn() )
		{
			GoogleSignInOutBG.gameObject.GetComponent<UISlicedSprite>().spriteName = "GPlusSignOut";
		}
		else
		{
			GoogleSignInOutBG.gameObject.GetComponent<UISlicedSprite>().spriteName = "GPlusSignIn";
		}
		
		PlayerPrefs.SetInt("ChapterNumber", chapterNumber);

		// hide the banner ad
		MoPubAndroid.hideBanner(true);
		
		int loadingLevel = PlayerPrefs.GetInt("LoadingLevel");
		print("LevelComplete = " + loadingLevel);
		print("Level Complete. Chapter Number = " + chapterNumber);
		print("Level Complete. Loading Level = " + PlayerPrefs.GetInt("LoadingLevel"));
		
		string scoreString;
		
		int levelNumb = PlayerPrefs.GetInt("LoadingLevel");
		
		// The high score target depends on the control scheme the vehicle reports; both targets
		// are strings in the level data.
		if(playerVehicleScript.TiltControl)
		{
			levelHighScore = float.Parse(levelData.highScoreTilt);
		}
		else
		{
			levelHighScore = float.Parse(levelData.highScoreTouch);
		}
		// Earns 10 points per second left plus 25 per unit of health, floored at 0, then shown as
		// a percentage of the level's high score clamped to 0..100. With 40 seconds left and
		// health 4 the score is 400 + 100 = 500, and against a high score of 625 it shows 80.00%.
		playerScore = (timeToCompleteLevel - playTime)*10 + health*25;
		playerScore = Mathf.Max(0, playerScore); 
		float scorePercent =  (playerScore / levelHighScore) * 100;
		scorePercent = Mathf.Clamp(scorePercent, 0, 100);
		scoreString = string.Format("{0:F2}", scorePercent );
		scoreLabel.text = "SCORE: " + scoreString + "%";
		
		// Add Achievement of Perfect Score in "All Stages" if player gets 100%
		if( scorePercent == 100 )
		{
			// Clamping turns any score at or above the high score into exactly 100, which unlocks
			// the perfect score achievement.
			PlayGameServices.unlockAchievement("ACHIEVEMENT_ID_PERFECT_SCORE", true);			
		}

		levelCompleteStars[0].spriteName = "LOCKED-STAR";
		levelCompleteStars[1].spriteName = "LOCKED-STAR";
		levelCompleteStars[2].spriteName = "LOCKED-STAR";
		
		// Below 70% earns 1 star, 70 up to below 90 earns 2, and 90 or more earns 3, so a
		// completed level earns at least one star and 80% lights the first two.
		levelWinStars = 0;
		if( scorePercent < 70 )
		{
			levelWinStars = 1;

			levelCompleteStars[0].spriteName = "UNLOCKED-STAR";
		}
		else if( scorePercent < 90 )
		{
			levelWinStars = 2;

			levelCompleteStars[0].spriteName = "UNLOCKED-STAR";
			levelCompleteStars[1].spriteName = "UNLOCKED-STAR";
		}
		else
		{
			levelWinStars = 3;

			levelCompleteStars[0].spriteName = "UNLOCKED-STAR";
			levelCompleteStars[1].spriteName = "UNLOCKED-STAR";
			levelCompleteStars[2].spriteName = "UNLOCKED-STAR";
			
			// Add Achievement of having 3 star level count - PerfectDriver
			PlayGameServices.unlockAchievement("ACHIEVEMENT_ID_THREE_STARS", true);
			
			print("Collect 3 stars in a level unlocked.");
		}
		
		
		// save the level completion star count and total star count
		string levelStarKeyString = string.Format("Ch{0}Lv{1}StarCount", chapterNumber, levelNumb);
		
		int totalStarCount = PlayerPrefs.GetInt("TotalStarCount", 0);
		
		int levelStarCount = PlayerPrefs.GetInt(levelStarKeyString);
		
	
		// Calculate progress for case i
		int progressIndexComp = GetLevelNumberWithinCurrentPack();
		// Same case calculation and raise-only progress write as in LevelFailed.
		int levelNumberinGameComp = GetLevelNumberinGame();
		
		int tempCaseNoComp = levelNumberinGameComp / 20 + 1;
		if(levelNumberinGameComp % 20 == 0)
		{
			
			tempCaseNoComp = tempCaseNoComp - 1;
		}
		
		Debug.Log("Case No : " + tempCaseNoComp);
		
		int savedCaseProgressComp = PlayerPrefs.GetInt("Case"+tempCaseNoComp+"Progress");
		if(savedCaseProgressComp < progressIndexComp)
		{
			PlayerPrefs.SetInt("Case" + tempCaseNoComp +"Progress", progressIndexComp);
			PlayerPrefs.Save();
		}
		
		// update only if now it is more
		if(levelWinStars > levelStarCount)
		{
			// Only improvements count. The total grows by the difference, so replaying a 1-star
			// level for 3 stars adds 2, and a replay with fewer stars adds nothing.
			PlayerPrefs.SetInt(levelStarKeyString, levelWinStars);
			totalStarCount += levelWinStars - levelStarCount;

			PlayerPrefs.SetInt("TotalStarCount", totalStarCount);
			PlayerPrefs.Save();
		}
		
		
		starCount.transform.FindChild("Label").gameObject.GetComponent<UILabel>().text = totalStarCount.ToString() + "/" + 300;
		print("totalStarCount.ToString() = " + totalStarCount.ToString());
		
		
		
		print("stars updated to " + PlayerPrefs.GetInt(levelStarKeyString));	
		
		print("LevelComplete-ChNo: " + chapterNumber + " totalStarCount: "+ totalStarCount);
		print(" Ch4U: " + PlayerPrefs.GetInt("Ch4Unlocked")
				+ " Ch3U: " + PlayerPrefs.GetInt("Ch3Unlocked"));
		print(" Ch2U: " + PlayerPrefs.GetInt("Ch2Unlocked")
				+ " Ch1U: " + PlayerPrefs.GetInt("Ch1Unlocked"));

		// The chain tests the highest threshold from
		// ChapterMenuControl.kStartsRequiredToUnlockChapters first and unlocks at most one chapter
		// per completion. If one completion crosses both the chapter 1 and chapter 2 thresholds,
		// chapter 2 unlocks now and chapter 1 on a later completion.
		bool justUnlocked = false;
		string chapterThemeName = string.Empty;
		if(totalStarCount >= ChapterMenuControl.kStartsRequiredToUnlockChapters[4] 
				&& PlayerPrefs.GetInt("Ch4Unlocked") <= 0)
		{
			justUnlocked = true;
			chapterThemeName = "National Threat";
			PlayerPrefs.SetInt("Ch4Unlocked",1);
			PlayerPrefs.Save();
		}
		else if(totalStarCount >= ChapterMenuControl.kStartsRequiredToUnlockChapters[3]
				&& PlayerPrefs.GetInt("Ch3Unlocked") <= 0)
		{
			justUnlocked = true;
			chapterThemeName = "Narcotics";
			PlayerPrefs.SetInt("Ch3Unlocked",1);
			PlayerPrefs.Save();
		}
		else if(totalStarCount >= ChapterMenuControl.kStartsRequiredToUnlockChapters[2]
				&& PlayerPrefs.GetInt("Ch2Unlocked") <= 0)
		{
			justUnlocked = true;
			chapterThemeName = "Murder";
			PlayerPrefs.SetInt("Ch2Unlocked",1);
			PlayerPrefs.Save();
		}
		else if(totalStarCount >= ChapterMenuControl.kStartsRequiredToUnlockChapters[1]
				&& PlayerPrefs.GetInt("Ch1Unlocked") <= 0)
		{
			justUnlocked = true;
			chapterThemeName = "Kidnapping";
			PlayerPrefs.SetInt("Ch1Unlocked",1);
			PlayerPrefs.Save();
			
			// add the color changed achievement
			PlayGameServices.unlockAchievement("ACHIEVEMENT_ID_CHAPTER_UNLOCKED", true);
			Debug.Log("Unlock a new chapter unlocked");
		}
		
		if( justUnlocked )
		{
			MoPubAndroid.hideBanner(false);
		}
		
		// set the message and then show or not depending on what just has been unlocked
		levelCompleteUnlockPopupLabel.text = string.Format("You have unlocked the {0} pack!", chapterThemeName );
		// The unlock popup and the score label are never shown together; DismissUnlockPopup turns
		// the score label back on.
		NGUITools.SetActive(levelCompleteUnlockPopup, justUnlocked);
		scoreLabel.enabled = !justUnlocked;
		
		// logging flurry for level win
		StartWinLoseFlurryLogging("Win");
		
		playerVehicleScript.LevelCompleteSounds();
		
		NGUITools.SetActive(levelOverMenu, true);
		
		print("First!");
		YoYo.SetActive(true);
		print("Turn YoYo ON - " + YoYo.activeSelf);

		Destroy(levelFailedGroup);

		UpdateSoundButtonDisplay(levelOverScreensoundButton);
		
		// update progress in player prefs
		int levelCompletionMask = 1 << (loadingLevel - 1);
		print("levelNumber - 1 = " + (loadingLevel - 1) );
		print("LevelCompletionMask = " + (1 << (loadingLevel - 1)));
		
		int chapterProgress = PlayerPrefs.GetInt("Ch" + chapterNumber + "Progress");
		
		print("LevelComplete - chapterProgress: " + chapterProgress + "  chapterNumber: " + chapterNumber + "  levelNumber: " + levelNumb
			  + "  levelCompletionMask: " + levelCompletionMask + "\n" );		
		
		// A first completion sets and saves the bit. On a repeat the bit is cleared in the local
		// copy only, so the saved value is unchanged and the full-mask comparison below fails. The
		// chapter-complete screen therefore appears only on the completion that sets the chapter's
		// final bit.
		if( (chapterProgress & levelCompletionMask) == 0 )
		{
			chapterProgress = chapterProgress | levelCompletionMask;
			print("chapterProgress |= levelCompletionMask = " + (chapterProgress |= levelCompletionMask));
			
			PlayerPrefs.SetInt("Ch" + chapterNumber + "Progress", chapterProgress);				
			PlayerPrefs.Save();
		}
		else
		{
			chapterProgress = chapterProgress & ~levelCompletionMask;
			print("chapterProgress &= ~levelCompletionMask = " + (chapterProgress &= ~levelCompletionMask));
		}
		
		// toggle top right buttons to indicate chapter completion screen - however, still behind this screen.
		if( chapterProgress == kProgressAfterFinishingAllLevels )
		{
			// Chapter complete replaces home as the first level-over screen and loads the trophy
			// art. Otherwise the home screen opens together with an interstitial and the banner.
			currentLevelOverScreen = LevelOverScreen.onChapterComplete;
			UpdateTopRightDisplay("chapterComplete");
			LoadTrophyAtlas();
			ShowChapterCompleteTrophy(chapterNumber);
		
		}
		else
		{
			currentLevelOverScreen = LevelOverScreen.onHome;
			UpdateTopRightDisplay("home");
			ShowInterstitialAd();
			ToggleBannerAd(true);
		}
		
		// call level over update to take care of bringing the correct groups on front before panel refreshes as it takes 0.5 seconds
		LevelOverScreenUpdate();
		gameObject.GetComponent<CameraMovement>().Disable();
		gameObject.transform.position = new Vector3(100f, gameObject.transform.position.y, 100f);
		
		print("======Total Star Count = " + PlayerPrefs.GetInt("TotalStarCount"));
		
		if( AdAndIAPManager.manager != null )
		{
			AdAndIAPManager.manager.CheckForRateUsPopUp();
		}
		
		// These checks read the saved case progress, which holds the highest within-pack level
		// reached. Reaching levels 1, 10 and 20 of case 1, and level 20 of any case, triggers
		// them, and later completions at the same value call unlock again.
		if(PlayerPrefs.GetInt("Case1Progress") == 1)
		{
			PlayGameServices.unlockAchievement("ACHIEVEMENT_ID_FIRST_LEVEL", true);		
			print("Complete the 1st level unlocked.");
		}

		if(PlayerPrefs.GetInt("Case1Progress") == 10)
		{
			PlayGameServices.unlockAchievement("ACHIEVEMENT_ID_TENTH_LEVEL", true);		
			print("Complete the 10th level unlocked.");
		}
		if(PlayerPrefs.GetInt("Case1Progress") == 20)
		{
			PlayGameServices.unlockAchievement("ACHIEVEMENT_ID_CASE_1", true);		
			print("Complete the 1st case unlocked.");
		}
		if(PlayerPrefs.GetInt("Case2Progress") == 20)
		{
			PlayGameServices.unlockAchievement("ACHIEVEMENT_ID_CASE_2", true);		
			print("Complete the 2nd case unlocked.");
		}
		if(PlayerPrefs.GetInt("Case3Progress") == 20)
		{
			PlayGameServices.unlockAchievement("ACHIEVEMENT_ID_CASE_3", true);		
			print("Complete the 3rd case unlocked.");
		}
		
		if(PlayerPrefs.GetInt("Case4Progress") == 20)
		{
			PlayGameServices.unlockAchievement("ACHIEVEMENT_ID_CASE_4", true);		
			print("Complete the 4th case unlocked.");
		}
		
		if(PlayerPrefs.GetInt("Case5Progress") == 20)
		{
			PlayGameServices.unlockAchievement("ACHIEVEMENT_ID_CASE_5", true);		
			print("Complete the 5th case unlocked.");
		}

		// star count achievements
		if(PlayerPrefs.GetInt("TotalStarCount") >= 49 && PlayerPrefs.GetInt("TotalStarCount") < 53)
		{
			// Star achievements use four-value windows instead of plain thresholds, such as 49 to
			// 52 for the 50-star one. A completion adds at most 3 stars, so a rising total cannot
			// jump over a window.
			PlayGameServices.unlockAchievement("ACHIEVEMENT_ID_50_STARS", true);			
			print("Collect 50 stars unlocked.");
		}
		
		if(PlayerPrefs.GetInt("TotalStarCount") > 99 && PlayerPrefs.GetInt("TotalStarCount") <= 103)
		{
			PlayGameServices.unlockAchievement("ACHIEVEMENT_ID_100_STARS", true);		
			print("Collect 100 stars unlocked.");
		}
	
		if(PlayerPrefs.GetInt("TotalStarCount") >= 299 && PlayerPrefs.GetInt("TotalStarCount") < 303)
		{
			PlayGameServices.unlockAchievement("ACHIEVEMENT_ID_ALL_STARS", true);		
			print("Collect all the stars unlocked.");
		}
	}
	
	/// <summary>
	/// Chapters are interleaved: LoadingLevel n of chapter c is in-game level (n-1)*4 + c, so
	/// chapter 3 level 2 is level 7.
	/// </summary>
	public int GetLevelNumberinGame()
	{
		return (levelNumber-1)*4 + chapterNumber;
	}
	
	//==================================================	
	// Unlock popup is too combersome to add a new lbottom button and associated method - so using this
	//==================================================
	private void DismissUnlockPopup()
	{
		// Undoes the unlock popup from LevelComplete and turns the score label back on. The banner
		// call happens only when AdEnabled is 1.
		NGUITools.SetActive(levelCompleteUnlockPopup, false);
		scoreLabel.enabled = true;
		if(PlayerPrefs.GetInt("AdEnabled") == 1)
		{
			MoPubAndroid.hideBanner(false);
		}
	}
	
	//==================================================	
	// Toggle an object to be visible or not
	//==================================================
	private void ToggleObjects(GameObject obj, bool state)
	{
		// handle child relationships
		renderers = obj.GetComponentsInChildren<Renderer>();	
		// Changes only renderers and colliders; the objects stay active, so scripts on them keep
		// running while they are hidden.
		foreach(Renderer renderer in renderers)
		{
			renderer.enabled = state;
		}
		colliders = obj.GetComponentsInChildren<Collider>();
		foreach(Collider collider in colliders)
		{
			collider.enabled = state;
		}
	}
	
	
	//==================================================	
	// Manage showing the chapter complete trophy
	//==================================================
	private void ShowChapterCompleteTrophy(int chapterNo)
	{
		// move trophey cabinet button visible
		NGUITools.SetActive(topLeftBackButton, true);
		
		// Needs trophyAtlas from LoadTrophyAtlas first. Each chapter picks its own trophy sprite
		// and title, and the depths stack the background, the light and the trophy in that order.
		chapterCompleteSprite.atlas = trophyAtlas;
		chapterCompleteLightBG.atlas = trophyAtlas;
		chapterCompleteBG.atlas = trophyAtlas;
		
		chapterCompleteLightBG.spriteName = "TROPHY_LIGHT";
		chapterCompleteBG.spriteName = "TROPHY-BG";
		
		switch(chapterNo)
		{
		case 1:
		chapterCompleteSprite.spriteName = "SBD-n";
		chapterCompleteLabel.text = "SCHOOL BUS DRIVER";
		break;
	
		case 2:
		chapterCompleteSprite.spriteName = "NYCD-N";
		chapterCompleteLabel.text = "NEW YORK CAB";
		break;
	
		case 3:
		chapterCompleteSprite.spriteName = "911-N";
		chapterCompleteLabel.text = "911 RESCUE TEAM";
		break;
	
		case 4:
		chapterCompleteSprite.spriteName = "LAX-N";
		chapterCompleteLabel.text = "LAX AIRPORT DRIVER";
		break;
	
		default:
		print("something wrong with the chapter number");
		break;
		}
	
		chapterCompleteBG.depth = 0;
		chapterCompleteLightBG.depth = 1;
		chapterCompleteSprite.depth = 2;
	}
	
	//==================================================	
	// Manage Flurry Methods to record number of FTUEs as well as total levels passed / failed
	//==================================================
	private void StartWinLoseFlurryLogging(string state)
	{
		// use "Start" "Win" or "Lose"
		
		string packNumberString = state + " ";
		// Loaded Pack
		int packNumber = PlayerPrefs.GetInt("LoadedPack");
		// Event names are built from the state, the pack name and the within-pack level. A win in
		// pack 2 at level 4 logs "Win Pro 4" with a Stars parameter. A pack outside 0 to 4 adds no
		// name, giving for example "Win 4".
		switch(packNumber)
		{
		case 0:
			packNumberString = packNumberString + "Beginner ";
			break;
		case 1:
			packNumberString = packNumberString + "Amateur ";
			break;
		case 2:
			packNumberString = packNumberString + "Pro ";
			break;
		case 3:
			packNumberString = packNumberString + "Expert ";
			break;
		case 4:
			packNumberString = packNumberString + "Veteran ";
			break;
		}
		
		Dictionary<string, string> parameters = new Dictionary<string, string>();

		switch(state)
		{
			case "Start":
				AddFlurryLog(packNumberString + GetLevelNumberWithinCurrentPack().ToString());
				break;
			case "Win" :
				packNumberString = packNumberString + GetLevelNumberWithinCurrentPack().ToString();
				parameters.Add("Stars", levelWinStars.ToString());				
				AddFlurryLog(packNumberString, parameters);
				break;
			case "Lose" :
				packNumberString = packNumberString + GetLevelNumberWithinCurrentPack().ToString();
				// Lose needs levelLoseReason, which Update sets before it invokes LevelFailed.
				parameters.Add("Reason", levelLoseReason.ToString());
				AddFlurryLog(packNumberString, parameters);
				break;
		}
	}
	
	//==================================================	
	// button handling
	//==================================================
	private void PopUpOkButtonClicked()
	{
    	// Closes the checkpoint popup, undoes its pause, forces a meter redraw through lastHealth,
    	// and brings the HUD back.
    	gamePaused = false;
		Time.timeScale = 1;
	    NGUITools.SetActive(popUp, false);
		lastHealth = -10;
		
// toggle on off controls
ToggleGameHUD(true);
	}
	
	private void PauseButtonClicked()
	{
		// Freezes time and hides the gameplay HUD pieces; PauseMenuResumeButtonClicked turns the
		// same set back on. The steering wheel is not part of that set.
		gamePaused = true;

		timerHolder.SetActive(false);
		damageMeter.SetActive(false);
		pauseButton.SetActive(false);

		sliderBar.SetActive(false);
		topPopUpHolder.SetActive(false);

		Time.timeScale = 0;
		
		NGUITools.SetActive(pauseMenu, true);
		UpdateSoundButtonDisplay(pauseScreenSoundButton);
	}
	
	private void PauseMenuSettingsButtonClicked()
	{	
		// Swaps the pause menu for the settings group and points the shared settings back button
		// at PauseMenuSettingsCloseButton. The level-over settings screen points it at
		// BackButtonClicked, so whichever opened settings last decides where back goes.
		NGUITools.SetActive(pauseSettingsGroup, true);
		NGUITools.SetActive(pauseMenu, false);
		if(gameObject.GetComponent<UIPanel>() != null )
    	{
			gameObject.GetComponent<UIPanel>().Refresh();
		}
		
		pauseSettingsBackButton.GetComponentInChildren<UIButtonMessage>().functionName = "PauseMenuSettingsCloseButton";
	}
	
	private void PauseMenuSettingsCloseButton()
	{
		NGUITools.SetActive(pauseMenu, true);
		NGUITools.SetActive(pauseSettingsGroup, false);
		
		// Lays out the HUD again for a control mode that may have changed, then repositions the
		// input backgrounds through UpdateInputs 0.01 seconds later.
		UpdateControlsHUD();
		Invoke("UpdateInputs", 0.01f);
		
		if(gameObject.GetComponent<UIPanel>() != null )
    	{
			gameObject.GetComponent<UIPanel>().Refresh();
		}
	}
	
	private void UpdateInputs()
	{
		drivingWheelControl.UpdateBGPosition();
		gasSliderControl.UpdateBGPosition();
	}
	
	private void PauseMenuResumeButtonClicked()
	{
		// Reverses PauseButtonClicked, forces a meter redraw through lastHealth, and calls
		// SetHealth on the cached vehicle script when there is one.
		gamePaused = false;
		timerHolder.SetActive(true);
		damageMeter.SetActive(true);
		pauseButton.SetActive(true);
		
		sliderBar.SetActive(true);
		topPopUpHolder.SetActive(true);

		Time.timeScale = 1;
		
		NGUITools.SetActive(pauseMenu, false);
		lastHealth = -10;
		if( playerVehicleScript )
		{
			playerVehicleScript.SetHealth();
		}
		
		if(gameObject.GetComponent<UIPanel>() != null )
    	{
			gameObject.GetComponent<UIPanel>().Refresh();
		}
	}

	// toggle the in game HUD controls on or off
	private void ToggleGameHUD(bool state)
	{
		// toggle on off controls
		if( playerVehicleScript && !playerVehicleScript.TiltControl )
		{
			// The wheel is toggled only for touch control. Before Update has cached
			// playerVehicleScript, as with Start's first popup, the wheel is left as
			// UpdateControlsHUD set it.
			NGUITools.SetActive(steeringWheel, state);
		}
		NGUITools.SetActive(sliderBar, state);
		NGUITools.SetActive(timerHolder, state);
		NGUITools.SetActive(pauseButton, state);
		NGUITools.SetActive(topPopUpHolder, state);
		NGUITools.SetActive(damageMeter, state);
	}
	
	private void SoundOnOffButtonClicked(GameObject button)
	{
		// Switches SoundEnabled between 1 and 0. Any value other than 1, including unset, counts
		// as off and becomes 1. The setting is saved before the button and the volume are
		// refreshed.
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
		
		UpdateSoundButtonDisplay(button);
	}
	
	private void UpdateSoundButtonDisplay(GameObject button)
	{
		// Applies the saved sound setting to both the button sprite and AudioListener.volume, so
		// calling it also re-applies the volume. Level-over screens get the -N sprites and the
		// pause screen the -P ones.
		bool buttonsHighlighted = levelComplete || levelFailed;
		if(PlayerPrefs.GetInt("SoundEnabled") == 1)
		{
			button.GetComponentInChildren<UISprite>().spriteName = buttonsHighlighted ? "SOUND-ON-N" : "SOUND-ON-P";
			AudioListener.volume = 1;
		}
		else
		{
			button.GetComponentInChildren<UISprite>().spriteName = buttonsHighlighted ? "SOUND-OFF-N" : "SOUND-OFF-P";
			AudioListener.volume = 0;
		}
	}
	
	private void QuitConfirmationYes()
	{
		print("Quit the game from GameManager.");
		// Quits through AdAndIAPManager; with no manager the click does nothing.
		if( AdAndIAPManager.manager != null )
		{
			AdAndIAPManager.manager.QuitApplication();
		}
	}
	
	private void QuitConfirmationNo()
	{
		// Hides the confirmation and refreshes the root panel. The banner returns only when the
		// level has ended and the home screen is showing.
		NGUITools.SetActive(quitConfirmationScreen, false);
		gameObject.transform.root.GetComponent<UIPanel>().Refresh();
		// Time resumes only if this confirmation paused it through smartPause. Start clears
		// smartPause, and nothing sets it.
		if (smartPause==true)
		{
			smartPause = false;
			Time.timeScale = 1;
		}
		
		// show the banner ad just in case something happens when the confirmation screen comes up
		if(levelComplete || levelFailed)
		{
			if(currentLevelOverScreen == LevelOverScreen.onHome )
			{
				ToggleBannerAd(true);
			}
		}
	}
	
	private void MoreGamesButtonClicked()
	{
		print("Inside MoreGames GameManager.");
		AdAndIAPManager.manager.OnMoreGamesClicked();
	}

	private void FacebookButtonClicked()
	{
		// The About Us achievement is unlocked even when no manager is present to open the link.
		if( AdAndIAPManager.manager != null )
		{
			AdAndIAPManager.manager.OpenFaceBookLink();
		}
		// unlocking this achievement because user clicked on "About Us"
		PlayGameServices.unlockAchievement("ACHIEVEMENT_ID_ABOUT_US", true);
	}
	
	private void TwitterButtonClicked()
	{
		if( AdAndIAPManager.manager != null )
		{
			AdAndIAPManager.manager.OpenTwitterLink();
		}
		// unlocking this achievement because user clicked on "About Us"
		PlayGameServices.unlockAchievement("ACHIEVEMENT_ID_ABOUT_US", true);
	}
	
	private void MailButtonClicked()
	{
		if( AdAndIAPManager.manager != null )
		{
			AdAndIAPManager.manager.OpenMailButtonClicked();
		}

		// unlocking this achievement because user clicked on "About Us"
		PlayGameServices.unlockAchievement("ACHIEVEMENT_ID_ABOUT_US", true);
	}

	private void GooglePlusButtonClicked()
	{
		MonoBehaviour.print("Google+ button clicked.");
		// Signs out or starts sign-in, and sets checkForSignInNow so that Update reflects the
		// outcome in googleSprite once the level has ended.
		if( PlayGameServices.isSignedIn() )
		{
			PlayGameServices.signOut();
		}
		else
		{
			PlayGameServices.authenticate();
		}

		checkForSignInNow = true;
	}

	private void RateUsButtonClicked()
	{
		if( AdAndIAPManager.manager != null )
		{
			AdAndIAPManager.manager.OpenRateUsLink();
		}
	}
	
	private void SoundButtonClicked(GameObject button)
	{
		// Same toggle as SoundOnOffButtonClicked, plus a mute or unmute analytics event.
		if(PlayerPrefs.GetInt("SoundEnabled") == 1)
		{
			// Turn Off
			print("GameManager - Turn off the sound.");
			PlayerPrefs.SetInt("SoundEnabled", 0);
			PlayerPrefs.Save();
			
			AddFlurryLog("Mute Sound");
		}
		else
		{
			// Turn On
			print("GameManager - Turn on the sound.");
			PlayerPrefs.SetInt("SoundEnabled", 1);
			PlayerPrefs.Save();
			
			AddFlurryLog("Unmute Sound");
		}
		UpdateSoundButtonDisplay(button);
	}
	
	private void AutoRepairSettingDelegate()
	{
		// Entry point without a parameter. Passing null skips the toggle, so this only refreshes
		// the auto-repair widgets.
		AutoRepairOnOffButtonClicked( null );
	}

	// Auto Repair OnOff button on the first Wreck Screen
	private void FirstWreckAutoRepair()
	{
		// Toggles AutoRepairOn from the first-wreck panel and mirrors it on that panel's sprite.
		// An unset key reads as 0, so the first press turns repair on.
		if(PlayerPrefs.GetInt("AutoRepairOn") == 0)
		{
			FirstWreck.gameObject.GetComponentInChildren<UISlicedSprite>().spriteName = "AUTO-REPAIR-ON"; //game over switch on
			PlayerPrefs.SetInt("AutoRepairOn",1);

            AddFlurryLog("Wrecked Car Auto Repair ON");
		}
		else
		{
			FirstWreck.gameObject.GetComponentInChildren<UISlicedSprite>().spriteName = "AUTO-REPAIR-OFF";// game over switch off
			PlayerPrefs.SetInt("AutoRepairOn",0);
            AddFlurryLog("Wrecked Car Auto Repair OFF");
		}
	}
	
	//==================================================	
	// Auto Repair number routines
	//==================================================
private void AutoRepairOnOffButtonClicked(GameObject button)
	{
		// A real button toggles AutoRepairOn; a value other than 0 or 1 is left as it is. Null, as
		// the level-end and menu code pass, only refreshes the display, and after a failure it
		// also shows the wrecked or time-up reason.
		if(button)
		{
			print("auto repair toggle button clicked");
			if(PlayerPrefs.GetInt("AutoRepairOn") == 1)
			{
				Dictionary<string, string> parameters = new Dictionary<string, string>();
				
				parameters.Add("Level", GetChapterName().ToString());
				
				AddFlurryLog("Auto Repair OFF", parameters);
				
				PlayerPrefs.SetInt("AutoRepairOn",0);
				PlayerPrefs.Save();
				
			}
			else if(PlayerPrefs.GetInt("AutoRepairOn") == 0)
			{
				Dictionary<string, string> parameters = new Dictionary<string, string>();
				
				parameters.Add("Level", GetChapterName().ToString());
				
				AddFlurryLog("Auto Repair ON", parameters);
				
				
				PlayerPrefs.SetInt("AutoRepairOn",1);
				PlayerPrefs.Save();
			}
        }
		else if(levelFailed)
		{
			if(levelLoseReason == "Wrecked")
			{
				VehicleWrecked.gameObject.SetActive(true);
			}
			else
			{	
				TimeUp.gameObject.SetActive(true);
			}
		}
		
		// Check if the player has unlimited auto repair
		button = GameObject.Find("AutoRepairOnOffButton");
		print("AutoRepairOnOffButtonClicked-> " + button);
		// The widgets are found by name among active objects on each call, so an inactive button
		// leaves this block skipped. With unlimited repairs, some repairs left, or while paused,
		// the green switch and count backing show the saved setting. Otherwise the button becomes
		// a buy banner: its message calls BuyAutoRepairButtonClicked, its collider grows to the
		// banner size, and the switch and count are hidden.
		if(button)
		{
			// if so, set the icon to "ON" or "OFF"
			if(PlayerPrefs.GetInt("UnlimitedAutoRepair") == 1 || PlayerPrefs.GetInt("AvailableAutoRepairs") > 0  || gamePaused)
			{
				//  Enable the Green "ON / OFF" sprite
				button = GameObject.Find("GreenOnOff");
				UISprite greenOnOffSprite = button.GetComponent<UISprite>();
				greenOnOffSprite.enabled = true;
				
				// Update the image to be "ON" or "OFF" depending on previous user selection
				button.GetComponent<UISprite>().spriteName = (PlayerPrefs.GetInt("AutoRepairOn") == 1 ? "AUTO-REPAIR-ON" : "AUTO-REPAIR-OFF");
				print ("AutoRepairButton name = " + button.GetComponent<UISprite>().spriteName);
				// Enable the Count Background
				button = GameObject.Find("CountBG");
				button.GetComponent<UISprite>().enabled = true;
			}
			else
			{
				// the user doesn't have anymore time to repairs, so give them the ability to buy more
				button = GameObject.Find("AutoRepairOnOffButton");
				button.GetComponent<UIButtonMessage>().functionName = "BuyAutoRepairButtonClicked";
				button.GetComponent<BoxCollider>().center = new Vector3(9.5f, 4,0);
				button.GetComponent<BoxCollider>().size = new Vector3(561,110,0);

				UISlicedSprite buyBannerSprite = button.GetComponentInChildren<UISlicedSprite>();
				buyBannerSprite.spriteName = "BUY-AUTO-REPAIR";
				
				//  Disable the Green "ON / OFF" sprite
				button = GameObject.Find("GreenOnOff");
				UISprite greenOnOffSprite = button.GetComponent<UISprite>();
				greenOnOffSprite.enabled = false;
				
				// Disable the Auto Repair Count Background
				button = GameObject.Find("CountBG");
				button.GetComponent<UISprite>().enabled = false;
				
				// Disable the auto repair count 
				button = GameObject.Find("AutoRepairCount");
				button.GetComponent<UILabel>().enabled = false;
			}
		}
		
		// The count label is refreshed whenever it can be found, including right after the buy
		// path hid it.
		button = GameObject.Find("AutoRepairCount");
		if(button)
		{
			UpdateAutoRepairCount(button.GetComponent<UILabel>());
		}
	}
	
	private void UpdateAutoRepairCount(UILabel label)
	{
		// manage the display of unlimited auto repairs
		print("Update auto repair count.");
		
		// Unlimited
		if( PlayerPrefs.GetInt("UnlimitedAutoRepair") == 1 )
		{
			// Unlimited shows the infinity sign at scale 55. Otherwise the saved
			// AvailableAutoRepairs count is shown at scale 35, and "0" appears when that count is
			// not positive and the game is not paused.
			label.gameObject.transform.localScale = Vector3.one * 55;
			label.text = "∞";
		}
		// Limited
		else
		{
			label.gameObject.transform.localScale = Vector3.one * 35;
			if( PlayerPrefs.GetInt("AvailableAutoRepairs") > 0 || gamePaused)
			{
				label.text = PlayerPrefs.GetInt("AvailableAutoRepairs").ToString();
			}	
			else
			{
				label.text = "0";
			}
		}
	}
	
	//==================================================	
	// EndScreen button handling
	//==================================================
	
	//buy button press at top afte things are over will purchase and start playing.
	private void BuyAutoRepairButtonClicked()
	{
		// Opens the store through StoreButtonClicked, which selects the chapters tab, then
		// switches straight to the auto-repair tab. Passing null skips the store-open analytics
		// event.
		StoreButtonClicked(null);
		OnStoreAutoRepairButtonClicked();
	}
	
	private void LevelsButtonClicked()
	{
		// Restores time scale in case the game was paused, and tells the ChapterMenu scene through
		// PlayerPrefs to open its level list for this chapter. The scene then loads asynchronously
		// behind the loading screen.
		ToggleBannerAd(false);
		Time.timeScale = 1;
		PlayerPrefs.SetInt("ShowLevelsOnChapterMenuScene",1);
		PlayerPrefs.SetInt("LoadingChapter", chapterNumber);
		PlayerPrefs.Save();
		
		ToggleLoadingScreen(loadingScreen, true);
		Application.LoadLevelAsync("ChapterMenu");
	}
	
	private void ToggleLoadingScreen(GameObject screen, bool state)
	{
		// Showing the screen also refreshes loadingScreenPanel; hiding it does not.
		NGUITools.SetActive(screen, state);
		if (state)
		{
			loadingScreenPanel.Refresh();
		}
	}

	private void NextButtonClicked()
	{
        // Ignores clicks until the next-level background is fully opaque.
        if (nextLevelBG.GetComponent<UISprite>().alpha < 1)
        {
            return;
        }
		int loadingLevel = PlayerPrefs.GetInt("LoadingLevel");
		int packNo = 0;

		
		string levelName = string.Empty;

		ToggleBannerAd(false);

		
		print("NextButtonClicked-Start: Case - " + chapterNumber + " Level - " + loadingLevel + "\n");

		// For chapters 1 to 3 the next level is the same LoadingLevel in the next chapter's scene.
		// Chapter 4 wraps to chapter 1 with LoadingLevel+1. This matches GetLevelNumberinGame:
		// chapter 3 level 2 (7) leads to chapter 4 level 2 (8), then to chapter 1 level 3 (9).
		switch(chapterNumber)
		{
		
			case 4:
			{
				// Levels 1-5 form pack 0 and 6-10 pack 1, up to 21-25 in pack 4, and play from the
				// starter section counts as pack 0. The next level is built while LoadingLevel is
				// below its pack's last level. At the end of a pack the player returns to the
				// menu, or to the chapters store tab if that pack's Ch(pack+1)Unlocked is still 0.
				int[] packLastLevels = new int[] {5,10,15,20,25};
				
				if( PlayerPrefs.GetInt("FromStarterSection") == 1 )
				{
					packNo = 0;
				}
				else
				{
					// get the correct packNo
					for (int i = 0; i < 5; i++)
					{
						if(loadingLevel <= packLastLevels[i])
						{
							packNo = i;
							break;
						}
					}
				}
				
				print("packNo: " + packNo + "\n");
				
				bool createLevel = false;
				// case 5 ( after pack 4 is finished)
				if( loadingLevel < packLastLevels[packNo] )
				{
					createLevel = true;
				}
				else if( packNo == 4 )
				{
					// loop back to level select no matter what.
					ToggleLoadingScreen(loadingScreen, true);
					Application.LoadLevelAsync("ChapterMenu");
				}
				else if( PlayerPrefs.GetInt("Ch" + (packNo+1 ) + "Unlocked") == 0)
				{
					StoreButtonClicked(null);
					currentStoreScreen = GameManager.StoreScreen.onChapters;
					StoreScreenUpdate();
				}
				else
				{
					ToggleLoadingScreen(loadingScreen, true);
					Application.LoadLevelAsync("ChapterMenu");
				}

				if( createLevel )
				{
					// (4+1)%4 gives 1, so play resumes in chapter 1 at LoadingLevel+1; chapter 4
					// level 4 leads to chapter 1 level 5.
					packNo = (chapterNumber+1)%4;
					switch(packNo)
					{
						case 1:
						levelName = "Chapter_01_SBD";
						break;
			
						case 2:
						levelName = "Chapter_02_NYCD";
						break;
			
						case 3:
						levelName = "Chapter_03_911";
						break;
			
						case 4:
						levelName = "Chapter_04_LAX";
						break;
					}
					PlayerPrefs.SetInt("LoadingChapter", packNo);
					PlayerPrefs.SetInt("LoadingLevel", loadingLevel+1);
					print("Screwing up here with LoadingLevel = " + PlayerPrefs.GetInt("LoadingLevel"));
					PlayerPrefs.Save();
					ToggleLoadingScreen(loadingScreen, true);
					Application.LoadLevelAsync(levelName);
				}
			}
			break;
		
			case 0:
			case 1:
			case 2:
			case 3:
			PlayerPrefs.SetInt("LoadingChapter", chapterNumber+1);
			PlayerPrefs.Save();

		
		switch(chapterNumber+1)
		{
			case 1:
			levelName = "Chapter_01_SBD";
			break;
			
			case 2:
			levelName = "Chapter_02_NYCD";
			break;
			
			case 3:
			levelName = "Chapter_03_911";
			break;
			
			case 4:
			levelName = "Chapter_04_LAX";
			break;
		}
			ToggleLoadingScreen(loadingScreen, true);
		Application.LoadLevelAsync(levelName);
			break;
		}
	}
	

	private void RetryButtonClicked()
	{
		// Reloads the current scene by name. LoadingLevel is unchanged, so the same level starts
		// again, and the Start event is logged here and again by the reloaded scene's Start.
		if(firstWreck == true)
		{
			AddFlurryLog("Wrecked Car Auto Repair - Close Button");
		}

		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("ChapterAndLevel", chapterNumber.ToString() + levelNumber.ToString());
		
		StartWinLoseFlurryLogging("Start");		
		
		AddFlurryLog("Replay Level " + levelNumber.ToString() + " in Case " + chapterNumber.ToString(), parameters);
		ToggleBannerAd(false);

		ToggleLoadingScreen(loadingScreen, true);
		Application.LoadLevelAsync(Application.loadedLevelName);
	}
	
	private void StoreButtonClicked(GameObject button)
	{
		// Switches the level-over menu to the store, places its tab buttons for the screen's
		// aspect ratio, and opens the chapters tab. A null button, as internal callers pass, skips
		// the analytics event.
		NGUITools.SetActive(topLeftBackButton, true);
		
		currentLevelOverScreen = LevelOverScreen.onStore;
		LevelOverScreenUpdate();
		
		UpdateTopRightDisplay("store");
		
		UpdateStoreButtonsPositions();
		levelOverPanel.Refresh();

		currentStoreScreen = GameManager.StoreScreen.onChapters;
		StoreScreenUpdate();

		// flurry logging
		if(button)
		{
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add("Source : ","Level Over Screen");
			AddFlurryLog("Open Chapters ", parameters);
		}
	}
	
	
	public void UpdateStoreButtonsPositions()
	{
		print("UpdateStoreButtonsPositions...");

		// Spreads the four tab buttons with the aspect ratio. At 1.5 they sit at x ±220 and ±640;
		// each extra 0.1 of ratio moves the inner pair out by 20 and the outer pair by 40. At 16:9
		// (about 1.78) the outer buttons land near ±751.
		float aspectRatio = (Screen.width*1f)/(Screen.height*1f);
		storeButtons[0].transform.localPosition = new Vector3(-640f -(aspectRatio - 1.5f)*400, -479f, 0);
		storeButtons[1].transform.localPosition = new Vector3(-220f - (aspectRatio - 1.5f)*200, -479f, 0);
		storeButtons[2].transform.localPosition = new Vector3(220f + (aspectRatio - 1.5f)*200, -479f, 0);
		storeButtons[3].transform.localPosition = new Vector3(640f + (aspectRatio - 1.5f)*400, -479f, 0);
		
		topLeftBackButton.transform.localPosition = new Vector3(100f, -140f, 0);
		topLeftBackButton.transform.localScale = new Vector3(2,2,1);
	}
	
	private void TrophyCabinetButtonClicked()
	{
		// Any open free-repair or thank-you popup is closed first, as in the other top-bar
		// handlers, which puts the store groups back.
		if(freeAutoRepairClicked == true)
		{
			DismissFreeAutoRepairPopUp();
		}
		
		if(ratedForFreeAutoRepair == true)
		{
			ThanksForRatingOKClicked();
		}
		
		print("Show the leaderboards.");

		print("TrophyCabinetButtonClicked! From " + currentLevelOverScreen);
		
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		// Only the home and options screens add a screen parameter; from other screens the event
		// is logged without one.
		if (currentLevelOverScreen == LevelOverScreen.onHome)
		{
			parameters.Add("Screen_1","Level end");
		}
		else if (currentLevelOverScreen == LevelOverScreen.onOptions)
		{
			parameters.Add("Screen_2","Options");
		}
		AddFlurryLog("Achievement", parameters);
		
		// isSignedIn is only assigned at its declaration, so this path sets
		// waitingToAuthenticate, and Update opens achievements after sign-in.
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
	
	private void SettingsButtonClicked()
	{
		// A second Settings event is logged only once the level has ended.
		if(levelComplete || levelFailed)
		{
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add("Source : ","Level Over Screen");
			AddFlurryLog( "Settings", parameters );
		}
		
		if(freeAutoRepairClicked == true)
		{
			DismissFreeAutoRepairPopUp();
		}
		
		if(ratedForFreeAutoRepair == true)
		{
			ThanksForRatingOKClicked();
		}
		
		AddFlurryLog("Open Settings");
		
		// Puts the three top buttons at the same fixed positions that BackButtonClicked uses.
		SettingsButtonToMove.transform.localPosition = new Vector3(-0.14f,-181,0);
		HomeButtonToMove.transform.localPosition = new Vector3(-0.37f,-181,0);
		TrophyCabinetButtonToMove.transform.localPosition = new Vector3(-0.62f,-181,0);
		NGUITools.SetActive(topLeftBackButton, true);
		currentLevelOverScreen = LevelOverScreen.onSettings;
		LevelOverScreenUpdate();
		UpdateTopRightDisplay("settings");
		
		// Null refreshes the auto-repair widgets on the settings screen without toggling.
		AutoRepairOnOffButtonClicked(null);
	}
	
	private void HomeButtonClicked()
	{
		if(freeAutoRepairClicked == true)
		{
			DismissFreeAutoRepairPopUp();
		}
		
		if(ratedForFreeAutoRepair == true)
		{
			ThanksForRatingOKClicked();
		}
		
        Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add("Screen","Level End");
        AddFlurryLog("Case select - Home Button", parameters);
		ToggleBannerAd(false);
		
		Time.timeScale = 1;

		// Resets time scale and sets the ChapterMenu flag to 0 to show its main view, the opposite
		// value to the one LevelsButtonClicked writes.
		PlayerPrefs.SetInt("ShowLevelsOnChapterMenuScene",0);
		ToggleLoadingScreen(loadingScreen, true);
		Application.LoadLevelAsync("ChapterMenu");
	}
	
	private void BackButtonClicked()
	{
		if(freeAutoRepairClicked == true)
		{
			DismissFreeAutoRepairPopUp();
		}
		
		if(ratedForFreeAutoRepair == true)
		{
			ThanksForRatingOKClicked();
		}
		// Returns from any sub-screen to the level-over home screen, hides the back button, and
		// refreshes the auto-repair widgets. Escape in Update also routes here.
		NGUITools.SetActive(topLeftBackButton, false);
		SettingsButtonToMove.transform.localPosition = new Vector3(-0.14f,-181,0);
		HomeButtonToMove.transform.localPosition = new Vector3(-0.37f,-181,0);
		TrophyCabinetButtonToMove.transform.localPosition = new Vector3(-0.62f,-181,0);
		
		currentLevelOverScreen = LevelOverScreen.onHome;
		LevelOverScreenUpdate();
		UpdateTopRightDisplay("home");	
		
		AutoRepairOnOffButtonClicked(null);	
	}
	
	private void OptionsButtonClicked()
	{
		// Caches googleSprite and turns on the per-frame sign-in sprite updates in Update.
		// GooglePNS receives showBadge with DontRequireReceiver, so a missing handler on that
		// object is ignored.
		checkForSignInNow = true;
		googleSprite = GoogleSignInOutBG.gameObject.GetComponent<UISlicedSprite>();
		NGUITools.SetActive(topLeftBackButton, true);
		currentLevelOverScreen = LevelOverScreen.onOptions;
		LevelOverScreenUpdate();
		UpdateTopRightDisplay("options");
		AutoRepairOnOffButtonClicked(null);
		AddFlurryLog("Open Options");
		GameObject PNS = GameObject.Find("GooglePNS");
		PNS.SendMessage("showBadge", SendMessageOptions.DontRequireReceiver);

	}
	
	//==================================================	
	// Update the screen display
	//==================================================
	private void LevelOverScreenUpdate()
	{
		// Does nothing when the screen has not changed, so callers assign currentLevelOverScreen
		// first. The previous screen's group is hidden and the new one shown along with its banner
		// state. Of the screens here only home shows the banner, and settings also points the
		// shared back button at BackButtonClicked.
		if(currentLevelOverScreen != previousLevelOverScreen)
		{
			switch(previousLevelOverScreen)
			{
				case LevelOverScreen.onChapterComplete:
					NGUITools.SetActive(chapterCompleteGroup, false);
					break;
				case LevelOverScreen.onHome:
					NGUITools.SetActive(homeGroup, false);
					break;
				case LevelOverScreen.onOptions:
					NGUITools.SetActive(optionsGroup, false);
					break;
				case LevelOverScreen.onSettings:
					NGUITools.SetActive(pauseSettingsGroup, false);
					break;
				case LevelOverScreen.onStore:
					NGUITools.SetActive(storeGroup, false);
					break;
				case LevelOverScreen.onTrophies:
					NGUITools.SetActive(trophiesGroup, false);
					break;
			}
			switch(currentLevelOverScreen)
			{
				case LevelOverScreen.onChapterComplete:
					NGUITools.SetActive(chapterCompleteGroup, true);
					ToggleBannerAd(false);
					break;
				case LevelOverScreen.onHome:
					NGUITools.SetActive(homeGroup, true);
					ToggleBannerAd(true);
					break;
				case LevelOverScreen.onOptions:
					NGUITools.SetActive(optionsGroup, true);
					ToggleBannerAd(false);
					break;
				case LevelOverScreen.onSettings:
					NGUITools.SetActive(pauseSettingsGroup, true);
					ToggleBannerAd(false);
					pauseSettingsBackButton.GetComponent<UIButtonMessage>().functionName = "BackButtonClicked";
					break;
				case LevelOverScreen.onStore:
					NGUITools.SetActive(storeGroup, true);
					ToggleBannerAd(false);
					break;
				case LevelOverScreen.onTrophies:
					NGUITools.SetActive(trophiesGroup, true);
					ToggleBannerAd(false);
					break;
			}
			previousLevelOverScreen = currentLevelOverScreen;
		}
	}
	
	//==================================================	
	// Update the screen display
	//==================================================
	private void UpdateTopRightDisplay(string buttonName)
	{
		// Resets the three top buttons' sprites and sets the top-left title for the given screen.
		// Home shows the pack and level from GetChapterName, and an unknown name keeps the
		// previous title and prints a warning.
		homeButton.spriteName = "HOME-N";
		settingsButton.spriteName = "SETTINGS-N";
		trophiesButton.spriteName = "TROPHIES-n";
	
		switch(buttonName)
		{
			case "home":
			homeButton.spriteName = "HOME-N";
			topLeftText.text = GetChapterName();
			break;
			
			case "settings":
			settingsButton.spriteName = "SETTINGS-N";
			topLeftText.text = "SETTINGS";
			break;
			
			case "trohpies":
			trophiesButton.spriteName = "TROPHIES-N";
			topLeftText.text = "TROPHY COLLECTION";
			break;
			
			case "options":
			topLeftText.text = "OPTIONS";
			break;
			
			case "chapterComplete":
			topLeftText.text = "CHAPTER COMPLETE";
			break;
			
			case "store":
			topLeftText.text = "SHOP";
			break;
			
			default :
			print("incorrect button name in UpdateTopRightDisplay function");
			break;
		}
	}
	
	private string GetChapterName()
	{
		string chapterNameSt = string.Empty;
		
		// LoadedPack picks the case name, using the default for 0 or any unknown value, followed
		// by the within-pack level. Pack 2 at level 3 gives "Murder : LEVEL 3".
		int loadedPack = PlayerPrefs.GetInt("LoadedPack");
		switch(loadedPack)
		{
			case 1:
			chapterNameSt = "Kidnapping";
			break;

			case 2:
			chapterNameSt = "Murder";
			break;

			case 3:
			chapterNameSt = "Narcotics";
			break;
			
			case 4:
			chapterNameSt = "Nat'l Threat";
			break;

			default:
			chapterNameSt = "Robbery";
			break;
		}
		int levelNumberInPack = GetLevelNumberWithinCurrentPack();
		chapterNameSt = string.Format("{0} : LEVEL {1}", chapterNameSt, levelNumberInPack );
		
		return chapterNameSt;
	}
	
	//==================================================	
	// Get the level number for the level within which we are in
	//==================================================
	private int GetLevelNumberWithinCurrentPack()
	{
		// Packs start at LoadingLevel 1, 6, 11, 16 and 21, and the levels of a pack are
		// interleaved across the four chapters. The pack-relative number is therefore chapter +
		// (level - first level of pack) * 4; chapter 2 at level 8 in pack 1 gives 2 + 2*4 = 10.
		// Results above 20 are reduced modulo 20, and a pack outside 0 to 4 gives 0.
		int[] chapterBeginLevels = { 1, 6, 11, 16, 21};
		
		int levNumber = 0;
		
		// Loaded Pack
		int packNo = PlayerPrefs.GetInt("LoadedPack");
		if( packNo >= 0 && packNo <= 4)
		{
			levNumber = chapterNumber + (levelNumber - chapterBeginLevels[packNo]) *4;
			
			// this works for all levels except the final packs
			if( levNumber > 20 )
			{
				levNumber = levNumber % 20;
			}
				
		}

        return levNumber;
	}

	//==================================================	
	// set up the store positions and text values when the loader screen switches
	//==================================================
	public void SetupStoreForChapterSelectionScene(Camera camera, bool isGamesScene, float displacementFactor)
	{
		// Only apply for the choose chapter scene
		if(isGamesScene == false)
		{
			// In the chapter menu the store's button row and bottom background move to fixed
			// positions.
			storeButtons[0].transform.parent.transform.localPosition = new Vector3(0f, -60.75f, 0f);
			storeGroupBottomBG.transform.localPosition = new Vector3(0f, -525f, 0f);
		}
		
		// get the screen x value from the pixel coordinates to the position in space
		screenHalfDistance = (camera.ScreenToWorldPoint(new Vector3(Screen.width, 0,0 )) - camera.ScreenToWorldPoint(new Vector3(0,0,0))).x * displacementFactor;
		chapter34Button.transform.localPosition = new Vector3(screenHalfDistance, 100, 0);
		chapter1234Button.transform.localPosition = new Vector3(2*screenHalfDistance, 100, 0);
	}

	//==================================================	
	// button presses of left and right arrow in the store
	//==================================================
	public void OnStoreGroupLeftArrowClick(GameObject button)
	{
	}
	
	public void OnStoreGroupRightArrowClick(GameObject button)
	{
	}
	
	private void EnableNavButtons()
	{	
	}
	
	public void UpdateStorePageIndicators(int pageNumber, bool doFlurryLogging)
	{
	}
	
	//==================================================	
	// Rate us for Free Auto Repairs button press
	//==================================================
	public void OnFreeAutoRepairClicked()
	{
		// Opens the rate-us step of the free repair offer. The tab buttons and the other repair
		// packs are hidden, and freeAutoRepairClicked is set so that a top-bar handler can restore
		// them through DismissFreeAutoRepairPopUp.
		print("OnFreeAutoRepairClicked");
		AddFlurryLog("Get Auto Repair Pack of 25 Free");
		freeAutoRepairClicked = true;
		RateUsFirst.SetActive(true);
		StoreChaptersPushButton.gameObject.SetActive(false);
		StoreDealsPushButton.gameObject.SetActive(false);
		StoreAutoRepairPushButton.gameObject.SetActive(false);
		StoreRestorePurchasesPushButton.gameObject.SetActive(false);
		
		FreeAutoRepair.SetActive(false);
		AutoRepairs60Group.SetActive(false);
		AutoRepairsUnlimitedGroup.SetActive(false);
	}
		
	//==================================================	
	// Rate Us button press - Rate Us for Free auto repairs
	//==================================================
	private void FreeAutoRepairOKClicked()
	{
		// Sets the static ratedForFreeAutoRepair even without a manager. The
		// RatedForFreeAutoRepair preference is written and the rating link opened only when
		// AdAndIAPManager exists, and from then on the auto-repair tab offers the 25 pack instead
		// of the free offer.
		print("AdAndIAPManager.manager = " + AdAndIAPManager.manager);
		ratedForFreeAutoRepair = true;
		if(AdAndIAPManager.manager != null)
		{
			RateUsFirst.SetActive(false);
			AddFlurryLog("Get Auto Repair Pack of 25 Free - Rate Us");
			AdAndIAPManager.manager.OpenRateUsLink();
			PlayerPrefs.SetInt("RatedForFreeAutoRepair",1);
		}
	}
	public void ThanksForRatingOKClicked()
	{
		// Closes the thank-you popup, clears both static flags, and restores the tab buttons and
		// the three repair pack groups.
		AddFlurryLog("Thanks for Rating - Popup");
		ThankYouForRating.SetActive(false);
		freeAutoRepairClicked = false;
		ratedForFreeAutoRepair = false;
		StoreChaptersPushButton.gameObject.SetActive(true);
		StoreDealsPushButton.gameObject.SetActive(true);
		StoreAutoRepairPushButton.gameObject.SetActive(true);
		StoreRestorePurchasesPushButton.gameObject.SetActive(true);
		
		AutoRepairs25Group.SetActive(true);
		AutoRepairs60Group.SetActive(true);
		AutoRepairsUnlimitedGroup.SetActive(true);
	}
	
	//==================================================	
	// Dismiss Free Auto Repair Pop up
	//==================================================
	public void DismissFreeAutoRepairPopUp()
	{
		print ("Coming here instead.");
		// Backs out of the rate-us step without rating: it restores the tabs and the free offer
		// rather than the 25 pack.
		RateUsFirst.SetActive(false);
		freeAutoRepairClicked = false;
		StoreChaptersPushButton.gameObject.SetActive(true);
		StoreDealsPushButton.gameObject.SetActive(true);
		StoreAutoRepairPushButton.gameObject.SetActive(true);
		StoreRestorePurchasesPushButton.gameObject.SetActive(true);
		FreeAutoRepair.SetActive(true);
		AutoRepairs60Group.SetActive(true);
		AutoRepairsUnlimitedGroup.SetActive(true);
	}
	
	//==================================================	
	// Gray out selected auto repair buttons if previously bought
	//==================================================
	public void GrayOutAutoRepairButtons()
	{
		// When unlimited repairs are owned, the unlimited and 60 packs get disabled art and the
		// objects holding their colliders are deactivated. The 25 slot shows disabled art in its
		// rated or free form depending on RatedForFreeAutoRepair. Without unlimited repairs
		// nothing here changes.
		if( PlayerPrefs.GetInt("UnlimitedAutoRepair") == 1 )
		{
			print("In here!!!");
			UnlimitedAutoRepairBG.GetComponent<UISprite>().spriteName = "AutoRepairInfinityDisabled";
			unlimitedAutoRepairButton.GetComponent<BoxCollider>().gameObject.SetActive(false);
	
			AutoRepair60BG.GetComponent<UISprite>().spriteName = "AutoRepair60Disabled";
			autoRepair60Button.GetComponent<BoxCollider>().gameObject.SetActive(false);
			
			if(PlayerPrefs.GetInt("RatedForFreeAutoRepair") == 1)
			{
				AutoRepair25BG.SetActive(true);
				AutoRepair25BG.GetComponent<UISprite>().spriteName = "AutoRepair25Disabled";
				autoRepair25Button.GetComponent<BoxCollider>().gameObject.SetActive(false);
			}
			else
			{
                print("Should be coming in here.");
				FreeAutoRepair.SetActive(true);
				AutoRepairFreeBG.SetActive(true);
				AutoRepairFreeBG.GetComponent<UISprite>().spriteName = "AutoRepair25Disabled_free";
				AutoRepairFreeBG.GetComponent<BoxCollider>().gameObject.SetActive(false);
			}
		}
	}
	
	//==================================================	
	// Store Screen Button Handling
	//==================================================
	public void OnStoreAutoRepairButtonClicked()
	{
		// If the user has not confirmed Rate us for free auto repairs, show the Free Auto Repair popup by default
		if(PlayerPrefs.GetInt("RatedForFreeAutoRepair") == 0)
		{
			// Before rating, the free offer takes the 25 pack's place. After rating, the 25 pack
			// is shown again while Bought25AutoRepairs is 0.
			FreeAutoRepair.SetActive(true);
			AutoRepairs25Group.SetActive(false);
		}
		else
		{
			// Rate Us for free Auto Repairs has been clicked
			FreeAutoRepair.SetActive(false);
			if(PlayerPrefs.GetInt("Bought25AutoRepairs") == 0)
			{
				// Auto repairs 25 has not been bought yet.
				AutoRepairs25Group.SetActive(true);
			}
		} 
		
		GrayOutAutoRepairButtons();
		StoreAutoRepairPushButton.Push(false);
		StoreChaptersPushButton.Push(false);
		StoreDealsPushButton.Push(false);
		StoreRestorePurchasesPushButton.Push(false);
		// Setting the tab and then calling StoreScreenUpdate swaps the visible group and restyles
		// the labels.
		currentStoreScreen = GameManager.StoreScreen.onAutoRepair;
		StoreScreenUpdate();

		AddFlurryLog("Open Auto Repair");
	}
	
	public void OnStoreChaptersButtonClicked()
	{
		StoreChaptersPushButton.Push(true);
		StoreDealsPushButton.Push(false);
		StoreAutoRepairPushButton.Push(false);
		StoreRestorePurchasesPushButton.Push(false);
		currentStoreScreen = GameManager.StoreScreen.onChapters;
		StoreScreenUpdate();
		
		AddFlurryLog("Open Chapters");
	}
	
	public void OnStoreDealsButtonClicked()
	{
		StoreDealsPushButton.Push(true);
		StoreChaptersPushButton.Push(false);
		StoreAutoRepairPushButton.Push(false);
		StoreRestorePurchasesPushButton.Push(false);
		currentStoreScreen = GameManager.StoreScreen.onDeals;
		StoreScreenUpdate();
		AddFlurryLog("Open Deals");
	}
	
	public void OnRestorePurchasesButtonClicked()
	{
		// Shows an alert only; purchases are not queried here.
		EtceteraAndroid.showAlert("Restore purchase", "Any purchases are automatically restored.", "OK");	
	}
	
	//==================================================	
	// update the screen display of all the screens in the store
	//==================================================
	public void StoreScreenUpdate()
	{
		print("StoreScreenUpdate: " + currentStoreScreen + "--" + previousStoreScreen);
		// In the chapter menu scene, detected by an active object named !ChapterMenuScene, the tab
		// buttons move to fixed positions that replace the aspect-based ones.
		if( GameObject.Find("!ChapterMenuScene") )
		{
		print("Update the bottom buttons from the Store in main menu.");
			storeButtons[0].transform.localPosition = new Vector3(-760, -500, 0);
			storeButtons[1].transform.localPosition = new Vector3(-240, -500, 0);
			storeButtons[2].transform.localPosition = new Vector3(273, -500, 0);
			storeButtons[3].transform.localPosition = new Vector3(760, -500, 0);
		}
		
		// Same previous/current swap as LevelOverScreenUpdate. The old tab's group is hidden and
		// its label returned to the white font and muted colour, and the new tab's label gets the
		// yellow font in white. Leaving none resets all four labels.
		if(currentStoreScreen != previousStoreScreen)
		{
			switch(previousStoreScreen)
			{
				case StoreScreen.onAutoRepair:
				NGUITools.SetActive(storeAutoRepairGroup, false);
				storeButtonLabels[0].font = whiteFont;
				storeButtonLabels[0].color = new Color(0.61f, 0.545f, 0.455f);
				break;
				
				case StoreScreen.onChapters:
				NGUITools.SetActive(storeChaptersGroup, false);
				storeButtonLabels[1].font = whiteFont;
				storeButtonLabels[1].color = new Color(0.61f, 0.545f, 0.455f);
				break;
				
				case StoreScreen.onDeals:
				NGUITools.SetActive(storeDealsGroup, false);
				storeButtonLabels[2].font = whiteFont;
				storeButtonLabels[2].color = new Color(0.61f, 0.545f, 0.455f);
				break;
				
				case StoreScreen.onRestorePurchases:
				NGUITools.SetActive(storeRestorePurchases, false);
				storeButtonLabels[3].font = whiteFont;
				storeButtonLabels[3].color = new Color(0.61f, 0.545f, 0.455f);
				break;
				
				case StoreScreen.none:
				storeButtonLabels[0].color = new Color(0.61f, 0.545f, 0.455f);
				storeButtonLabels[1].color = new Color(0.61f, 0.545f, 0.455f);
				storeButtonLabels[2].color = new Color(0.61f, 0.545f, 0.455f);
				storeButtonLabels[3].color = new Color(0.61f, 0.545f, 0.455f);
				storeButtonLabels[0].font = whiteFont;
				storeButtonLabels[1].font = whiteFont;
				storeButtonLabels[2].font = whiteFont;
				storeButtonLabels[3].font = whiteFont;
				break;
			}
			
			switch(currentStoreScreen)
			{
				case StoreScreen.onAutoRepair:
				NGUITools.SetActive(storeAutoRepairGroup, true);
				storeButtonLabels[0].font = yellowFont;		
				storeButtonLabels[0].color = Color.white;
				break;
				
				case StoreScreen.onChapters:
				NGUITools.SetActive(storeChaptersGroup, true);
				storeButtonLabels[1].font = yellowFont;		
				storeButtonLabels[1].color = Color.white;
				break;
				
				case StoreScreen.onDeals:
				NGUITools.SetActive(storeDealsGroup, true);
				storeButtonLabels[2].font = yellowFont;		
				storeButtonLabels[2].color = Color.white;
				break;
				
				case StoreScreen.onRestorePurchases:
				NGUITools.SetActive(storeRestorePurchases, true);
				storeButtonLabels[3].font = yellowFont;		
				storeButtonLabels[3].color = Color.white;
				break;
			}
			previousStoreScreen = currentStoreScreen;
		}
		// Buy buttons are refreshed on every call, even when the tab did not change.
		UpdateAllStoreBuyButtons();
	}
	
	//==================================================	
	// Handle the actual logic of the buy button for actual game store elements
	//==================================================
	private void On25AutoRepairsButtonClicked()
	{
		Debug.Log("On25AutoRepairsButtonClicked");
		if(AdAndIAPManager.manager != null)
		{
			AdAndIAPManager.manager.PurchaseItem("twentyfiveautorepairs");
		}
	}
	
	private void On60AutoRepairsButtonClicked()
	{
		Debug.Log("On60AutoRepairsButtonClicked");
		if(AdAndIAPManager.manager != null)
		{
			AdAndIAPManager.manager.PurchaseItem("sixtyautorepairs");
		}
	}
	
	private void OnUnlimitedAutoRepairsButtonClicked()
	{
		Debug.Log("OnUnlimitedAutoRepairsButtonClicked");
		// disable only when they purchase it
		if(AdAndIAPManager.manager != null)
		{
			// The gray-out runs right after the purchase request. GrayOutAutoRepairButtons acts
			// only once UnlimitedAutoRepair is 1, so it changes something here only if that value
			// is already set by then.
			if(PlayerPrefs.GetInt("UnlimitedAutoRepair") == 0)
			{
				AdAndIAPManager.manager.PurchaseItem("unlimitedautorepair");
				GrayOutAutoRepairButtons();
			}
			else if (PlayerPrefs.GetInt("UnlimitedAutoRepair") == 1 )
			{
				AdAndIAPManager.manager.ShowEtceteraMessage( "Already Purchased!", "You already purchased the Unlimited Auto Repair", "OK" );
			}
		}
	}
	
	//==================================================	
	// Chapter 1 button press to buy chapter groups
	//==================================================
	private void Chapter12BuyButtonClicked()
	{
		if(AdAndIAPManager.manager != null)
		{
			AdAndIAPManager.manager.PurchaseItem("chapters12");
		}
	}
	
	//==================================================	
	// chapter button press to buy chapter groups
	//==================================================
	private void Chapter34BuyButtonClicked()
	{
		if(AdAndIAPManager.manager != null)
		{
			AdAndIAPManager.manager.PurchaseItem("chapters34");
		}
	}
	
	//==================================================	
	// Checks if a player has previously purchased a certain IAP item and send the appropirate message back to the item
	//==================================================
	private void OnRestorePurchasesClicked(GameObject button)
	{
		if(AdAndIAPManager.manager != null)
		{
			AdAndIAPManager.manager.RestorePurchases(button);
		}
	}
	
	//==================================================	
	// stuff to buy to unlock
	//==================================================
	private void OnUnlockAllChaptersButtonClicked()
	{
		if(AdAndIAPManager.manager != null)
		{
			// Offers the purchase while any of chapters 1 to 4 is still locked. The Level
			// parameter names the current pack and level, and is replaced by "From Chapter Menu"
			// in that scene.
			if(PlayerPrefs.GetInt("Ch1Unlocked") == 0 || PlayerPrefs.GetInt("Ch2Unlocked") == 0 || PlayerPrefs.GetInt("Ch3Unlocked") == 0 || PlayerPrefs.GetInt("Ch4Unlocked") == 0)
			{
				AdAndIAPManager.manager.PurchaseItem("unlockalllevels" );
				
				// adding the flurry track here because MVP not fast enoug to track all the chapters in level even one by one
				Dictionary<string, string> parameters = new Dictionary<string, string>();
				parameters.Add("Level", GetChapterName().ToString());
				
				if(Application.loadedLevelName == "ChapterMenu")
				{
					parameters = new Dictionary<string, string>();
					parameters.Add("Level", "From Chapter Menu");
				}
				
				AddFlurryLog("Get All 80 levels " , parameters );
			}
			else
			{

				AdAndIAPManager.manager.ShowEtceteraMessage("Already Purchased!", "You already purchased all the items included", "OK");
			}
		}
	}
	
	private void OnUnlockEverythingButtonClicked()
	{
		if( AdAndIAPManager.manager != null )
		{
			// Offered while chapter 2, 3 or 4 is locked or unlimited repairs are not owned;
			// otherwise the already-purchased message is shown.
			if(PlayerPrefs.GetInt("Ch2Unlocked") == 0
				|| PlayerPrefs.GetInt("Ch3Unlocked") == 0 || PlayerPrefs.GetInt("Ch4Unlocked") == 0 || PlayerPrefs.GetInt("UnlimitedAutoRepair") == 0 )
			{
				AdAndIAPManager.manager.PurchaseItem("unlockeverything" );
				
				
				AddFlurryLog("Get Deal");
			}
			else
			{
				AdAndIAPManager.manager.ShowEtceteraMessage("Already Purchased!", "You already purchased all the maps", "OK");
			}
		}
	}
	
	//==================================================	
	// Updating all the Store Screen buttons based on whehter they have been purchased or not.
	//==================================================
	public void UpdateAllStoreBuyButtons()
	{	
		// Color variables to be used to show graying out
		Color activeColor = Color.white;
		// Gray used for the labels of purchased items.
		Color inActiveColor = new Vector4(0.38f, 0.38f, 0.38f, 1);
		
		// NGUI labels for buttons
		UILabel autoRepair25ButtonLabel = autoRepair25Button.transform.parent.Find("25AutoRepairsButtonLabel").GetComponent<UILabel>();
		UILabel autoRepair60ButtonLabel = autoRepair60Button.transform.parent.Find("60AutoRepairsButtonLabel").GetComponent<UILabel>();
		UILabel unlimitedAutoRepairButtonLabel = unlimitedAutoRepairButton.transform.parent.Find("UnlimitedAutoRepairsButtonLabel").GetComponent<UILabel>();
		
		UILabel chapter1234ButtonLabel = chapters1234Button.transform.parent.Find("Chapter1234ButtonLabel").GetComponent<UILabel>();
		
		
		UILabel unlockEverythingButtonLabel = unlockEverythingButton.transform.parent.Find("UnlockEverythingButtonLabel").GetComponent<UILabel>();
		
		// STEP 1 - Show the upper variations of the buttons, and then gray them.
		// Unlimited auto repair
		if( PlayerPrefs.GetInt("UnlimitedAutoRepair") == 1 )
		{
			// With unlimited repairs, all three repair buy buttons lose their colliders and get
			// the disabled sprite and gray labels; without it they are re-enabled.
			autoRepair25Button.collider.enabled = false;
			autoRepair25Button.spriteName = "Buy_Disabled";
			if(autoRepair25ButtonLabel)
			{
				autoRepair25ButtonLabel.color = inActiveColor;
			}
			autoRepair60Button.collider.enabled = false;
			autoRepair60Button.spriteName = "Buy_Disabled";
			if(autoRepair60ButtonLabel)
			{
				autoRepair60ButtonLabel.color = inActiveColor;
			}
			unlimitedAutoRepairButton.collider.enabled = false;
			unlimitedAutoRepairButton.spriteName = "Buy_Disabled";
			if(unlimitedAutoRepairButtonLabel)
			{
				unlimitedAutoRepairButtonLabel.color = inActiveColor;
			}
		}
		else
		{
			autoRepair25Button.collider.enabled = true;
			autoRepair25Button.spriteName = "Buy";
			if(autoRepair25ButtonLabel)
			{
				autoRepair25ButtonLabel.color = activeColor;
			}
			autoRepair60Button.collider.enabled = true;
			autoRepair60Button.spriteName = "Buy";
			if(autoRepair60ButtonLabel)
			{
				autoRepair60ButtonLabel.color = activeColor;
			}
			unlimitedAutoRepairButton.collider.enabled = true;
			unlimitedAutoRepairButton.spriteName = "Buy";
			if(unlimitedAutoRepairButtonLabel)
			{
				unlimitedAutoRepairButtonLabel.color = activeColor;
			}
		}

		// chapters 12
		bool ch12Purchased = false;
		bool ch34Purchased = false;
		// A chapter pair counts as purchased when both of its chapters are unlocked, whether by
		// stars in LevelComplete or by purchase. The 1234 button follows both pairs, and unlock
		// everything also needs unlimited repairs.
		if( PlayerPrefs.GetInt("Ch1Unlocked") == 1 && PlayerPrefs.GetInt("Ch2Unlocked") == 1)
		{
			ch12Purchased = true;
			chapters12Button.collider.enabled = false;
			chapters12Button.spriteName = "Buy_Disabled";
		}
		else
		{
			chapters12Button.collider.enabled = true;
			chapters12Button.spriteName = "Buy";
		}
		
		// chapters 34
		if( PlayerPrefs.GetInt("Ch3Unlocked") == 1 && PlayerPrefs.GetInt("Ch4Unlocked") == 1)
		{
			ch34Purchased = true;
			chapters34Button.collider.enabled = false;
			chapters34Button.spriteName = "Buy_Disabled";
		}
		else
		{
			chapters34Button.collider.enabled = true;
			chapters34Button.spriteName = "Buy";
		}	
		
		// chapters 1234
		if( ch12Purchased == true && ch34Purchased == true)
		{
			chapters1234Button.collider.enabled = false;
			chapters1234Button.spriteName = "Buy_Disabled";
			if(chapter1234ButtonLabel)
			{
				chapter1234ButtonLabel.color = inActiveColor;
			}
		}
		else
		{
			chapters1234Button.collider.enabled = true;
			chapters1234Button.spriteName = "Buy";
			if(chapter1234ButtonLabel)
			{
				chapter1234ButtonLabel.color = activeColor;
			}
		}
		
		// unlockEverything
		if( ch12Purchased == true && ch34Purchased == true 
			&& PlayerPrefs.GetInt("UnlimitedAutoRepair") == 1)
		{
			unlockEverythingButton.collider.enabled = false;
			unlockEverythingButton.spriteName = "Buy_Disabled";
			if(unlockEverythingButtonLabel)
			{
				unlockEverythingButtonLabel.color = inActiveColor;
			}
		}
		else
		{
			unlockEverythingButton.collider.enabled = true;
			unlockEverythingButton.spriteName = "Buy";
			if(unlockEverythingButtonLabel)
			{
				unlockEverythingButtonLabel.color = activeColor;
			}
		}
					
	}
	
	
	private void BeginInGameTutorials()
	{
		// Pauses through gamePaused and timeScale as a popup does, and EndInGameTutorials undoes
		// both. Both methods do nothing when there is no tutorial group.
		if( inGameTutorialsGroup )
		{
			NGUITools.SetActive(inGameTutorialsGroup, true);
			gamePaused = true;
			Time.timeScale = 0;
		}
	}
	
	private void EndInGameTutorials()
	{
		if( inGameTutorialsGroup )
		{
			NGUITools.SetActive(inGameTutorialsGroup, false);
			gamePaused = false;
			Time.timeScale = 1;
		}
	}
	
	//==================================================	
	// Manage Tutorial method / panels
	//==================================================
	private void PlayInGameTutorials()
	{
	
	}
	
	//==================================================	
	// Helper methods that topass Flurry variables
	//==================================================
	private void AddFlurryLog(string log)
	{
		// Analytics calls do nothing when AdAndIAPManager.manager is null.
		if( AdAndIAPManager.manager != null )
		{
			AdAndIAPManager.manager.AddFlurryLog(log);
		}
	}
	
	private void AddFlurryLog(string log, Dictionary<string, string> parameters )
	{
		if( AdAndIAPManager.manager != null )
		{
			AdAndIAPManager.manager.AddFlurryLogWithParameters( log, parameters );
		}
	}
	
	//==================================================	
	// Banner Ads control
	// Call all banner hide / show from here.
	//==================================================
	
	private void ToggleBannerAd(bool state)
	{
		// Same null guard. LevelOverScreenUpdate calls this for each screen it opens, which ties
		// banner visibility to the level-over screen.
		if( AdAndIAPManager.manager != null )
		{
			AdAndIAPManager.manager.ToggleBannerAd(state);
		}
	}
	
	//==================================================	
	// Call method inside AdAndIAPManager to show interstitialAd
	//==================================================
	private void ShowInterstitialAd()
	{
		// Same null guard; LevelComplete and LevelFailed request the interstitial when they open
		// the home screen.
		if( AdAndIAPManager.manager != null )
		{
			AdAndIAPManager.manager.ShowInterstitialAd();
		}
	}
	}
