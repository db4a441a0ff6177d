// Stand-in for Photon PUN's PhotonNetwork, ServerSettings and NetworkingPeer (not available here): one
// client of a cloud where no other player is. Its operations answer a frame or more later, as a server
// would, through the callbacks PUN sends by name to every active script (OnConnectedToPhoton,
// OnJoinedLobby, OnCreatedRoom, OnJoinedRoom, OnPhotonRandomJoinFailed, OnPhotonJoinRoomFailed,
// OnLeftRoom, OnDisconnectedFromPhoton...): connecting enters the lobby, a room it creates has it alone
// (actor 1, master client), and joining a room fails, as no other room exists.
// While isMessageQueueRunning is false the answers wait.
using System;
using System.Collections.Generic;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class ServerSettings
{
	public string ServerAddress = "";
}

public class NetworkingPeer
{
	/// <summary>Milliseconds without answer before a disconnection (no answer is ever late here).</summary>
	public int DisconnectTimeout = 10000;
}

public static class PhotonNetwork
{
	static ConnectionState estado = ConnectionState.Disconnected;
	static bool enLobby;
	static Room sala;
	static readonly PhotonPlayer local = new PhotonPlayer(true, -1, "");
	static readonly List<Action> cola = new List<Action>();
	static PhotonHandler handler;

	public static readonly ServerSettings PhotonServerSettings = new ServerSettings();
	public static readonly NetworkingPeer networkingPeer = new NetworkingPeer();
	public static bool automaticallySyncScene;
	public static bool autoCleanUpPlayerObjects = true;
	/// <summary>False holds the answers and callbacks back until it is true again.</summary>
	public static bool isMessageQueueRunning = true;

	public static ConnectionState connectionState { get { return estado; } }
	public static bool connected { get { return estado == ConnectionState.Connected; } }
	public static bool insideLobby { get { return enLobby; } }
	public static string ServerAddress { get { return estado == ConnectionState.Disconnected ? "<not connected>" : PhotonServerSettings.ServerAddress; } }
	public static string playerName { get { return local.name; } set { local.name = value; } }
	public static PhotonPlayer player { get { return local; } }
	public static Room room { get { return sala; } }
	public static int countOfPlayers { get { return connected ? 1 : 0; } }
	public static int countOfRooms { get { return sala != null ? 1 : 0; } }

	public static bool ConnectUsingSettings(string gameVersion)
	{
		if (estado != ConnectionState.Disconnected)
		{
			Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while in state 'Disconnected'. Current state: " + estado);
			return false;
		}
		estado = ConnectionState.Connecting;
		Luego(() =>
		{
			if (estado != ConnectionState.Connecting) return;
			estado = ConnectionState.Connected;
			Avisar("OnConnectedToPhoton");
			Luego(EntrarEnLobby);
		});
		return true;
	}

	static void EntrarEnLobby()
	{
		if (!connected || sala != null || enLobby) return;
		enLobby = true;
		Avisar("OnJoinedLobby");
		Avisar("OnReceivedRoomListUpdate");
	}

	public static void Disconnect()
	{
		if (estado == ConnectionState.Disconnected) return;
		estado = ConnectionState.Disconnecting;
		Luego(() =>
		{
			if (estado != ConnectionState.Disconnecting) return;
			bool enSala = sala != null;
			Salir();
			enLobby = false;
			estado = ConnectionState.Disconnected;
			if (enSala) Avisar("OnLeftRoom");
			Avisar("OnDisconnectedFromPhoton");
		});
	}

	/// <summary>The rooms listed in the lobby: other players' rooms, and there are none.</summary>
	public static RoomInfo[] GetRoomList() { return new RoomInfo[0]; }

	public static void JoinRandomRoom() { JoinRandomRoom(null, 0); }
	public static void JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
	{
		if (!EnMaster("JoinRandomRoom")) return;
		Luego(() => { if (connected && sala == null) Avisar("OnPhotonRandomJoinFailed"); });
	}

	public static void JoinRoom(string roomName)
	{
		if (!EnMaster("JoinRoom")) return;
		Luego(() =>
		{
			if (!connected || sala != null) return;
			Debug.LogWarning("JoinRoom failed: room '" + roomName + "' does not exist.");
			Avisar("OnPhotonJoinRoomFailed");
		});
	}

	public static void CreateRoom(string roomName) { CreateRoom(roomName, true, true, 0, null, null); }
	/// <summary>Creates the room and enters it; its visibility and properties only matter to other players, and none is here.</summary>
	public static void CreateRoom(string roomName, bool isVisible, bool isOpen, int maxPlayers, Hashtable customRoomProperties, string[] propsToListInLobby)
	{
		if (!EnMaster("CreateRoom")) return;
		string nombre = string.IsNullOrEmpty(roomName) ? Guid.NewGuid().ToString() : roomName;
		Luego(() =>
		{
			if (!connected || sala != null) return;
			enLobby = false;
			sala = new Room(nombre, isOpen, maxPlayers);
			local.ID = 1;
			Avisar("OnCreatedRoom");
			Avisar("OnJoinedRoom");
		});
	}

	public static void LeaveRoom()
	{
		if (sala == null)
		{
			Debug.LogWarning("PhotonNetwork.room is null. You don't have to call LeaveRoom() when you're not in one.");
			return;
		}
		Luego(() =>
		{
			if (sala == null) return;
			Salir();
			Avisar("OnLeftRoom");
			Luego(EntrarEnLobby);  // back on the master server, into the lobby again
		});
	}

	public static void LoadLevel(string levelName) { Application.LoadLevel(levelName); }

	static void Salir()
	{
		sala = null;
		local.ID = -1;
	}

	static bool EnMaster(string operacion)
	{
		if (connected && sala == null) return true;
		Debug.LogError(operacion + " operation not sent: the client must be connected to the master server and not in a room (state: " + estado + (sala != null ? ", in room " + sala.name : "") + ").");
		return false;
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
	}

	/// <summary>Sends the callback by name to every active script, as PUN does.</summary>
	internal static void Avisar(string metodo)
	{
		HashSet<GameObject> vistos = new HashSet<GameObject>();
		foreach (MonoBehaviour mb in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
			if (vistos.Add(mb.gameObject)) mb.gameObject.SendMessage(metodo, SendMessageOptions.DontRequireReceiver);
	}
}

/// <summary>The hidden object that delivers PhotonNetwork's answers each frame.</summary>
internal sealed class PhotonHandler : MonoBehaviour
{
	void Update() { PhotonNetwork.Paso(); }
}
