// Stand-in for Unity's Application (engine, not available here): scene loads go through Motor, which builds
// the scene that the host registered under that name at the start of the next frame; the other members
// describe this player (running, reachable, data folder) or record what was asked (OpenURL; Quit, which
// ends the host's run after that frame).
using System;
using System.IO;

namespace UnityEngine
{
	public enum NetworkReachability { ReachableViaLocalAreaNetwork = 2 }

	public static class Application
	{
		public static string loadedLevelName { get { return Motor.escena; } }
		public static int loadedLevel { get { return Motor.indiceEscena; } }
		public static bool isPlaying { get { return true; } }
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>This player is always on a local network.</summary>
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

		/// <summary>A folder of this player's own: env PERSISTENT_DATA_PATH, else "datos" inside PlayerPrefs.Carpeta.</summary>
		public static string persistentDataPath
		{
			get
			{
				string d = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(d)) d = Path.Combine(PlayerPrefs.Carpeta, "datos");
				Directory.CreateDirectory(d);
				return Path.GetFullPath(d);
			}
		}

		public static void LoadLevel(string name) { Motor.PedirCarga(name, false); }
		public static void LoadLevel(int index) { LoadLevel(Motor.NombreEscena(index)); }
		public static AsyncOperation LoadLevelAsync(string levelName) { return Motor.PedirCarga(levelName, false); }
		public static AsyncOperation LoadLevelAsync(int index) { return LoadLevelAsync(Motor.NombreEscena(index)); }
		public static AsyncOperation LoadLevelAdditiveAsync(string levelName) { return Motor.PedirCarga(levelName, true); }

		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL: " + url);
			Motor.UrlsAbiertas.Add(url);
		}

		public static void Quit()
		{
			Debug.Log("Application.Quit");
			Motor.SalidaPedida = true;
		}
	}
}
