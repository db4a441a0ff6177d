// Stand-in for Unity's Resources (engine, not available here): the asset under a path is built by the
// factory that the host registers for it, once, outside the scene (as a prefab); null when none is registered.
// Text files are registered as TextAssets with their text.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>A text file among the resources.</summary>
	public class TextAsset : Object
	{
		public string text { get; }

		public TextAsset(string text) { this.text = text; }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Func<Object>> fabricas = new Dictionary<string, Func<Object>>();
		static readonly Dictionary<string, Object> cargados = new Dictionary<string, Object>();

		public static void Registrar(string ruta, Func<Object> fabrica)
		{
			fabricas[ruta] = fabrica;
			cargados.Remove(ruta);
		}

		internal static void Limpiar() { fabricas.Clear(); cargados.Clear(); }

		public static Object Load(string path)
		{
			if (cargados.TryGetValue(path, out Object o) && o) return o;
			if (!fabricas.TryGetValue(path, out Func<Object> f)) return null;
			return cargados[path] = Motor.CrearRecurso(f);
		}
		public static T Load<T>(string path) where T : Object { return Load(path) as T; }
		public static Object Load(string path, Type systemTypeInstance)
		{
			Object o = Load(path);
			return systemTypeInstance.IsInstanceOfType(o) ? o : null;
		}

		/// <summary>Nothing to free here; the operation is already done.</summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { hecho = true }; }
	}
}
