// Stand-in for 2D Toolkit's sprite animation (plug-in, not available here): tk2dSpriteAnimationClip,
// tk2dSpriteAnimationFrame and tk2dSpriteAnimator. No animation library is loaded here, so a clip played by
// name has no frames: it plays until the animator's next Update, then ends, and no frame raises
// AnimationEventTriggered.
using System;
using UnityEngine;

/// <summary>A frame of a clip; the clips have none here.</summary>
public class tk2dSpriteAnimationFrame { }

public class tk2dSpriteAnimationClip
{
	public string name = "";
	public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
	public float fps = 30f;
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	/// <summary>Set by the game; never raised here, as the clips have no frames.</summary>
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int> AnimationEventTriggered;

	tk2dSpriteAnimationClip clip;
	bool reproduciendo, pausado;

	public tk2dSpriteAnimationClip CurrentClip { get { return clip; } }

	public bool IsPlaying(string name) { return reproduciendo && !pausado && clip != null && clip.name == name; }

	/// <summary>Plays the current clip again.</summary>
	public void Play() { if (clip != null) Empezar(clip); }
	public void Play(string name) { Empezar(new tk2dSpriteAnimationClip { name = name }); }

	void Empezar(tk2dSpriteAnimationClip c)
	{
		clip = c;
		reproduciendo = true;
		pausado = false;
	}

	public void Stop() { reproduciendo = false; pausado = false; }
	public void Pause() { pausado = true; }
	public void Resume() { pausado = false; }
	/// <summary>The clip has no frame to show.</summary>
	public void SetFrame(int currFrame) { }

	/// <summary>A clip without frames ends at the first Update it plays in.</summary>
	protected void Update() { if (!pausado) reproduciendo = false; }
}
