// Stand-in for the Google Cloud Messaging plugin: registration ids, the device badge and queued pushes, kept in memory.
using System;
using System.Collections;
using System.Collections.Generic;

public class GoogleCloudMessaging
{
	static int badge;
	static readonly Queue<Dictionary<string, object>> pending = new Queue<Dictionary<string, object>>();

	public static void register(string senderId)
	{
		// The id is made up here and reported before register returns; the plugin gets it from
		// Google's servers later.
		string id = "gcm-" + Guid.NewGuid().ToString("N");
		Console.WriteLine("[push] sender " + senderId + " gave registration id " + id);
		GoogleCloudMessagingManager.Registered(id);
	}

	public static void setBadge(int count)
	{
		badge = count;
		Console.WriteLine("[push] badge " + count);
	}

	public static int getBadge() { return badge; }

	public static void cancelAll()
	{
		Console.WriteLine("[push] notifications cleared");
	}

	/// <summary>
	/// A stub-only way to hand in a push as JSON.
	/// </summary>
	public static bool queueNotification(string json)
	{
		Hashtable data = MiniJSON.jsonDecode(json) as Hashtable;
		if (data == null) return false;
		Dictionary<string, object> push = new Dictionary<string, object>();
		foreach (DictionaryEntry entry in data) push[(string)entry.Key] = entry.Value;
		lock (pending) pending.Enqueue(push);
		Console.WriteLine("[push] notification queued");
		return true;
	}

	public static void checkForNotifications()
	{
		while (true)
		{
			Dictionary<string, object> push;
			lock (pending)
			{
				if (pending.Count == 0) return;
				push = pending.Dequeue();
			}
			Console.WriteLine("[push] notification received");
			GoogleCloudMessagingManager.Received(push);
		}
	}
}

public class GoogleCloudMessagingManager
{
	public static event Action<string> registrationSucceededEvent;
	public static event Action<Dictionary<string, object>> notificationReceivedEvent;

	internal static void Registered(string id) { if (registrationSucceededEvent != null) registrationSucceededEvent(id); }
	internal static void Received(Dictionary<string, object> push) { if (notificationReceivedEvent != null) notificationReceivedEvent(push); }
}
