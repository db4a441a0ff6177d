// Stand-ins for Photon PUN's Hashtable, RoomInfo, Room and PhotonPlayer (not available here): the state of
// the rooms and players that this one client knows, kept as PhotonNetwork (PhotonNetwork.cs) changes it.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
	/// <summary>Photon's Hashtable: a dictionary whose indexer gives null for a missing key.</summary>
	public class Hashtable : Dictionary<object, object>
	{
		public new object this[object key]
		{
			get { return TryGetValue(key, out object v) ? v : null; }
			set { base[key] = value; }
		}
	}
}

/// <summary>What the lobby tells of a room.</summary>
public class RoomInfo
{
	protected string nombre;
	protected int jugadores, maximo;
	protected bool abierta = true, esVisible = true;
	protected readonly ExitGames.Client.Photon.Hashtable propiedades = new ExitGames.Client.Photon.Hashtable();

	public string name { get { return nombre; } }
	public int playerCount { get { return jugadores; } }
	/// <summary>0 means no limit.</summary>
	public int maxPlayers { get { return maximo; } }
	public bool open { get { return abierta; } }
	public bool visible { get { return esVisible; } }
	public ExitGames.Client.Photon.Hashtable customProperties { get { return propiedades; } }
}

/// <summary>The room this client is in (PhotonNetwork.room).</summary>
public class Room : RoomInfo
{
	internal Room(string name, bool isVisible, bool isOpen, int maxPlayers, ExitGames.Client.Photon.Hashtable props)
	{
		nombre = name;
		esVisible = isVisible;
		jugadores = 1;  // this client, alone in it
		abierta = isOpen;
		maximo = maxPlayers;
		if (props != null) SetCustomProperties(props);
	}

	public new bool open { get { return abierta; } set { abierta = value; } }
	public new bool visible { get { return esVisible; } set { esVisible = value; } }
	public new int maxPlayers { get { return maximo; } set { maximo = value; } }

	/// <summary>Merges the properties into the room's; a null value removes that key.</summary>
	public void SetCustomProperties(ExitGames.Client.Photon.Hashtable propertiesToSet)
	{
		foreach (KeyValuePair<object, object> p in propertiesToSet)
		{
			if (p.Value == null) propiedades.Remove(p.Key);
			else propiedades[p.Key] = p.Value;
		}
	}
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
	public bool isMasterClient { get { return isLocal && PhotonNetwork.isMasterClient; } }
	public override string ToString() { return "#" + id.ToString("00") + " '" + nombre + "'"; }
}
