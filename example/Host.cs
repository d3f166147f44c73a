// The engine's part for the game: registers the scenes and resources, runs the frames and turns typed commands into input.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Host
{
	/// <summary>
	/// The object pressed and not yet released: Press sets it, Release clears it, and drag needs
	/// it.
	/// </summary>
	static GameObject held;
	/// <summary>
	/// Started once per process; later Boot calls reuse it and its URL.
	/// </summary>
	static Backend backend;

	/// <summary>
	/// Resets the engine, registers the scenes and starts the scene. It then runs one frame so the
	/// first scene is in place before any command.
	/// </summary>
	public static void Boot(string scene = "Splash", bool edit = false)
	{
		Engine.Reset();
		if (backend == null)
		{
			backend = Backend.Start();
			Environment.SetEnvironmentVariable("WWW_HOST", backend.Url);
		}
		Scenes.Register();
		Engine.Start(scene, edit);
		Engine.Frame();
	}

	public static Backend Server { get { return backend; } }

	/// <summary>
	/// Invariant culture, so "1.5" parses the same whatever the machine's locale.
	/// </summary>
	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	// Runs one typed command; false once the game has quit.
	public static bool Execute(string line)
	{
		string[] a = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0) return true;
		// rest is the whole text after the command word, so tap, press, activate, show and push
		// take names with spaces. For example, "tap  Play Button" gives a[0] "tap" and rest "Play
		// Button".
		string rest = line.Trim().Substring(a[0].Length).Trim();
		switch (a[0])
		{
			case "tap":
				// Releases only when the press found a touchable object, so a failed tap sends
				// nothing.
				if (Press(rest)) { Release(); }
				break;
			case "press": Press(rest); break;
			case "release": Release(); break;
			case "drag":
				if (held == null) { Console.WriteLine("nothing is held"); return true; }
				// The last two words are dx and dy. The pointer moves by that delta and the held
				// object gets OnDrag with it.
				Vector2 d = new Vector2(F(a[a.Length - 2]), F(a[a.Length - 1]));
				Input.mousePosition += (Vector3)d;
				held.SendMessage("OnDrag", d, SendMessageOptions.DontRequireReceiver);
				break;
			case "swipe":
				Swipe(F(a[1]));
				break;
			case "key": Input.ReleaseKey((KeyCode)Enum.Parse(typeof(KeyCode), a[1], true)); break;
			case "tilt": Input.acceleration = new Vector3(F(a[1]), F(a[2]), F(a[3])); break;
			// Returns without the extra frame below, since Engine.Run has already advanced time.
			case "wait": Engine.Run(F(a[1])); return !Application.quitRequested;
			case "pause": Engine.SetPaused(true); break;
			case "resume": Engine.SetPaused(false); break;
			case "push": GoogleCloudMessaging.queueNotification(rest); break;
			case "network":
				Application.internetReachability = a[1] == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
				break;
			// The value is every word after the field, joined again with single spaces.
			case "set": Set(a[1], a[2], a[3], string.Join(" ", a.Skip(4))); break;
			case "activate":
				GameObject target = FindAny(rest);
				if (target == null) Console.WriteLine("no object " + rest);
				else target.SetActive(true);
				break;
			case "move":
				GameObject moved = FindAny(a[1]);
				if (moved == null) { Console.WriteLine("no object " + a[1]); return true; }
				moved.transform.position = new Vector3(F(a[2]), F(a[3]), F(a[4]));
				break;
			case "screen": Screen.width = (int)F(a[1]); Screen.height = (int)F(a[2]); break;
			// show, prefs and scene only read state, so they return without running a frame.
			case "show": Show(rest); return true;
			case "prefs":
				foreach (var kv in PlayerPrefs.All()) Console.WriteLine(kv.Key + " = " + Convert.ToString(kv.Value, CultureInfo.InvariantCulture));
				return true;
			case "scene":
				Console.WriteLine("scene " + Application.loadedLevelName);
				Console.WriteLine("taps: " + string.Join(", ", Tappable().Select(g => g.name).Distinct()));
				return true;
			case "quit": return false;
			default: Console.WriteLine("unknown command " + a[0]); return true;
		}
		// Each command that changes input or state is followed by one frame so the game reacts
		// before the next line is read.
		Engine.Frame();
		return !Application.quitRequested;
	}

	static bool Press(string name)
	{
		GameObject g = GameObject.Find(name);
		if (g == null || !Touchable(g)) { Console.WriteLine("no active object " + name + " takes a tap"); return false; }
		held = g;
		Camera cam = Camera.main;
		// The pointer goes to the object's screen point through the main camera, or to the screen
		// centre when there is no main camera.
		Input.PointerDown(cam != null ? cam.WorldToScreenPoint(g.transform.position) : new Vector3(Screen.width / 2f, Screen.height / 2f));
		g.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		return true;
	}

	static void Release()
	{
		if (held == null) return;
		GameObject g = held;
		// held is cleared before any message is sent. OnClick then goes out only if the object
		// still exists after OnPress(false), which may have destroyed it.
		held = null;
		Input.PointerUp();
		g.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		if (g) g.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
	}

	static void Swipe(float dx)
	{
		// One began frame, six moved frames and one ended frame; for example, dx 120 moves the
		// touch 20 pixels per moved frame. Touches are emptied at the end so later frames see
		// none.
		const int steps = 6;
		Vector2 start = new Vector2(Screen.width / 2f, Screen.height / 2f);
		Input.PointerDown(start);
		Input.touches = new[] { new Touch { position = start, phase = TouchPhase.Began } };
		Engine.Frame();
		for (int i = 1; i <= steps; i++)
		{
			Vector2 delta = new Vector2(dx / steps, 0f);
			Input.mousePosition += (Vector3)delta;
			Input.touches = new[] { new Touch { position = Input.mousePosition, deltaPosition = delta, phase = TouchPhase.Moved } };
			Engine.Frame();
		}
		Input.PointerUp();
		Input.touches = new[] { new Touch { position = Input.mousePosition, phase = TouchPhase.Ended } };
		Engine.Frame();
		Input.touches = new Touch[0];
	}

	static GameObject FindAny(string name)
	{
		// Returns the first object with that exact name, or null when there is none.
		return Engine.AllObjects().FirstOrDefault(g => g.name == name);
	}

	static void Set(string name, string component, string field, string value)
	{
		GameObject g = FindAny(name);
		Component c = g == null ? null : g.GetComponent(component);
		FieldInfo f = c == null ? null : c.GetType().GetField(field);
		if (f == null) { Console.WriteLine("no field " + name + "." + component + "." + field); return; }
		Type t = f.FieldType;
		// The text is converted by the field's type: GameObject and Transform by object name,
		// enums case-insensitively, Vector3 from "x,y,z", and anything else with Convert. For
		// example, "set Car PlayerVehicle startingHealth 3" stores the float 3. A missing object,
		// component or field prints one message and changes nothing.
		object v = t == typeof(GameObject) ? FindAny(value)
			: t == typeof(Transform) ? FindAny(value)?.transform
			: t.IsEnum ? Enum.Parse(t, value, true)
			: t == typeof(Vector3) ? (object)new Vector3(F(value.Split(',')[0]), F(value.Split(',')[1]), F(value.Split(',')[2]))
			: Convert.ChangeType(value, t, CultureInfo.InvariantCulture);
		f.SetValue(c, v);
	}

	static void Show(string name)
	{
		GameObject g = FindAny(name);
		if (g == null) { Console.WriteLine("no object " + name); return; }
		Vector3 p = g.transform.position;
		string s = name + ": " + (g.activeInHierarchy ? "active" : "inactive") + ", position " + p + ", rotation " + g.transform.eulerAngles + ", scale " + g.transform.localScale.ToString("F3");
		if (g.transform.childCount > 0) s += ", children " + g.transform.childCount;
		UILabel label = g.GetComponent<UILabel>();
		if (label != null) s += ", text \"" + label.text + "\"";
		UISprite sprite = g.GetComponent<UISprite>();
		if (sprite != null) s += ", sprite " + sprite.spriteName;
		tk2dSprite tk = g.GetComponent<tk2dSprite>();
		if (tk != null && tk.CurrentSprite != null) s += ", sprite " + tk.CurrentSprite.name;
		Console.WriteLine(s);
	}

	// NGUI reaches an object through its collider: none, or an enabled one.
	static bool Touchable(GameObject g) { Collider c = g.GetComponent<Collider>(); return c == null || c.enabled; }

	// Active objects that take a tap: buttons, and scripts that answer NGUI's OnClick or OnPress.
	static GameObject[] Tappable()
	{
		// A UIButtonMessage with an empty function name has the click handlers but sends nothing,
		// so it is not listed.
		return Engine.AllObjects().Where(g => g.activeInHierarchy && Touchable(g) && g.GetComponents<MonoBehaviour>().Any(b => b.enabled &&
			b.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Any(m => m.Name == "OnClick" || m.Name == "OnPress")
			&& (!(b is UIButtonMessage m2) || !string.IsNullOrEmpty(m2.functionName)))).ToArray();
	}
}
