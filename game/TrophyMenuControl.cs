/*
 * Shows a two-page trophy menu built with NGUI. Enabling the object resets the trophy holder and
 * loads the trophy atlas from Resources. Each chapter's trophy is lit when its saved progress
 * equals GameManager.kProgressAfterFinishingAllLevels, and disabling the object detaches and
 * unloads that atlas. The arrow buttons set a target position that Update slides the holder
 * toward, and clicking an unearned trophy opens a message saying how to win it.
 */
using UnityEngine;

public class TrophyMenuControl : MonoBehaviour {

	#region Variables
	// declaring sprites
	public Transform trophiesHolderTransform;
	public UISprite trophiesBackGround;
	public UISprite[] trophieSprites;
	public UISprite[] trophieSpriteBGs;

	public UIPanel thisPanel;
	// declaring atlas references
	private Object atlasObject;
	private UIAtlas trophyAtlas;
	
	public GameObject leftArrowButton;
	public GameObject rightArrowButton;

	public GameObject trophyMessage;
	public UILabel trophyMessageText;
	public UILabel trophyDescriptionText;

	/// <summary>
	/// Added to the sliding distance for each unit of aspect ratio above 1.5.
	/// </summary>
	public float ScreenRatioMultiplier;
	private float slidingDistance;
	public float movementSpeed;

	private Vector3 targetPosition;
	public GameObject secondSlide;
	
	#endregion

	#region Initialisation
	void Start () {
	}
	#endregion
	#region Update Loop
	void Update () {
		// Moves at most movementSpeed a second, whatever the frame rate.
		trophiesHolderTransform.localPosition = Vector3.MoveTowards(trophiesHolderTransform.localPosition, targetPosition, Time.deltaTime*movementSpeed);
	}
	#endregion
	#region Button Methods
	/// <summary>
	/// Destroying the object also runs OnDisable, which releases the atlas.
	/// </summary>
	private void BackButtonClicked() {
		Destroy(this.gameObject);
	}
	#endregion
	#region TrophyMenu Methods
	private void OnEnable() {
		
		// reset the position of the trophies
		trophiesHolderTransform.localPosition = new Vector3(0,0,0);
		
		// start loading the atlas 
		StartCoroutine("LoadAtlas");
	}

	private void LoadAtlas() {
		// load atlas from resources
		atlasObject = Resources.Load("Trophies/TrophyAtlas");
		// The loaded asset must be a prefab carrying a UIAtlas; if it is not a GameObject the cast
		// yields null and this line throws.
		trophyAtlas = (atlasObject as GameObject).GetComponent<UIAtlas>();
		trophiesBackGround.atlas = trophyAtlas;
		
		for(int i = 0 ; i < trophieSprites.Length ; i++ )  {
			trophieSprites[i].atlas = trophyAtlas;
			trophieSprites[i].depth = 1;
			// Progress keys run from Ch1Progress to Ch4Progress, chapter i+1 for sprite index i;
			// earned chapters get the lit background sprite, and the others hide theirs.
			if(PlayerPrefs.GetInt("Ch" + (i+1) + "Progress") == GameManager.kProgressAfterFinishingAllLevels) {
				trophieSpriteBGs[i].atlas = trophyAtlas;
				trophieSpriteBGs[i].enabled = true;
				trophieSpriteBGs[i].spriteName = "TROPHY_LIGHT";
			}
			else {
				trophieSpriteBGs[i].enabled = false;
				trophieSpriteBGs[i].spriteName = string.Empty;
			}
		}
		
		trophiesBackGround.spriteName = "TROPHY-BG";
		// Each trophy takes the first sprite name when its chapter is complete and the second
		// otherwise.
		trophieSprites[0].spriteName = PlayerPrefs.GetInt("Ch1Progress") == GameManager.kProgressAfterFinishingAllLevels ? "SBD-n" : "SBD-d";
		trophieSprites[1].spriteName = PlayerPrefs.GetInt("Ch2Progress") == GameManager.kProgressAfterFinishingAllLevels ? "NYCD-N" : "NYCD-D";
		trophieSprites[2].spriteName = PlayerPrefs.GetInt("Ch3Progress") == GameManager.kProgressAfterFinishingAllLevels ? "911-N" : "911-D";
		trophieSprites[3].spriteName = PlayerPrefs.GetInt("Ch4Progress") == GameManager.kProgressAfterFinishingAllLevels ? "LAX-N" : "LAX-D";
		
		// The menu always opens on the first page, so only the right arrow is shown.
		NGUITools.SetActive(leftArrowButton,false);
		NGUITools.SetActive(rightArrowButton,true);
		
		// modify sliding distance based on screen aspect ratio
		float screenRatio = (Screen.width*1.0f)/(Screen.height*1.0f);
		// On a 3:2 screen the ratio term is zero and the distance is 745; a 16:9 screen adds about
		// 0.278 times ScreenRatioMultiplier.
		slidingDistance = 745.0f + (screenRatio - 1.5f) * ScreenRatioMultiplier;
		secondSlide.transform.localPosition = new Vector3(slidingDistance,0.0f,0.0f);
		// OnEnable zeroed the holder position, so setting the target to it keeps Update from
		// sliding until an arrow is clicked.
		targetPosition = trophiesHolderTransform.localPosition;
		
		//alerting the panel of new sprite on it
		thisPanel.Refresh();	
	}

	private void OnDisable() {
		
		// remove references to atlas in the sprites
		trophiesBackGround.atlas = null;
		
		for(int i = 0 ; i < trophieSprites.Length ; i++ )  {
			trophieSprites[i].atlas = null;
			trophieSpriteBGs[i].atlas = null;
		}

		// Release the loaded resources
		if(trophyAtlas) {
			// Both unloads read through trophyAtlas, so they must run before it is set to null
			// below.
			Resources.UnloadAsset(trophyAtlas.spriteMaterial.mainTexture);
		}
		if(trophyAtlas) {
			Resources.UnloadAsset(trophyAtlas.spriteMaterial);
		}
		atlasObject = null;
		trophyAtlas = null;
	}

	private void RightArrowClicked(GameObject button) {
		NGUITools.SetActive(leftArrowButton,true);
		NGUITools.SetActive(rightArrowButton,false);
		// Slides left by the full distance, so the second page, placed at slidingDistance, lands
		// at the origin.
		targetPosition = new Vector3(-slidingDistance,0,0);
	}

	private void LeftArrowClicked(GameObject button) {
		NGUITools.SetActive(leftArrowButton,false);
		NGUITools.SetActive(rightArrowButton,true);
		targetPosition = new Vector3(0,0,0);
	}

	private void TrophyClicked(GameObject trophy) {
		// The trophy object's name must be its chapter number: a non-numeric name makes int.Parse
		// throw, and numbers outside 1 to 4 open the message without setting new text.
		int trophyClicked = int.Parse(trophy.name);
		
		if(PlayerPrefs.GetInt("Ch" + trophyClicked + "Progress") != GameManager.kProgressAfterFinishingAllLevels) {
			NGUITools.SetActive(trophyMessage,true);
			
			// switch image name
			switch(trophyClicked) {
				case 1:
					trophyMessageText.text = "SCHOOL BUS DRIVER";
					trophyDescriptionText.text = "Complete all the SCHOOL BUS DRIVER\n levels to win this trophy.";
					break;
				case 2:
					trophyMessageText.text = "NYC CAB DRIVER";
					trophyDescriptionText.text = "Complete all the NYC CAB driver\n levels to win this trophy.";
					break;
				case 3:
					trophyMessageText.text = "911 RESCUE TEAM";
					trophyDescriptionText.text = "Complete all the 911 RESCUE team\n levels to win this trophy.";
					break;
				case 4:
					trophyMessageText.text = "LAX AIRPORT DRIVER";
					trophyDescriptionText.text = "Complete all the LAX AIRPORT driver\n levels to win this trophy.";
					break;
			}
		}
	}

	private void TrophyOkButtonClicked() {
		NGUITools.SetActive(trophyMessage,false);
	}

	#endregion
	
}
