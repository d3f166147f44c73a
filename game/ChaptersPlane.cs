/*
 * Fills the chapter menu from saved progress. On enable it loads the chapter atlas, then
 * UpdateChapterPlanes assigns it, names the five chapter sprites and writes star counts from
 * PlayerPrefs. UpdateChapterLockState then shows either the star label or the lock for each
 * chapter. A not-enough-stars popup sets ChapterMenuControl.IgnoreTouches while it is open, and
 * OnDisable unloads the atlas texture and material.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChaptersPlane : MonoBehaviour 
{			
	//about 5 plane sprites....belonging to a chosen UIAtlas
	public UISprite[] chapterSprites;
	//this is for the star count label
	public UILabel[] chapterLabels;
	//star sprites
	public UISprite[] chapterLabelStars;
	//text labels
	public UILabel[] chapterTexts;
	//chapter lock animations
	public UISprite[] chapterLocks;
	
	//different chapters have different unlock conditions, the sprites and centarl planes were named in the above manner.
	public UILabel totalStarCount;
	public UILabel[] chapterUnlockStarCount;
	public GameObject chapterUnlockPopup;
	public UILabel popupStarCount;		
	
	private Object atlasObject;
	private UIAtlas chaptersAtlas;	
	private int chapterNumber;
	public ChapterMenuControl chapterMenuControl;
		
	void Start () 
	{
		print("Inside ChaptersPlane.");			
	}
	
	void Update () 
	{
				
	}
	
	void OnEnable()
	{
		StartCoroutine("LoadAtlas");		
	}
	
	void LoadAtlas()
	{
        atlasObject = Resources.Load("ChapterMenu/ChapterBGsAtlas_1");
        chaptersAtlas = (atlasObject as GameObject).GetComponent<UIAtlas>();
				
		UpdateChapterPlanes();
		UpdateChapterLockState();
	}
	
	public void UpdateChapterPlanes()
	{		
		// The last chapter has no unlock key, so only the earlier ones get lock handling. Index i
		// reads key Ch{i+1}Unlocked.
		for(int i=0;i<chapterSprites.Length;i++)
		{
			chapterSprites[i].atlas = chaptersAtlas;	
			if(i<(chapterSprites.Length-1))
			{
				int unlocked = PlayerPrefs.GetInt(string.Format("Ch{0}Unlocked",(i+1)));
				
				
				print("unlocked : "+unlocked);
				// A missing key reads as 0, so a chapter counts as locked until the key is set.
				if(unlocked<=0)
				{
					chapterLocks[i].atlas = chaptersAtlas;
					chapterLocks[i].depth =1;
					chapterLabels[i].enabled = false;
					chapterLabelStars[i].enabled = false;
				}
				// The needed-stars label shows exactly when the star count label is hidden.
				chapterUnlockStarCount[i].enabled = !chapterLabels[i].enabled;
			}
			chapterLabelStars[i].atlas = chaptersAtlas;
			chapterLabelStars[i].spriteName = "Stars";
			chapterLabelStars[i].depth = 1;				
		}
		
		// These fixed indices need at least five entries in each array.
		chapterSprites[0].spriteName = "1Beginner";
		chapterSprites[1].spriteName = "2Amateur";
		chapterSprites[2].spriteName = "3Pro";
		chapterSprites[3].spriteName = "4Expert";
		chapterSprites[4].spriteName = "5Veteran";		
		
		int totalAchieved=0;								
		// Labels 0–3 show packs 1–4, and the last label shows pack 0.
		totalAchieved = GetAcheivedStarsForPack(1);		
		chapterLabels[0].text = string.Format("{0}/60",totalAchieved);						
		totalAchieved = GetAcheivedStarsForPack(2);		
		chapterLabels[1].text = string.Format("{0}/60",totalAchieved);						
		totalAchieved = GetAcheivedStarsForPack(3);		
		chapterLabels[2].text = string.Format("{0}/60",totalAchieved);						
		totalAchieved = GetAcheivedStarsForPack(4);		
		chapterLabels[3].text = string.Format("{0}/60",totalAchieved);						
		totalAchieved = GetAcheivedStarsForPack(0);		
		chapterLabels[4].text = string.Format("{0}/60",totalAchieved);						
		
		chapterTexts[0].enabled = true;
		chapterTexts[1].enabled = true;
		chapterTexts[2].enabled = true;
		chapterTexts[3].enabled = true;
		chapterTexts[4].enabled = true;
		
		totalAchieved = 0;
		// Reads a stored total rather than summing the packs above.
		totalAchieved =PlayerPrefs.GetInt("TotalStarCount",0);
		totalStarCount.text = string.Format("{0}/300",totalAchieved);		
		print("totalStarCount.text = "+totalStarCount.text);
	}
	
	public void UpdateChapterLockState()
	{
		print("Update Chapter Lock State");
		for(int i=0;i<chapterSprites.Length;i++)
		{			
			if(i<(chapterSprites.Length-1))
			{
				int unlocked = PlayerPrefs.GetInt(string.Format("Ch{0}Unlocked",(i+1)));
				
				// Only 1 shows the stars, and only 0 shows the lock. Any other value hides both
				// and shows the needed-stars label.
				chapterLabels[i].enabled = unlocked==1;
				chapterLabelStars[i].enabled = unlocked==1;
				chapterLocks[i].enabled = unlocked==0;
				chapterUnlockStarCount[i].enabled = !chapterLabels[i].enabled;
			}			
		}	
		
		
	}
	void OnDisable()
	{
		for(int i=0;i<chapterSprites.Length;i++)
		{			
			chapterSprites[i].atlas = null;
		}
		if (chaptersAtlas)
		Resources.UnloadAsset(chaptersAtlas.spriteMaterial.mainTexture);
    	if (chaptersAtlas)
		Resources.UnloadAsset(chaptersAtlas.spriteMaterial);
        atlasObject = null;			
		chaptersAtlas = null;
		chapterTexts[0].enabled =false;
		chapterTexts[1].enabled =false;
		chapterTexts[2].enabled =false;
		chapterTexts[3].enabled =false;
		chapterTexts[4].enabled =false;
	}
	
	private void OpenChapterUnlockPopup(int forChapter)
	{		
		
		Dictionary<string,string> paramz = new Dictionary<string, string>();				  
		// forChapter is zero-based, while the logged case and chapterNumber are one-based.
		paramz.Add("Case",(forChapter+1).ToString());
		AddFlurryLog("Not Enough Stars - Pop Up",paramz);
		
		chapterNumber = forChapter+1;
		
		string[] starCounts= {"0","25","60","120","200"};		
		NGUITools.SetActive(chapterUnlockPopup,true);
		// Indices 0–4 pick the needed-star text; for example, forChapter 2 shows 60. Larger values
		// leave the label as it was.
		if(forChapter <5)			popupStarCount.text = starCounts[forChapter]; 
		chapterMenuControl.IgnoreTouches = true;
	}
	
	private void CloseChapterUnlockPopup()
	{	
		NGUITools.SetActive(chapterUnlockPopup,false);
		chapterMenuControl.IgnoreTouches = false;
	}
	private void BuyAllLevelPack()
	{
		NGUITools.SetActive(chapterUnlockPopup,false);		
		chapterMenuControl.IgnoreTouches = false;		
		// After the popup closes and touches are re-enabled, the purchase is handed to
		// ChapterMenuControl by message name.
		chapterMenuControl.SendMessage("BuyAllChapters");
		
		Dictionary<string,string> paramz = new Dictionary<string, string>();					
		paramz.Add("Source : ","Not enough Stars Pop Up");		
		AddFlurryLog("Open Chapters",paramz);		
	}
	
	int GetAcheivedStarsForPack(int packNumber)
	{
		int totalAchieved =0;					
		// Sums 20 keys: levels 5*pack+1 to 5*pack+5 in each of Ch1–Ch4. For pack 2 these are
		// levels 11–15.
		for(int j=0;j<5;j++)
		{
			for(int i=0;i<4;i++)
			{
				totalAchieved += PlayerPrefs.GetInt(string.Format("Ch{0}Lv{1}StarCount",(i+1),((j+1)+(5*packNumber))));
			}
		}
		return totalAchieved;
	}
	
	private void IgnoreClicks()
	{
	}
	
	private string GetChapterName()
	{
		string chapterName = string.Empty;
		int levelNumber = 0 ;	
		
		int currentChapter = PlayerPrefs.GetInt("LoadedPack");	
		// Pack numbers 1–4 have names; 0 and any other value give Robbery.
		switch(currentChapter)
		{
		case 1:
			chapterName = "Kidnapping";
			break;
		case 2:
			chapterName = "Murder";
			break;	
		case 3:
			chapterName = "Narcotics";
			break;	
		case 4:
			chapterName = "National Threat";
			break;	
		default:
			chapterName = "Robbery";
			break;	
		}
		return chapterName;
	}
	private void AddFlurryLog(string log)
	{
		// Events are dropped when no manager instance exists.
		if(AdAndIAPManager.manager)
        {			                    				
			AdAndIAPManager.manager.AddFlurryLog(log);					
		}						
	}
	
	private void AddFlurryLog(string log, System.Collections.Generic.Dictionary<string,string> parameters)
	{
		if(AdAndIAPManager.manager)
        {			                    				
			AdAndIAPManager.manager.AddFlurryLogWithParameters(log, parameters);					
		}						
	}
	
	private int GetLevelNumberWithinCurrentPack()
	{
		int[] levelPackStart = {1,6,11,16,21};
		
		int levelNumber = 0;
		
		int currentChapter = PlayerPrefs.GetInt("LoadedPack");	
		if( currentChapter >= 0 && currentChapter < 5)
		{
			// For example, pack 1 with LoadingLevel 8 gives 1 + (8 - 6) * 4 = 9, and pack 0 with
			// LoadingLevel 5 gives 16.
			levelNumber = PlayerPrefs.GetInt("LoadedPack") + (PlayerPrefs.GetInt("LoadingLevel") - levelPackStart[currentChapter])*4;						
			// Values above 20 wrap, so 24 becomes 4. A pack outside 0–4 returns 0.
			if(levelNumber >20)
				levelNumber = levelNumber % 20;           			
		}		
		
		return levelNumber;
	}
}
