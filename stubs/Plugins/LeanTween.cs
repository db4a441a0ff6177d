// Stand-in for the LeanTween plug-in (not available here): the tweens are kept in a list that a hidden,
// kept-across-loads object steps every frame (scaled time by default, real time or frames if asked), on
// an ease curve, ping-ponging if asked, then calling their onComplete; a tween whose object is gone stops.
using System;
using System.Collections.Generic;
using Plugins;
using UnityEngine;

public enum LeanTweenType { linear, easeInOutQuad, easeInSine }

public class LTDescr
{
	internal GameObject trans;
	internal Action<float> aplicar;   // sets the value for a share of the way (after the ease)
	internal Func<float> leerInicio;  // reads the start value when the tween begins (null: fixed start)
	internal float desde, hasta, tiempo, pasado;
	internal bool empezado, pingPong, haciaAtras, porFrames, tiempoReal;
	internal LeanTweenType ease = LeanTweenType.linear;
	internal Action alTerminar;
	internal Action<object> alTerminarObj;
	internal object parametro;

	public LTDescr setEase(LeanTweenType easeType) { ease = easeType; return this; }
	public LTDescr setOnComplete(Action onComplete) { alTerminar = onComplete; return this; }
	public LTDescr setOnComplete(Action<object> onComplete) { alTerminarObj = onComplete; return this; }
	public LTDescr setOnCompleteParam(object onCompleteParam) { parametro = onCompleteParam; return this; }
	/// <summary>Goes there and back for ever.</summary>
	public LTDescr setLoopPingPong() { pingPong = true; return this; }
	/// <summary>Time and delay counted in frames.</summary>
	public LTDescr setUseFrames(bool useFrames) { porFrames = useFrames; return this; }
	/// <summary>Real time, not slowed by Time.timeScale.</summary>
	public LTDescr setUseEstimatedTime(bool useEstimatedTime) { tiempoReal = useEstimatedTime; return this; }
}

public static class LeanTween
{
	static readonly List<LTDescr> tweens = new List<LTDescr>();
	static LeanTweenMotor motor;
	static float ultimoReal;

	public static LTDescr move(GameObject gameObject, Vector3 to, float time)
	{
		Vector3 inicio = Vector3.zero;
		Transform t = gameObject.transform;
		return Nuevo(gameObject, time, 0f, 1f, () => { inicio = t.position; return 0f; }, e => t.position = inicio + (to - inicio) * e);
	}

	public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
	{
		Transform t = gameObject.transform;
		return Nuevo(gameObject, time, 0f, to, () => t.localPosition.y, y => { Vector3 p = t.localPosition; p.y = y; t.localPosition = p; });
	}

	public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
	{
		return Nuevo(gameObject, time, from, to, null, callOnUpdate);
	}

	/// <summary>Stops the object's tweens, without their onComplete.</summary>
	public static void cancel(GameObject gameObject)
	{
		tweens.RemoveAll(d => d.trans == gameObject);
	}

	public static void cancelAll()
	{
		tweens.Clear();
	}

	static LTDescr Nuevo(GameObject go, float tiempo, float desde, float hasta, Func<float> leerInicio, Action<float> aplicar)
	{
		LTDescr d = new LTDescr { trans = go, tiempo = tiempo, desde = desde, hasta = hasta, leerInicio = leerInicio, aplicar = aplicar };
		tweens.Add(d);
		if (motor == null)
		{
			GameObject g = new GameObject("~LeanTween");
			UnityEngine.Object.DontDestroyOnLoad(g);
			motor = g.AddComponent<LeanTweenMotor>();
			ultimoReal = Time.realtimeSinceStartup;
		}
		return d;
	}

	internal static void Paso()
	{
		float real = Time.realtimeSinceStartup, dtReal = real - ultimoReal;
		ultimoReal = real;
		foreach (LTDescr d in tweens.ToArray())
		{
			if (!tweens.Contains(d)) continue;
			if (d.trans == null) { tweens.Remove(d); continue; }
			float dt = d.porFrames ? 1f : d.tiempoReal ? dtReal : Time.deltaTime;
			if (!d.empezado)
			{
				// The start value is read on the first step, as the object stands then.
				d.empezado = true;
				if (d.leerInicio != null) d.desde = d.leerInicio();
				dt = 0f;
			}
			d.pasado += dt;
			bool fin = d.tiempo <= 0f || d.pasado >= d.tiempo;
			float t = fin ? 1f : d.pasado / d.tiempo;
			if (d.haciaAtras) t = 1f - t;
			d.aplicar(d.desde + (d.hasta - d.desde) * Suavizado.Aplicar(d.ease.ToString(), t));
			if (!fin) continue;
			if (d.pingPong) { d.pasado = 0f; d.haciaAtras = !d.haciaAtras; continue; }
			tweens.Remove(d);
			if (d.alTerminar != null) d.alTerminar();
			else d.alTerminarObj?.Invoke(d.parametro);
		}
	}
}

/// <summary>The hidden object that steps LeanTween's tweens each frame.</summary>
internal sealed class LeanTweenMotor : MonoBehaviour
{
	void Update() { LeanTween.Paso(); }
}
