/*
 * Wraps the Photon connection, room calls and RPC traffic for a two-player match, as a singleton
 * assigned in Awake. Start connects, and Photon callbacks then join a random room from the lobby
 * when the build index is 1, or create a two-player room when no random room is found. The Action
 * and Send methods send RPCs to the other clients, and the [RPC] handlers apply the rival's
 * updates to GameManager. Player numbers are 1-based and map to players[player-1], with range
 * checks through EnRango.
 */
using UnityEngine;
using System.Collections;


public class NetworkManager : Photon.MonoBehaviour
{
	const string APPID = "YOUR_PHOTON_APP_ID";
	const string SERV = "eu";
	
	/// <summary>
	/// Holds the last NetworkManager to run Awake. GetInstance returns null before any Awake.
	/// </summary>
	private static NetworkManager instance;
	
	void Awake()
	{
		instance = this;
	}

	void Start() {
		Conectar();
	}
	
	public void EntrarRandomRoom()
	{
		PhotonNetwork.JoinRandomRoom();	
	}
	
	public void EntrarRoom(string roomName)
	{
		PhotonNetwork.JoinRoom(roomName);
	}
	
	public void CrearRoom(string name = null)
	{
		PhotonNetwork.CreateRoom(name);
	}
	
	public void Conectar()
	{
		// Does nothing when already connected. Otherwise it enables scene sync, sets the
		// disconnect timeout to 4500 ms and assigns a name from "Player1" to "Player9998", since
		// the int Range excludes its maximum. It then connects with game version "1.0", which
		// separates clients of other versions.
		if (!PhotonNetwork.connected)
		{
			PhotonNetwork.automaticallySyncScene = true;
			PhotonNetwork.networkingPeer.DisconnectTimeout = 4500;
			PhotonNetwork.autoCleanUpPlayerObjects = false;
			PhotonNetwork.playerName = "Player" + UnityEngine.Random.Range(1, 9999);

			PhotonNetwork.PhotonServerSettings.ServerAddress = "app-eu.exitgamescloud.com";
			PhotonNetwork.ConnectUsingSettings("1.0");
		}
	}
	
	public void OnJoinedRoom()
	{
		Debug.Log("JOINED ROOM " + PhotonNetwork.player.ID);
		// Keeps the room open so others can still join after this client enters.
		PhotonNetwork.room.open = true;
	}
	public void OnPhotonRandomJoinFailed()
	{		
		Debug.Log("FAILED RANDOM ROOM");
		ExitGames.Client.Photon.Hashtable roomProperties = new ExitGames.Client.Photon.Hashtable();
        roomProperties.Add("Map",1);

        // Creates a room named from 0 to 999 that is visible and open, with at most 2 players and
        // the property Map=1 listed in the lobby.
        PhotonNetwork.CreateRoom(UnityEngine.Random.Range(0,1000) + "", true, true, 2, roomProperties, new string[] { "Map" });
		Debug.Log("CREATE ROOM");
	}
	
	public void OnJoinedLobby()
	{
		// Auto-joins only when not already in a room and the current scene has build index 1.
		if(PhotonNetwork.room == null && Application.loadedLevel == 1)
		{
			PhotonNetwork.JoinRandomRoom();
		}
		Debug.Log("CONNECTED  PHOTON & LOBBY");
		
	}
	public void OnPhotonJoinRoomFailed()
	{
		Debug.Log("ERROR JOIN ROOM ");
	}
	
	public void OnReceivedRoomListUpdate()
	{
	}
	
	public static NetworkManager GetInstance()
	{
		return instance;	
	}
	
	private static bool EnRango(ICollection coleccion, int indice)
	{
		// Returns true only for a non-null collection and 0 <= indice < Count. For example, player
		// 3 with two players gives index 2, which is rejected.
		return coleccion != null && indice >= 0 && indice < coleccion.Count;
	}
	
	
	/// <summary>
	/// Each Action overload sends the method named by accion to the other clients with player plus
	/// its ints, and receivers need an [RPC] method with the same parameter list.
	/// </summary>
	public void Action(int player, int num1, int num2, int num3, int num4, int num5, string accion)
	{		
		photonView.RPC(accion, PhotonTargets.Others, player, num1, num2, num3, num4, num5);	
	}
	
	public void Action(int player, int num1, int num2, int num3, int num4, int num5, int num6, string accion)
	{	
		photonView.RPC(accion, PhotonTargets.Others, player, num1, num2, num3, num4, num5, num6);	
	}
	
	public void Action(int player, int num1, int num2, int num3, string accion)
	{	
		photonView.RPC(accion, PhotonTargets.Others, player, num1, num2, num3);	
	}
	
	/// <summary>
	/// OthersBuffered stores the call on the server, so clients who join later receive it as well.
	/// </summary>
	public void ActionBuffered(int player, int num1, int num2, int num3, int num4, int num5, string accion)
	{
		photonView.RPC(accion, PhotonTargets.OthersBuffered, player, num1, num2, num3, num4, num5);	
	}
	
	public void SendNetLanzarUnidades(int Player, int numCarril, int tipoUnidad, float rndX, float rndY, int gratis)
	{	
		photonView.RPC("NetLanzarUnidades", PhotonTargets.OthersBuffered, Player, numCarril, tipoUnidad, rndX, rndY, gratis);	
	}
	
	[RPC]
	public void NetRivalDesconectado(int player, int num1, int num2, int num3)
	{
		((GameManager)(GameManager.GetInstance())).finished = true;
		// Marks the game finished and shows the disconnect message through the InterfazIngame
		// component on "UI Camera".
		GameObject.Find("UI Camera").GetComponent<InterfazIngame>().MostrarDesconexionMensaje("Tu rival se ha desconectado");
	}
	
	[RPC]
	public void NetUpdatePlayerData(int player, int vidas, int oro, int incoming)
	{
		if(!EnRango(GameManager.GetInstance().players, player-1)) return;
		
		GameManager.GetInstance().players[player-1].ActualizarDatos(vidas, oro, incoming);
	}
	
	
	[RPC]
	public void UnidadLlegaDestino(int player, int oro, int num2, int num3)
	{
		if(!EnRango(GameManager.GetInstance().players, player-1)) return;
		
		GameManager.GetInstance().players[player-1].AddOro(oro);	
	}
	
	
	[RPC]
	public void AumentarVelocidadRival(int player, int n1, int n2, int n3, int n4, int n5)
	{
		Debug.Log("NET AumentarVelocidadRival");
		
		((GameManager)GameManager.GetInstance()).AumentarVelocidadRival();
	}
	
	
	[RPC]
	public void CongelarPropios(int player, int tiempo, int n2, int n3, int n4, int n5)
	{	
		Debug.Log("NET CongelarPropios " + tiempo);
		
		GameManager.GetInstance().HechizoCongelarPropias(tiempo);
	}
	
	
	[RPC]
	public void ActivarPaz(int player, int n1, int n2, int n3, int n4, int n5)
	{
		Debug.Log("NET ActivarPaz");
		
		if(player == GameManager.GetInstance().youPlayer.GetNumPlayer()) return;
		
		GameManager.GetInstance().HechizoPaz(false);
	}
	
	
	[RPC]
	public void NetLanzarUnidades(int player, int numCarril, int tipoUnidad, float rndX, float rndY, int gratis)
	{
		if(player == GameManager.GetInstance().youPlayer.GetNumPlayer()) return;
		
		if(!EnRango(GameManager.GetInstance().players, player-1)) return;
		
		// Messages about the local player are skipped. The rival's spawn offset is mirrored on x,
		// so an rndX of 0.3 arrives as -0.3.
		GameManager.GetInstance().players[player-1].SpawnUnidad(numCarril, tipoUnidad, new Vector3(-rndX, rndY, 0), gratis);
	}
	
	
	[RPC]
	public void NetConstruirTorre(int player, int numTorre, int tipoTorre, int vidas, int oro, int incoming)
	{
		Debug.Log("NET CONSTRUYE EJECUTADO " + player + " " + numTorre + " " + GameManager.GetInstance().youPlayer.GetNumPlayer() + " " + oro);
		
		if(player == GameManager.GetInstance().youPlayer.GetNumPlayer()) return;
		
		if(!EnRango(GameManager.GetInstance().players, player-1)) return;
		// The tower index is checked against the sender's own list: player 1 uses torresPlayer1,
		// and every other value uses torresPlayer2.
		if(!EnRango(player == 1 ? GameManager.GetInstance().torresPlayer1 : GameManager.GetInstance().torresPlayer2, numTorre-1)) return;
		
		// The sender's lives, gold and incoming are applied before the tower is typed and built.
		GameManager.GetInstance().players[player-1].ActualizarDatos(vidas, oro, incoming);
				
		if(player == 1)
		{
			GameManager.GetInstance().torresPlayer1[numTorre-1].SetTipoTorre(tipoTorre);
			GameManager.GetInstance().players[0].ConstruirTorre(GameManager.GetInstance().torresPlayer1[numTorre-1]);
		}
		else
		{
			GameManager.GetInstance().torresPlayer2[numTorre-1].SetTipoTorre(tipoTorre);
			GameManager.GetInstance().players[1].ConstruirTorre(GameManager.GetInstance().torresPlayer2[numTorre-1]);
		}	
	}
	
	[RPC]
	public void NetDestruirTorre(int player, int numTorre, int tipoTorre, int vidas, int oro, int incoming)
	{		
		Debug.Log("NET DESTRUYENDO TORRE " + player + " " + numTorre + " " + GameManager.GetInstance().youPlayer.GetNumPlayer() + " " + oro);
		
		if(player == GameManager.GetInstance().youPlayer.GetNumPlayer()) return;
		
		if(!EnRango(GameManager.GetInstance().players, player-1)) return;
		if(!EnRango(player == 1 ? GameManager.GetInstance().torresPlayer1 : GameManager.GetInstance().torresPlayer2, numTorre-1)) return;
		
		GameManager.GetInstance().players[player-1].ActualizarDatos(vidas, oro, incoming);
				
		if(player == 1)
		{
			GameManager.GetInstance().torresPlayer1[numTorre-1].Destruir(true);			
		}
		else
		{
			GameManager.GetInstance().torresPlayer2[numTorre-1].Destruir(true);	
		}	
	}
	
	/// <summary>
	/// Only numJugador is used; the other arguments only fill the shared six-int RPC shape.
	/// </summary>
	[RPC]
	public void NetIniciarJugador(int numJugador, int mal, int mal2, int vidas, int oro, int incoming)
	{	
		((GameManager)GameManager.GetInstance()).IniciarJugador(numJugador, "TODO", false);
	}
	
	[RPC]
	public void NetCobrarFarm(int player, int mal, int mal2, int vidas, int oro, int incoming)
	{
		if(player == GameManager.GetInstance().youPlayer.GetNumPlayer()) return;
		
		if(!EnRango(GameManager.GetInstance().players, player-1)) return;
		
		GameManager.GetInstance().players[player-1].ActualizarDatos(vidas, oro, incoming);
	}
	
	[RPC]
	public void NetCobrarMuerte(int player, int oro, int vidas, int incoming, int test = -1, int test2 = -1)
	{		
		// The arguments arrive as oro, vidas but are passed to ActualizarDatos as vidas, oro, and
		// they update youPlayer, the local player, not players[player-1].
		if(test == -1) Debug.Log("** TEST NULL COBRAR MEURTE");
		
		((GameManager)GameManager.GetInstance()).youPlayer.ActualizarDatos(vidas, oro, incoming);
	}
}
