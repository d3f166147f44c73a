// Stand-in for the Unity player loop: scenes and resources from a registry, script messages in Unity's order,
// coroutines, invokes, destroy at the end of the frame and Instantiate. The host drives it frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Runs an imitation of the player loop from static state. Scenes and resources are builder
	/// delegates registered by the host, and Start loads the first scene. Each call to Frame then
	/// runs a fixed sequence: a pending level load, Start, FixedUpdate with physics in FixedStep
	/// slices, Update, invokes, coroutines, LateUpdate, and finally the destroys that are due.
	/// Script callbacks are found by method name through reflection and cached per type. Reset
	/// clears the scene, queues and registries between runs.
	/// </summary>
	public static class Engine
	{
		/// <summary>
		/// Each Frame advances the clock by exactly FrameTime, unlike Unity, whose frame time
		/// follows the real clock. For example, Run(1) always gives RoundToInt(1 / (1/60)) = 60
		/// frames.
		/// </summary>
		public const float FrameTime = 1f / 60f, FixedStep = 0.02f;
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>(StringComparer.OrdinalIgnoreCase);
		static readonly Dictionary<string, Func<Object>> resourceMakers = new Dictionary<string, Func<Object>>(StringComparer.OrdinalIgnoreCase);
		internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<Routine> routines = new List<Routine>();
		internal static bool makingPrefab, loading;
		static string pendingLevel;
		static float fixedTime;

		public static bool editMode;
		public static string loadedLevel = "";
		public static int frameCount;

		internal class Invocation { public MonoBehaviour target; public string method; public float at, repeat; }
		internal class Routine
		{
			public MonoBehaviour owner; public string method; public Stack<IEnumerator> stack = new Stack<IEnumerator>();
			public object wait; public float until; public bool done; public Coroutine handle = new Coroutine();
		}

		public static void Reset()
		{
			foreach (GameObject g in objects.ToList()) { g.destroyed = true; g.components.ForEach(c => c.destroyed = true); }
			objects.Clear(); scenes.Clear(); resourceMakers.Clear(); resources.Clear();
			destroyQueue.Clear(); invokes.Clear(); routines.Clear();
			pendingLevel = null; loadedLevel = ""; fixedTime = 0f; frameCount = 0; editMode = false; makingPrefab = loading = false;
			Time.Reset(); Input.Reset(); Application.Reset();
		}

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }
		public static void RegisterResource(string path, Func<Object> make) { resourceMakers[path] = make; }
		internal static Object LoadResource(string path)
		{
			if (resources.TryGetValue(path, out Object o) && o) return o;
			if (!resourceMakers.TryGetValue(path, out Func<Object> make)) return null;
			bool was = makingPrefab; makingPrefab = true;
			try { return resources[path] = make(); } finally { makingPrefab = was; }
		}

		// Builds a template outside the scene: no messages, not found by Find.
		public static GameObject Prefab(Func<GameObject> build)
		{
			bool was = makingPrefab; makingPrefab = true;
			try { return build(); } finally { makingPrefab = was; }
		}

		public static void Start(string scene, bool edit = false)
		{
			editMode = edit;
			Application.isPlaying = !edit;
			pendingLevel = scene;
			LoadPendingLevel();
		}

		internal static bool LoadPending { get { return pendingLevel != null; } }
		internal static void RequestLoad(string name)
		{
			if (!scenes.ContainsKey(name)) { Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings."); return; }
			pendingLevel = name;
		}

		static void LoadPendingLevel()
		{
			string name = pendingLevel; pendingLevel = null;
			foreach (GameObject g in objects.Where(g => g.transform.parent == null && !g.keep && !g.prefab).ToList()) DestroyNow(g);
			loadedLevel = scenes.Keys.First(k => string.Equals(k, name, StringComparison.OrdinalIgnoreCase));
			Time.levelLoadTime = Time.time;
			loading = true;
			try { scenes[loadedLevel](); } finally { loading = false; }
			foreach (GameObject g in objects.Where(g => g.transform.parent == null && g.inScene).ToList()) RefreshActive(g);
		}

		internal static void Register(GameObject g) { if (!g.prefab) objects.Add(g); }
		internal static IEnumerable<GameObject> SceneObjects() { return objects.Where(g => g.inScene).ToList(); }
		public static GameObject[] AllObjects() { return SceneObjects().ToArray(); }
		internal static string PathOf(GameObject g) { return g.transform.parent == null ? g.name : PathOf(g.transform.parent.gameObject) + "/" + g.name; }

		internal static Type FindType(string name)
		{
			return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name) ?? a.GetType("UnityEngine." + name)).FirstOrDefault(t => t != null);
		}

		// ---- messages ----
		static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();
		static MethodInfo[] Methods(Type t, string name)
		{
			if (methodCache.TryGetValue((t, name), out MethodInfo[] m)) return m;
			var list = new List<MethodInfo>();
			for (Type b = t; b != null && b != typeof(MonoBehaviour); b = b.BaseType)
				list.AddRange(b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(x => x.Name == name && x.GetParameters().Length <= 1));
			return methodCache[(t, name)] = list.ToArray();
		}

		static bool Runs(Component c) { return !editMode || c.GetType().IsDefined(typeof(ExecuteInEditMode), true); }

		internal static object Call(Component c, string name, object arg, out bool found)
		{
			found = false;
			MethodInfo[] ms = Methods(c.GetType(), name);
			MethodInfo m = ms.FirstOrDefault(x => x.GetParameters().Length == 1 && (arg == null ? !x.GetParameters()[0].ParameterType.IsValueType : x.GetParameters()[0].ParameterType.IsInstanceOfType(arg)))
				?? ms.FirstOrDefault(x => x.GetParameters().Length == 0) ?? ms.FirstOrDefault();
			if (m == null) return null;
			found = true;
			object[] args = m.GetParameters().Length == 0 ? null : new[] { arg ?? (m.GetParameters()[0].ParameterType.IsValueType ? Activator.CreateInstance(m.GetParameters()[0].ParameterType) : null) };
			try { return m.Invoke(c, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}

		// A lifecycle message to one script: coroutines for IEnumerator results.
		static void Message(MonoBehaviour b, string name, object arg = null)
		{
			if (b.destroyed || !Runs(b)) return;
			object r = Call(b, name, arg, out bool found);
			if (r is IEnumerator e) StartRoutine(b, e, name);
		}

		internal static bool Send(GameObject g, string name, object arg)
		{
			bool any = false;
			foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList())
			{
				if (b.destroyed) continue;
				object r = Call(b, name, arg, out bool found);
				if (r is IEnumerator e) StartRoutine(b, e, name);
				any |= found;
			}
			return any;
		}

		// Awake/OnEnable/OnDisable for every script whose active state changed under g.
		internal static void RefreshActive(GameObject g)
		{
			if (loading || !g.inScene) return;
			foreach (Transform t in g.transform.Descendants(true).ToList())
			{
				GameObject o = t.gameObject;
				bool now = o.activeInHierarchy;
				if (now == o.wasActive) continue;
				o.wasActive = now;
				foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour>().ToList())
				{
					if (now) Activate(b);
					else { if (b.enableSent) { b.enableSent = false; Message(b, "OnDisable"); } routines.ForEach(r => { if (r.owner == b) r.done = true; }); }
				}
			}
		}

		static void Activate(MonoBehaviour b)
		{
			if (!Runs(b)) return;
			if (!b.awoken) { b.awoken = true; Message(b, "Awake"); }
			if (b.enabled && !b.enableSent && b.gameObject.activeInHierarchy) { b.enableSent = true; Message(b, "OnEnable"); }
		}

		internal static void ComponentAdded(Component c)
		{
			if (c is MonoBehaviour b && !loading && c.gameObject.inScene && c.gameObject.activeInHierarchy) { c.gameObject.wasActive = true; Activate(b); }
		}

		internal static void EnabledChanged(Behaviour c)
		{
			if (!(c is MonoBehaviour b) || loading || !c.gameObject.inScene || !c.gameObject.activeInHierarchy) return;
			if (b.enabled) Activate(b);
			else if (b.enableSent) { b.enableSent = false; Message(b, "OnDisable"); }
		}

		// ---- destroy ----
		internal static void QueueDestroy(Object o, float at) { destroyQueue.Add(new KeyValuePair<Object, float>(o, at)); }

		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject g)
			{
				foreach (Transform c in g.transform.children.ToList()) DestroyNow(c.gameObject);
				foreach (Component c in g.components.ToList()) Remove(c);
				g.destroyed = true;
				g.transform.parent?.children.Remove(g.transform);
				objects.Remove(g);
			}
			else if (o is Component c && !(o is Transform)) { Remove(c); c.gameObject.components.Remove(c); }
			else o.destroyed = true;
		}

		static void Remove(Component c)
		{
			if (c is MonoBehaviour b && c.gameObject.inScene)
			{
				if (b.enableSent) { b.enableSent = false; Message(b, "OnDisable"); }
				if (b.awoken) Message(b, "OnDestroy");
			}
			c.destroyed = true;
			invokes.RemoveAll(i => i.target == c);
			routines.ForEach(r => { if (r.owner == c) r.done = true; });
		}

		// ---- coroutines ----
		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator e, string method)
		{
			var r = new Routine { owner = owner, method = method };
			r.stack.Push(e);
			routines.Add(r);
			Step(r);
			return r.handle;
		}

		static bool Waiting(Routine r)
		{
			switch (r.wait)
			{
				case null: return false;
				case WaitForSeconds _: return Time.time < r.until;
				case Coroutine c: return !c.done;
				case AsyncOperation a: return !a.isDone;
				default:
					PropertyInfo p = r.wait.GetType().GetProperty("isDone");
					return p != null && !(bool)p.GetValue(r.wait);
			}
		}

		static void Step(Routine r)
		{
			while (!r.done)
			{
				if (r.owner.destroyed) { r.done = true; break; }
				IEnumerator top = r.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); more = false; r.stack.Clear(); }
				if (!more)
				{
					if (r.stack.Count > 0) r.stack.Pop();
					if (r.stack.Count == 0) { r.done = true; break; }
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested) { r.stack.Push(nested); continue; }
				r.wait = y;
				if (y is WaitForSeconds w) r.until = Time.time + w.seconds;
				return;
			}
			r.handle.done = true;
		}

		// ---- Instantiate ----
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				Object copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
				copy.name = original.name;
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			bool was = makingPrefab; makingPrefab = false;
			GameObject root;
			try { root = CloneTree(src, null, map); } finally { makingPrefab = was; }
			foreach (var pair in map.Where(p => p.Key is Component).ToList()) CopyFields((Component)pair.Key, (Component)pair.Value, map);
			root.name = src.name + "(Clone)";
			if (position.HasValue) root.transform.position = position.Value;
			if (rotation.HasValue) root.transform.rotation = rotation.Value;
			RefreshActive(root);
			return original is GameObject ? root : map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var g = new GameObject(src.name) { tag = src.tag, layer = src.layer, selfActive = src.selfActive };
			map[src] = g; map[src.transform] = g.transform;
			if (parent != null) { parent.children.Add(g.transform); typeof(Transform).GetField("parentTransform", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(g.transform, parent); }
			g.transform.localPosition = src.transform.localPosition;
			g.transform.localRotation = src.transform.localRotation;
			g.transform.localScale = src.transform.localScale;
			foreach (Component c in src.components.Where(c => !(c is Transform) && !c.destroyed))
			{
				var copy = (Component)Activator.CreateInstance(c.GetType());
				g.Attach(copy);
				map[c] = copy;
			}
			foreach (Transform child in src.transform.children.Where(c => !c.destroyed)) CloneTree(child.gameObject, g.transform, map);
			return g;
		}

		static readonly HashSet<Type> engineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(MonoBehaviour) };
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			if (from is Behaviour fb) typeof(Behaviour).GetField("isEnabled", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(to, fb.enabled);
			bool engineType = from.GetType().Assembly == typeof(Engine).Assembly;
			for (Type t = from.GetType(); t != null && !engineBases.Contains(t) && t != typeof(Behaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized || !(engineType || t.Assembly == typeof(Engine).Assembly || f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
		}

		static object Remap(object v, Dictionary<Object, Object> map)
		{
			if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			if (v is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
			{
				var copy = (Array)a.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			if (v is IList l && v.GetType().IsGenericType && !(v is Array))
			{
				var copy = (IList)Activator.CreateInstance(v.GetType());
				foreach (object x in l) copy.Add(Remap(x, map));
				return copy;
			}
			return v;
		}

		// ---- the frame ----
		public static void Frame()
		{
			if (pendingLevel != null) LoadPendingLevel();
			frameCount++;
			Time.Advance(FrameTime);
			foreach (MonoBehaviour b in Scripts().Where(b => !b.started && b.enabled).ToList())
			{
				if (b.destroyed || !b.gameObject.activeInHierarchy || !b.enabled || b.started) continue;
				b.started = true;
				Message(b, "Start");
			}
			while (fixedTime + FixedStep <= Time.time)
			{
				fixedTime += FixedStep;
				Time.inFixedStep = true;
				try
				{
					ForEachScript("FixedUpdate");
					if (!editMode) Physics.Simulate(FixedStep);
				}
				finally { Time.inFixedStep = false; }
			}
			ForEachScript("Update");
			foreach (Invocation i in invokes.Where(i => i.at <= Time.time).OrderBy(i => i.at).ToList())
			{
				if (!invokes.Contains(i)) continue;
				if (i.repeat > 0) i.at += i.repeat; else invokes.Remove(i);
				if (!i.target.destroyed) { object r = Call(i.target, i.method, null, out bool found); if (r is IEnumerator e) StartRoutine(i.target, e, i.method); }
			}
			foreach (Routine r in routines.ToList()) if (!r.done && !Waiting(r)) Step(r);
			routines.RemoveAll(r => r.done);
			ForEachScript("LateUpdate");
			if (!editMode) Camera.CheckVisibility();
			foreach (var d in destroyQueue.Where(d => d.Value <= Time.time).ToList()) { destroyQueue.Remove(d); DestroyNow(d.Key); }
			Input.EndFrame();
		}

		static IEnumerable<MonoBehaviour> Scripts()
		{
			return objects.Where(g => g.inScene && g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(Runs).ToList();
		}

		static void ForEachScript(string message)
		{
			foreach (MonoBehaviour b in Scripts())
			{
				if (b.destroyed || !b.enabled || !b.started || !b.gameObject.activeInHierarchy) continue;
				if (Methods(b.GetType(), message).Length > 0) Message(b, message);
			}
		}

		public static void Run(float seconds) { for (int i = 0, n = Mathf.RoundToInt(seconds / FrameTime); i < n; i++) Frame(); }

		public static void SetPaused(bool paused)
		{
			foreach (GameObject g in SceneObjects().Where(g => g.activeInHierarchy).ToList())
			{
				Send(g, "OnApplicationPause", paused);
				Send(g, "OnApplicationFocus", !paused);
			}
		}
	}
}
