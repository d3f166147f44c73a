// Stand-in for iTween: MoveTo and AudioTo tweens (linear) run by a component on the target, advanced each frame; drawing does nothing.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{

	string type;
	Hashtable args;
	float time = 1f, elapsed;
	bool realTime;
	Vector3 fromPos, toPos;
	AudioSource source;
	float fromVolume, toVolume, fromPitch, toPitch;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable();
		if (args.Length % 2 != 0) Debug.LogError("iTween.Hash needs key/value pairs");
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "move", args); }

	public static void AudioTo(GameObject target, Hashtable args) { Launch(target, "audio", args); }

	public static void DrawLine(Transform[] line) { }

	static void Launch(GameObject target, string type, Hashtable args)
	{
		foreach (iTween old in target.GetComponents<iTween>())
			if (old.type == type) { old.enabled = false; Destroy(old); }
		iTween t = target.AddComponent<iTween>();
		t.type = type;
		t.args = args;
	}

	static Vector3 Point(object o)
	{
		return o is Transform ? ((Transform)o).position : (Vector3)o;
	}

	static float Float(object o)
	{
		return System.Convert.ToSingle(o);
	}

	/// <summary>
	/// Only ignoretimescale, time, speed, position, looktarget, audiosource, volume, pitch and the
	/// oncomplete keys are read. Keys that iTween itself honours, such as delay, easetype and
	/// looptype, are ignored here.
	/// </summary>
	void Start()
	{
		realTime = args.Contains("ignoretimescale") && (bool)args["ignoretimescale"];
		if (args.Contains("time")) time = Float(args["time"]);
		if (type == "move")
		{
			fromPos = transform.position;
			toPos = Point(args["position"]);
			if (args.Contains("speed")) time = Vector3.Distance(fromPos, toPos) / Float(args["speed"]);
		}
		else
		{
			source = args.Contains("audiosource") ? (AudioSource)args["audiosource"] : GetComponent<AudioSource>();
			fromVolume = source.volume;
			fromPitch = source.pitch;
			toVolume = args.Contains("volume") ? Float(args["volume"]) : fromVolume;
			toPitch = args.Contains("pitch") ? Float(args["pitch"]) : fromPitch;
		}
	}

	void Update()
	{
		elapsed += realTime ? Time.unscaledDeltaTime : Time.deltaTime;
		float p = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
		if (type == "move")
		{
			transform.position = Vector3.Lerp(fromPos, toPos, p);
			if (args.Contains("looktarget")) transform.LookAt(Point(args["looktarget"]));
		}
		else if (source != null)
		{
			source.volume = Mathf.Lerp(fromVolume, toVolume, p);
			source.pitch = Mathf.Lerp(fromPitch, toPitch, p);
		}
		if (p < 1f) return;
		enabled = false;
		Destroy(this);
		if (args.Contains("oncomplete"))
		{
			GameObject to = args.Contains("oncompletetarget") ? (GameObject)args["oncompletetarget"] : gameObject;
			if (args.Contains("oncompleteparams")) to.SendMessage((string)args["oncomplete"], args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
			else to.SendMessage((string)args["oncomplete"], SendMessageOptions.DontRequireReceiver);
		}
	}
}
