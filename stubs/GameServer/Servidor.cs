// Stand-in for the game's HTTP server (not available here): an HttpListener on 127.0.0.1 that answers
// the actions the client sends, one handler each, with the fields the Peticion classes read, signed
// as Peticion.Encrypt checks them. The players live in memory, so the next login finds them. Each area
// of the game (ServidorCiudad.cs, ...) adds its actions, its player fields and its login entries.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace ServidorJuego
{
	public partial class Jugador
	{
		public string Id;
		public string Nick;
		public string Skin;
		public string Dispositivo;
		public int Oro;
		public int Gemas;
		public int Piedra;
		public int Vidas;
		public int Elo;
	}

	public partial class Servidor : IDisposable
	{
		/// <summary>
		/// The placeholder key that the client holds in Peticion.
		/// </summary>
		public static string Clave = "YOUR_SIGNING_KEY";

		/// <summary>
		/// Newest client version announced by status.php.
		/// </summary>
		public string VersionMasReciente = "3.1";

		/// <summary>
		/// Country and continent answered by the geo lookup; this machine's region by default.
		/// </summary>
		public string Pais = RegionInfo.CurrentRegion.TwoLetterISORegionName;
		public string Continente = string.Empty;

		private const int ORO_INICIAL = 250, GEMAS_INICIALES = 5;
		private static readonly int[] EDIFICIOS_TUTORIAL = { 11, 12, 15, 3, 6, 16, 18, 8 };
		private static readonly string[] NICKS_RESERVADOS = { "guest", "invitado" };

		public readonly List<Jugador> jugadores = new List<Jugador>();
		/// <summary>How many ids registration has given; a deleted player's id is not given again.</summary>
		private int registrados;
		public readonly List<string> peticiones = new List<string>();

		/// <summary>
		/// Actions whose replies carry a security that doesn't match them, to try the client's check.
		/// </summary>
		public readonly List<string> MalFirmadas = new List<string>();

		private readonly HttpListener listener = new HttpListener();

		/// <summary>
		/// Signed actions, by script ("edificio_actions.php") or by script and action ("general_actions.php:7").
		/// </summary>
		private readonly Dictionary<string, Func<Dictionary<string, string>, Dictionary<string, object>>> acciones;

		/// <summary>
		/// Unsigned pages (the geo lookup, files of other hosts), by path: the query and form in, the body out.
		/// </summary>
		private readonly Dictionary<string, Func<Dictionary<string, string>, string>> paginas = new Dictionary<string, Func<Dictionary<string, string>, string>>();

		/// <summary>
		/// What each area adds to the login's reply for a player.
		/// </summary>
		private readonly List<Action<Jugador, Dictionary<string, object>>> alIniciarSesion = new List<Action<Jugador, Dictionary<string, object>>>();

		/// <summary>
		/// What each area adds to status.php's reply.
		/// </summary>
		private readonly List<Action<Dictionary<string, object>>> alPedirEstado = new List<Action<Dictionary<string, object>>>();
		public int Puerto { get; private set; }
		public string Direccion { get { return "http://127.0.0.1:" + Puerto + "/"; } }

		public Servidor(int puerto = 0)
		{
			if (puerto == 0)
			{
				TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
				libre.Start();
				puerto = ((IPEndPoint)libre.LocalEndpoint).Port;
				libre.Stop();
			}
			Puerto = puerto;
			listener.Prefixes.Add(Direccion);
			acciones = new Dictionary<string, Func<Dictionary<string, string>, Dictionary<string, object>>>
			{
				{ "status.php", Status },
				{ "inicializacion.php", Inicializacion },
				{ "bi_actions.php", BI },
			};
			paginas["json.gp"] = p => JsonSerializer.Serialize(new Dictionary<string, string> { { "geoplugin_countryCode", Pais }, { "geoplugin_continentCode", Continente } });
			paginas["edificio"] = TierEdificio;
			AccionesCiudad();
			AccionesTienda();
			AccionesBatalla();
			AccionesEnLinea();
			AccionesSaqueos();
			AccionesClanes();
			AccionesProgreso();
			AccionesOtras();
		}

		// Each area's actions, pages and login entries (its own file).
		partial void AccionesCiudad();
		partial void AccionesTienda();
		partial void AccionesBatalla();
		partial void AccionesEnLinea();
		partial void AccionesSaqueos();
		partial void AccionesClanes();
		partial void AccionesProgreso();
		partial void AccionesOtras();

		public Servidor Iniciar()
		{
			listener.Start();
			Task.Run(Atender);
			return this;
		}

		public void Dispose()
		{
			listener.Close();
		}

		private async Task Atender()
		{
			while (listener.IsListening)
			{
				HttpListenerContext ctx;
				try { ctx = await listener.GetContextAsync(); }
				catch (Exception) { return; }
				_ = Task.Run(() => Responder(ctx));
			}
		}

		private void Responder(HttpListenerContext ctx)
		{
			string accion = ctx.Request.Url.AbsolutePath.TrimStart('/');
			string cuerpo = new StreamReader(ctx.Request.InputStream).ReadToEnd();
			string respuesta;
			int codigo = 200;
			lock (this)
			{
				peticiones.Add(accion);
				Dictionary<string, string> form = Formulario(cuerpo);
				if (paginas.ContainsKey(accion))
				{
					foreach (KeyValuePair<string, string> par in Formulario(ctx.Request.Url.Query.TrimStart('?')))
						form[par.Key] = par.Value;
					respuesta = paginas[accion](form);
				}
				else if (acciones.ContainsKey(accion) || acciones.Keys.Any(k => k.StartsWith(accion + ":")))
					respuesta = Accion(accion, form);
				else
				{
					codigo = 404;
					respuesta = "Not found";
				}
			}
			byte[] bytes = Encoding.UTF8.GetBytes(respuesta);
			ctx.Response.StatusCode = codigo;
			ctx.Response.ContentType = "application/json";
			ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			ctx.Response.Close();
		}

		/// <summary>
		/// Checks that data2 signs data, runs the action, and signs the reply.
		/// </summary>
		private string Accion(string accion, Dictionary<string, string> form)
		{
			Dictionary<string, object> r;
			string data = form.ContainsKey("data") ? form["data"] : "{}";
			if (!form.ContainsKey("data2") || Uri.UnescapeDataString(form["data2"]) != Firmar(data))
				r = new Dictionary<string, object> { { "resultado", "0" }, { "mensaje", "SECURITY_ERROR" } };
			else
			{
				Dictionary<string, string> p = Parametros(data);
				string porAccion = accion + ":" + Valor(p, "action");
				if (acciones.ContainsKey(porAccion) || acciones.ContainsKey(accion))
					r = (acciones.ContainsKey(porAccion) ? acciones[porAccion] : acciones[accion])(p);
				else
					r = Rechazo("ACCION_DESCONOCIDA");
			}
			if (!r.ContainsKey("resultado")) r["resultado"] = "1";
			if (!r.ContainsKey("mensaje")) r["mensaje"] = "OK";
			r["time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
			r["security"] = Firmar(r["resultado"].ToString() + r["time"] + r["mensaje"] + (MalFirmadas.Contains(accion) ? "?" : ""));
			return JsonSerializer.Serialize(r);
		}

		public static string Firmar(string texto)
		{
			byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(texto + Clave));
			return Convert.ToHexString(hash).ToLowerInvariant();
		}

		private static Dictionary<string, string> Formulario(string cuerpo)
		{
			Dictionary<string, string> form = new Dictionary<string, string>();
			foreach (string par in cuerpo.Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				string[] kv = par.Split('=', 2);
				form[WebUtility.UrlDecode(kv[0])] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : string.Empty;
			}
			return form;
		}

		private static Dictionary<string, string> Parametros(string json)
		{
			Dictionary<string, string> p = new Dictionary<string, string>();
			foreach (JsonProperty prop in JsonDocument.Parse(json).RootElement.EnumerateObject())
				p[prop.Name] = prop.Value.ValueKind == JsonValueKind.String ? prop.Value.GetString() : prop.Value.GetRawText();
			return p;
		}

		private static string Fecha()
		{
			return DateTime.Now.ToString("dd-MM-yyyy H:mm:ss", CultureInfo.InvariantCulture);
		}

		private Jugador Buscar(string id)
		{
			return jugadores.Find(j => j.Id == id || j.Dispositivo == id);
		}

		private static string Valor(Dictionary<string, string> p, string clave)
		{
			return p.ContainsKey(clave) ? p[clave] : string.Empty;
		}

		private static int Entero(Dictionary<string, string> p, string clave, int porDefecto = 0)
		{
			int valor;
			return int.TryParse(Valor(p, clave), out valor) ? valor : porDefecto;
		}

		/// <summary>
		/// The refusal the client handles: resultado 2 and the reason.
		/// </summary>
		private static Dictionary<string, object> Rechazo(string mensaje)
		{
			return new Dictionary<string, object> { { "resultado", "2" }, { "mensaje", mensaje } };
		}

		/////////////////////////////////////////////////////////////////////////
		// Actions

		private Dictionary<string, object> Status(Dictionary<string, string> p)
		{
			Dictionary<string, object> r = new Dictionary<string, object>
			{
				{ "reg", Buscar(Valor(p, "id_user")) != null ? "1" : "0" },
				{ "version", VersionMasReciente },
				{ "fecha_ref", Fecha() },
			};
			foreach (Action<Dictionary<string, object>> datos in alPedirEstado)
				datos(r);
			return r;
		}

		/// <summary>
		/// Registers a new player from nick, skin and device, or logs an existing one in by id.
		/// </summary>
		private Dictionary<string, object> Inicializacion(Dictionary<string, string> p)
		{
			Jugador jugador = Buscar(Valor(p, "id_user"));
			string nick = Valor(p, "nick").ToLowerInvariant();
			// The same registration sent again (a retry) finds its player; another name from a registered device is a second account.
			if (p.ContainsKey("nick") && jugador != null && jugador.Nick.ToLowerInvariant() != nick)
				return new Dictionary<string, object> { { "resultado", "2" }, { "mensaje", "MULTI_CUENTA" }, { "multi", "1" } };
			if (p.ContainsKey("nick") && jugador == null)
			{
				// The guest names the client shows before one is chosen, and the names in use, are refused.
				if (nick == "" || Array.IndexOf(NICKS_RESERVADOS, nick) >= 0 || jugadores.Exists(j => j.Nick.ToLowerInvariant() == nick))
					return new Dictionary<string, object> { { "resultado", "2" }, { "mensaje", "NICK_NO_VALIDO" } };
				jugador = new Jugador
				{
					Id = (100000 + (registrados = Math.Max(registrados, jugadores.Count) + 1)).ToString(),
					Nick = Valor(p, "nick"),
					Skin = Valor(p, "skin"),
					Dispositivo = Valor(p, "device_actual"),
					// What the tutorial takes back at its start and returns later (TutorialControlador.RestarRecursosTutorial),
					// and the price at tier 0 of the buildings it builds (the towers, the gold mine and store, the stone
					// mine and store, the barracks).
					Oro = ORO_INICIAL + EDIFICIOS_TUTORIAL.Sum(id => zaltanix.osiris.almacen.AlmacenEdificios._GetEdificio(id).MonedasSubirTier?[0] ?? 0),
					Gemas = GEMAS_INICIALES,
					Piedra = EDIFICIOS_TUTORIAL.Sum(id => zaltanix.osiris.almacen.AlmacenEdificios._GetEdificio(id).PiedrasSubirTier?[0] ?? 0),
				};
				jugadores.Add(jugador);
			}
			if (jugador == null)
				return new Dictionary<string, object> { { "resultado", "2" }, { "mensaje", "NO_USER" } };
			Dictionary<string, object> r = new Dictionary<string, object>
			{
				{ "id_user", jugador.Id },
				{ "nick", jugador.Nick },
				{ "skin", jugador.Skin },
				{ "oro", jugador.Oro.ToString() },
				{ "gemas", jugador.Gemas.ToString() },
				{ "piedra", jugador.Piedra.ToString() },
				{ "vidas", jugador.Vidas.ToString() },
				{ "elo", jugador.Elo.ToString() },
				{ "fecha_ref", Fecha() },
			};
			foreach (Action<Jugador, Dictionary<string, object>> datos in alIniciarSesion)
				datos(jugador, r);
			return r;
		}

		/// <summary>
		/// Sets a kept player's building at a tier of its table, built, for a run to reach what needs
		/// hours of play (edificio?id_user=100001&edificio=20&tier=1); the next login shows it.
		/// </summary>
		private string TierEdificio(Dictionary<string, string> p)
		{
			Jugador j = Buscar(Valor(p, "id_user"));
			zaltanix.osiris.gestion.EdificioModelo modelo = zaltanix.osiris.almacen.AlmacenEdificios._GetEdificio(Entero(p, "edificio", -1));
			int tier = Entero(p, "tier", -1);
			if (j == null || modelo == null || tier < 0 || tier > (modelo.TiempoSubirTier?.Length ?? 0))
				return "NO";
			j.Edificio(modelo.Id).Tier = tier;
			j.Edificio(modelo.Id).EnDesarrollo = false;
			return "OK";
		}

		/// <summary>
		/// Analytics events: acknowledged; nothing here reads them.
		/// </summary>
		private Dictionary<string, object> BI(Dictionary<string, string> p)
		{
			return new Dictionary<string, object>();
		}
	}

	public static class Programa
	{
		/// <summary>
		/// Runs the server on its own, on the port given or a free one, until the process is stopped;
		/// each "--promo CODE=GEMS" offers a promo code.
		/// </summary>
		public static void Main(string[] args)
		{
			using (Servidor servidor = new Servidor(args.Length > 0 && args[0] != "--promo" ? int.Parse(args[0]) : 0).Iniciar())
			{
				for (int i = 0; i < args.Length - 1; i++)
					if (args[i] == "--promo" && args[i + 1].Contains('='))
						servidor.CodigosPromocionales[args[i + 1].Split('=')[0]] = int.Parse(args[++i].Split('=')[1]);
				Console.WriteLine("Servidor en " + servidor.Direccion);
				System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
			}
		}
	}
}
