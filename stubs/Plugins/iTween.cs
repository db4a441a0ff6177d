// Stand-in for the iTween plug-in (not available here): each tween is an iTween component added to the
// moved object, which changes the value frame by frame (after "delay", over "time" or at "speed", on an
// ease curve, looping if asked) and sends "onupdate"/"oncomplete" by name to their targets. Argument names
// are read in any case, as iTween does.
using System;
using System.Collections;
using System.Collections.Generic;
using Plugins;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeOutQuad, easeInOutQuad, easeOutExpo, easeInOutBack }
	public enum LoopType { none, loop, pingPong }

	string tipo;          // "move", "rotate", "value", "shake"
	Hashtable args;
	float tiempo, retardo, transcurrido;
	string curva;
	LoopType bucle;
	bool haciaAtras, empezado, terminado, tiempoReal;
	float ultimoReal;
	Vector3 desde, hasta;
	Vector3[] camino;
	float valorDesde, valorHasta;

	/// <summary>A Hashtable of the name/value pairs given in turn.</summary>
	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable(args.Length / 2);
		if (args.Length % 2 != 0) { Debug.LogError("Tween Error: Hash requires an even number of arguments!"); return null; }
		for (int i = 0; i < args.Length - 1; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Lanzar(target, "move", args); }
	public static void RotateBy(GameObject target, Hashtable args) { Lanzar(target, "rotate", args); }
	public static void ValueTo(GameObject target, Hashtable args) { Lanzar(target, "value", args); }
	public static void ShakePosition(GameObject target, Vector3 amount, float time)
	{
		Lanzar(target, "shake", Hash("amount", amount, "time", time));
	}

	/// <summary>Destroys every tween running on the object, without their oncomplete.</summary>
	public static void Stop(GameObject target)
	{
		foreach (iTween t in target.GetComponents<iTween>()) t.Parar();
	}

	/// <summary>One step of a move towards a position that may change every frame (called each frame, no
	/// ease): eases in smoothly over "time"; "looktarget" (or "orienttopath") turns the object to face it.</summary>
	public static void MoveUpdate(GameObject target, Hashtable args)
	{
		args = Limpiar(args);
		Transform tr = target.transform;
		Vector3 a = tr.position, b = Destino(tr, args, a);
		float t = Num(args, "time", 1f), dt = Time.deltaTime;
		if (t <= 0f) tr.position = b;
		else
		{
			// A smoothed step with no speed carried from the previous call, as iTween's MoveUpdate makes.
			float w = 2f / t, x = w * dt;
			float e = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
			tr.position = b + (a - b) * ((1f + w * dt) * e);
		}
		object mira = args["looktarget"] ?? (Bool(args, "orienttopath", false) ? (object)b : null);
		if (mira != null) Mirar(tr, mira is Transform mt ? mt.position : (Vector3)mira, a);
	}

	/// <summary>Draws a line through the points: an editor gizmo, with nothing to draw on here.</summary>
	public static void DrawLine(Transform[] line, Color color) { }

	static Hashtable Limpiar(Hashtable args)
	{
		Hashtable h = new Hashtable();
		if (args != null) foreach (DictionaryEntry e in args) h[e.Key.ToString().ToLowerInvariant()] = e.Value;
		return h;
	}

	static float Num(Hashtable a, string k, float def) { return a[k] == null ? def : Convert.ToSingle(a[k]); }
	static bool Bool(Hashtable a, string k, bool def) { return a[k] == null ? def : (bool)a[k]; }

	static Vector3 Destino(Transform tr, Hashtable a, Vector3 actual)
	{
		Vector3 d = a["position"] is Transform t ? t.position : a["position"] is Vector3 v ? v : actual;
		if (a["x"] != null) d.x = Num(a, "x", 0f);
		if (a["y"] != null) d.y = Num(a, "y", 0f);
		if (a["z"] != null) d.z = Num(a, "z", 0f);
		return d;
	}

	/// <summary>Turns the object so its forward axis points at the target, its up axis kept up (a LookAt).</summary>
	static void Mirar(Transform tr, Vector3 objetivo, Vector3 desdePos)
	{
		Vector3 d = objetivo - tr.position;
		if (d.sqrMagnitude < 1e-8f) d = objetivo - desdePos;
		if (d.sqrMagnitude < 1e-8f) return;
		double gr = 180.0 / Math.PI;
		tr.eulerAngles = new Vector3((float)(-Math.Atan2(d.y, Math.Sqrt(d.x * d.x + d.z * d.z)) * gr), (float)(Math.Atan2(d.x, d.z) * gr), 0f);
	}

	static void Lanzar(GameObject target, string tipo, Hashtable args)
	{
		iTween t = target.AddComponent<iTween>();
		t.tipo = tipo;
		t.args = Limpiar(args);
		t.retardo = Num(t.args, "delay", 0f);
		t.tiempo = Num(t.args, "time", 1f);
		object ease = t.args["easetype"];
		t.curva = ease == null ? EaseType.easeOutExpo.ToString() : ease is EaseType et ? et.ToString() : Enum.Parse(typeof(EaseType), ease.ToString(), true).ToString();
		object loop = t.args["looptype"];
		t.bucle = loop == null ? LoopType.none : loop is LoopType lt ? lt : (LoopType)Enum.Parse(typeof(LoopType), loop.ToString(), true);
		t.tiempoReal = Bool(t.args, "ignoretimescale", false);
		t.ultimoReal = Time.realtimeSinceStartup;
	}

	void Parar()
	{
		terminado = true;
		Destroy(this);
	}

	void Empezar()
	{
		empezado = true;
		// A tween of the same kind already running on the object gives way to this one.
		foreach (iTween otro in GetComponents<iTween>())
			if (otro != this && otro.tipo == tipo && otro.empezado && !otro.terminado) otro.Parar();
		Transform tr = transform;
		switch (tipo)
		{
			case "move":
				desde = tr.position;
				if (args["path"] != null)
				{
					List<Vector3> ps = new List<Vector3>();
					if (Bool(args, "movetopath", true)) ps.Add(desde);
					foreach (object p in (IEnumerable)args["path"]) ps.Add(p is Transform pt ? pt.position : (Vector3)p);
					camino = ps.ToArray();
					hasta = camino[camino.Length - 1];
				}
				else hasta = Destino(tr, args, desde);
				if (args["speed"] != null) tiempo = Largo() / Math.Max(Num(args, "speed", 1f), 1e-6f);
				break;
			case "rotate":
				desde = tr.localEulerAngles;
				hasta = desde + new Vector3(Num(args, "x", 0f), Num(args, "y", 0f), Num(args, "z", 0f)) * 360f;
				break;
			case "value":
				valorDesde = Num(args, "from", 0f);
				valorHasta = Num(args, "to", 0f);
				break;
			case "shake":
				desde = tr.position;
				hasta = (Vector3)args["amount"];
				break;
		}
	}

	float Largo()
	{
		if (camino == null) return Vector3.Distance(desde, hasta);
		float l = 0f;
		Vector3 prev = Punto(0f);
		int pasos = camino.Length * 20;
		for (int i = 1; i <= pasos; i++) { Vector3 p = Punto(i / (float)pasos); l += Vector3.Distance(prev, p); prev = p; }
		return l;
	}

	/// <summary>The point at a share u of the path: a Catmull-Rom curve through its points, the ends extended straight.</summary>
	Vector3 Punto(float u)
	{
		int n = camino.Length - 1;
		if (n <= 0) return camino[0];
		int i = Math.Min((int)Math.Floor(u * n), n - 1);
		float s = u * n - i;
		Vector3 b = camino[i], c = camino[i + 1];
		Vector3 a = i > 0 ? camino[i - 1] : b + (b - c);
		Vector3 d = i + 2 <= n ? camino[i + 2] : c + (c - b);
		return 0.5f * ((-a + 3f * b - 3f * c + d) * (s * s * s) + (2f * a - 5f * b + 4f * c - d) * (s * s) + (-a + c) * s + 2f * b);
	}

	void Update()
	{
		if (terminado) return;
		float real = Time.realtimeSinceStartup;
		float dt = tiempoReal ? real - ultimoReal : Time.deltaTime;
		ultimoReal = real;
		if (!empezado)
		{
			retardo -= dt;
			if (retardo > 0f) return;
			Empezar();
			dt = 0f;
		}
		transcurrido += dt;
		bool fin = tiempo <= 0f || transcurrido >= tiempo;
		float t = fin ? 1f : transcurrido / tiempo;
		Aplicar(haciaAtras ? 1f - t : t, fin);
		Avisar("onupdate", tipo == "value" ? (object)Valor(haciaAtras ? 1f - t : t) : args["onupdateparams"]);
		if (!fin) return;
		if (bucle != LoopType.none)
		{
			transcurrido = 0f;
			if (bucle == LoopType.pingPong) haciaAtras = !haciaAtras;
			return;
		}
		Parar();
		Avisar("oncomplete", args["oncompleteparams"]);
	}

	float Valor(float t) { return valorDesde + (valorHasta - valorDesde) * Suavizado.Aplicar(curva, t); }

	void Aplicar(float t, bool fin)
	{
		float e = Suavizado.Aplicar(curva, t);
		Transform tr = transform;
		switch (tipo)
		{
			case "move": tr.position = camino != null ? Punto(e) : desde + (hasta - desde) * e; break;
			case "rotate": tr.localEulerAngles = desde + (hasta - desde) * e; break;
			case "shake":
				// Random offsets within the amount, shrinking to none at the end, where the object is back in place.
				float k = 1f - t;
				tr.position = fin ? desde : desde + new Vector3(
					UnityEngine.Random.Range(-hasta.x, hasta.x) * k, UnityEngine.Random.Range(-hasta.y, hasta.y) * k, UnityEngine.Random.Range(-hasta.z, hasta.z) * k);
				break;
		}
	}

	void Avisar(string evento, object parametro)
	{
		if (!(args[evento] is string metodo)) return;
		GameObject destino = args[evento + "target"] as GameObject ?? gameObject;
		if (destino == null) return;
		if (parametro == null) destino.SendMessage(metodo, SendMessageOptions.DontRequireReceiver);
		else destino.SendMessage(metodo, parametro, SendMessageOptions.DontRequireReceiver);
	}
}
