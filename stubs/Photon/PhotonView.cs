// Stand-ins for Photon PUN's PhotonView and Photon.MonoBehaviour (not available here):
// an RPC runs the [RPC] method of that name on the scripts of the view's object, on every client of the
// room that the target names. All, AllBuffered and MasterClient (when this client is the master) run here
// at once, as PUN runs them locally; the others go through the relay (PhotonNetwork), which keeps the
// buffered ones for players who join later. A view is known to the other clients by its object's path in
// the scene, as the editor's scene view IDs are the same on every client that loads the scene.
using System;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

public class PhotonView : UnityEngine.MonoBehaviour
{
	static int ultimoId;

	public int viewID = ++ultimoId;

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		if (PhotonNetwork.room == null)
		{
			Debug.LogWarning("Cannot send RPC \"" + methodName + "\" while not in a room. RPC dropped.");
			return;
		}
		object[] args = parameters ?? new object[0];
		bool aqui = target == PhotonTargets.All || target == PhotonTargets.AllBuffered
			|| (target == PhotonTargets.MasterClient && PhotonNetwork.room.Maestro() == PhotonNetwork.player);
		if (!aqui || target != PhotonTargets.MasterClient)
			PhotonNetwork.EnviarRpc(Ruta(gameObject), methodName, target, args);
		if (aqui)
			Ejecutar(methodName, args);
	}

	static string Ruta(GameObject go)
	{
		string ruta = "";
		for (Transform t = go.transform; t != null; t = t.parent) ruta = "/" + t.name + ruta;
		return ruta;
	}

	/// <summary>An RPC of another player, for the view of the object at that path.</summary>
	internal static void Recibir(string ruta, string metodo, object[] args)
	{
		GameObject go = GameObject.Find(ruta);
		if (go == null)
		{
			Debug.LogWarning("Received RPC \"" + metodo + "\" for a view (" + ruta + ") that does not exist here. RPC dropped.");
			return;
		}
		(go.GetComponent<PhotonView>() ?? go.AddComponent<PhotonView>()).Ejecutar(metodo, args);
	}

	void Ejecutar(string metodo, object[] args)
	{
		foreach (UnityEngine.MonoBehaviour mb in GetComponents<UnityEngine.MonoBehaviour>())
			for (Type t = mb.GetType(); t != null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != metodo || !m.IsDefined(typeof(RPC), true)) continue;
					object[] valores = Argumentos(m.GetParameters(), args);
					if (valores == null) continue;
					try { m.Invoke(mb, valores); }
					catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
					return;
				}
		Debug.LogError("PhotonView with ID " + viewID + " has no method \"" + metodo + "\" marked with the [RPC] attribute that takes " + args.Length + " argument(s).");
	}

	/// <summary>The values for the method's parameters: the RPC's, then the defaults of the optional ones
	/// left; null when they do not fit.</summary>
	static object[] Argumentos(ParameterInfo[] ps, object[] args)
	{
		if (args.Length > ps.Length) return null;
		object[] v = new object[ps.Length];
		for (int i = 0; i < ps.Length; i++)
		{
			Type t = ps[i].ParameterType;
			if (i < args.Length)
			{
				if (args[i] == null ? t.IsValueType : !t.IsInstanceOfType(args[i])) return null;
				v[i] = args[i];
			}
			else if (ps[i].HasDefaultValue) v[i] = ps[i].DefaultValue;
			else return null;
		}
		return v;
	}
}

namespace Photon
{
	/// <summary>A script with a shortcut to the PhotonView of its object.</summary>
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		/// <summary>The object's PhotonView; a scene built in code may lack the one the editor would have set,
		/// so one is added on first use.</summary>
		public PhotonView photonView
		{
			get { return GetComponent<PhotonView>() ?? gameObject.AddComponent<PhotonView>(); }
		}
	}
}
