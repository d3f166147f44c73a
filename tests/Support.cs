using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

[CollectionDefinition("Game")]
public class GameCollection { }

// Boots the game through the host with prefs in memory, and runs typed commands as a player would.
public static class Support
{
	static readonly string[] chapterScenes = { "Chapter_01_SBD", "Chapter_02_NYCD", "Chapter_03_911", "Chapter_04_LAX" };

	// The game's statics start as in a new process.
	public static string Start(string scene = "Splash", bool edit = false)
	{
		PlayerPrefs.Path = null;
		SettingsControl.IsDemo = false;
		AdAndIAPManager.manager = null;
		PlayerVehicle.vehicleSpeed = 0f;
		PlayerVehicle.location = Vector3.zero;
		Screen.width = 960;
		Screen.height = 640;
		return Capture(() => Host.Boot(scene, edit));
	}

	public static string Run(params string[] commands)
	{
		return Capture(() => { foreach (string c in commands) Host.Execute(c); });
	}

	// A fresh start, then the level loaded as the case menu loads it (LoadingChapter, LoadingLevel and any other prefs
	// given, the chapter's scene) and its first frame.
	public static string Play(int chapter, int level, params (string key, object value)[] prefs)
	{
		Start();
		PlayerPrefs.SetInt("LoadingChapter", chapter);
		PlayerPrefs.SetInt("LoadingLevel", level);
		foreach (var (key, value) in prefs)
		{
			if (value is int i) PlayerPrefs.SetInt(key, i);
			else if (value is float f) PlayerPrefs.SetFloat(key, f);
			else PlayerPrefs.SetString(key, (string)value);
		}
		Application.LoadLevel(chapterScenes[chapter - 1]);
		return Run("wait 0.02");
	}

	// Runs frames until game time reaches t.
	public static void Until(float t) { Run("wait " + Mathf.Max(0f, t - Time.time).ToString(CultureInfo.InvariantCulture)); }

	public static bool On(string name) { return GameObject.Find(name) != null; }
	public static T Get<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }
	public static float Flat(Vector3 a, Vector3 b) { a.y = b.y = 0f; return Vector3.Distance(a, b); }

	static string Capture(Action act)
	{
		TextWriter was = Console.Out;
		var sw = new StringWriter();
		Console.SetOut(sw);
		try { act(); } finally { Console.SetOut(was); }
		return sw.ToString();
	}
}
