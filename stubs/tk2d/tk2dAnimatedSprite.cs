// Stand-in for 2D Toolkit's animated sprite and animation library: clips of sprite names played at a frame rate on game time.
using UnityEngine;

public class tk2dSpriteAnimationClip
{
	/// <summary>
	/// Only Loop and Once exist here. In 2D Toolkit the clip also has modes such as PingPong and
	/// Single, and its frames are frame objects holding a collection and sprite id rather than
	/// sprite names.
	/// </summary>
	public enum WrapMode { Loop, Once }

	public string name;
	public float fps;
	public string[] frames;
	public WrapMode wrapMode;

	public tk2dSpriteAnimationClip(string name, float fps, WrapMode wrapMode, params string[] frames)
	{
		this.name = name;
		this.fps = fps;
		this.wrapMode = wrapMode;
		this.frames = frames;
	}
}

public class tk2dSpriteAnimation
{
	public tk2dSpriteAnimationClip[] clips;

	public static tk2dSpriteAnimation Create(params tk2dSpriteAnimationClip[] clips)
	{
		return new tk2dSpriteAnimation { clips = clips };
	}

	public int GetClipIdByName(string name)
	{
		for (int i = 0; i < clips.Length; i++)
			if (clips[i].name == name) return i;
		return -1;
	}
}

public class tk2dAnimatedSprite : tk2dSprite
{
	public delegate void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId);

	public tk2dSpriteAnimation anim;
	public int clipId;
	public bool playAutomatically;
	public AnimationCompleteDelegate animationCompleteDelegate;

	tk2dSpriteAnimationClip currentClip;
	bool paused;
	float clipTime;
	int frame;

	public bool Playing { get { return currentClip != null; } }

	void Start()
	{
		if (playAutomatically) Play(clipId);
	}

	public void Play() { Play(clipId); }

	public void Play(string name)
	{
		int id = anim != null ? anim.GetClipIdByName(name) : -1;
		if (id < 0) Debug.LogWarning("Play - clip not found: " + name);
		else Play(id);
	}

	public void Play(int id)
	{
		if (anim == null || id < 0 || id >= anim.clips.Length) return;
		clipId = id;
		currentClip = anim.clips[id];
		paused = false;
		clipTime = 0f;
		frame = 0;
		if (currentClip.frames.Length > 0) SetSprite(currentClip.frames[0]);
	}

	public void Pause() { paused = true; }

	public void Resume() { paused = false; }

	public void Stop() { currentClip = null; }

	void Update()
	{
		if (currentClip == null || paused || currentClip.frames.Length == 0) return;
		clipTime += Time.deltaTime;
		int n = currentClip.frames.Length, f = (int)(clipTime * currentClip.fps);
		if (currentClip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Once && f >= n)
		{
			if (frame != n - 1) SetSprite(currentClip.frames[n - 1]);
			currentClip = null;
			if (animationCompleteDelegate != null) animationCompleteDelegate(this, clipId);
			return;
		}
		if (f >= n) clipTime -= n / currentClip.fps;
		f %= n;
		if (f != frame) SetSprite(currentClip.frames[f]);
		frame = f;
	}
}
