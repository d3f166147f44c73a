/*
 * Holds app-wide names, identifiers, settings keys and URLs in two parallel sets, one for the
 * phone build and one with iPad-suffixed names.
 */
using UnityEngine;

public static class GameConstants
{
	public const string AppName="Parking Frenzy 2.0";										// App Name
	public const string APNSID="65";
	public const string AppleId="APPLE_APP_ID";												// Apple Id
	public const string ActiveVersion="1.3";												// App Version
	public const string RemoveAds="com.ralnovan.parkingfrenzy2.removeads";					// Remove Ads product id
	
	/// <summary>
	/// iPad counterparts of the values above; the auto-repair product id has no phone counterpart
	/// here.
	/// </summary>
	public const string AppName_iPad="Parking Frenzy 2.0 - HD";										// App Name
	public const string AppleId_iPad="APPLE_APP_ID_IPAD";												// Apple Id
	public const string ActiveVersion_iPad="1.1";												// App Version
	public const string APNSID_iPad="72";
	public const string RemoveAds_iPad="com.ralnovan.parkingfrenzy2hd.removeads";					// Remove Ads product id
	public const string AutoRepair_IPad="com.ralnovan.parkingfrenzy2hd.autorepair";
	
	/// <summary>
	/// Unlike the const entries above, which are fixed at compile time, these public static fields
	/// can be reassigned at runtime by any code. The three level keys end in an underscore, while
	/// the two flag keys below are complete names.
	/// </summary>
	public static string KEY_ISLEVELUNLOCKED="islevelunlocked_";
	public static string KEY_LEVELSCORE="levelscore_";
	public static string KEY_LEVELSTARS="levelstars_";
	public static string KEY_ISREMOVEADSPURCHASED="ISREMOVEADSPURCHASED";
	public static string KEY_ISSOUNDENABLED="ISSOUNDENABLED";
	
	public static string MOPUB_ID="MOPUB_AD_UNIT_ID";
	public static string INTERSTIT_ID="MOPUB_INTERSTITIAL_ID";
	public static string MAIL_SHARE_IPHONE="http://share.example/ios-share";												// Store URL
	public static string GAMECENTER_LEADERBOARD_ID="PF001";													// Leaderboard
	public static string FLURRY_ID="FLURRY_API_KEY";
	public static string ITUNES_URL="https://userpub.itunes.apple.com/WebObjects/MZUserPublishing.woa/wa/addUserReview?id=APPLE_APP_ID&type=Purple+Software";												// Url for iTunes Review page
	
	/// <summary>
	/// iPad counterparts of the phone entries above.
	/// </summary>
	public static string MOPUB_ID_IPAD="MOPUB_AD_UNIT_ID_IPAD";
	public static string INTERSTIT_ID_IPAD="MOPUB_INTERSTITIAL_ID_IPAD";
	public static string MAIL_SHARE_IPAD="http://share.example/ipad-share";												// Store URL
	public static string GAMECENTER_LEADERBOARD_ID_iPad="PFHD001";													// Leaderboard
	public static string FLURRY_ID_IPAD="FLURRY_API_KEY_IPAD";
	public static string ITUNES_URL_iPad="https://userpub.itunes.apple.com/WebObjects/MZUserPublishing.woa/wa/addUserReview?id=APPLE_APP_ID_IPAD&type=Purple+Software";												// Url for iTunes Review page
}
