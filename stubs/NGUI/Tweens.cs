// Stand-in for NGUI's tweens (plug-in, not available here): UITweener and its TweenPosition, TweenAlpha,
// TweenScale, TweenColor and TweenRotation, and UIPlayTween. A tween is a behaviour that, while enabled, moves
// its value from `from` to `to` over `duration` seconds (after `delay`) through the frame loop, as Once, Loop
// or PingPong, and runs its onFinished delegates when a Once tween reaches its end.
using System.Collections.Generic;
using AnimationOrTween;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style { Once, Loop, PingPong }

	/// <summary>The tween whose onFinished delegates are running.</summary>
	public static UITweener current;

	public Style style = Style.Once;
	/// <summary>Shapes the factor (by default a straight line; null also means straight).</summary>
	public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));
	public bool ignoreTimeScale = true;
	public float delay;
	public float duration = 1f;
	public int tweenGroup;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	bool empezado;
	float inicio, factor, porDelta = 1000f;

	public Transform cachedTransform { get { return transform; } }
	public float amountPerDelta
	{
		get
		{
			float a = duration > 0f ? 1f / duration : 1000f;
			if (porDelta != a) porDelta = porDelta < 0f ? -a : a;
			return porDelta;
		}
	}
	public float tweenFactor { get { return factor; } set { factor = Mathf.Clamp(value, 0f, 1f); } }
	public Direction direction { get { return amountPerDelta < 0f ? Direction.Reverse : Direction.Forward; } }

	protected virtual void Start() { Update(); }

	protected void Update()
	{
		float dt = ignoreTimeScale ? Motor.Paso : Time.deltaTime;  // Motor.Paso: real seconds a frame
		float ahora = ignoreTimeScale ? Time.realtimeSinceStartup : Time.time;
		if (!empezado) { empezado = true; inicio = ahora + delay; }
		if (ahora < inicio) return;

		factor += amountPerDelta * dt;
		if (style == Style.Loop)
		{
			if (factor > 1f) factor -= Mathf.Floor(factor);
		}
		else if (style == Style.PingPong)
		{
			if (factor > 1f) { factor = 1f - (factor - Mathf.Floor(factor)); porDelta = -porDelta; }
			else if (factor < 0f) { factor = -factor; factor -= Mathf.Floor(factor); porDelta = -porDelta; }
		}

		if (style == Style.Once && (duration == 0f || factor > 1f || factor < 0f))
		{
			factor = Mathf.Clamp(factor, 0f, 1f);
			Sample(factor, true);
			enabled = false;
			if (current == null)
			{
				current = this;
				try { EventDelegate.Execute(onFinished); }
				finally { current = null; }
			}
		}
		else Sample(factor, false);
	}

	public void Sample(float f, bool isFinished)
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

	/// <summary>Turns the direction around and plays.</summary>
	public void Toggle()
	{
		porDelta = factor > 0f ? -amountPerDelta : Mathf.Abs(amountPerDelta);
		enabled = true;
	}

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
	public bool worldSpace;

	public Vector3 value
	{
		get { return worldSpace ? transform.position : transform.localPosition; }
		set { if (worldSpace) transform.position = value; else transform.localPosition = value; }
	}
	protected override void OnUpdate(float f, bool isFinished) { value = Lerp(from, to, f); }
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one, to = Vector3.one;

	public Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }
	protected override void OnUpdate(float f, bool isFinished) { value = Lerp(from, to, f); }
}

public class TweenRotation : UITweener
{
	public Vector3 from, to;

	public Quaternion value { get { return transform.localRotation; } set { transform.localRotation = value; } }
	protected override void OnUpdate(float f, bool isFinished) { value = Quaternion.Euler(Lerp(from, to, f)); }
}

/// <summary>Fades the widget or panel of its object.</summary>
public class TweenAlpha : UITweener
{
	public float from = 1f, to = 1f;

	public float value
	{
		get { UIRect r = GetComponent<UIRect>(); return r != null ? r.alpha : 1f; }
		set { UIRect r = GetComponent<UIRect>(); if (r != null) r.alpha = value; }
	}
	protected override void OnUpdate(float f, bool isFinished) { value = Lerp(from, to, f); }
}

/// <summary>Tints the widget of its object.</summary>
public class TweenColor : UITweener
{
	public Color from = Color.white, to = Color.white;

	public Color value
	{
		get { UIWidget w = GetComponent<UIWidget>(); return w != null ? w.color : Color.black; }
		set { UIWidget w = GetComponent<UIWidget>(); if (w != null) { w.color = value; w.MarkAsChanged(); } }
	}
	protected override void OnUpdate(float f, bool isFinished)
	{
		value = new Color(Lerp(from.r, to.r, f), Lerp(from.g, to.g, f), Lerp(from.b, to.b, f), Lerp(from.a, to.a, f));
	}
}

/// <summary>Plays the tweens of a target (its own object by default) of one tween group together, and runs
/// onFinished when they have all finished.</summary>
public class UIPlayTween : MonoBehaviour
{
	public static UIPlayTween current;

	public GameObject tweenTarget;
	public int tweenGroup;
	public bool includeChildren;
	public Direction playDirection = Direction.Forward;
	public bool resetOnPlay;
	public EnableCondition ifDisabledOnPlay = EnableCondition.DoNothing;
	public DisableCondition disableWhenFinished = DisableCondition.DoNotDisable;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	int pendientes;
	Direction ultima;

	public void Play(bool forward)
	{
		GameObject go = tweenTarget == null ? gameObject : tweenTarget;
		if (!go.activeInHierarchy)
		{
			if (ifDisabledOnPlay != EnableCondition.EnableThenPlay) return;
			NGUITools.SetActive(go, true);
		}
		ultima = forward ? playDirection : (Direction)(-(int)playDirection);
		UITweener[] tweens = includeChildren ? go.GetComponentsInChildren<UITweener>(true) : go.GetComponents<UITweener>();
		List<UITweener> grupo = new List<UITweener>();
		foreach (UITweener tw in tweens) if (tw.tweenGroup == tweenGroup) grupo.Add(tw);
		pendientes = grupo.Count;
		if (pendientes == 0) { Acabar(); return; }
		foreach (UITweener tw in grupo)
		{
			EventDelegate.Add(tw.onFinished, UnoAcabado, true);
			if (playDirection == Direction.Toggle) tw.Toggle();
			else
			{
				if (resetOnPlay) { tw.Play(ultima == Direction.Forward); tw.ResetToBeginning(); }
				tw.Play(ultima == Direction.Forward);
			}
		}
	}

	void UnoAcabado() { if (--pendientes == 0) Acabar(); }

	void Acabar()
	{
		if (current != null) return;
		current = this;
		try { EventDelegate.Execute(onFinished); }
		finally { current = null; }
		if (disableWhenFinished != DisableCondition.DoNotDisable && (int)disableWhenFinished == (int)ultima)
			NGUITools.SetActive(tweenTarget == null ? gameObject : tweenTarget, false);
	}
}
