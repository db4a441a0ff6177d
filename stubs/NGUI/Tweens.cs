// Stand-in for NGUI's tweens (plug-in, not available here): UITweener and its TweenPosition, TweenAlpha,
// TweenScale, TweenColor and TweenRotation, and UIPlayTween. A tween is a behaviour that, while enabled, moves
// its value from `from` to `to` over `duration` real seconds (after `delay`) through the frame loop, once, and
// runs its onFinished delegates when it reaches its end.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	/// <summary>The tween whose onFinished delegates are running.</summary>
	static UITweener current;

	/// <summary>Shapes the factor (by default a straight line; null also means straight).</summary>
	public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));
	public float delay;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	bool empezado;
	float inicio, factor, porDelta = 1000f;

	public Transform cachedTransform { get { return transform; } }
	float amountPerDelta
	{
		get
		{
			float a = duration > 0f ? 1f / duration : 1000f;
			if (porDelta != a) porDelta = porDelta < 0f ? -a : a;
			return porDelta;
		}
	}

	protected virtual void Start() { Update(); }

	protected void Update()
	{
		float ahora = Time.realtimeSinceStartup;
		if (!empezado) { empezado = true; inicio = ahora + delay; }
		if (ahora < inicio) return;

		factor += amountPerDelta * Motor.Paso;  // Motor.Paso: real seconds a frame
		if (duration == 0f || factor > 1f || factor < 0f)
		{
			factor = Mathf.Clamp(factor, 0f, 1f);
			Sample(factor, true);
			enabled = false;
			// As NGUI: a tween that another's callback plays runs its own callbacks too; only one
			// that ends again from its own callbacks does not.
			if (current != this)
			{
				UITweener antes = current;
				current = this;
				try { EventDelegate.Execute(onFinished); }
				finally { current = antes; }
			}
		}
		else Sample(factor, false);
	}

	void Sample(float f, bool isFinished)
	{
		float v = Mathf.Clamp(f, 0f, 1f);
		if (animationCurve != null) v = animationCurve.Evaluate(v);
		OnUpdate(v, isFinished);
	}

	/// <summary>Plays from where it is, towards `to` (forward) or `from`.</summary>
	public void Play(bool forward)
	{
		porDelta = Mathf.Abs(amountPerDelta);
		if (!forward) porDelta = -porDelta;
		enabled = true;
		Update();
	}
	/// <summary>Old form of PlayForward.</summary>
	public void Play() { Play(true); }
	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }

	/// <summary>Back to the start of the current direction (the delay counts again).</summary>
	public void ResetToBeginning()
	{
		empezado = false;
		factor = amountPerDelta < 0f ? 1f : 0f;
		Sample(factor, false);
	}

	/// <summary>Stops where it is.</summary>
	public void Stop()
	{
		empezado = false;
		enabled = false;
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	internal static float Lerp(float a, float b, float t) { return a + (b - a) * t; }
	internal static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * t; }
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;

	protected override void OnUpdate(float f, bool isFinished) { transform.localPosition = Lerp(from, to, f); }
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one, to = Vector3.one;

	protected override void OnUpdate(float f, bool isFinished) { transform.localScale = Lerp(from, to, f); }
}

public class TweenRotation : UITweener
{
	public Vector3 from, to;

	protected override void OnUpdate(float f, bool isFinished) { transform.localRotation = Quaternion.Euler(Lerp(from, to, f)); }
}

/// <summary>Fades the widget or panel of its object.</summary>
public class TweenAlpha : UITweener
{
	public float from = 1f, to = 1f;

	protected override void OnUpdate(float f, bool isFinished)
	{
		UIRect r = GetComponent<UIRect>();
		if (r != null) r.alpha = Lerp(from, to, f);
	}
}

/// <summary>Tints the widget of its object.</summary>
public class TweenColor : UITweener
{
	public Color from = Color.white, to = Color.white;

	protected override void OnUpdate(float f, bool isFinished)
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w == null) return;
		w.color = new Color(Lerp(from.r, to.r, f), Lerp(from.g, to.g, f), Lerp(from.b, to.b, f), Lerp(from.a, to.a, f));
		w.MarkAsChanged();
	}
}

/// <summary>Plays the tweens of a target (its own object by default) together.</summary>
public class UIPlayTween : MonoBehaviour
{
	public GameObject tweenTarget;

	/// <summary>Plays the target's tweens forward or back; a target that is not active plays nothing.</summary>
	public void Play(bool forward)
	{
		GameObject go = tweenTarget == null ? gameObject : tweenTarget;
		if (!go.activeInHierarchy) return;
		foreach (UITweener tw in go.GetComponents<UITweener>()) tw.Play(forward);
	}
}
