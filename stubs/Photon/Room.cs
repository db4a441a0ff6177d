// Stand-ins for Photon PUN's Hashtable, RoomInfo, Room and PhotonPlayer (not available here): the state of
// the rooms and players that this client knows, as the relay (stubs/PhotonRelay) describes them to
// PhotonNetwork (PhotonNetwork.cs).
using System.Collections.Generic;
using System.Text.Json.Nodes;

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

	internal RoomInfo(JsonObject d)
	{
		nombre = (string)d["sala"];
		jugadores = d["jugadores"].AsArray().Count;
		maximo = (int)d["maximo"];
	}

	public string name { get { return nombre; } }
	public int playerCount { get { return jugadores; } }
	/// <summary>0 means no limit.</summary>
	public int maxPlayers { get { return maximo; } }
}

/// <summary>The room this client is in (PhotonNetwork.room).</summary>
public class Room : RoomInfo
{
	bool abierta;
	readonly List<PhotonPlayer> lista = new List<PhotonPlayer>();

	/// <summary>The room as the relay sent it on entering: its players, this one among them.</summary>
	internal Room(JsonObject d) : base(d)
	{
		abierta = (bool)d["abierta"];
		foreach (JsonNode j in d["jugadores"].AsArray())
			lista.Add((int)j["actor"] == PhotonNetwork.player.ID ? PhotonNetwork.player : new PhotonPlayer((int)j["actor"], (string)j["nombre"]));
	}

	public bool open
	{
		get { return abierta; }
		set
		{
			abierta = value;
			PhotonNetwork.Abrir(value);
		}
	}

	internal void Entra(PhotonPlayer p)
	{
		lista.Add(p);
		jugadores = lista.Count;
	}

	internal PhotonPlayer Sale(int actor)
	{
		PhotonPlayer p = Jugador(actor);
		lista.Remove(p);
		jugadores = lista.Count;
		return p;
	}

	internal PhotonPlayer Jugador(int actor) { return lista.Find(p => p.ID == actor); }

	/// <summary>The master client: the player of the lowest actor number left.</summary>
	internal PhotonPlayer Maestro()
	{
		PhotonPlayer m = null;
		foreach (PhotonPlayer p in lista) if (m == null || p.ID < m.ID) m = p;
		return m;
	}
}

public class PhotonPlayer
{
	int id;
	string nombre;

	internal PhotonPlayer(int actorID, string name)
	{
		id = actorID;
		nombre = name;
	}

	/// <summary>The actor number in the room; -1 outside one.</summary>
	public int ID { get { return id; } internal set { id = value; } }
	public string name { get { return nombre; } set { nombre = value; } }
	public override string ToString() { return "#" + id.ToString("00") + " '" + nombre + "'"; }
}
