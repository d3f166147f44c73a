/*
 * Runs a settings screen with three tabs (driving controls, tutorials, auto repair) and saves the
 * chosen driving mode and tilt sensitivity in PlayerPrefs. The stored "ControlMode" string
 * ("Accelerometer", "RightHanded" or "LeftHanded") is the shared state. The selection and flip
 * handlers write it, and UpdateDrivingControls reads it back to rebuild the visible widgets and
 * send Enable/Disable to the tilt and steering-wheel groups. Intialize restores the tab, mode and
 * slider when the screen is enabled, and OnDisable copies the stored mode to the player vehicle.
 * While the static IsDemo flag is set, the screen runs a guided walkthrough through the DemoState
 * steps, which CompleteDemo ends.
 */
using UnityEngine;
using System.Collections.Generic;

public class SettingsControl : MonoBehaviour
{

    /// <summary>
    /// PlayerPrefs key for the tilt sensitivity; it is public so other code can read the same
    /// stored value.
    /// </summary>
    public const string kAccelerometerSensitivityKey = "AccelSensitivity";
	/// <summary>
	/// Value written when no positive sensitivity is stored, and the value
	/// ResetAccelerometerSensitivity restores.
	/// </summary>
	private const float kAccelerometerDefaultSensitivity = 0.6f;

    /// <summary>
    /// Tabs of the screen; UpdateControls shows the panel of exactly one of them.
    /// </summary>
    enum Settings { DrivingControls, Tutorials, AutoRepair };
	/// <summary>
	/// Walkthrough steps, applied by UpdateControlsForDemoState only while IsDemo is true.
	/// </summary>
	enum DemoState { ChooseDrivingControl, DisplayTutorials, Complete };
	
    public UIPushButton controlsButton;
    public UIPushButton tutorialsButton;
    public UIPushButton autoRepairButton;
    public GameObject drivingControls;
    public GameObject topRightButtonsOffset;
    public GameObject tutorialControls;
    public GameObject autoRepairControls;
    public GameObject BottomStrip;
	public GameObject TopRightButtons;
    public GameObject SteeringModeSelected;
    public GameObject TiltModeSelected;
    public UISlider sensitivitySlider;
    public GameObject steeringWheelLeft;
    public GameObject steeringWheelRight;
	public GameObject steeringWheelControls;
    public GameObject flipSteeringChecked;
    public GameObject flipSteeringUnchecked;
    public GameObject FlipSteeringUI;
	public GameObject tiltControls;
    public GameObject SliderControl;
    public GameObject SliderResetCheck;
	public GameObject autoRepairTarget;
    public BoxCollider slider;
    public BoxCollider sliderThumb;
    public BoxCollider sliderResetButton;
    public GameObject BackButtonGroup;
    public GameObject CloseButton;
	
	public GameObject demoCompletionDelegate;
	
    /// <summary>
    /// Static, so it is shared by every instance and survives this component being disabled;
    /// CompleteDemo clears it.
    /// </summary>
    public static bool IsDemo{get;set;}
	
	/// <summary>
	/// Static flag set by UpdateDrivingControls: true for either handed mode, false for
	/// Accelerometer; unchanged when the stored mode is anything else.
	/// </summary>
	public static bool SteeringSelected;
	
    /// <summary>
    /// True means the wheel sits on the left ("LeftHanded"); UpdateDrivingControls resets it from
    /// the stored mode each time a handed mode is applied.
    /// </summary>
    private bool steeringFlipped;
    private GameObject chapterMenuControlReference;

    // Use this for initialization
    void Start()
    {
        // Looked up once; Update uses it for the Escape key.
        chapterMenuControlReference = GameObject.Find("ChapterMenuControl");
	}
	
	void OnEnable()
	{
		// Restores the screen state every time the object becomes active, not only on first load.
		StartCoroutine("Intialize");
	}
	
	/// <summary>
	/// Outside the walkthrough, brings back the bottom strip and the three tab buttons with their
	/// colliders, which the DemoState branches hide and disable.
	/// </summary>
	private void ResetUI()
	{
		if (IsDemo)
		{
			Debug.Log("IN is DEMO");
		}
		
		else
		{
			BottomStrip.gameObject.SetActive(true);
			autoRepairButton.gameObject.SetActive(true);
			autoRepairButton.gameObject.GetComponent<BoxCollider>().enabled = true;
			tutorialsButton.gameObject.SetActive(true);
			tutorialsButton.gameObject.GetComponent<BoxCollider>().enabled = true;
			controlsButton.gameObject.SetActive(true);
			controlsButton.gameObject.GetComponent<BoxCollider>().enabled = true;
		}
	}
	
	private void Intialize()
	{
		tiltControls.BroadcastMessage("Enable", SendMessageOptions.DontRequireReceiver);
		steeringWheelControls.BroadcastMessage("Enable", SendMessageOptions.DontRequireReceiver);
		  
        // UpdateControls already calls UpdateDrivingControls, which may set steeringFlipped from
        // the stored mode before the reset below.
        UpdateControls(Settings.DrivingControls);
        
		// Only lasts when the stored mode is Accelerometer or unset; for "LeftHanded" the
		// UpdateDrivingControls call inside ShowDrivingControls sets it back to true.
		steeringFlipped = false;
        ShowDrivingControls();
		
        // PlayerPrefs.GetFloat returns 0 for a missing key, so the check below also covers a first
        // run: 0 becomes 0.6 and is saved at once.
        float sensitivity = PlayerPrefs.GetFloat(kAccelerometerSensitivityKey);
        if (sensitivity <= 0.0f)
        {
            sensitivity = kAccelerometerDefaultSensitivity;
            PlayerPrefs.SetFloat(kAccelerometerSensitivityKey, sensitivity);
            PlayerPrefs.Save();
        }
		sensitivitySlider.sliderValue = sensitivity;
		
		// Walkthrough setup runs after the normal restore so it can hide what that restore showed;
		// ResetUI then leaves the hidden tabs alone while IsDemo is set.
		if (IsDemo)
		{
			UpdateControlsForDemoState(DemoState.ChooseDrivingControl);
		}
		
		ResetUI();
	}
	
	void OnDisable()
	{
		GameObject playerObj = GameObject.FindGameObjectWithTag("PlayerVehicle");
		if (playerObj)
		{
			PlayerVehicle playerVehicle = playerObj.GetComponent<PlayerVehicle>();
			// TiltControl is true only when the stored mode is exactly "Accelerometer"; a handed
			// mode or a missing key gives false.
			playerVehicle.TiltControl = PlayerPrefs.GetString("ControlMode").Equals("Accelerometer");
		}
	}

    // Update is called once per frame
    void Update()
    {
        // Escape (the Android back key in Unity) goes through the chapter menu's back handler.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            chapterMenuControlReference.GetComponent<ChapterMenuControl>().BackButtonClicked();
        }
    }

    /// <summary>
    /// Presses the button of the chosen tab and releases the other two, and activates only that
    /// tab's panel. Driving widgets are refreshed whichever tab is chosen.
    /// </summary>
    private void UpdateControls(Settings forSetting)
    {
        controlsButton.Push(forSetting == Settings.DrivingControls);
        tutorialsButton.Push(forSetting == Settings.Tutorials);
        autoRepairButton.Push(forSetting == Settings.AutoRepair);
        NGUITools.SetActive(drivingControls, forSetting == Settings.DrivingControls);
        NGUITools.SetActive(tutorialControls, forSetting == Settings.Tutorials);
        NGUITools.SetActive(autoRepairControls, forSetting == Settings.AutoRepair);
        UpdateDrivingControls();
    }

    private void ShowDrivingControls()
    {
        AddFlurryLog("Open Setting Controls");
        UpdateControls(Settings.DrivingControls);
        UpdateDrivingControls();
        // The root UIPanel is refreshed after the widgets change so NGUI redraws them.
        topRightButtonsOffset.transform.root.gameObject.GetComponent<UIPanel>().Refresh();
    }

    private void ShowTutorials()
    {
        topRightButtonsOffset.transform.root.gameObject.GetComponent<UIPanel>().Refresh();
        AddFlurryLog("Open Settings Turorial");
        UpdateControls(Settings.Tutorials);
    }

    private void ShowAutoRepairControls()
    {
        AddFlurryLog("Open Settings Auto Repair");
        UpdateControls(Settings.AutoRepair);
		
		// Optional receiver; when it is not assigned, only the tab switch happens.
		if (autoRepairTarget)
		{
			autoRepairTarget.SendMessage("AutoRepairSettingDelegate");
		}
		
        topRightButtonsOffset.transform.root.gameObject.GetComponent<UIPanel>().Refresh();
    }

    /// <summary>
    /// Toggles the wheel side and stores it, but only outside tilt mode. Example: stored
    /// "RightHanded" with steeringFlipped false becomes "LeftHanded", UpdateDrivingControls shows
    /// the left wheel, and "Flip Steering - On" is logged. In tilt mode nothing is stored, so "Off"
    /// is logged.
    /// </summary>
    private void FlipSteering()
    {
    	string src = string.Empty;
		if (IsDemo)
			src = "Demo Screen";
		else 
			src = "Settings";		
		string leftRight = PlayerPrefs.GetString("ControlMode");
        // Tilt mode has no wheel to flip, so the stored mode and steeringFlipped are left as they
        // are here.
        if (!leftRight.Equals("Accelerometer"))
        {
            steeringFlipped = !steeringFlipped;
            leftRight = steeringFlipped ? "LeftHanded" : "RightHanded";
            PlayerPrefs.SetString("ControlMode", leftRight);
            PlayerPrefs.Save();
			var param = new Dictionary<string, string>();
			param.Add("Source : ", src);
			if (AdAndIAPManager.manager)
				AdAndIAPManager.manager.AddFlurryLogWithParameters("Controls Selected - Tilt", param);
			UpdateDrivingControls();
		}
		if (leftRight == "LeftHanded") 
			AddFlurryLog("Touch Control- Flip Steering - On");
		else
			AddFlurryLog("Touch Control- Flip Steering - Off");
	  
		print("DrivingMode = "+leftRight);
		// In the walkthrough a flip also marks touch mode as selected and sets the wheel side
		// directly. In touch mode the side was already flipped and stored above.
		if (IsDemo)
		{
			// Tilt mode skipped the toggle above, so it is applied here. It is not saved to
			// PlayerPrefs, so UseSteeringWheel later stores the side from this flag.
			if (leftRight.Equals("Accelerometer"))
				steeringFlipped = !steeringFlipped;
        	string leftRightDemo = steeringFlipped ? "LeftHanded" : "RightHanded";
			SteeringModeSelected.SetActive(true);
			TiltModeSelected.SetActive(false);
			var param = new Dictionary<string, string>();
			param.Add("Source : ", src);
			if (AdAndIAPManager.manager)
				AdAndIAPManager.manager.AddFlurryLogWithParameters("Controls Selected - Touch", param);
        	
			if (leftRightDemo == "RightHanded") 
            {
                NGUITools.SetActive(steeringWheelLeft, false);
                NGUITools.SetActive(steeringWheelRight, true);
				FlipSteeringUI.GetComponent<UISprite>().spriteName = "FlipSteering";
           
			}
            else 
            {
                NGUITools.SetActive(steeringWheelLeft, true);
                NGUITools.SetActive(steeringWheelRight, false);
				FlipSteeringUI.GetComponent<UISprite>().spriteName = "FlipSteering_checked";
			}
		}
	}
	
    /// <summary>
    /// Stores the current wheel side as the mode. A touch tutorial state of 0 becomes 1, and a tilt
    /// tutorial state of eSettingsChanged goes back to 0. UseAccelerometer does the same with the
    /// two roles swapped.
    /// </summary>
    private void UseSteeringWheel()
    {
        string leftRight = steeringFlipped ? "LeftHanded" : "RightHanded";
        GameManager.TutorialDisplayState tutorialStateTouch = (GameManager.TutorialDisplayState)PlayerPrefs.GetInt("SteeringTutorialDisplay", 0);
        if ((int)tutorialStateTouch == 0)
        {
            PlayerPrefs.SetInt("SteeringTutorialDisplay", 1);
        }
        GameManager.TutorialDisplayState tutorialStateTilt = (GameManager.TutorialDisplayState)PlayerPrefs.GetInt("TiltTutorialDisplay", 0);
        if (tutorialStateTilt == GameManager.TutorialDisplayState.eSettingsChanged)
        {
            PlayerPrefs.SetInt("TiltTutorialDisplay", 0);
        }

        PlayerPrefs.SetString("ControlMode", leftRight);
        PlayerPrefs.Save();
		
        AddFlurryLog("Select Touch Controls");
        UpdateDrivingControls();
		// In the walkthrough, choosing a mode moves to the tutorials step and re-enables and
		// whitens the close button.
		if (IsDemo)
		{
			UpdateControlsForDemoState(DemoState.DisplayTutorials);
			if (CloseButton) {
                CloseButton.collider.enabled = true;
                CloseButton.GetComponentInChildren<UISprite>().color = Color.white;
            }
		}
    }
    private void UseAccelerometer()
    {
        GameManager.TutorialDisplayState tutorialState = (GameManager.TutorialDisplayState)PlayerPrefs.GetInt("TiltTutorialDisplay", 0);
        if ((int)tutorialState == 0)
        {
            PlayerPrefs.SetInt("TiltTutorialDisplay", 1);
        }
        GameManager.TutorialDisplayState tutorialStateTouch = (GameManager.TutorialDisplayState)PlayerPrefs.GetInt("SteeringTutorialDisplay", 0);
        if (tutorialStateTouch == GameManager.TutorialDisplayState.eSettingsChanged)
        {
            PlayerPrefs.SetInt("SteeringTutorialDisplay", 0);
        }
        PlayerPrefs.SetString("ControlMode", "Accelerometer");
        PlayerPrefs.Save();

        AddFlurryLog("Select Tilt Controls");
        UpdateDrivingControls();
		if (IsDemo)
		{
			UpdateControlsForDemoState(DemoState.DisplayTutorials);
			if (CloseButton) {
                CloseButton.collider.enabled = true;
                CloseButton.GetComponentInChildren<UISprite>().color = Color.white;
            }
		}		
    }
    /// <summary>
    /// Clamps the slider value to 0.3–0.9 before storing it. Example: 0.1 is saved as 0.3, 0.95 as
    /// 0.9, and 0.5 unchanged. The player vehicle gets the value at once if one is tagged
    /// "PlayerVehicle".
    /// </summary>
    private void UpdateAccelerometerSensitivity()
    {
        float sensitivity = sensitivitySlider.sliderValue;
		
		if (sensitivity <= 0.3)
			sensitivity = 0.3f;
		
	    if (sensitivity >= 0.9)
			sensitivity = 0.9f;

        PlayerPrefs.SetFloat(kAccelerometerSensitivityKey, sensitivity);
        PlayerPrefs.Save();
        GameObject playerObj = GameObject.FindGameObjectWithTag("PlayerVehicle");
        if (playerObj)
        {
            PlayerVehicle playerVehicle = playerObj.GetComponent<PlayerVehicle>();
            playerVehicle.TiltSensitivity = sensitivity;
        }
    }

    private void ResetAccelerometerSensitivity()
    {
		float sensitivity = PlayerPrefs.GetFloat(kAccelerometerSensitivityKey);
		// When the stored value is already 0.6, nothing is written and the slider is not moved.
		if (sensitivity != kAccelerometerDefaultSensitivity)
		{
			sensitivity = kAccelerometerDefaultSensitivity;
			PlayerPrefs.SetFloat(kAccelerometerSensitivityKey, sensitivity);
			PlayerPrefs.Save();
			sensitivitySlider.sliderValue = sensitivity;
		}
    }
	
    /// <summary>
    /// Rebuilds the driving widgets from the stored mode. Tilt enables the sensitivity slider and
    /// its reset button and hides the flip checkboxes. Both handed modes disable the slider, show
    /// the flip UI and set steeringFlipped, and differ only in wheel side and sprite. Any other
    /// stored value changes nothing.
    /// </summary>
    private void UpdateDrivingControls()
    {
        string leftRight = PlayerPrefs.GetString("ControlMode");
        print("UpdateDrivingControls-drivingMode: " + leftRight + "\n");

		
        if (leftRight.Equals("Accelerometer"))
		{
            print("IsDemo(Accelerometer) = "+IsDemo);
			// The selected markers are only swapped when the marker for this mode is not active in
			// the hierarchy.
			if (!TiltModeSelected.gameObject.activeInHierarchy){
				TiltModeSelected.gameObject.SetActive(true);
				SteeringModeSelected.gameObject.SetActive(false);
			}
            slider.enabled = true;
            sliderThumb.enabled = true;
            sliderResetButton.enabled = true;
            tiltControls.BroadcastMessage("Enable", SendMessageOptions.DontRequireReceiver);
            steeringWheelControls.BroadcastMessage("Disable", SendMessageOptions.DontRequireReceiver);
			// After the Enable/Disable broadcasts, each group is also sent isEnabled with a bool,
			// and receivers are optional in both.
			tiltControls.BroadcastMessage("isEnabled", true, SendMessageOptions.DontRequireReceiver);
			steeringWheelControls.BroadcastMessage("isEnabled", false, SendMessageOptions.DontRequireReceiver);
            NGUITools.SetActive(SliderControl, true);
            NGUITools.SetActive(SliderResetCheck, true);
            NGUITools.SetActive(flipSteeringChecked, false);
            NGUITools.SetActive(flipSteeringUnchecked, false);
            SteeringSelected = false;
            print("SteeringSelected = " + SteeringSelected);
        }
        else if (leftRight.Equals("RightHanded"))
        {
            print("IsDemo(RightHanded) = " + IsDemo);
            if (!SteeringModeSelected.gameObject.activeInHierarchy){	
				SteeringModeSelected.gameObject.SetActive(true);
				TiltModeSelected.gameObject.SetActive(false);
			}
            // Turning off the colliders stops input to the slider, its thumb and its reset button
            // while touch steering is active.
            slider.enabled = false;
            sliderThumb.enabled = false;
            sliderResetButton.enabled = false;
			
            tiltControls.BroadcastMessage("Disable", SendMessageOptions.DontRequireReceiver);
   			steeringWheelControls.BroadcastMessage("Enable", SendMessageOptions.DontRequireReceiver);
			tiltControls.BroadcastMessage("isEnabled", false, SendMessageOptions.DontRequireReceiver);
			steeringWheelControls.BroadcastMessage("isEnabled", true, SendMessageOptions.DontRequireReceiver);
			steeringFlipped = false;
            NGUITools.SetActive(steeringWheelLeft, false);
            NGUITools.SetActive(steeringWheelRight, true);
            NGUITools.SetActive(FlipSteeringUI, true);
            NGUITools.SetActive(flipSteeringChecked, false);
            NGUITools.SetActive(flipSteeringUnchecked, true);
			FlipSteeringUI.GetComponent<UISprite>().spriteName = "FlipSteering";
            NGUITools.SetActive(SliderControl, false);
            NGUITools.SetActive(SliderResetCheck, false);
            SteeringSelected = true;
            print("SteeringSelected = " + SteeringSelected);

        }
        else if (leftRight.Equals("LeftHanded"))
        {
            print("IsDemo(LeftHanded) = " + IsDemo);
            if (!SteeringModeSelected.gameObject.activeInHierarchy)
            {
                SteeringModeSelected.gameObject.SetActive(true);
                TiltModeSelected.gameObject.SetActive(false);
            }
			
            slider.enabled = false;
            sliderThumb.enabled = false;
            sliderResetButton.enabled = false;
			
            tiltControls.BroadcastMessage("Disable", SendMessageOptions.DontRequireReceiver);
			steeringWheelControls.BroadcastMessage("Enable", SendMessageOptions.DontRequireReceiver);
			tiltControls.BroadcastMessage("isEnabled", false, SendMessageOptions.DontRequireReceiver);
			steeringWheelControls.BroadcastMessage("isEnabled", true, SendMessageOptions.DontRequireReceiver);
			steeringFlipped = true;
            NGUITools.SetActive(steeringWheelLeft, true);
            NGUITools.SetActive(steeringWheelRight, false);
            NGUITools.SetActive(FlipSteeringUI, true);
            NGUITools.SetActive(flipSteeringChecked, false);
            NGUITools.SetActive(flipSteeringUnchecked, true);
			FlipSteeringUI.GetComponent<UISprite>().spriteName = "FlipSteering_checked";
			NGUITools.SetActive(SliderControl, false);
            NGUITools.SetActive(SliderResetCheck, false);
            SteeringSelected = true;
            print("SteeringSelected = " + SteeringSelected);
        }
    }
	
	/// <summary>
	/// Does nothing outside the walkthrough. Every step hides TopRightButtons, and every step hides
	/// the tab buttons and bottom strip and turns off their colliders.
	/// </summary>
	private void UpdateControlsForDemoState(DemoState state)
	{
		if (IsDemo == false)
			return;
		TopRightButtons.gameObject.SetActive(false);
		switch(state)
		{
		// First step: the back group is hidden and the close button shown, so the walkthrough can
		// only be left through the close button. Tilt receivers are enabled and steering receivers
		// disabled, and all flip widgets are shown.
		case DemoState.ChooseDrivingControl:
			print("Inside ChooseDrivingControl First Time");
			
			NGUITools.SetActive(BackButtonGroup, false);
			
			if (CloseButton) {
                NGUITools.SetActive(CloseButton, true);
            }
			
			tiltControls.BroadcastMessage("Enable", SendMessageOptions.DontRequireReceiver);
			steeringWheelControls.BroadcastMessage("Disable", SendMessageOptions.DontRequireReceiver);
			
			flipSteeringChecked.SetActive(true);
			FlipSteeringUI.SetActive(true);
			flipSteeringUnchecked.SetActive(true);
			
			controlsButton.gameObject.SetActive(false);
            tutorialsButton.gameObject.SetActive(false);
            autoRepairButton.gameObject.SetActive(false);
            BottomStrip.gameObject.SetActive(false);
			
			controlsButton.collider.enabled = false;
            tutorialsButton.collider.enabled = false;
            autoRepairButton.collider.enabled = false;
			break;
		case DemoState.DisplayTutorials:
			print("Inside Tutorials First Time");
			controlsButton.gameObject.SetActive(false);
            tutorialsButton.gameObject.SetActive(false);
            autoRepairButton.gameObject.SetActive(false);
            BottomStrip.gameObject.SetActive(false);
			
			controlsButton.collider.enabled = false;
            tutorialsButton.collider.enabled = false;
            autoRepairButton.collider.enabled = false;
		
			// Switches to the tutorials tab while the tab buttons stay hidden.
			ShowTutorials();
			break;
		case DemoState.Complete:
			print("Inside Demo Complete");
			controlsButton.gameObject.SetActive(false);
            tutorialsButton.gameObject.SetActive(false);
            autoRepairButton.gameObject.SetActive(false);
            BottomStrip.gameObject.SetActive(false);
			
			controlsButton.collider.enabled = false;
            tutorialsButton.collider.enabled = false;
            autoRepairButton.collider.enabled = false;
			
			// Final step: the back group returns and the close button is hidden.
			NGUITools.SetActive(BackButtonGroup, true);
			
			if (CloseButton) {
                NGUITools.SetActive(CloseButton, false);
            }
			break;
		}
	}
	
	private void CompleteDemo()
	{
		// A missing "SettingsDemoPlayed" key reads as 0 and counts as the first time.
		bool firstTime = (PlayerPrefs.GetInt("SettingsDemoPlayed", 0) == 0);
		if (firstTime)
		{
			topRightButtonsOffset.transform.localPosition = new Vector3(0f, 0f, -100f);
		}
		topRightButtonsOffset.transform.root.gameObject.GetComponent<UIPanel>().Refresh();
	    // Must run before IsDemo is cleared, because UpdateControlsForDemoState returns at once
	    // when IsDemo is false.
	    UpdateControlsForDemoState(DemoState.Complete);
		IsDemo = false;
		
		// TopRightButtons, hidden by every demo step, is only shown again when a completion
		// receiver is assigned.
		if (demoCompletionDelegate) {
			demoCompletionDelegate.SendMessage("SettingsDemoFinished");
			TopRightButtons.gameObject.SetActive(true);
		}
	    FlipSteeringUI.SetActive(true);
	}
	
    /// <summary>
    /// Sends an analytics event through the manager when it exists; otherwise the event is dropped.
    /// </summary>
    private void AddFlurryLog(string log)
    {
        if (AdAndIAPManager.manager)
        {
            AdAndIAPManager.manager.AddFlurryLog(log);
        }
    }
}
