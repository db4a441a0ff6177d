// Stand-in for Unity's PlayerPrefs (engine, not available here): typed keys kept in the file
// "playerprefs.json" inside the folder Carpeta (env PLAYERPREFS_DIR, else the current folder), so that
// two players can run side by side with folders of their own. Every change is written at once.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static string carpeta;
		static Dictionary<string, string[]> datos;  // key -> { type ("int", "float", "string"), value }

		public static string Carpeta
		{
			get { return carpeta ?? (Environment.GetEnvironmentVariable("PLAYERPREFS_DIR") is string d && d != "" ? d : "."); }
			set { carpeta = value; datos = null; }
		}

		static string Fichero { get { return Path.Combine(Carpeta, "playerprefs.json"); } }

		static Dictionary<string, string[]> Datos
		{
			get
			{
				if (datos == null)
					datos = File.Exists(Fichero)
						? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(Fichero))
						: new Dictionary<string, string[]>();
				return datos;
			}
		}

		static string Leer(string key, string tipo)
		{
			return Datos.TryGetValue(key, out string[] v) && v[0] == tipo ? v[1] : null;
		}
		static void Poner(string key, string tipo, string valor)
		{
			Datos[key] = new[] { tipo, valor };
			Save();
		}

		public static int GetInt(string key, int defaultValue)
		{
			string v = Leer(key, "int");
			return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
		}
		public static void SetInt(string key, int value) { Poner(key, "int", value.ToString(CultureInfo.InvariantCulture)); }

		public static float GetFloat(string key, float defaultValue)
		{
			string v = Leer(key, "float");
			return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture);
		}
		public static void SetFloat(string key, float value) { Poner(key, "float", value.ToString("R", CultureInfo.InvariantCulture)); }

		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Leer(key, "string") ?? defaultValue; }
		public static void SetString(string key, string value) { Poner(key, "string", value ?? ""); }

		public static bool HasKey(string key) { return Datos.ContainsKey(key); }
		public static void DeleteAll() { Datos.Clear(); Save(); }

		public static void Save()
		{
			Directory.CreateDirectory(Carpeta);
			File.WriteAllText(Fichero, JsonSerializer.Serialize(Datos));
		}
	}
}
