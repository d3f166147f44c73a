/*
 * Registers the device for push notifications and keeps a badge indicator in step with the
 * plugin's stored badge count. Start subscribes to the plugin events, begins a two-second polling
 * loop and asks for registration. Once a registration ID arrives, it is built into a query string
 * and sent to the device-registration host. Each received notification stores its badge count
 * through the plugin, may open a link, clears shown notifications and refreshes the badge objects.
 */
using UnityEngine;
using System.Text;
using System.Collections;
using System.Collections.Generic;

public class GooglePNS : MonoBehaviour {
	
	private const string host = "androidpns.example/android_devices/add";
	
	private const string pnsID = "YOUR_PNS_APP_ID";
	private const string pnsEnvironment = "production";
	private const string pnsAppVersion = "1.0";

	/// <summary>
	/// Query string starting with "?", built in onRegistrationReceived; RegDeviceForPush reads it,
	/// so it must be set before that coroutine starts.
	/// </summary>
	private string regURL;

	public GameObject badge;
	public GameObject badgeLabel;

	/// <summary>
	/// Set by HideBadges so that the next Update deactivates the badge and then clears the flag.
	/// </summary>
	private bool hideBadge = false;
	
	[HideInInspector]
	public int BadgeCount;


	void Awake () {
	}
	
	private void Start () {
		GoogleCloudMessagingManager.notificationReceivedEvent += onNotificationReceived;
		GoogleCloudMessagingManager.registrationSucceededEvent += onRegistrationReceived;

		StartCoroutine("CheckingForNotification");
		GoogleCloudMessaging.register("YOUR_GCM_SENDER_ID");
		showBadge();

	}

	void OnDestroy () {
		GoogleCloudMessagingManager.notificationReceivedEvent -= onNotificationReceived;
	}
	
	private void onNotificationReceived( Dictionary<string, object> jsonDict ) {
		
		Debug.Log("notificationReceivedEvent...");
		
		// Both keys must exist in the payload, and the badge value must parse as an integer;
		// otherwise this throws before any later step runs.
		int count= int.Parse(jsonDict["badge"].ToString());
		string open_url = jsonDict["open_url"].ToString();

		if (!string.IsNullOrEmpty(open_url)) {
						// Records in PlayerPrefs that a notification link was opened.
						PlayerPrefs.SetInt("PNSShowURL", 1);
						Application.OpenURL (open_url);
				}

		GoogleCloudMessaging.setBadge (count);
		GoogleCloudMessaging.cancelAll ();
		showBadge ();
	}
	
	private void onRegistrationReceived( string regID ) {

		StringBuilder query = new StringBuilder();
		// Each value is URL-escaped; for example, a registration ID of abc gives a string that
		// begins ?registration_id=abc&app_id=.
		query.AppendFormat("?registration_id={0}", WWW.EscapeURL(regID));
		query.AppendFormat("&app_id={0}", WWW.EscapeURL(pnsID));
		query.AppendFormat("&app_version={0}", WWW.EscapeURL(pnsAppVersion));
		query.AppendFormat("&apns_env={0}", WWW.EscapeURL(pnsEnvironment));

		regURL = query.ToString();

		StartCoroutine("RegDeviceForPush");
	}
	
	IEnumerator RegDeviceForPush(){
		
		// The same query string is both appended to the URL and sent as the UTF-8 POST body; the
		// response is awaited but not inspected.
		byte[] postData = System.Text.Encoding.UTF8.GetBytes(regURL);
		WWW w = new WWW("http://"+host+regURL, postData);
		yield return w;
	}

	private void showBadge () {
			
		// Read back from the plugin rather than from the last payload, so this shows whatever
		// setBadge last stored.
		BadgeCount = GoogleCloudMessaging.getBadge ();

		print ("BadgeCount : " + BadgeCount);
	
		if (BadgeCount > 0) {
			if (badge != null) {
				badge.SetActive (true);
			}
			if (badgeLabel != null) {
				badgeLabel.GetComponent<UILabel>().text = BadgeCount.ToString();
			}
		} else {
			if (badge != null) {
				badge.SetActive (false);
			}
		}
	}

	void OnApplicationFocus (bool focus) {
		if (focus) {	
			StartCoroutine("CheckingForNotification");
		}
	}
	
	/// <summary>
	/// Polls the plugin, waits two seconds of scaled time, then starts a fresh copy of itself, so
	/// polling continues for as long as coroutines run on this behaviour.
	/// </summary>
	IEnumerator CheckingForNotification () {
		GoogleCloudMessaging.checkForNotifications ();
		yield return new WaitForSeconds(2.0f);
		
		StartCoroutine("CheckingForNotification");
	}

	void Update () {
		if (hideBadge) {
			badge.SetActive(false);
			hideBadge = false;
		}
	}

	private void HideBadges () {
		if (badge != null) {
			badge.SetActive (false);
		}
		BadgeCount = 0;
		hideBadge = true;
	}
}
