// Helpers that keep the scene and prefab builders compact: objects, children, buttons, labels, sprites, colliders.
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Build
{
	/// <summary>
	/// Creates the object, puts it under parent's transform when one is given and sets the tag only
	/// when one is given. The layer is always set, 0 by default. Deactivation comes last, so the
	/// object is fully set up before it is switched off.
	/// </summary>
	public static GameObject Go(string name, GameObject parent = null, bool active = true, string tag = null, int layer = 0)
	{
		var g = new GameObject(name);
		if (parent != null) g.transform.parent = parent.transform;
		if (tag != null) g.tag = tag;
		g.layer = layer;
		if (!active) g.SetActive(false);
		return g;
	}

	public static GameObject Child(this GameObject parent, string name, bool active = true) { return Go(name, parent, active); }

	/// <summary>
	/// Runs init on the new component before returning it. This lets callers set fields inline and
	/// still chain on the component; a null init only adds the component.
	/// </summary>
	public static T Add<T>(this GameObject g, Action<T> init = null) where T : Component
	{
		T c = g.AddComponent<T>();
		init?.Invoke(c);
		return c;
	}

	/// <summary>
	/// Sets the local position, so the coordinates are relative to the parent set earlier. Returns
	/// the same object so calls can chain.
	/// </summary>
	public static GameObject At(this GameObject g, float x, float y, float z)
	{
		g.transform.localPosition = new Vector3(x, y, z);
		return g;
	}

	// An NGUI button: a tap sends function to target (the button's own object when null).
	public static GameObject Button(GameObject parent, string name, GameObject target, string function, bool active = true,
		UIButtonMessage.Trigger trigger = UIButtonMessage.Trigger.OnClick)
	{
		GameObject b = Go(name, parent, active);
		// The collider is what lets a tap reach the button.
		b.Add<BoxCollider>();
		b.Add<UIButtonMessage>(m => { m.target = target; m.functionName = function; m.trigger = trigger; });
		return b;
	}

	public static UILabel Label(GameObject parent, string name, string text = "", bool active = true)
	{
		return Go(name, parent, active).Add<UILabel>(l => l.text = text);
	}

	public static UISprite Sprite(GameObject parent, string name, string spriteName = "", bool active = true)
	{
		return Go(name, parent, active).Add<UISprite>(s => s.spriteName = spriteName);
	}

	/// <summary>
	/// Builds the sprite's collection from the given sprite names inside init, so the sprite has
	/// its collection as soon as Tk returns.
	/// </summary>
	public static T Tk<T>(GameObject g, params string[] names) where T : tk2dSprite
	{
		return g.Add<T>(s => s.Collection = tk2dSpriteCollectionData.Create(names));
	}

	public static UIAtlas Atlas(string name)
	{
		// The atlas is built through Engine.Prefab and gets a 1x1 texture named after the atlas on
		// its sprite material.
		GameObject g = Engine.Prefab(() => Go(name));
		UIAtlas a = g.Add<UIAtlas>();
		a.spriteMaterial.mainTexture = new Texture2D(1, 1) { name = name };
		return a;
	}

	public static BoxCollider Box(this GameObject g, float x, float y, float z, bool trigger = false)
	{
		return g.Add<BoxCollider>(c => { c.size = new Vector3(x, y, z); c.isTrigger = trigger; });
	}

	public static AudioSource Sound(this GameObject g, string clip, float length = 1f)
	{
		// The clip takes the given name and length in seconds. Play on awake is off, so the sound
		// plays only when a script starts it.
		return g.Add<AudioSource>(s => { s.clip = new AudioClip(clip, length); s.playOnAwake = false; });
	}

	/// <summary>
	/// Resource and Prefab both register make under path; Prefab only narrows the factory to a
	/// GameObject.
	/// </summary>
	public static void Resource(string path, Func<Object> make) { Engine.RegisterResource(path, make); }
	public static void Prefab(string path, Func<GameObject> make) { Engine.RegisterResource(path, make); }
}
