// Stand-in for Photon Chat (not available here): a ChatClient of the chat service's stand-in, the relay
// (stubs/PhotonRelay) at ServerSettings.Relay, where the other players' chat
// clients are too. What it asks is answered to its listener inside the Service() call of a later frame, as
// the server's replies arrive: connecting, subscribing, the channels' messages (its own among them) and
// the private messages sent to it, and the echo of those it sends (the private channel's copy).
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace ExitGames.Client.Photon
{
	/// <summary>
	/// This stub's DebugLevel has only ERROR and WARNING; Photon's also has OFF, INFO and ALL.
	/// </summary>
	public enum DebugLevel : byte { ERROR = 1, WARNING = 2 }
}
namespace ExitGames.Client.Photon.Chat
{
	/// <summary>
	/// This ChatState lacks Photon Chat's name-server and authentication states, so a client goes
	/// straight from ConnectingToFrontEnd to ConnectedToFrontEnd once the relay answers.
	/// </summary>
	public enum ChatState { Uninitialized, ConnectingToFrontEnd, ConnectedToFrontEnd, Disconnecting, Disconnected }

	public interface IChatClientListener
	{
		void DebugReturn(DebugLevel level, string message);
		void OnDisconnected();
		void OnConnected();
		void OnChatStateChange(ChatState state);
		void OnGetMessages(string channelName, string[] senders, object[] messages);
		void OnPrivateMessage(string sender, object message, string channelName);
		void OnSubscribed(string[] channels, bool[] results);
		void OnUnsubscribed(string[] channels);
	}

	/// <summary>Who signs in to the chat; the game passes none.</summary>
	public class AuthenticationValues { }

	/// <summary>
	/// This ChatChannel keeps only senders and messages, in two parallel lists, and has no name,
	/// private flag or message limit as Photon's does.
	/// </summary>
	public class ChatChannel
	{
		public readonly List<string> Senders = new List<string>();
		public readonly List<object> Messages = new List<object>();

		public void Add(string sender, object message) { Senders.Add(sender); Messages.Add(message); }
	}

	public class ChatClient
	{
		readonly IChatClientListener listener;
		readonly List<Action> respuestas = new List<Action>();
		Conexion conexion;

		public readonly Dictionary<string, ChatChannel> PublicChannels = new Dictionary<string, ChatChannel>();
		public readonly Dictionary<string, ChatChannel> PrivateChannels = new Dictionary<string, ChatChannel>();
		public ChatState State { get; private set; } = ChatState.Uninitialized;
		public bool CanChat { get { return State == ChatState.ConnectedToFrontEnd; } }

		public ChatClient(IChatClientListener listener) { this.listener = listener; }

		public bool Connect(string appId, string appVersion, string userId, AuthenticationValues authValues)
		{
			if (State != ChatState.Uninitialized && State != ChatState.Disconnected)
			{
				listener.DebugReturn(DebugLevel.WARNING, "Connect() called while connected or connecting (" + State + ").");
				return false;
			}
			Estado(ChatState.ConnectingToFrontEnd);
			conexion = Conexion.Abrir(ServerSettings.Relay);
			if (conexion == null)
			{
				respuestas.Add(() =>
				{
					listener.DebugReturn(DebugLevel.ERROR, "Connect() to the chat server '" + ServerSettings.Relay + "' failed: nothing answers there.");
					Desconectado();
				});
				return true;
			}
			conexion.Enviar(new JsonObject { ["op"] = "chat_conectar", ["usuario"] = userId });
			return true;
		}

		/// <summary>Delivers the answers that have arrived.</summary>
		public void Service()
		{
			Action[] ahora = respuestas.ToArray();
			respuestas.Clear();
			foreach (Action a in ahora) a();
			JsonObject m;
			while (conexion != null && conexion.Recibir(out m))
				Atender(m);
			if (conexion != null && conexion.Cerrada)
				Desconectado();
		}

		void Atender(JsonObject m)
		{
			switch ((string)m["ev"])
			{
				case "chat_conectado":
					if (State != ChatState.ConnectingToFrontEnd) return;
					Estado(ChatState.ConnectedToFrontEnd);
					listener.OnConnected();
					break;
				case "suscrito":
					string[] canales = Canales(m);
					foreach (string c in canales) if (!PublicChannels.ContainsKey(c)) PublicChannels[c] = new ChatChannel();
					// Each channel of the reply is reported as subscribed with a fixed true,
					// whereas Photon passes the result the server gives for each channel.
					listener.OnSubscribed(canales, Array.ConvertAll(canales, c => true));
					break;
				case "desuscrito":
					string[] fuera = Canales(m);
					foreach (string c in fuera) PublicChannels.Remove(c);
					listener.OnUnsubscribed(fuera);
					break;
				case "mensaje":
					string nombre = (string)m["canal"];
					ChatChannel canal;
					if (!PublicChannels.TryGetValue(nombre, out canal)) return;
					object mensaje = (string)m["mensaje"];
					canal.Add((string)m["remite"], mensaje);
					listener.OnGetMessages(nombre, new[] { (string)m["remite"] }, new[] { mensaje });
					break;
				case "privado":
					string privado = (string)m["canal"];
					ChatChannel canalPrivado;
					if (!PrivateChannels.TryGetValue(privado, out canalPrivado)) PrivateChannels[privado] = canalPrivado = new ChatChannel();
					canalPrivado.Add((string)m["remite"], (string)m["mensaje"]);
					listener.OnPrivateMessage((string)m["remite"], (string)m["mensaje"], privado);
					break;
			}
		}

		static string[] Canales(JsonObject m)
		{
			List<string> l = new List<string>();
			foreach (JsonNode n in m["canales"].AsArray()) l.Add((string)n);
			return l.ToArray();
		}

		public void Disconnect()
		{
			if (State == ChatState.Uninitialized || State == ChatState.Disconnected || State == ChatState.Disconnecting) return;
			Estado(ChatState.Disconnecting);
			if (conexion != null) conexion.Cerrar();
		}

		public bool Subscribe(string[] channels)
		{
			if (!Puede("Subscribe") || channels == null || channels.Length == 0) return false;
			conexion.Enviar(new JsonObject { ["op"] = "suscribir", ["canales"] = Lista(channels) });
			return true;
		}

		public bool Unsubscribe(string[] channels)
		{
			if (!Puede("Unsubscribe") || channels == null || channels.Length == 0) return false;
			conexion.Enviar(new JsonObject { ["op"] = "desuscribir", ["canales"] = Lista(channels) });
			return true;
		}

		static JsonArray Lista(string[] canales)
		{
			JsonArray a = new JsonArray();
			foreach (string c in canales) a.Add(c);
			return a;
		}

		/// <summary>To every subscriber of the channel, this client among them; the game sends text.</summary>
		public bool PublishMessage(string channelName, object message)
		{
			if (!Puede("PublishMessage")) return false;
			if (!PublicChannels.ContainsKey(channelName))
			{
				listener.DebugReturn(DebugLevel.WARNING, "PublishMessage to '" + channelName + "', a channel not subscribed: nobody gets it.");
				return true;
			}
			conexion.Enviar(new JsonObject { ["op"] = "publicar", ["canal"] = channelName, ["mensaje"] = message.ToString() });
			return true;
		}

		public bool SendPrivateMessage(string target, object message)
		{
			if (!Puede("SendPrivateMessage") || string.IsNullOrEmpty(target)) return false;
			conexion.Enviar(new JsonObject { ["op"] = "privado", ["destino"] = target, ["mensaje"] = message.ToString() });
			return true;
		}

		bool Puede(string operacion)
		{
			if (CanChat) return true;
			listener.DebugReturn(DebugLevel.ERROR, operacion + " called while not connected to the chat front end (" + State + ").");
			return false;
		}

		void Estado(ChatState s)
		{
			State = s;
			listener.OnChatStateChange(s);
		}

		void Desconectado()
		{
			conexion = null;
			PublicChannels.Clear();
			PrivateChannels.Clear();
			Estado(ChatState.Disconnected);
			listener.OnDisconnected();
		}
	}
}
