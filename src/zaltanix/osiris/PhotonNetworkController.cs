using UnityEngine;

namespace zaltanix.osiris
{
	/// <summary>
	/// Conexion con Photon para las partidas online y el chat. Vive entre escenas. Empareja a dos
	/// jugadores en una sala de dos plazas, se intercambian sus CondicionesJugadorPartida y el mapa
	/// (manda el que creo la sala) y avisa por eventos; ClearHandles los vacia todos.
	/// </summary>
	public class PhotonNetworkController : Photon.MonoBehaviour
	{
		private const string VERSION = "3.1";
		private const string PROPIEDAD_TIPO = "t";
		private const string PROPIEDAD_TIER = "n";

		public static PhotonNetworkController _instance;

		public delegate void OnConexionEvent(bool exito);
		public delegate void OnRedEvent();

		public OnConexionEvent OnConnection;
		public OnRedEvent OnMatchMakingReady;
		public OnRedEvent OnMapNegotation;
		public OnRedEvent OnPlayerDisconnect;
		public OnRedEvent OnDisconnect;
		public OnRedEvent OnRoomCreated;

		public ControladorChat chat = new ControladorChat();

		/// <summary>
		/// Nombre del escenario de la partida. Cada jugador pone el suyo antes de buscar sala y al
		/// emparejarse se queda el del creador de la sala.
		/// </summary>
		public string DatosPartida = string.Empty;

		/// <summary>
		/// Mientras es cierto, la vuelta de un jugador a la sala no es un emparejamiento nuevo.
		/// </summary>
		public bool esperandoReconexion;

		private int numPlayerInRoom;
		private bool rivalReady;
		private bool datosEnviados;
		private bool datosRivalRecibidos;
		private bool emparejamientoPorAvisar;
		private string nombreSala = string.Empty;

		/// <summary>
		/// 0 para quien creo la sala y 1 para quien entro despues.
		/// </summary>
		public int NumPlayerInRoom { get { return numPlayerInRoom; } }
		public bool RivalReady { get { return rivalReady; } }
		public bool Conectado { get { return PhotonNetwork.connected; } }

		void Awake()
		{
			if (_instance == null)
			{
				_instance = this;
				DontDestroyOnLoad(gameObject);
			}
			else if (_instance != this)
			{
				Destroy(gameObject);
			}
		}

		void Update()
		{
			chat.Service();
			// The rival's data may come before anyone listens (the player who accepts a challenge
			// listens once the loading walls have closed); the match is announced to the first listener.
			if (emparejamientoPorAvisar && OnMatchMakingReady != null)
			{
				emparejamientoPorAvisar = false;
				OnMatchMakingReady();
			}
		}

		public void Iniciar()
		{
			chat.Conectar(Usuario.GetInstance().Nick);
			Conectar();
		}

		/// <summary>
		/// On return to the app, after the connection was dropped on purpose.
		/// </summary>
		public void ReIniciar()
		{
			if (!PhotonNetwork.connected)
				Conectar();
			if (!chat.Conectado)
				chat.Conectar(Usuario.GetInstance().Nick);
		}

		public void Conectar()
		{
			if (PhotonNetwork.connected)
				return;
			PhotonNetwork.playerName = Usuario.GetInstance().Nick;
			PhotonNetwork.ConnectUsingSettings(VERSION);
		}

		/// <summary>
		/// Back into the room of the match in progress, after reconnecting.
		/// </summary>
		public void Reconectar()
		{
			esperandoReconexion = true;
			if (!string.IsNullOrEmpty(nombreSala))
				PhotonNetwork.JoinRoom(nombreSala);
		}

		public void EntrarEnPartidaAleatoria(int tipo, int tier)
		{
			ReiniciarEmparejamiento();
			ExitGames.Client.Photon.Hashtable propiedades = new ExitGames.Client.Photon.Hashtable();
			propiedades.Add(PROPIEDAD_TIPO, tipo);
			propiedades.Add(PROPIEDAD_TIER, tier);
			ultimasPropiedades = propiedades;
			PhotonNetwork.JoinRandomRoom(propiedades, 2);
		}

		private ExitGames.Client.Photon.Hashtable ultimasPropiedades;

		/// <summary>
		/// Friend challenge: a hidden room named after the player, which the rival joins by name.
		/// </summary>
		public void CrearYEntrarEnPartidaConNombre(string nombre)
		{
			ReiniciarEmparejamiento();
			PhotonNetwork.CreateRoom(nombre, false, true, 2, new ExitGames.Client.Photon.Hashtable(), new string[0]);
		}

		public void EntrarEnPartidaConNombre(string nombre)
		{
			ReiniciarEmparejamiento();
			PhotonNetwork.JoinRoom(nombre);
		}

		public void SalirPartida()
		{
			ReiniciarEmparejamiento();
			nombreSala = string.Empty;
			if (PhotonNetwork.room != null)
				PhotonNetwork.LeaveRoom();
		}

		public void SendUserReady()
		{
			photonView.RPC("pncJugadorListo", PhotonTargets.Others);
		}

		public void ClearHandles()
		{
			OnConnection = null;
			OnMatchMakingReady = null;
			OnMapNegotation = null;
			OnPlayerDisconnect = null;
			OnDisconnect = null;
			OnRoomCreated = null;
		}

		private void ReiniciarEmparejamiento()
		{
			esperandoReconexion = false;
			rivalReady = false;
			datosEnviados = false;
			datosRivalRecibidos = false;
			emparejamientoPorAvisar = false;
		}

		private void EnviarDatosJugador()
		{
			datosEnviados = true;
			photonView.RPC("pncDatosJugador", PhotonTargets.Others, CondicionesPartida.GetInstance().JugadorLocal.Serializar(), DatosPartida);
		}

		[RPC]
		public void pncDatosJugador(string datos, string mapa)
		{
			CondicionesPartida.GetInstance().JugadorRival.Deserializar(datos);
			// The room creator's map is the one both play.
			if (numPlayerInRoom != 0)
				DatosPartida = mapa;
			if (OnMapNegotation != null)
				OnMapNegotation();
			if (!datosEnviados)
				EnviarDatosJugador();
			if (!datosRivalRecibidos)
			{
				datosRivalRecibidos = true;
				emparejamientoPorAvisar = true;
			}
		}

		[RPC]
		public void pncJugadorListo()
		{
			rivalReady = true;
		}

		//---------------- Photon callbacks ----------------

		void OnJoinedLobby()
		{
			if (OnConnection != null)
				OnConnection(true);
		}

		void OnFailedToConnectToPhoton(object parametros)
		{
			if (OnConnection != null)
				OnConnection(false);
		}

		void OnPhotonRandomJoinFailed()
		{
			// Nobody is waiting with the same type and tier, so this player opens a room for them.
			string[] propiedadesLobby = new string[] { PROPIEDAD_TIPO, PROPIEDAD_TIER };
			PhotonNetwork.CreateRoom(null, true, true, 2, ultimasPropiedades, propiedadesLobby);
		}

		void OnCreatedRoom()
		{
			if (OnRoomCreated != null)
				OnRoomCreated();
		}

		void OnJoinedRoom()
		{
			nombreSala = PhotonNetwork.room.name;
			if (esperandoReconexion)
				return;
			numPlayerInRoom = PhotonNetwork.room.playerCount - 1;
		}

		void OnPhotonPlayerConnected(PhotonPlayer jugador)
		{
			if (esperandoReconexion)
				return;
			// The room creator starts the exchange; the other side answers with its own data.
			EnviarDatosJugador();
		}

		void OnPhotonPlayerDisconnected(PhotonPlayer jugador)
		{
			// The room is opened again so the rival can come back during the reconnection window.
			if (PhotonNetwork.room != null)
				PhotonNetwork.room.open = true;
			if (OnPlayerDisconnect != null)
				OnPlayerDisconnect();
		}

		void OnDisconnectedFromPhoton()
		{
			if (OnDisconnect != null)
				OnDisconnect();
		}

		void OnApplicationQuit()
		{
			chat.Desconectar();
		}
	}
}
