// The start: a console program in the Unity player's place. It points the game's hosts at the game
// server's stand-in (its own, or one given by address) and Photon at its relay (likewise), builds the
// scenes (Escenas), runs the frames and feeds the player's input as the touch screen would; it prints
// what the game logs and shows.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using ServidorJuego;
using UnityEngine;
using zaltanix.osiris.almacen;

namespace Host
{
	/// <summary>
	/// One player on this machine: its PlayerPrefs folder (its device), the server it talks to, the
	/// frame loop and the input. Fallos holds the requests that failed for good and the exceptions
	/// of the game.
	/// </summary>
	public class Sesion : IDisposable
	{
		/// <summary>Frames that an input waits for its object to show (a minute of play).</summary>
		public const int ESPERA_MAXIMA = 1800;

		private static readonly string maquina = SystemInfo.deviceUniqueIdentifier;

		public readonly Servidor servidor;
		public readonly RelayPhoton.Relay relay;
		public readonly string Direccion;
		public readonly List<string> Fallos = new List<string>();
		public bool Salir { get; private set; }

		private readonly TextWriter salida;
		private readonly Dictionary<UILabel, string> textos = new Dictionary<UILabel, string>();
		private readonly Dictionary<tk2dTextMesh, string> textos2d = new Dictionary<tk2dTextMesh, string>();
		private readonly List<Peticion> peticiones = new List<Peticion>();
		private string escena = "", textoGui = "";
		private bool peliculaPendiente;
		private bool logueado;
		private readonly System.Diagnostics.Stopwatch reloj = System.Diagnostics.Stopwatch.StartNew();
		private double simulado;

		/// <summary>
		/// Without an address it starts a server of its own, and without a relay's a Photon relay of its
		/// own, which the Photon stand-in's setting points at. The PlayerPrefs folder is also the
		/// device: its id is made from this machine's and the folder's, so two folders are two players.
		/// </summary>
		public Sesion(string direccion, string carpetaPrefs, TextWriter salida, string escenaInicial = "Start", string direccionRelay = null)
		{
			this.salida = salida;
			Motor.Reiniciar();
			if (carpetaPrefs != null)
				PlayerPrefs.Carpeta = carpetaPrefs;
			string carpeta = Path.GetFullPath(PlayerPrefs.Carpeta);
			SystemInfo.deviceUniqueIdentifier = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(maquina + carpeta))).ToLowerInvariant();
			if (direccion == null)
			{
				servidor = new Servidor().Iniciar();
				direccion = servidor.Direccion;
			}
			Direccion = direccion.TrimEnd('/') + "/";
			if (direccionRelay == null)
			{
				relay = new RelayPhoton.Relay().Iniciar();
				direccionRelay = relay.Direccion;
			}
			ServerSettings.Relay = direccionRelay;
			Debug.isDebugBuild = false;
			WebServices.urlServer = Direccion;
			WWW.HostPorDefecto = Direccion;
			WWW.Hosts["www.geoplugin.net"] = Direccion;
			Debug.Silencio = true;
			Debug.AlRegistrar += Registrar;
			Motor.AlFallar += AlFallar;
			Handheld.AlReproducirPelicula += AlReproducirPelicula;
			Escribir("servidor " + Direccion + ", relay de Photon en " + direccionRelay + ", PlayerPrefs en " + carpeta);
			Escenas.Arrancar(escenaInicial);
		}

		public void Dispose()
		{
			Debug.Silencio = false;
			Debug.AlRegistrar -= Registrar;
			Motor.AlFallar -= AlFallar;
			Handheld.AlReproducirPelicula -= AlReproducirPelicula;
			if (servidor != null)
				servidor.Dispose();
			if (relay != null)
				relay.Dispose();
		}

		private void Escribir(string texto)
		{
			lock (salida)
				salida.WriteLine(texto);
		}

		private void Registrar(LogType tipo, string texto)
		{
			Escribir(tipo == LogType.Log ? texto : tipo + ": " + texto);
		}

		private void AlFallar(Exception e)
		{
			Fallos.Add(e.GetType().Name + ": " + e.Message);
		}

		/// <summary>On a device the app pauses while the movie plays and comes back when it ends.</summary>
		private void AlReproducirPelicula(string ruta)
		{
			peliculaPendiente = true;
		}

		/// <summary>
		/// Runs a frame and prints what changed: the scene, the labels, requests that failed for good,
		/// the login. The frames keep pace with the clock, as on a device, so that the game's timeouts
		/// measure the network's real time.
		/// </summary>
		public void Frame()
		{
			Motor.Frame();
			if (Motor.SalidaPedida)
				Salir = true;  // Application.Quit: the player's quit
			simulado += Motor.Paso;
			double adelanto = simulado - reloj.Elapsed.TotalSeconds;
			if (adelanto > 0)
				System.Threading.Thread.Sleep(TimeSpan.FromSeconds(adelanto));
			else if (adelanto < -Motor.Paso)
				simulado = reloj.Elapsed.TotalSeconds;  // after waiting for input, or on a slow machine: no catching up
			if (peliculaPendiente)
			{
				peliculaPendiente = false;
				Motor.PausarAplicacion(true);
				Motor.PausarAplicacion(false);
			}
			if (Application.loadedLevelName != escena)
			{
				escena = Application.loadedLevelName;
				Escribir("== escena " + escena);
			}
			foreach (UILabel label in UnityEngine.Object.FindObjectsOfType<UILabel>())
			{
				string anterior;
				if (textos.TryGetValue(label, out anterior) && anterior == label.text)
					continue;
				textos[label] = label.text;
				if (label.text != "" || anterior != null)
					Escribir("== texto " + (label.transform.parent != null ? label.transform.parent.name + "/" : "") + label.name + ": " + label.text);
			}
			foreach (tk2dTextMesh malla in UnityEngine.Object.FindObjectsOfType<tk2dTextMesh>())
			{
				string anterior;
				if (textos2d.TryGetValue(malla, out anterior) && anterior == malla.text)
					continue;
				textos2d[malla] = malla.text;
				if (malla.text != "" || anterior != null)
					Escribir("== texto " + (malla.transform.parent != null ? malla.transform.parent.name + "/" : "") + malla.name + ": " + malla.text);
			}
			string gui = string.Join(" ", GUILayout.Textos);
			if (gui != textoGui)
			{
				textoGui = gui;
				Escribir("== gui: " + gui);
			}
			ObservarPeticiones();
			if (!logueado && GeneralConfig.loginCompletado)
			{
				logueado = true;
				Escribir("== jugador conectado: " + Usuario.GetInstance().Nick + " (id " + GameConfig.GetUsuarioLocalData().GetId() + ")");
			}
		}

		/// <summary>A request has failed for good when it has left the queue's head with its attempts spent.</summary>
		private void ObservarPeticiones()
		{
			Peticion actual = WebServices.GetInstance() != null ? WebServices.GetInstance().GetTarget() : null;
			if (actual != null && !peticiones.Contains(actual))
				peticiones.Add(actual);
			foreach (Peticion p in peticiones.ToArray())
			{
				if (p == actual)
					continue;
				if (p.resultadoOk)
					peticiones.Remove(p);
				else if (p.IsIntentosExcedidos())
				{
					peticiones.Remove(p);
					string fallo = "peticion " + p.tipo + " (" + p.url + ") fallida tras " + p.intentos + " intentos";
					Escribir("== " + fallo);
					Fallos.Add(fallo);
				}
			}
		}

		/// <summary>Runs frames until the condition holds or the frames run out; false if they ran out.</summary>
		public bool FramesHasta(Func<bool> condicion, int maximo)
		{
			for (int i = 0; i < maximo; i++)
			{
				if (condicion())
					return true;
				Frame();
			}
			return condicion();
		}

		/// <summary>
		/// One line of input: "type OBJECT TEXT", "click OBJECT", "frames N", "back" or "quit". An object is
		/// waited for until it shows, as a player waits for the screen. False when the session ends.
		/// </summary>
		public bool Ejecutar(string linea)
		{
			string[] partes = linea.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
			if (partes.Length == 0 || partes[0].StartsWith("#"))
				return true;
			Escribir("> " + linea.Trim());
			switch (partes[0])
			{
				case "frames":
					int n = 1;
					if (partes.Length > 1 && !int.TryParse(partes[1], out n))
						return Error("no es un numero: " + linea);
					for (int i = 0; i < n && Fallos.Count == 0 && !Salir; i++)
						Frame();
					break;
				case "type":
				case "click":
					if (partes.Length < 2)
						return Error("falta el objeto: " + linea);
					GameObject go = null;
					bool alerta = false;
					// A click names an object, or the text of a button of the debug scenes' GUI (spaces and all); a
					// type names an object, or the label before a text field of that GUI.
					// A label may hold spaces: the shown label that the rest of the line begins with.
					string resto = linea.Trim().Substring(partes[0].Length).Trim(), campo = null;
					string nombre = partes[0] == "click" ? resto : partes[1];
					// An Android alert shown takes the click of one of its buttons, by its text.
					if (!FramesHasta(() => Fallos.Count > 0 || (alerta = partes[0] == "click" && Array.IndexOf(EtceteraAndroid.BotonesAlerta, nombre) >= 0) || (go = GameObject.Find(nombre)) != null || (partes[0] == "click" ? Array.IndexOf(GUILayout.Botones, nombre) >= 0
						: (campo = Array.Find(GUILayout.Campos, c => c != null && (resto + " ").StartsWith(c + " ", StringComparison.Ordinal))) != null), ESPERA_MAXIMA))
						return Error("no se muestra " + nombre);
					if (Fallos.Count > 0)
						break;
					// In Unity a tap reaches an object only after its Start: what the last frame showed starts first.
					Motor.IniciarPendientes();
					if (alerta)
						EtceteraAndroid.Pulsar(nombre);
					else if (partes[0] == "click" && go == null)
						GUILayout.Pulsar(nombre);
					else if (go == null)
						GUILayout.Escribir(campo, resto.Substring(campo.Length).Trim());
					else if (partes[0] == "click")
						UICamera.Notify(go, "OnClick", null);
					else if (go.GetComponent<tk2dUITextInput>() != null)
						go.GetComponent<tk2dUITextInput>().Text = partes.Length > 2 ? partes[2] : "";
					else if (go.GetComponent<UIInput>() == null)
						return Error(partes[1] + " no es un campo de texto");
					else
						go.GetComponent<UIInput>().value = partes.Length > 2 ? partes[2] : "";
					Frame();
					break;
				case "back":
					// The device's back key, down for one frame.
					Input.TeclaPulsada = KeyCode.Escape;
					Frame();
					Input.TeclaPulsada = null;
					break;
				case "quit":
					Salir = true;
					break;
				default:
					return Error("orden desconocida: " + linea);
			}
			return Fallos.Count == 0 && !Salir;
		}

		private bool Error(string texto)
		{
			Escribir("== " + texto);
			Fallos.Add(texto);
			return false;
		}
	}

	public static class Programa
	{
		/// <summary>
		/// Host [--servidor URL] [--relay HOST:PORT] [--prefs DIR] [--escena NOMBRE] [--pantalla ANCHOxALTO] [ORDEN...]: the first
		/// scene is "Start" unless --escena names another; the orders come from the arguments, one each, or
		/// else from standard input, one a line. Exit code 1 when a request failed for good, the game threw
		/// or an order could not be done.
		/// </summary>
		public static int Main(string[] args)
		{
			string direccion = null, prefs = null, escena = "Start", relay = null;
			List<string> ordenes = new List<string>();
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--servidor" && i + 1 < args.Length)
					direccion = args[++i];
				else if (args[i] == "--relay" && i + 1 < args.Length)
					relay = args[++i];
				else if (args[i] == "--prefs" && i + 1 < args.Length)
					prefs = args[++i];
				else if (args[i] == "--escena" && i + 1 < args.Length)
					escena = args[++i];
				else if (args[i] == "--pantalla" && i + 1 < args.Length)
				{
					// The device's screen, WIDTHxHEIGHT in pixels.
					string[] tamano = args[++i].Split('x');
					Screen.width = int.Parse(tamano[0]);
					Screen.height = int.Parse(tamano[1]);
				}
				else
					ordenes.Add(args[i]);
			}
			using (Sesion sesion = new Sesion(direccion, prefs, Console.Out, escena, relay))
			{
				IEnumerable<string> lineas = ordenes.Count > 0 ? ordenes : Lineas(Console.In);
				foreach (string linea in lineas)
					if (!sesion.Ejecutar(linea))
						break;
				foreach (string fallo in sesion.Fallos)
					Console.Out.WriteLine("FALLO: " + fallo);
				Console.Out.Flush();
				return sesion.Fallos.Count > 0 ? 1 : 0;
			}
		}

		private static IEnumerable<string> Lineas(TextReader entrada)
		{
			string linea;
			while ((linea = entrada.ReadLine()) != null)
				yield return linea;
		}
	}
}
