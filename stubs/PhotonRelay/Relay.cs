// Stand-in for Photon's cloud (not available here): a relay on 127.0.0.1 that the Photon stand-in
// (stubs/Photon) of each host program talks to over TCP, one JSON object a line. For PUN it keeps the
// lobby's rooms, their players (actor numbers, the first the master client), their open/visible flags,
// their size and custom properties, matches JoinRandomRoom against them, and carries RPCs between the
// players of a room (buffered ones kept for those who come later). For Photon Chat it keeps the users,
// the channels' subscribers, and carries public and private messages, echoing them to the sender as the
// chat server does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace RelayPhoton
{
	/// <summary>
	/// Listens on the loopback address and gives each accepted connection its own reader thread.
	/// That thread parses one JSON object per line and handles it while holding a single lock, so
	/// the lists of clients and rooms are changed by one thread at a time. Replies and events go
	/// back as JSON lines through each client's writer, and errors while sending are dropped. When
	/// a reader ends, its client leaves its room and is removed and closed; if it was a PUN client,
	/// the lobby lists go out again.
	/// </summary>
	public class Relay : IDisposable
	{
		/// <summary>One connection: a PUN client or a chat client.</summary>
		class Cliente
		{
			public TcpClient tcp;
			public StreamWriter escritor;
			public string nombre = "";
			public Sala sala;
			public int actor = -1;
			public bool enLobby;
			public bool pun;
			public string usuarioChat;
			public readonly HashSet<string> canales = new HashSet<string>();
		}

		class Sala
		{
			public string nombre;
			public bool visible, abierta;
			public int maximo;
			public JsonObject propiedades = new JsonObject();
			public JsonArray propiedadesLobby = new JsonArray();
			public readonly List<Cliente> jugadores = new List<Cliente>();
			public readonly List<JsonObject> bufferRpc = new List<JsonObject>();
			public int ultimoActor;
		}

		readonly TcpListener escucha;
		readonly List<Cliente> clientes = new List<Cliente>();
		readonly Dictionary<string, Sala> salas = new Dictionary<string, Sala>();
		readonly object cerrojo = new object();
		bool cerrado;

		public Relay(int puerto = 0)
		{
			escucha = new TcpListener(IPAddress.Loopback, puerto);
		}

		/// <summary>"127.0.0.1:PORT", what ServerSettings.Relay takes.</summary>
		public string Direccion { get { return "127.0.0.1:" + ((IPEndPoint)escucha.LocalEndpoint).Port; } }

		public Relay Iniciar()
		{
			escucha.Start();
			new Thread(Aceptar) { IsBackground = true, Name = "RelayPhoton" }.Start();
			return this;
		}

		public void Dispose()
		{
			cerrado = true;
			escucha.Stop();
			lock (cerrojo)
				foreach (Cliente c in clientes.ToArray())
					c.tcp.Close();
		}

		void Aceptar()
		{
			while (!cerrado)
			{
				TcpClient tcp;
				try { tcp = escucha.AcceptTcpClient(); }
				catch (Exception) { return; }
				Cliente c = new Cliente { tcp = tcp };
				c.escritor = new StreamWriter(tcp.GetStream(), new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
				lock (cerrojo)
					clientes.Add(c);
				new Thread(() => Leer(c)) { IsBackground = true, Name = "RelayPhotonCliente" }.Start();
			}
		}

		void Leer(Cliente c)
		{
			try
			{
				StreamReader lector = new StreamReader(c.tcp.GetStream(), Encoding.UTF8);
				string linea;
				while ((linea = lector.ReadLine()) != null)
				{
					JsonObject m = JsonNode.Parse(linea) as JsonObject;
					if (m != null)
						lock (cerrojo)
							Atender(c, m);
				}
			}
			catch (Exception) { }
			lock (cerrojo)
			{
				SalirDeSala(c);
				clientes.Remove(c);
				c.tcp.Close();
				if (c.pun)
					ListasCambiadas();
			}
		}

		void Enviar(Cliente c, JsonObject m)
		{
			try { c.escritor.WriteLine(m.ToJsonString()); }
			catch (Exception) { }
		}

		static JsonObject Evento(string ev) { return new JsonObject { ["ev"] = ev }; }

		void Atender(Cliente c, JsonObject m)
		{
			switch ((string)m["op"])
			{
				// The game version sent with this operation is not read, so clients of every
				// version share the same rooms, whereas Photon's cloud keeps clients of different
				// game versions apart.
				case "conectar":
					c.nombre = (string)m["nombre"] ?? "";
					c.enLobby = true;
					c.pun = true;
					Enviar(c, Evento("conectado"));
					ListasCambiadas();
					break;
				case "nombre":
					c.nombre = (string)m["nombre"] ?? "";
					break;
				case "crear":
					Crear(c, m);
					break;
				case "unir":
					Unir(c, (string)m["sala"]);
					break;
				case "aleatoria":
					Aleatoria(c, m["propiedades"] as JsonObject, (int?)m["maximo"] ?? 0);
					break;
				case "salir":
					SalirDeSala(c);
					c.enLobby = true;
					Enviar(c, Evento("fuera"));
					EnviarLista(c);
					break;
				case "abrir":
					if (c.sala != null)
						c.sala.abierta = (bool)m["valor"];
					ListasCambiadas();
					break;
				case "rpc":
					Rpc(c, m);
					break;
				case "chat_conectar":
					c.usuarioChat = (string)m["usuario"];
					Enviar(c, Evento("chat_conectado"));
					break;
				case "suscribir":
				case "desuscribir":
					JsonArray canales = m["canales"].AsArray();
					foreach (JsonNode n in canales)
						if ((string)m["op"] == "suscribir") c.canales.Add((string)n); else c.canales.Remove((string)n);
					JsonObject r = Evento((string)m["op"] == "suscribir" ? "suscrito" : "desuscrito");
					r["canales"] = canales.DeepClone();
					Enviar(c, r);
					break;
				case "publicar":
					string canal = (string)m["canal"];
					JsonObject pub = Evento("mensaje");
					pub["canal"] = canal;
					pub["remite"] = c.usuarioChat;
					pub["mensaje"] = m["mensaje"]?.DeepClone();
					foreach (Cliente otro in clientes)
						if (otro.usuarioChat != null && otro.canales.Contains(canal))
							Enviar(otro, pub);
					break;
				case "privado":
					string destino = (string)m["destino"];
					JsonObject priv = Evento("privado");
					priv["remite"] = c.usuarioChat;
					priv["canal"] = c.usuarioChat + ":" + destino;
					priv["mensaje"] = m["mensaje"]?.DeepClone();
					foreach (Cliente otro in clientes)
						if (otro == c || (otro.usuarioChat != null && otro.usuarioChat == destino))
							Enviar(otro, priv);
					break;
			}
		}

		void Crear(Cliente c, JsonObject m)
		{
			string nombre = (string)m["sala"];
			if (string.IsNullOrEmpty(nombre))
				nombre = Guid.NewGuid().ToString();
			if (c.sala != null || salas.ContainsKey(nombre))
			{
				JsonObject f = Evento("fallo");
				f["que"] = "crear";
				f["texto"] = "A game with the name '" + nombre + "' already exists.";
				Enviar(c, f);
				return;
			}
			Sala s = new Sala
			{
				nombre = nombre,
				visible = (bool?)m["visible"] ?? true,
				abierta = (bool?)m["abierta"] ?? true,
				maximo = (int?)m["maximo"] ?? 0,
				propiedades = (m["propiedades"] as JsonObject)?.DeepClone().AsObject() ?? new JsonObject(),
				propiedadesLobby = (m["propiedadesLobby"] as JsonArray)?.DeepClone().AsArray() ?? new JsonArray()
			};
			salas[nombre] = s;
			Entrar(c, s, true);
		}

		void Unir(Cliente c, string nombre)
		{
			Sala s;
			if (c.sala != null || nombre == null || !salas.TryGetValue(nombre, out s) || !s.abierta || Llena(s))
			{
				JsonObject f = Evento("fallo");
				f["que"] = "unir";
				f["texto"] = "JoinRoom failed: room '" + nombre + "' is missing, closed or full.";
				Enviar(c, f);
				return;
			}
			Entrar(c, s, false);
		}

		/// <summary>The first open, visible room with room left, of that size, whose properties listed in the lobby hold the expected ones.</summary>
		void Aleatoria(Cliente c, JsonObject esperadas, int maximo)
		{
			Sala s = c.sala != null ? null : salas.Values.FirstOrDefault(x => x.visible && x.abierta && !Llena(x)
				&& (maximo == 0 || x.maximo == maximo)
				&& (esperadas == null || esperadas.All(p => x.propiedadesLobby.Any(n => (string)n == p.Key)
					&& x.propiedades[p.Key]?.ToJsonString() == p.Value?.ToJsonString())));
			if (s == null)
			{
				JsonObject f = Evento("fallo");
				f["que"] = "aleatoria";
				Enviar(c, f);
				return;
			}
			Entrar(c, s, false);
		}

		static bool Llena(Sala s) { return s.maximo > 0 && s.jugadores.Count >= s.maximo; }

		void Entrar(Cliente c, Sala s, bool creada)
		{
			c.enLobby = false;
			c.sala = s;
			c.actor = ++s.ultimoActor;
			s.jugadores.Add(c);
			JsonObject e = Evento("en_sala");
			e["creada"] = creada;
			e["actor"] = c.actor;
			Describir(s, e);
			Enviar(c, e);
			foreach (JsonObject rpc in s.bufferRpc)
				Enviar(c, rpc);
			foreach (Cliente otro in s.jugadores)
				if (otro != c)
				{
					JsonObject entra = Evento("entra");
					entra["actor"] = c.actor;
					entra["nombre"] = c.nombre;
					Enviar(otro, entra);
				}
			ListasCambiadas();
		}

		static void Describir(Sala s, JsonObject e)
		{
			e["sala"] = s.nombre;
			e["abierta"] = s.abierta;
			e["maximo"] = s.maximo;
			e["propiedades"] = s.propiedades.DeepClone();
			JsonArray jugadores = new JsonArray();
			foreach (Cliente j in s.jugadores)
				jugadores.Add(new JsonObject { ["actor"] = j.actor, ["nombre"] = j.nombre });
			e["jugadores"] = jugadores;
		}

		void SalirDeSala(Cliente c)
		{
			Sala s = c.sala;
			if (s == null)
				return;
			s.jugadores.Remove(c);
			c.sala = null;
			foreach (Cliente otro in s.jugadores)
			{
				JsonObject sale = Evento("sale");
				sale["actor"] = c.actor;
				sale["nombre"] = c.nombre;
				Enviar(otro, sale);
			}
			c.actor = -1;
			if (s.jugadores.Count == 0)
				salas.Remove(s.nombre);
			ListasCambiadas();
		}

		void Rpc(Cliente c, JsonObject m)
		{
			if (c.sala == null)
				return;
			string destino = (string)m["destino"];
			m["remite"] = c.actor;
			m["nombreRemite"] = c.nombre;
			m["ev"] = "rpc";
			if (destino == "AllBuffered" || destino == "OthersBuffered")
				c.sala.bufferRpc.Add(m);
			// All and MasterClient run at once on the sender when it is the one meant; the relay carries the rest.
			Cliente maestro = c.sala.jugadores.FirstOrDefault();
			foreach (Cliente otro in c.sala.jugadores)
				if (otro != c && (destino != "MasterClient" || otro == maestro))
					Enviar(otro, m);
		}

		/// <summary>The clients in the lobby get the visible rooms (and the count of players) again.</summary>
		void ListasCambiadas()
		{
			foreach (Cliente c in clientes)
				if (c.enLobby)
					EnviarLista(c);
		}

		void EnviarLista(Cliente c)
		{
			JsonArray lista = new JsonArray();
			foreach (Sala s in salas.Values)
				if (s.visible)
				{
					JsonObject d = new JsonObject();
					Describir(s, d);
					lista.Add(d);
				}
			JsonObject e = Evento("salas");
			e["salas"] = lista;
			e["conectados"] = clientes.Count(x => x.pun);
			Enviar(c, e);
		}

		public static void Main(string[] args)
		{
			using (Relay relay = new Relay(args.Length > 0 ? int.Parse(args[0]) : 0).Iniciar())
			{
				Console.WriteLine("Relay de Photon en " + relay.Direccion);
				Thread.Sleep(Timeout.Infinite);
			}
		}
	}
}
