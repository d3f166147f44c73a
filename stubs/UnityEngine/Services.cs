// Stand-in for UnityEngine's static services: Time, Application, Screen, Input, PlayerPrefs (kept in a file),
// Resources (from the host's registry), Debug, Gizmos (draws nothing), the attributes and the small enums.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		static float scaledDelta, unscaledDelta;
		internal static bool inFixedStep;
		internal static float levelLoadTime;
		public static float time { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float timeScale = 1f;
		public static float fixedDeltaTime = Engine.FixedStep;
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : scaledDelta; } }
		public static float unscaledDeltaTime { get { return unscaledDelta; } }
		public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
		public static int frameCount { get { return Engine.frameCount; } }
		/// <summary>
		/// realtimeSinceStartup grows here only by the step the host passes in, not by wall clock
		/// time as in Unity.
		/// </summary>
		internal static void Advance(float dt) { unscaledDelta = dt; scaledDelta = dt * timeScale; time += scaledDelta; realtimeSinceStartup += dt; }
		internal static void Reset() { time = realtimeSinceStartup = levelLoadTime = scaledDelta = unscaledDelta = 0f; timeScale = 1f; }
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static bool isPlaying = true;
		public static int targetFrameRate = -1;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static bool quitRequested;
		public static string loadedLevelName { get { return Engine.loadedLevel; } }
		public static void LoadLevel(string name) { Engine.RequestLoad(name); }
		public static AsyncOperation LoadLevelAsync(string name) { Engine.RequestLoad(name); return new AsyncOperation(); }
		/// <summary>
		/// OpenURL only prints the address, where Unity opens it in the system browser.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("[url] " + url); }
		/// <summary>
		/// Quit only prints, sets quitRequested and saves prefs, and stops nothing itself, whereas
		/// Unity closes the player.
		/// </summary>
		public static void Quit() { Console.WriteLine("[app] quit"); quitRequested = true; PlayerPrefs.Save(); }
		internal static void Reset() { isPlaying = true; quitRequested = false; internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; }
	}

	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = LandscapeLeft }

	public static class Screen
	{
		/// <summary>
		/// These are fixed fields here, not the real display size that Unity reports.
		/// </summary>
		public static int width = 960, height = 640;
		public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
	}

	public enum KeyCode { None, Backspace = 8, Return = 13, Escape = 27, Space = 32, Menu = 319, Home = 278 }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position, deltaPosition;
		public TouchPhase phase;
	}

	public static class Input
	{
		public static Vector3 mousePosition, acceleration = new Vector3(0f, 0f, -1f);
		public static Touch[] touches = new Touch[0];
		public static bool buttonHeld;
		static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
		static bool buttonDown, buttonUp;
		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
		/// <summary>
		/// Only the name Fire1 is known here, and any other button reads false, whereas Unity
		/// throws an ArgumentException for a button not set up in its input settings.
		/// </summary>
		public static bool GetButtonDown(string button) { return button == "Fire1" && buttonDown; }
		public static bool GetButtonUp(string button) { return button == "Fire1" && buttonUp; }

		// The host's side: what the player did this frame.
		public static void ReleaseKey(KeyCode key) { keysUp.Add(key); }
		public static void PointerDown(Vector3 at) { mousePosition = at; buttonDown = buttonHeld = true; }
		public static void PointerUp() { buttonUp = true; buttonHeld = false; }
		internal static void EndFrame() { keysUp.Clear(); buttonDown = buttonUp = false; }
		internal static void Reset() { EndFrame(); buttonHeld = false; touches = new Touch[0]; mousePosition = Vector3.zero; acceleration = new Vector3(0f, 0f, -1f); }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string file;

		// The prefs file: the PLAYERPREFS_FILE setting, else under the user's data folder; null keeps them in memory.
		public static string Path
		{
			get { return file; }
			set { file = value; values = null; }
		}
		static PlayerPrefs()
		{
			file = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE")
				?? System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "parking-game", "playerprefs.json");
		}

		static Dictionary<string, object> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, object>();
				if (file != null && File.Exists(file))
					foreach (var kv in JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)))
					{
						string v = kv.Value.Substring(2);
						values[kv.Key] = kv.Value[0] == 'i' ? int.Parse(v) : kv.Value[0] == 'f' ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
					}
				return values;
			}
		}

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }
		public static void Save()
		{
			if (file == null) return;
			Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(file)));
			File.WriteAllText(file, JsonSerializer.Serialize(Values.ToDictionary(kv => kv.Key, kv => (kv.Value is int ? "i:" : kv.Value is float ? "f:" : "s:") + Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
		}
		public static IEnumerable<KeyValuePair<string, object>> All() { return Values.OrderBy(kv => kv.Key, StringComparer.Ordinal); }
	}

	public static class Resources
	{
		public static Object Load(string path) { return Engine.LoadResource(path); }
		public static Object Load(string path, Type type) { Object o = Load(path); return type.IsInstanceOfType(o) ? o : null; }
		/// <summary>
		/// Does nothing here, while Unity unloads the asset from memory.
		/// </summary>
		public static void UnloadAsset(Object asset) { }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogException(Exception e) { Console.WriteLine("Exception: " + e); }
		/// <summary>
		/// Break does nothing, while Unity pauses the editor, and the DrawLine overloads draw
		/// nothing.
		/// </summary>
		public static void Break() { }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	public static class Gizmos
	{
		public static Color color;
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public readonly Type requiredType; public RequireComponent(Type type) { requiredType = type; } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
}
