// Stand-in for the Play Games plugin: sign-in state and unlocked achievements kept in memory.
using System;
using System.Collections.Generic;

public class PlayGameServices
{
	static bool signedIn;
	static readonly List<string> unlocked = new List<string>();

	public static void init(string clientId, bool appState, bool metadata, bool pauseWhileShowing)
	{
		Console.WriteLine("[games] init " + clientId);
	}

	public static bool isSignedIn() { return signedIn; }

	public static void authenticate()
	{
		if (signedIn) return;
		// Sign-in always succeeds at once here, with no account prompt; the real service can fail
		// or be cancelled.
		signedIn = true;
		Console.WriteLine("[games] signed in");
	}

	public static void signOut()
	{
		if (!signedIn) return;
		signedIn = false;
		Console.WriteLine("[games] signed out");
	}

	public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
	{
		if (!signedIn) Console.WriteLine("[games] achievement " + achievementId + " not sent: signed out");
		else if (!unlocked.Contains(achievementId))
		{
			unlocked.Add(achievementId);
			Console.WriteLine("[games] achievement " + achievementId + " unlocked");
		}
	}

	public static void showAchievements()
	{
		Console.WriteLine("[games] achievements: " + (unlocked.Count == 0 ? "none unlocked" : string.Join(", ", unlocked)));
	}
}
