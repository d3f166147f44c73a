/*
 * Loads the background atlas from Resources on enable and shows sprite BG2 with it. On a
 * loading-screen object with a stored target level, it also scales itself to the screen and loads
 * that level 0.25 s later. OnDisable unloads the atlas texture and material.
 */
using UnityEngine;

public class BackGroundControl : MonoBehaviour
{
	public UISprite bGprite;	
	public UIPanel thisPanel;
	
	private Object atlasObject;
	private UIAtlas bGAtlas;

	void Start ()
	{
		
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
        atlasObject = Resources.Load("BackGround/BackGroundAtlas");
        bGAtlas = (atlasObject as GameObject).GetComponent<UIAtlas>();
		bGprite.atlas = bGAtlas;				
	    bGprite.spriteName = "BG2";
	
	    if(gameObject.name.Contains("Loading") && PlayerPrefs.HasKey("loadingScreenLoadLevel"))
	    {		
				float ratio = Screen.width*1.0f/(Screen.height*1.0f);		
		        // Width grows by 300 units for every 0.27 of aspect ratio above 1.5. At 1.5 it is
		        // 1700; at 16:9 (about 1.778) it is about 2009.
		        gameObject.transform.localScale = new Vector3 (1700+(ratio-1.5f)*300/0.27f, 1140,1); 
				thisPanel.Refresh();			
				Time.timeScale = 1; 		            
            Invoke("LoadLevel",0.25f);
        }
	}
	
	void LoadLevel()
	{
		Application.LoadLevel(PlayerPrefs.GetString("loadingScreenLoadLevel"));
	}
	
	void OnDisable()
	{
		bGprite.atlas=null;
		if (bGAtlas)
		Resources.UnloadAsset(bGAtlas.spriteMaterial.mainTexture);
    	if (bGAtlas)
		Resources.UnloadAsset(bGAtlas.spriteMaterial);
        atlasObject = null;			
		bGAtlas = null;
	}	
}
