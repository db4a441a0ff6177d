// Stand-in for Photon PUN's PhotonNetwork, ServerSettings and NetworkingPeer (not available here): a
// client of the Photon cloud's stand-in, the relay (stubs/PhotonRelay) that ServerSettings.Relay names
// ("127.0.0.1:PORT"), whatever cloud server the game names in ServerSettings.ServerAddress. Its operations
// answer a frame or more later, as the server's replies arrive, through the callbacks PUN sends by name
// to every active script (OnConnectedToPhoton, OnJoinedLobby, OnCreatedRoom, OnJoinedRoom,
// OnPhotonRandomJoinFailed, OnPhotonJoinRoomFailed, OnPhotonCreateRoomFailed, OnPhotonPlayerConnected,
// OnPhotonPlayerDisconnected, OnLeftRoom, OnFailedToConnectToPhoton, OnConnectionFail,
// OnDisconnectedFromPhoton...). RPCs of other players run here as they arrive. While
// isMessageQueueRunning is false the answers wait.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using ExitGames.Client.Photon;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class ServerSettings
{
	/// <summary>The Photon server the game names (a cloud region's); nothing is sent there.</summary>
	public string ServerAddress = "";
	/// <summary>The relay's "host:port", where every Photon connection goes; the host program sets it.</summary>
	public static string Relay = "";
}

/// <summary>Why the connection failed or ended, as the callbacks get it.</summary>
public enum DisconnectCause { ExceptionOnConnect, DisconnectByServer }

public class NetworkingPeer
{
	/// <summary>Milliseconds without answer before a disconnection (the relay is on this machine).</summary>
	public int DisconnectTimeout = 10000;
}

public static class PhotonNetwork
{
	static ConnectionState estado = ConnectionState.Disconnected;
	static bool enLobby;
	static Room sala;
	static RoomInfo[] listaSalas = new RoomInfo[0];
	static int conectados;
	static readonly PhotonPlayer local = new PhotonPlayer(-1, "");
	static readonly List<Action> cola = new List<Action>();
	static Conexion conexion;
	static PhotonHandler handler;
	static bool cargandoNivel;

	public static readonly ServerSettings PhotonServerSettings = new ServerSettings();
	public static readonly NetworkingPeer networkingPeer = new NetworkingPeer();
	public static bool automaticallySyncScene;
	public static bool autoCleanUpPlayerObjects = true;
	/// <summary>False holds the answers and callbacks back until it is true again.</summary>
	public static bool isMessageQueueRunning = true;

	public static ConnectionState connectionState { get { Vigente(); return estado; } }
	public static bool connected { get { Vigente(); return estado == ConnectionState.Connected; } }
	public static bool insideLobby { get { Vigente(); return enLobby; } }
	public static string ServerAddress { get { return estado == ConnectionState.Disconnected ? "<not connected>" : PhotonServerSettings.ServerAddress; } }
	public static string playerName
	{
		get { return local.name; }
		set
		{
			local.name = value;
			if (conexion != null) conexion.Enviar(new JsonObject { ["op"] = "nombre", ["nombre"] = value });
		}
	}
	public static PhotonPlayer player { get { return local; } }
	public static Room room { get { Vigente(); return sala; } }
	/// <summary>The players connected to the cloud, as the lobby's last list told.</summary>
	public static int countOfPlayers { get { return connected ? conectados : 0; } }
	public static int countOfRooms { get { return listaSalas.Length; } }

	public static bool ConnectUsingSettings(string gameVersion)
	{
		Vigente();
		if (estado != ConnectionState.Disconnected)
		{
			Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while in state 'Disconnected'. Current state: " + estado);
			return false;
		}
		estado = ConnectionState.Connecting;
		Luego(() => { });  // the handler that takes the answers
		conexion = Conexion.Abrir(ServerSettings.Relay);
		if (conexion == null)
		{
			Luego(() =>
			{
				estado = ConnectionState.Disconnected;
				Debug.LogWarning("Connect() to '" + ServerSettings.Relay + "' failed: nothing answers there.");
				Avisar("OnFailedToConnectToPhoton", DisconnectCause.ExceptionOnConnect);
			});
			return true;
		}
		conexion.Enviar(new JsonObject { ["op"] = "conectar", ["nombre"] = local.name, ["version"] = gameVersion });
		return true;
	}

	public static void Disconnect()
	{
		if (estado == ConnectionState.Disconnected) return;
		estado = ConnectionState.Disconnecting;
		Luego(() =>
		{
			if (estado != ConnectionState.Disconnecting) return;
			Cortar();
			Avisar("OnDisconnectedFromPhoton");
		});
	}

	/// <summary>The visible rooms the lobby listed last.</summary>
	public static RoomInfo[] GetRoomList() { return listaSalas; }

	public static void JoinRandomRoom() { JoinRandomRoom(null, 0); }
	public static void JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
	{
		if (!EnMaster("JoinRandomRoom")) return;
		conexion.Enviar(new JsonObject { ["op"] = "aleatoria", ["propiedades"] = Propiedades(expectedCustomRoomProperties), ["maximo"] = (int)expectedMaxPlayers });
	}

	public static void JoinRoom(string roomName)
	{
		if (!EnMaster("JoinRoom")) return;
		conexion.Enviar(new JsonObject { ["op"] = "unir", ["sala"] = roomName });
	}

	public static void CreateRoom(string roomName) { CreateRoom(roomName, true, true, 0, null, null); }
	public static void CreateRoom(string roomName, bool isVisible, bool isOpen, int maxPlayers, Hashtable customRoomProperties, string[] propsToListInLobby)
	{
		if (!EnMaster("CreateRoom")) return;
		JsonArray lobby = new JsonArray();
		foreach (string p in propsToListInLobby ?? new string[0]) lobby.Add(p);
		conexion.Enviar(new JsonObject
		{
			["op"] = "crear", ["sala"] = roomName, ["visible"] = isVisible, ["abierta"] = isOpen, ["maximo"] = maxPlayers,
			["propiedades"] = Propiedades(customRoomProperties), ["propiedadesLobby"] = lobby
		});
	}

	public static void LeaveRoom()
	{
		if (sala == null)
		{
			Debug.LogWarning("PhotonNetwork.room is null. You don't have to call LeaveRoom() when you're not in one.");
			return;
		}
		conexion.Enviar(new JsonObject { ["op"] = "salir" });
	}

	/// <summary>As PUN does, the answers wait (the buffered RPCs of the room among them) until the level has loaded.</summary>
	public static void LoadLevel(string levelName)
	{
		isMessageQueueRunning = false;
		cargandoNivel = true;
		Application.LoadLevel(levelName);
	}

	/// <summary>The level that LoadLevel asked for has loaded: the answers run again.</summary>
	internal static void NivelCargado()
	{
		if (!cargandoNivel) return;
		cargandoNivel = false;
		isMessageQueueRunning = true;
	}

	static JsonObject Propiedades(Hashtable h)
	{
		JsonObject o = new JsonObject();
		if (h != null)
			foreach (KeyValuePair<object, object> p in h)
				o[p.Key.ToString()] = Conexion.Codificar(new[] { p.Value })[0].DeepClone();
		return o;
	}

	static bool EnMaster(string operacion)
	{
		if (connected && sala == null && conexion != null) return true;
		Debug.LogError(operacion + " operation not sent: the client must be connected to the master server and not in a room (state: " + estado + (sala != null ? ", in room " + sala.name : "") + ").");
		return false;
	}

	/// <summary>The room's open flag goes to the relay too, which stops matching it.</summary>
	internal static void Abrir(bool valor)
	{
		if (conexion != null) conexion.Enviar(new JsonObject { ["op"] = "abrir", ["valor"] = valor });
	}

	/// <summary>Sends an RPC to the room's other players that the target names; the relay keeps the buffered ones.</summary>
	internal static void EnviarRpc(string vista, string metodo, PhotonTargets destino, object[] parametros)
	{
		conexion.Enviar(new JsonObject { ["op"] = "rpc", ["vista"] = vista, ["metodo"] = metodo, ["destino"] = destino.ToString(), ["args"] = Conexion.Codificar(parametros) });
	}

	/// <summary>The connection is gone: out of the room and the lobby, disconnected.</summary>
	static void Cortar()
	{
		if (conexion != null) conexion.Cerrar();
		conexion = null;
		bool enSala = sala != null;
		sala = null;
		local.ID = -1;
		enLobby = false;
		listaSalas = new RoomInfo[0];
		estado = ConnectionState.Disconnected;
		if (enSala) Avisar("OnLeftRoom");
	}

	/// <summary>
	/// The engine started again (Motor.Reiniciar, a new run of the program in this process) has destroyed
	/// the handler: the client starts again disconnected, as in a new process.
	/// </summary>
	static void Vigente()
	{
		if (ReferenceEquals(handler, null) || handler != null) return;
		handler = null;
		if (conexion != null) conexion.Cerrar();
		conexion = null;
		estado = ConnectionState.Disconnected;
		enLobby = false;
		sala = null;
		local.ID = -1;
		listaSalas = new RoomInfo[0];
		conectados = 0;
		cola.Clear();
		isMessageQueueRunning = true;
		cargandoNivel = false;
	}

	/// <summary>Runs the answer on the next frame in which the message queue runs.</summary>
	static void Luego(Action accion)
	{
		cola.Add(accion);
		if (handler == null)
		{
			GameObject go = new GameObject("PhotonMono");
			UnityEngine.Object.DontDestroyOnLoad(go);
			handler = go.AddComponent<PhotonHandler>();
		}
	}

	internal static void Paso()
	{
		if (!isMessageQueueRunning) return;
		Action[] ahora = cola.ToArray();
		cola.Clear();
		foreach (Action a in ahora) a();
		JsonObject m;
		while (conexion != null && isMessageQueueRunning && conexion.Recibir(out m))
			Atender(m);
		if (conexion != null && conexion.Cerrada && estado != ConnectionState.Disconnecting && !conexion.Recibir(out m))
		{
			Cortar();
			Avisar("OnConnectionFail", DisconnectCause.DisconnectByServer);
			Avisar("OnDisconnectedFromPhoton");
		}
	}

	static void Atender(JsonObject m)
	{
		switch ((string)m["ev"])
		{
			case "conectado":
				if (estado != ConnectionState.Connecting) return;
				estado = ConnectionState.Connected;
				Avisar("OnConnectedToPhoton");
				enLobby = true;
				Avisar("OnJoinedLobby");
				break;
			case "salas":
				List<RoomInfo> lista = new List<RoomInfo>();
				foreach (JsonNode s in m["salas"].AsArray()) lista.Add(new RoomInfo(s.AsObject()));
				listaSalas = lista.ToArray();
				conectados = (int)m["conectados"];
				if (enLobby) Avisar("OnReceivedRoomListUpdate");
				break;
			case "en_sala":
				enLobby = false;
				local.ID = (int)m["actor"];
				sala = new Room(m);
				if ((bool)m["creada"]) Avisar("OnCreatedRoom");
				Avisar("OnJoinedRoom");
				break;
			case "fallo":
				Debug.LogWarning((string)m["texto"] ?? "JoinRandomRoom failed: no open room fits.");
				string que = (string)m["que"];
				Avisar(que == "crear" ? "OnPhotonCreateRoomFailed" : que == "unir" ? "OnPhotonJoinRoomFailed" : "OnPhotonRandomJoinFailed");
				break;
			case "fuera":
				if (sala == null) return;
				sala = null;
				local.ID = -1;
				Avisar("OnLeftRoom");
				enLobby = true;  // back on the master server, into the lobby again
				Avisar("OnJoinedLobby");
				break;
			case "entra":
				if (sala == null) return;
				PhotonPlayer nuevo = new PhotonPlayer((int)m["actor"], (string)m["nombre"]);
				sala.Entra(nuevo);
				Avisar("OnPhotonPlayerConnected", nuevo);
				break;
			case "sale":
				if (sala == null) return;
				Avisar("OnPhotonPlayerDisconnected", sala.Sale((int)m["actor"]));
				break;
			case "rpc":
				if (sala == null) return;
				PhotonView.Recibir((string)m["vista"], (string)m["metodo"], Conexion.Decodificar(m["args"] as JsonArray));
				break;
		}
	}

	/// <summary>Sends the callback by name to every active script, as PUN does.</summary>
	internal static void Avisar(string metodo, object valor = null)
	{
		HashSet<GameObject> vistos = new HashSet<GameObject>();
		foreach (MonoBehaviour mb in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
			if (vistos.Add(mb.gameObject)) mb.gameObject.SendMessage(metodo, valor, SendMessageOptions.DontRequireReceiver);
	}
}

/// <summary>The hidden object that delivers PhotonNetwork's answers each frame.</summary>
internal sealed class PhotonHandler : MonoBehaviour
{
	void Update() { PhotonNetwork.Paso(); }
	void OnLevelWasLoaded(int nivel) { PhotonNetwork.NivelCargado(); }
}
