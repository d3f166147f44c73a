/*
 * Shows a three-page tutorial in the order driving controls, damage meter, stars. DisplayTutorial
 * records the page in currentState and switches the page's images, arrows and page indicator on or
 * off. PreviousTutorial and NextTutorial move one page at a time with no wraparound. Start,
 * OnEnable and BeginTutorials all return to the first page.
 */
using UnityEngine;

public class Tutorials : MonoBehaviour
{
    private const string kPageControlHighlightFirst = "PageIndicator1";
    private const string kPageControlHighlightSecond = "PageIndicator2";
    private const string kPageControlHighlightThird = "PageIndicator3";
    
    public GameObject steeringWheel;
    public GameObject accelerometer;
    public GameObject damageMeter;
    public GameObject stars;
    
    public GameObject tutorialsGroup;

    public GameObject leftArrow;
    public GameObject rightArrow;
    
    public UISprite pageControl;

    /// <summary>
    /// PreviousTutorial and NextTutorial step through pages with explicit cases, not by the enum's
    /// numeric values.
    /// </summary>
    enum TutorialType { DrivingControls, DamageMeter, Stars }
    private TutorialType currentState;
    
    void Start() { Reset(); }
    /// <summary>
    /// Resetting on each enable makes a reopened panel start at the first page instead of where it
    /// was left.
    /// </summary>
    void OnEnable() { Reset(); }
    
    void Reset() { DisplayTutorial(TutorialType.DrivingControls); }
    
    void PreviousTutorial()
    {
        switch (currentState)
        {
        // First page: stepping back does nothing, and DisplayTutorial also hides the left arrow
        // there.
        case TutorialType.DrivingControls: break;
        case TutorialType.DamageMeter: DisplayTutorial(TutorialType.DrivingControls); break;
        case TutorialType.Stars: DisplayTutorial(TutorialType.DamageMeter); break;
        }
    }
    
    void NextTutorial()    
    {
        switch (currentState)
        {
        case TutorialType.DrivingControls: DisplayTutorial(TutorialType.DamageMeter); break;
        case TutorialType.DamageMeter: DisplayTutorial(TutorialType.Stars); break;
        // Last page: stepping forward does nothing, and the right arrow is hidden on this page.
        case TutorialType.Stars: break;
        }
    }
    
    void DisplayTutorial(TutorialType type)
    {
        currentState = type;
        switch (currentState)
        {
        case TutorialType.DrivingControls:
        {
            // Only the exact stored string Accelerometer shows the accelerometer image; any other
            // value, or no saved value, shows the steering wheel.
            bool isAccelerometerMode = PlayerPrefs.GetString("ControlMode").Equals("Accelerometer");
            NGUITools.SetActive(steeringWheel, !isAccelerometerMode);
            NGUITools.SetActive(accelerometer, isAccelerometerMode);
            NGUITools.SetActive(damageMeter,   false);
            NGUITools.SetActive(stars,         false);
            NGUITools.SetActive(leftArrow,     false);
            NGUITools.SetActive(rightArrow,    true);
            pageControl.spriteName = kPageControlHighlightFirst;
        }
        break;
        case TutorialType.DamageMeter:
        {
            NGUITools.SetActive(steeringWheel, false);
            NGUITools.SetActive(accelerometer, false);
            NGUITools.SetActive(damageMeter,   true);
            NGUITools.SetActive(stars,         false);
            NGUITools.SetActive(leftArrow,     true);
            NGUITools.SetActive(rightArrow,    true);
            pageControl.spriteName = kPageControlHighlightSecond;
        }            
            break;
        case TutorialType.Stars:
        {
            NGUITools.SetActive(steeringWheel, false);
            NGUITools.SetActive(accelerometer, false);
            NGUITools.SetActive(damageMeter,   false);
            NGUITools.SetActive(stars,         true);
            NGUITools.SetActive(leftArrow,     true);
            NGUITools.SetActive(rightArrow,    false);
            pageControl.spriteName = kPageControlHighlightThird;
        }            
             break;
        }
    }

    /// <summary>
    /// Shows the group when it is assigned, then returns to the first page; Reset runs even when
    /// tutorialsGroup is unset.
    /// </summary>
    public void BeginTutorials()
    {
        if(tutorialsGroup) { NGUITools.SetActive(tutorialsGroup, true); }
        Reset();
    }

    /// <summary>
    /// Leaves currentState unchanged; the next BeginTutorials or enable replaces it.
    /// </summary>
    public void EndTutorials()
    {
        if (tutorialsGroup) { NGUITools.SetActive(tutorialsGroup, false); }
    }
}
