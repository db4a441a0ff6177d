// Stand-in for 2D Toolkit's sprite animation (plug-in, not available here): tk2dSpriteAnimation (a library of
// clips), tk2dSpriteAnimationClip, tk2dSpriteAnimationFrame and tk2dSpriteAnimator, which plays a clip on the
// sprite of its object through the frame loop (fps frames a second), raises AnimationEventTriggered on frames
// that trigger an event and AnimationCompleted when a clip that does not loop ends. A clip the library lacks
// plays as a clip of that name without frames, which ends at the next frame.
using System;
using UnityEngine;

[Serializable]
public class tk2dSpriteAnimationFrame
{
	public tk2dSpriteCollectionData spriteCollection;
	public int spriteId;
	public bool triggerEvent;
}

[Serializable]
public class tk2dSpriteAnimationClip
{
	public enum WrapMode { Loop, Once, Single }

	public string name = "";
	public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
	public float fps = 30f;
	public WrapMode wrapMode = WrapMode.Loop;
}

public class tk2dSpriteAnimation : MonoBehaviour
{
	public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];

	public tk2dSpriteAnimationClip GetClipByName(string name)
	{
		foreach (tk2dSpriteAnimationClip c in clips) if (c != null && c.name == name) return c;
		return null;
	}
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	public tk2dSpriteAnimation Library;
	public int defaultClipId;
	public bool playAutomatically;

	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int> AnimationEventTriggered;

	tk2dSpriteAnimationClip clip;
	bool reproduciendo, pausado;
	float tiempo;
	int fotograma = -1;

	public tk2dSpriteAnimationClip CurrentClip { get { return clip; } }
	public tk2dSpriteAnimationClip DefaultClip
	{
		get { return Library != null && defaultClipId >= 0 && defaultClipId < Library.clips.Length ? Library.clips[defaultClipId] : null; }
	}
	public bool Playing { get { return reproduciendo && !pausado; } }
	public bool Paused { get { return pausado; } }
	public tk2dBaseSprite Sprite { get { return GetComponent<tk2dBaseSprite>(); } }

	protected void Start() { if (playAutomatically && DefaultClip != null) Play(DefaultClip); }

	public tk2dSpriteAnimationClip GetClipByName(string name) { return Library != null ? Library.GetClipByName(name) : null; }

	public bool IsPlaying(string name) { return Playing && clip != null && clip.name == name; }

	/// <summary>Plays the current clip again, or the default one.</summary>
	public void Play() { Play(clip ?? DefaultClip); }
	public void Play(string name) { Play(GetClipByName(name) ?? new tk2dSpriteAnimationClip { name = name }); }
	public void Play(tk2dSpriteAnimationClip clip)
	{
		if (clip == null) return;
		this.clip = clip;
		reproduciendo = true;
		pausado = false;
		tiempo = 0f;
		fotograma = -1;
		Mostrar(0);
	}

	public void Stop() { reproduciendo = false; pausado = false; }
	public void Pause() { pausado = true; }
	public void Resume() { pausado = false; }

	public void SetFrame(int currFrame)
	{
		if (clip == null || clip.frames.Length == 0) return;
		int f = Mathf.Clamp(currFrame, 0, clip.frames.Length - 1);
		tiempo = f;
		Mostrar(f);
	}

	protected void Update()
	{
		if (!Playing || clip == null) return;
		int n = clip.frames.Length;
		if (n == 0 || clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Single) { Acabar(); return; }
		tiempo += Time.deltaTime * clip.fps;
		int f = (int)tiempo;
		if (clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Loop) Mostrar(f % n);
		else if (f < n) Mostrar(f);
		else { Mostrar(n - 1); Acabar(); }
	}

	void Mostrar(int f)
	{
		if (f == fotograma || f >= clip.frames.Length) return;
		fotograma = f;
		tk2dSpriteAnimationFrame d = clip.frames[f];
		tk2dBaseSprite s = Sprite;
		if (s != null && d != null)
		{
			if (d.spriteCollection != null) s.Collection = d.spriteCollection;
			s.spriteId = d.spriteId;
		}
		if (d != null && d.triggerEvent && AnimationEventTriggered != null) AnimationEventTriggered(this, clip, f);
	}

	void Acabar()
	{
		reproduciendo = false;
		if (AnimationCompleted != null) AnimationCompleted(this, clip);
	}
}
