// Stand-in for Unity's device and editor-facing statics (engine, not available here): Screen, SleepTimeout,
// Handheld, Input, KeyCode, SystemInfo, SystemLanguage, SendMessageOptions, the debug scenes' immediate GUI
// (GUI, GUILayout, GUISkin, GUIStyle, GUILayoutOption, FontStyle), the inspector attributes, RPC and the
// Android bridge (AndroidJavaClass/AndroidJavaObject). No screen, keyboard or Android here: the values are
// fields the host sets; what the running machine can tell (SystemInfo) is read from the .NET runtime.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public static class Screen
	{
		/// <summary>Size of the device's screen in pixels (a landscape phone unless the host changes it).</summary>
		public static int width = 1280, height = 720;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public enum FullScreenMovieControlMode { CancelOnInput = 2 }

	public static class Handheld
	{
		/// <summary>Raised with the movie's path; on a device the app pauses while it plays, so a host that
		/// stands in for the device resumes the game (OnApplicationPause(false)) when it wants the movie over.</summary>
		public static event Action<string> AlReproducirPelicula;

		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
		{
			Debug.Log("Handheld.PlayFullScreenMovie " + path + " (" + controlMode + "): no screen here, not shown");
			AlReproducirPelicula?.Invoke(path);
			return true;
		}
	}

	public enum KeyCode { Escape = 27 }

	/// <summary>The pointer, as the host sets it: mousePosition (pixels, origin bottom-left) and the held mouse
	/// buttons stay until changed. There is no keyboard here: the one key the game reads, the device's back key
	/// (Escape), is down in the frame the host presses it (TeclaPulsada).</summary>
	public static class Input
	{
		public static Vector3 mousePosition;
		/// <summary>Held mouse buttons: [0] left, [1] right, [2] middle.</summary>
		public static readonly bool[] BotonesRaton = new bool[3];
		/// <summary>The key pressed in this frame, set by the host for that one frame; null when none.</summary>
		public static KeyCode? TeclaPulsada;

		public static bool GetMouseButton(int button) { return button >= 0 && button < BotonesRaton.Length && BotonesRaton[button]; }
		public static bool GetKeyDown(KeyCode key) { return TeclaPulsada == key; }
	}

	/// <summary>What the engine reports about the device, read from this machine; fields, so a host can set them.</summary>
	public static class SystemInfo
	{
		/// <summary>Stable for this machine: MD5 (hex) of its machine id, or of its name where it has none.</summary>
		public static string deviceUniqueIdentifier = IdMaquina();
		public static string deviceModel = LeerLinea("/sys/class/dmi/id/product_name") ?? ("PC (" + RuntimeInformation.OSArchitecture + ")");
		public static string operatingSystem = RuntimeInformation.OSDescription;
		public static int processorCount = Environment.ProcessorCount;
		public static string processorType = Procesador();
		public static int systemMemorySize = (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
		public static string graphicsDeviceName = "Null Device";
		public static string graphicsDeviceVendor = "";
		public static int graphicsMemorySize = 0;
		public static int graphicsPixelFillrate = -1;

		static string LeerLinea(string fichero)
		{
			try
			{
				string s = File.Exists(fichero) ? File.ReadAllText(fichero).Trim() : "";
				return s.Length > 0 ? s : null;
			}
			catch (Exception) { return null; }
		}

		static string IdMaquina()
		{
			string id = LeerLinea("/etc/machine-id") ?? Environment.MachineName;
			byte[] h = System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(id));
			return Convert.ToHexString(h).ToLowerInvariant();
		}

		static string Procesador()
		{
			try
			{
				if (File.Exists("/proc/cpuinfo"))
					foreach (string l in File.ReadLines("/proc/cpuinfo"))
						if (l.StartsWith("model name")) return l.Substring(l.IndexOf(':') + 1).Trim();
			}
			catch (Exception) { }
			return RuntimeInformation.ProcessArchitecture.ToString();
		}
	}

	/// <summary>The engine's languages that the game names (with the engine's values); the game matches
	/// names with Enum.Parse.</summary>
	public enum SystemLanguage
	{
		Basque = 2, Catalan = 5, English = 10, French = 14, German = 15, Italian = 21, Portuguese = 28, Russian = 30, Spanish = 34
	}

	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	// Immediate-mode GUI of the debug scenes. Nothing is drawn: Motor runs the OnGUI pass once a frame and
	// GUILayout keeps the buttons and text fields it showed; a button answers true once in the pass after
	// the host clicks it by its text (Pulsar), a text field gives back once what the host typed into it,
	// naming it by the label shown before it (Escribir). Otherwise text fields and toggles give back the
	// value they were given.

	public enum FontStyle { Bold = 1 }

	public class GUIStyle
	{
		public FontStyle fontStyle;
	}

	public class GUISkin
	{
		public GUIStyle box = new GUIStyle();
	}

	public sealed class GUILayoutOption
	{
		internal GUILayoutOption() { }
	}

	public static class GUI
	{
		static GUISkin piel, pielPorDefecto = new GUISkin();
		/// <summary>Setting null goes back to the default skin, as in the engine.</summary>
		public static GUISkin skin { get { return piel ?? pielPorDefecto; } set { piel = value; } }
		public static bool changed;
		public static void Box(Rect position, string text) { }
	}

	public static class GUILayout
	{
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
		static readonly System.Collections.Generic.List<string> botones = new System.Collections.Generic.List<string>();
		static readonly System.Collections.Generic.List<string> textos = new System.Collections.Generic.List<string>();
		static readonly System.Collections.Generic.List<string> campos = new System.Collections.Generic.List<string>();
		static string pulsado, etiqueta, campoEscrito, escrito;

		/// <summary>The texts of the buttons that the last OnGUI pass showed.</summary>
		public static string[] Botones { get { return botones.ToArray(); } }

		/// <summary>What the last OnGUI pass showed, in order: labels and text areas, and buttons as "[text]".</summary>
		public static string[] Textos { get { return textos.ToArray(); } }

		/// <summary>Clicks the shown button of that text: the next pass answers true for it.</summary>
		public static void Pulsar(string texto) { pulsado = texto; }

		/// <summary>The labels of the text fields that the last OnGUI pass showed (each field's label is the one shown before it).</summary>
		public static string[] Campos { get { return campos.ToArray(); } }

		/// <summary>Types texto into the shown field of that label: the next pass's field gives it back.</summary>
		public static void Escribir(string campo, string texto) { campoEscrito = campo; escrito = texto; }

		internal static void Dibujar(Action pasada)
		{
			botones.Clear();
			textos.Clear();
			campos.Clear();
			etiqueta = null;
			pasada();
			pulsado = null;
			campoEscrito = escrito = null;
		}

		public static bool Button(string text, params GUILayoutOption[] options)
		{
			botones.Add(text);
			textos.Add("[" + text + "]");
			if (text != pulsado) return false;
			pulsado = null;
			return true;
		}
		public static void Label(string text, params GUILayoutOption[] options) { textos.Add(text); etiqueta = text; }
		public static string TextField(string text, params GUILayoutOption[] options)
		{
			campos.Add(etiqueta);
			if (etiqueta == null || etiqueta != campoEscrito) return text;
			campoEscrito = null;
			return escrito;
		}
		public static string TextArea(string text, params GUILayoutOption[] options) { textos.Add(text); return text; }
		public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return value; }
		public static void Space(float pixels) { }
		public static void FlexibleSpace() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }
	}

	// Inspector and editor attributes: markers only.

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	/// <summary>Marks a method that the multiplayer layer may call by name on the other players.</summary>
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class RPC : Attribute { }

	/// <summary>Java objects reached through the Android bridge. There is no Android here: each call is logged and
	/// answers the type's default (an empty bridge object for AndroidJavaObject), and nothing throws.</summary>
	public class AndroidJavaObject : IDisposable
	{
		readonly string clase;
		public AndroidJavaObject(string className, params object[] args) { clase = className; }

		public void Call(string methodName, params object[] args) { Respuesta<object>(methodName); }
		public T Call<T>(string methodName, params object[] args) { return Respuesta<T>(methodName); }
		public void Dispose() { }

		protected T Respuesta<T>(string miembro)
		{
			Debug.Log("AndroidJava " + clase + "." + miembro + ": no Android here");
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(clase + "." + miembro);
			return default(T);
		}
	}

	/// <summary>Code handed to Java to run (on Android's UI thread); never run here.</summary>
	public delegate void AndroidJavaRunnable();

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
		public T CallStatic<T>(string methodName, params object[] args) { return Respuesta<T>(methodName); }
		public T GetStatic<T>(string fieldName) { return Respuesta<T>(fieldName); }
	}
}
