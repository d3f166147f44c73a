using UnityEngine;

public class SplashScreenControl : MonoBehaviour {
	public Material[] splashScreens;
	public GameObject banner;
	public float mainMenuLoadWaitTime;
	public float bannerChangeFrequency;
	private float lastBannerChangeTime;
	private int i;
	// Use this for initialization
	void Start ()
	{
		Application.targetFrameRate = 60;
        PlayGameServices.init("YOUR_CLIENT_ID.apps.googleusercontent.com", true, true, true);

		lastBannerChangeTime = Time.time;
		i = 0;
		if(PlayerPrefs.GetInt("FirstRun") == 0)
		{
			Debug.Log("First Run..");
		}
		else
		{
			Debug.Log("Subsequent run.");
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// After the wait, the async load is requested once.
		if(Time.timeSinceLevelLoad > mainMenuLoadWaitTime)
		{
			Application.LoadLevelAsync("mainMenu");
			enabled = false;
		}
	}
}
