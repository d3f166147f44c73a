/*
 * Parses chapter XML text into plain data objects: a LevelData for one level, holding CheckPoint
 * entries that each carry popup texts and Anim entries. ExtractLevelData passes the
 * inspector-assigned chapterData to GetLevelData. GetLevelData loads the whole XML, reads the one
 * element named level plus the number, then reads the one chapterdata element. Most values stay as
 * raw inner text; only the chapter number and level count become ints. A few tutorial hints are
 * replaced by fixed text chosen from PlayerPrefs and SettingsControl.SteeringSelected.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;
//-----------------------------------------------------------------
public class LevelData{
	/// <summary>
	/// This and the next field come from the chapterdata element via int.Parse and stay 0 when it
	/// is missing; the string fields below hold raw inner text from the level element and stay null
	/// when their tag is absent.
	/// </summary>
	public int chapterNumber;
	public int numberOfLevelsInChapter;
	public string nextchapter;
	public string vehicleStartYRotation;
	public string time;
	public string highScoreTouch;
	public string highScoreTilt;
	public string numberOfAICars;
	/// <summary>
	/// Filled in document order, one entry per child of the level element whose name starts with
	/// checkpoint.
	/// </summary>
	public List<CheckPoint> checkpoints;
	
	public LevelData(){
		checkpoints = new List<CheckPoint>();
	}
}
//-----------------------------------------------------------------
public class CheckPoint
{
	public string vehicleSpriteNo;
	public string cargoSprite;
	public string startingPoint;
	public string endingPoint;
	public string topPopUp;
	public string popUpBGName;
	/// <summary>
	/// Texts from children whose names start with popup, kept in document order.
	/// </summary>
	public List<string> popUps;
	
	public List<Anim> anims;

	public CheckPoint(){
			popUps = new List<string>();
			anims = new List<Anim>();
			// Default kept when the checkpoint has no cargosprite child.
			cargoSprite = "none";
	}
}
//-----------------------------------------------------------------
public class Anim
{
	public string animNo;
	public string type;
	public string target;
}
//-----------------------------------------------------------------
public class ConfigManager : MonoBehaviour {

		public TextAsset chapterData;
		LevelData levelData;

		void Start ()
		{
		}

		void Update ()
		{
		}

		/// <summary>
		/// Debug dump through print; i numbers the checkpoints from 0 and j numbers the popups
		/// within each checkpoint.
		/// </summary>
		public void PrintLevelData(LevelData levelData){
				int i = 0;
				print("starting Y rotation of the vehicle "+levelData.vehicleStartYRotation);
				print("time to finsih the level is "+levelData.time);
				print ("number of ai cars in the level is "+levelData.numberOfAICars);
				print ("chapter number is "+levelData.chapterNumber);
				print ("no of level in chapter are "+levelData.numberOfLevelsInChapter);
				print("the next chapter is "+levelData.nextchapter);
			
				foreach(CheckPoint check in levelData.checkpoints){
						print("vehicle sprite number for the checkpoint:"+i+" is "+check.vehicleSpriteNo);
						print ("vehicle cargo sprite number for the checkpoint: "+i+" is "+check.cargoSprite);
						print("starting point for the checkpoint is "+check.startingPoint);
						print("ending point for the checkpoint is "+check.endingPoint);
						print("pop up on the top for the checkpoint is "+check.topPopUp);
						int j =0;
						foreach(string popup in check.popUps){
								print("the popup no "+j+" is "+popup);
								j++;
						}
			
						foreach(Anim a in check.anims){
								print("the anim is "+a.animNo + ", of type "+a.type +" andits target is "+a.target);
						}
				i++;
						
						
				}
			
			}


		/// <summary>
		/// Builds a fresh LevelData on every call by re-parsing the whole XML text; LoadXml throws
		/// on malformed text.
		/// </summary>
		public LevelData GetLevelData(int loadingLevelNumber, TextAsset chapterData)
		{
				LevelData result = new LevelData();
	
				XmlDocument xmlDoc = new XmlDocument(); // xmlDoc is the new xml document.
				xmlDoc.LoadXml(chapterData.text); // load the file.
	
				// Exact tag match, so for 3 it finds level3 elements anywhere in the document, and
				// level30 is not matched.
				XmlNodeList levelsList = xmlDoc.GetElementsByTagName("level"+loadingLevelNumber); // array of the level nodes.
	
				// Zero or several matches both skip the level part, leaving the level strings null
				// and checkpoints empty; chapter data below is still read.
				if (levelsList.Count == 1){
						foreach (XmlNode levelInfo in levelsList) // levelsList is node all the children of a level.
						{
								XmlNodeList levelContent = levelInfo.ChildNodes;
				
								foreach(XmlNode levelNode in levelContent){
										// Prefix tests, so checkpoint1, checkpoint2 and so on each
										// add a new CheckPoint, while a repeated non-checkpoint
										// tag overwrites the earlier value.
										if (levelNode.Name.StartsWith ("checkpoint")) {
												CheckPoint c = new CheckPoint();
												result.checkpoints.Add(c);
												XmlNodeList infos = levelNode.ChildNodes;
						
												foreach(XmlNode attribute in infos){
														// These two tests are separate ifs ahead of the
														// else-if chain; the names don't overlap, so each
														// child still fills at most one field.
														if(attribute.Name.CompareTo("vehiclespriteno")==0){
																c.vehicleSpriteNo = attribute.InnerText;
														}
														if(attribute.Name.CompareTo("cargosprite")==0){
																c.cargoSprite = attribute.InnerText;
														}
														if(attribute.Name.CompareTo("startposition")==0){
																c.startingPoint = attribute.InnerText;
														}else if(attribute.Name.CompareTo("endposition")==0){
																c.endingPoint = attribute.InnerText;
								
														} else if(attribute.Name.StartsWith("popup")){
																// Prefix match, so popuptext10 and up also qualify.
																// When PlayerPrefs holds chapter 1 level 1, the XML
																// text is replaced by a fixed control hint that
																// depends on the steering setting.
																if(attribute.Name.StartsWith("popuptext1") && PlayerPrefs.GetInt ("LoadingChapter")==1 && PlayerPrefs.GetInt("LoadingLevel")==1){
																		if(SettingsControl.SteeringSelected){
																			c.popUps.Add("Slide accelerator up to move forward and tilt the steering to turn.");
																		}else{
																			c.popUps.Add ("Slide accelerator up to move forward and tilt the device to turn.");
																		}
																}else{
																	c.popUps.Add(attribute.InnerText);
																}
														}else if(attribute.Name.StartsWith("popUpImage")){
																c.popUpBGName = attribute.InnerText;
														}else if(attribute.Name.StartsWith("toppopup")){

																// Any name starting with toppopuptext1 gets fixed
																// hint text in every level, ignoring its XML text;
																// with several toppopup children, the last one wins.
																if(attribute.Name.StartsWith("toppopuptext1")){
																		if(SettingsControl.SteeringSelected){
																				print ("Text for steering.");
																				c.topPopUp = "Slide up to go forward and tilt the steering to turn";
																		}else{
																				print (SettingsControl.SteeringSelected);
																				print ("Text for tilt.");
																				c.topPopUp = "Slide up to move forward and tilt the device to turn";
																		}
																}else{
																		print ("Should not really come here.");
																 		c.topPopUp = attribute.InnerText;
																}
						
										
								
														}else if(attribute.Name.CompareTo("animation")==0){
																Anim a =new Anim();
																a.animNo = attribute.InnerText;
																// The attributes indexer returns null for a missing
																// attribute, so an animation element without type or
																// target throws here.
																a.type = attribute.Attributes["type"].Value;
																a.target = attribute.Attributes["target"].Value;
																c.anims.Add (a);
														}
												}
					
										} else if (levelNode.Name.StartsWith ("vehiclestartyrot")) {
												result.vehicleStartYRotation =levelNode.InnerText;
						
										} else if (levelNode.Name.StartsWith ("time")) {
												result.time = levelNode.InnerText;
						
										} else if (levelNode.Name.StartsWith ("highscoretouch")) {
												result.highScoreTouch = levelNode.InnerText;
						
										} else if (levelNode.Name.StartsWith ("highscoretilt")) {
												result.highScoreTilt = levelNode.InnerText;
						
										} else if (levelNode.Name.StartsWith ("numberofaicars")) {
												result.numberOfAICars = levelNode.InnerText;
						
										}
								}
								
						}
						
				} else {
						print("no level data for level number: "+loadingLevelNumber);
				}
		
				// Read even when the level lookup failed; if there is more than one chapterdata
				// element, these fields keep their defaults.
				XmlNodeList  chapterContent = xmlDoc.GetElementsByTagName("chapterdata");
				if(chapterContent.Count == 1){
						foreach (XmlNode chapter in chapterContent)
						{
								XmlNodeList chapterref = chapter.ChildNodes;
				
								foreach(XmlNode chapterinfo in chapterref){
										if(chapterinfo.Name.StartsWith("chapternumber")){
												// int.Parse throws FormatException on non-numeric
												// text, which aborts the whole call.
												result.chapterNumber = int.Parse(chapterinfo.InnerText);
										} else if(chapterinfo.Name.StartsWith("numberoflevels")){
												result.numberOfLevelsInChapter = int.Parse(chapterinfo.InnerText);
										} else if(chapterinfo.Name.StartsWith("nextchapter")){
												result.nextchapter= chapterinfo.InnerText;
										}
								}
								
						}
				}
				return result;
			
		}
	

		/// <summary>
		/// Uses the inspector-assigned chapterData and stores the result in levelData, replacing
		/// the previous one.
		/// </summary>
		public LevelData ExtractLevelData(int levelNo){
				levelData = GetLevelData(levelNo, chapterData);
				return levelData;
		}
}
