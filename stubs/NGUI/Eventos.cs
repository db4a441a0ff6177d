// Stand-in for NGUI's events (plug-in, not available here): EventDelegate (a method named on a script as the
// inspector sets it, with its parameters, run by reflection, and the Callback delegate type that the game uses for its own
// callbacks), UICamera.Notify (sends an event message such as "OnClick" to an object, as NGUI's event system
// does for a touch), UIButton and UIEventTrigger (run their onClick delegates on "OnClick"), UIInput (a text
// field showing its value on its label) and NGUITools.
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();

	MonoBehaviour objetivo;
	string metodo;
	object[] parametros;

	/// <summary>The method of that name (no parameters, public or not) on the target, as set in the inspector.</summary>
	public EventDelegate(MonoBehaviour target, string methodName) { objetivo = target; metodo = methodName; }

	/// <summary>The method of that name taking these values, as the inspector sets its parameters.</summary>
	public EventDelegate(MonoBehaviour target, string methodName, params object[] parameters) : this(target, methodName) { parametros = parameters; }

	public bool Execute()
	{
		if (objetivo == null || string.IsNullOrEmpty(metodo)) return false;
		System.Type[] tipos = parametros == null ? System.Type.EmptyTypes : System.Array.ConvertAll(parametros, p => p.GetType());
		for (System.Type t = objetivo.GetType(); t != null; t = t.BaseType)
		{
			MethodInfo m = t.GetMethod(metodo, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, tipos, null);
			if (m == null) continue;
			try { m.Invoke(objetivo, parametros); }
			catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
			return true;
		}
		Debug.LogError("EventDelegate: " + objetivo.GetType() + " has no method " + metodo + "()");
		return false;
	}

	/// <summary>Runs each delegate of the list (an exception is logged and the rest still run).</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count;)
		{
			EventDelegate del = list[i];
			if (del != null)
			{
				try { del.Execute(); }
				catch (System.Exception e) { Debug.LogError(e.ToString()); }
				if (i < list.Count && list[i] != del) continue;
			}
			++i;
		}
	}
}

/// <summary>NGUI's event system. The host stands in for the touches and sends their events through Notify.</summary>
public class UICamera : MonoBehaviour
{
	static bool notificando;

	/// <summary>Sends funcName (with obj, if the receiver takes it) to the scripts of an active go.</summary>
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (notificando || go == null || !go.activeInHierarchy) return;
		notificando = true;
		try { go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver); }
		finally { notificando = false; }
	}
}

public class UIButton : UIWidgetContainer
{
	/// <summary>The button whose onClick delegates are running.</summary>
	static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();
	bool habilitado = true;

	/// <summary>Whether it takes clicks: it and its collider (if it has one) are enabled.</summary>
	public bool isEnabled
	{
		get { Collider c = collider; return enabled && (c != null ? c.enabled : habilitado); }
		set { Collider c = collider; if (c != null) c.enabled = value; habilitado = value; }
	}

	protected void OnClick()
	{
		if (current != null || !isEnabled) return;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = null; }
	}
}

public class UIEventTrigger : MonoBehaviour
{
	static UIEventTrigger current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	protected void OnClick()
	{
		if (current != null) return;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = null; }
	}
}

/// <summary>A text field: its value, passed through onValidate character by character, shows on its label
/// (the label's first text shows while the value is empty); onChange runs when the value changes.</summary>
public class UIInput : MonoBehaviour
{
	public delegate char OnValidate(string text, int charIndex, char addedChar);

	public UILabel label;
	public OnValidate onValidate;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	string valor = "", porDefecto;

	public string value
	{
		get { return valor; }
		set
		{
			if (porDefecto == null && label != null) porDefecto = label.text;
			string anterior = valor;
			valor = Validate(value ?? "");
			if (label != null) label.text = valor.Length > 0 ? valor : porDefecto;
			if (valor != anterior) EventDelegate.Execute(onChange);
		}
	}

	/// <summary>Old name of value.</summary>
	public string text { get { return value; } set { this.value = value; } }

	public string Validate(string val)
	{
		if (onValidate == null) return val;
		StringBuilder sb = new StringBuilder(val.Length);
		foreach (char c in val)
		{
			char r = onValidate(sb.ToString(), sb.Length, c);
			if (r != 0) sb.Append(r);
		}
		return sb.ToString();
	}
}

public static class NGUITools
{
	/// <summary>An instance of the prefab under parent, at its origin, with the parent's layer.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		go.name = prefab.name;
		if (parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	/// <summary>Destroys at the end of the frame; a GameObject leaves its parent at once.</summary>
	public static void Destroy(Object obj)
	{
		if (obj == null) return;
		if (obj is GameObject go) go.transform.parent = null;
		Object.Destroy(obj);
	}
}
