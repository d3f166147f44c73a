using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

[CollectionDefinition("Game")]
public class GameCollection { }

// Boots the game through the host with prefs in memory, and runs typed commands as a player would.
public static class Support
{
	public static string Start(string scene = "Splash", bool edit = false)
	{
		PlayerPrefs.Path = null;
		return Capture(() => Host.Boot(scene, edit));
	}

	public static string Run(params string[] commands)
	{
		return Capture(() => { foreach (string c in commands) Host.Execute(c); });
	}

	static string Capture(Action act)
	{
		TextWriter was = Console.Out;
		var sw = new StringWriter();
		Console.SetOut(sw);
		try { act(); } finally { Console.SetOut(was); }
		return sw.ToString();
	}
}
