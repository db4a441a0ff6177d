// Stand-in for Photon Chat (not available here): a ChatClient of a chat service where no other user is
// online. What it asks is answered to its listener inside the next Service() call, as the server's replies
// would be: connecting, subscribing, and the echo of its own messages (a public one to the subscribers of
// the channel, itself among them; a private one to the sender's copy of the private channel).
using System;
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
	public enum DebugLevel : byte { ERROR = 1, WARNING = 2 }
}

namespace ExitGames.Client.Photon.Chat
{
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

	public class ChatChannel
	{
		public readonly string Name;
		public readonly bool IsPrivate;
		public readonly List<string> Senders = new List<string>();
		public readonly List<object> Messages = new List<object>();

		internal ChatChannel(string name, bool isPrivate) { Name = name; IsPrivate = isPrivate; }

		public void Add(string sender, object message) { Senders.Add(sender); Messages.Add(message); }
	}

	public class ChatClient
	{
		readonly IChatClientListener listener;
		readonly List<Action> respuestas = new List<Action>();

		public readonly Dictionary<string, ChatChannel> PublicChannels = new Dictionary<string, ChatChannel>();
		public readonly Dictionary<string, ChatChannel> PrivateChannels = new Dictionary<string, ChatChannel>();
		public ChatState State { get; private set; } = ChatState.Uninitialized;
		public string UserId { get; private set; }
		public bool CanChat { get { return State == ChatState.ConnectedToFrontEnd; } }

		public ChatClient(IChatClientListener listener) { this.listener = listener; }

		public bool Connect(string appId, string appVersion, string userId, AuthenticationValues authValues)
		{
			if (State != ChatState.Uninitialized && State != ChatState.Disconnected)
			{
				listener.DebugReturn(DebugLevel.WARNING, "Connect() called while connected or connecting (" + State + ").");
				return false;
			}
			UserId = userId;
			Estado(ChatState.ConnectingToFrontEnd);
			respuestas.Add(() =>
			{
				if (State != ChatState.ConnectingToFrontEnd) return;
				Estado(ChatState.ConnectedToFrontEnd);
				listener.OnConnected();
			});
			return true;
		}

		/// <summary>Delivers the answers to what was asked before this call.</summary>
		public void Service()
		{
			Action[] ahora = respuestas.ToArray();
			respuestas.Clear();
			foreach (Action a in ahora) a();
		}

		public void Disconnect()
		{
			if (State == ChatState.Uninitialized || State == ChatState.Disconnected || State == ChatState.Disconnecting) return;
			Estado(ChatState.Disconnecting);
			respuestas.Add(Desconectado);
		}

		/// <summary>No channel has history here, as nobody else has written.</summary>
		public bool Subscribe(string[] channels)
		{
			if (!Puede("Subscribe") || channels == null || channels.Length == 0) return false;
			string[] copia = (string[])channels.Clone();
			respuestas.Add(() =>
			{
				if (!CanChat) return;
				foreach (string c in copia) if (!PublicChannels.ContainsKey(c)) PublicChannels[c] = new ChatChannel(c, false);
				listener.OnSubscribed(copia, Array.ConvertAll(copia, c => true));
			});
			return true;
		}

		public bool Unsubscribe(string[] channels)
		{
			if (!Puede("Unsubscribe") || channels == null || channels.Length == 0) return false;
			string[] copia = (string[])channels.Clone();
			respuestas.Add(() =>
			{
				if (!CanChat) return;
				foreach (string c in copia) PublicChannels.Remove(c);
				listener.OnUnsubscribed(copia);
			});
			return true;
		}

		public bool PublishMessage(string channelName, object message)
		{
			if (!Puede("PublishMessage")) return false;
			respuestas.Add(() =>
			{
				if (!CanChat) return;
				if (!PublicChannels.TryGetValue(channelName, out ChatChannel canal))
				{
					listener.DebugReturn(DebugLevel.WARNING, "PublishMessage to '" + channelName + "', a channel not subscribed: nobody gets it.");
					return;
				}
				canal.Add(UserId, message);
				listener.OnGetMessages(channelName, new[] { UserId }, new[] { message });
			});
			return true;
		}

		public bool SendPrivateMessage(string target, object message)
		{
			if (!Puede("SendPrivateMessage") || string.IsNullOrEmpty(target)) return false;
			respuestas.Add(() =>
			{
				if (!CanChat) return;
				string nombre = GetPrivateChannelNameByUser(target);
				if (!PrivateChannels.TryGetValue(nombre, out ChatChannel canal)) PrivateChannels[nombre] = canal = new ChatChannel(nombre, true);
				canal.Add(UserId, message);
				listener.OnPrivateMessage(UserId, message, nombre);
			});
			return true;
		}

		public string GetPrivateChannelNameByUser(string userName) { return UserId + ":" + userName; }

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
			PublicChannels.Clear();
			PrivateChannels.Clear();
			Estado(ChatState.Disconnected);
			listener.OnDisconnected();
		}
	}
}
