// Stand-ins for Photon PUN's Hashtable, RoomInfo, Room and PhotonPlayer (not available here): the state of
// the rooms and players that this one client knows, kept as PhotonNetwork (PhotonNetwork.cs) changes it.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
	/// <summary>Photon's Hashtable: a dictionary of properties.</summary>
	public class Hashtable : Dictionary<object, object> { }
}

/// <summary>What the lobby tells of a room.</summary>
public class RoomInfo
{
	protected string nombre;
	protected int jugadores, maximo;

	public string name { get { return nombre; } }
	public int playerCount { get { return jugadores; } }
	/// <summary>0 means no limit.</summary>
	public int maxPlayers { get { return maximo; } }
}

/// <summary>The room this client is in (PhotonNetwork.room).</summary>
public class Room : RoomInfo
{
	bool abierta;

	internal Room(string name, bool isOpen, int maxPlayers)
	{
		nombre = name;
		jugadores = 1;  // this client, alone in it
		abierta = isOpen;
		maximo = maxPlayers;
	}

	public bool open { get { return abierta; } set { abierta = value; } }
}

public class PhotonPlayer
{
	int id;
	string nombre;

	internal PhotonPlayer(bool isLocal, int actorID, string name)
	{
		this.isLocal = isLocal;
		id = actorID;
		nombre = name;
	}

	/// <summary>The actor number in the room; -1 outside one.</summary>
	public int ID { get { return id; } internal set { id = value; } }
	public string name { get { return nombre; } set { nombre = value; } }
	public readonly bool isLocal;
	public override string ToString() { return "#" + id.ToString("00") + " '" + nombre + "'"; }
}
