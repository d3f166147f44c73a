// Stand-in for UnityEngine's renderers, materials, textures, text assets, audio, animation and cameras:
// plain data with the obvious behaviour; nothing is drawn or heard.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		/// <summary>
		/// Only PNG is taken; Unity's LoadImage also reads JPEG.
		/// </summary>
		public bool LoadImage(byte[] data)
		{
			// A PNG's size sits in its IHDR chunk; the pixels are not decoded (nothing is drawn).
			if (data == null || data.Length < 24 || data[1] != 'P') return false;
			width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
			height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			return true;
		}
	}

	public class Material : Object
	{
		public Texture mainTexture;
		public Color color = Color.white;
		public Material() { name = "Material"; }
		public Material(Material source) { name = source.name; mainTexture = source.mainTexture; color = source.color; }
	}

	public class TextAsset : Object
	{
		public string text { get; private set; }
		public TextAsset(string text) { this.text = text; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial = new Material();
		internal bool seen;
		/// <summary>
		/// Unity's getter returns a per-renderer copy; this gives the shared material, so edits
		/// reach every renderer using it.
		/// </summary>
		public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
		public Material[] materials { get { return new[] { sharedMaterial }; } set { sharedMaterial = value.FirstOrDefault(); } }
	}

	public class MeshRenderer : Renderer { }

	public class AudioClip : Object
	{
		public float length = 1f;
		public AudioClip() { }
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	public static class AudioListener
	{
		public static float volume = 1f;
		public static bool pause;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f;
		public bool loop, mute, playOnAwake = true;
		float startedAt = -1f;
		bool paused;
		public bool isPlaying
		{
			get { return startedAt >= 0f && !paused && (loop || clip == null || Time.realtimeSinceStartup - startedAt < clip.length / Mathf.Max(0.01f, Mathf.Abs(pitch))); }
		}
		public void Play() { startedAt = Time.realtimeSinceStartup; paused = false; }
		/// <summary>
		/// The delay is ignored; Unity waits that many samples.
		/// </summary>
		public void Play(ulong delay) { Play(); }
		public void PlayOneShot(AudioClip c) { }
		public void PlayOneShot(AudioClip c, float volumeScale) { }
		public void Stop() { startedAt = -1f; }
		public void Pause() { paused = true; }
	}

	public class Animation : Behaviour
	{
		public string clip = "";
		public bool playAutomatically = true;
		string playing;
		public bool isPlaying { get { return playing != null; } }
		public bool IsPlaying(string name) { return playing == name; }
		public bool Play() { return Play(clip); }
		/// <summary>
		/// Any name succeeds and plays until Stop; Unity returns false for a missing clip.
		/// </summary>
		public bool Play(string animation) { playing = animation; return true; }
		public void Stop() { playing = null; }
	}

	// A plain top-down camera: it looks down the y axis; orthographicSize world units span half the screen height.
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f, fieldOfView = 60f, depth;
		public static Camera main
		{
			get { return (Camera)Object.FindObjectsOfType(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera"); }
		}
		public static Camera mainCamera { get { return main; } }
		float PixelsPerUnit { get { return Screen.height / 2f / orthographicSize; } }
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(Screen.width / 2f + (p.x - c.x) * PixelsPerUnit, Screen.height / 2f + (p.z - c.z) * PixelsPerUnit, c.y - p.y);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (s.x - Screen.width / 2f) / PixelsPerUnit, c.y - s.z, c.z + (s.y - Screen.height / 2f) / PixelsPerUnit);
		}

		// OnBecameVisible / OnBecameInvisible when a renderer's object comes into the main camera's view or leaves it.
		internal static void CheckVisibility()
		{
			Camera cam = main;
			if (cam == null) return;
			foreach (Renderer r in Object.FindObjectsOfType(typeof(Renderer)).Cast<Renderer>().ToList())
			{
				Vector3 s = cam.WorldToScreenPoint(r.transform.position);
				// Only the object's position counts, for the main camera alone; Unity tests the
				// renderer's bounds against every camera.
				bool inView = r.enabled && s.x >= 0f && s.x <= Screen.width && s.y >= 0f && s.y <= Screen.height;
				if (inView == r.seen) continue;
				r.seen = inView;
				r.gameObject.SendMessage(inView ? "OnBecameVisible" : "OnBecameInvisible", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
