using UnityEngine;
using System.Collections;
using ExitGames.Client.Photon; // Importante!!
using zaltanix.util;
using zaltanix.osiris.gameplay;
using zaltanix.osiris.almacen;

namespace zaltanix.osiris.gameplay
{
	/// <summary>
	/// Sends gameplay actions to the other room members as Photon RPCs and applies the ones they
	/// send. Every sender targets Others or OthersBuffered, so a handler never runs on the client
	/// that sent the call.
	/// </summary>
	public class NetworkGameplay : Photon.MonoBehaviour
	{								
		private const string APPID = "YOUR_PHOTON_APP_ID"; // Application ID
		private const string SERV = "eu"; // Server					

		/// <summary>
		/// Set in Awake and cleared in OnDisable. Awake runs only once, so after a disable and
		/// re-enable this stays null.
		/// </summary>
		public static NetworkGameplay _instance;	
		
		protected bool rivalReady = false;
		protected bool localReady = false;
	
		protected PhotonTargets PhotonOthersTarget = PhotonTargets.Others;
		
		/// <summary>
		/// Every send and receive trace goes through d. Its body is empty, so those traces produce
		/// no output.
		/// </summary>
		protected void d(string msg)
		{
		}
		
		// Se ejecuta al inicio
		void Awake()
		{			
			_instance = this;
		}
		
		void OnDisable()
		{
			_instance = null;
		}
		
		// ****************************************** FASE MENU (BEGIN) ******************************************		
		/// <summary>
		/// Entrar en una sala aleatoria
		/// </summary>
		public void EntrarRandomRoom()
		{			
			PhotonNetwork.JoinRandomRoom();
		}
		
		
		/// <summary>
		/// Entrar en una room a través de su nombre
		/// </summary>
		/// <param name='roomName'>
		/// Room.
		/// </param>
		public void EntrarRoom(string roomName)
		{
			PhotonNetwork.JoinRoom(roomName);
		}
		
		/// <summary>
		/// Crear room
		/// </summary>
		/// <param name='name'>
		/// Nombre de la room.
		/// </param>
		public void CrearRoom(string name)
		{			
			PhotonNetwork.CreateRoom(name);			
		}
		
		
		// ****************************************** FASE MENU (END) ******************************************		
		
		/// <summary>
		/// Se llama desde el GameplayController despues de cargar el mapa
		/// </summary>
		/// 
		public void Conectar()
		{
			// Si no estamos aun conectados, lo hacemos y obtenemos un room
			if(!PhotonNetwork.connected)
			{
				// Random.Range with ints excludes the upper bound, so names run from Player1 to
				// Player9998. Two clients can draw the same name.
				PhotonNetwork.playerName = "Player" + UnityEngine.Random.Range(1, 9999);
				CondicionesPartida.GetInstance().TipoPartida = CondicionesPartida.enumTipoPartida.ESCARAMUZA;
				
				PhotonNetworkController._instance.Iniciar();
				PhotonNetworkController._instance.OnConnection += EntrarPartidaAutonoma;
				Debug.Log("Creando juego autónomo...");
			}
			else
			{
				// Desde el caso que ya esté en modo autónomo, arrancamos
				StartGame();
			}			
		}
		
		/// <summary>
		/// Se ejecuta cuando se ha obtenido la conexión a través de _Escenario->gameplayController->networkGameplay->Conectar
		/// </summary>
		public void EntrarPartidaAutonoma(bool success)
		{
			// On failure the handler stays subscribed to OnConnection, so a later successful
			// connection still continues into matchmaking.
			if(!success)
			{
				Debug.Log("ERROR AL CONECTAR A PHOTON CLOUD!!!!");
			}
			else
			{
				// Unsubscribe before joining, so that a second OnConnection does not start another
				// matchmaking request.
				PhotonNetworkController._instance.OnConnection -= EntrarPartidaAutonoma;
				Debug.Log("Conectado. Creándose o uniéndose a partida");
				PhotonNetworkController._instance.OnMatchMakingReady += StartGame;
				PhotonNetworkController._instance.EntrarEnPartidaAleatoria(0, 5);
			}			
		}
		
		/// <summary>
		/// Este método se llama desde el evento OnMatchMakingReady() del objeto hijo NetworkGameplay cuando se conectan los 2 jugadores.		
		/// </summary>
		public void StartGame()
		{
			// Removing the handler first means a repeated OnMatchMakingReady does not redo the
			// setup. It is harmless when StartGame is called directly from Conectar, because
			// removing a handler that was never added does nothing.
			PhotonNetworkController._instance.OnMatchMakingReady -= StartGame;
			
			// The local slot comes from NumPlayerInRoom and is assigned before the ready signal
			// goes out, so the rival never sees us ready without a slot.
			GameplayController._instance.SeleccionaJugadorLocal (PhotonNetworkController._instance.NumPlayerInRoom, CondicionesPartida.GetInstance ().JugadorLocal.Nick);
			
			GameplayController._instance.jugadorRival.modelo.nick = CondicionesPartida.GetInstance().JugadorRival.Nick;
			GameplayController._instance.jugadorRival.vista.RefrescaAspecto();
			
			// Announce readiness, then wait for the rival's. StartMultiplayer runs only after both
			// sides are ready.
			PhotonNetworkController._instance.SendUserReady();			
			localReady = true;
			
			StartCoroutine(EsperaRival());
		}
		
		/// <summary>
		/// Polls every 0.1 s with no timeout. WaitForSeconds uses scaled time, so the loop does not
		/// advance while Time.timeScale is 0.
		/// </summary>
		private IEnumerator EsperaRival()
		{
			while(!PhotonNetworkController._instance.RivalReady)
			{
				yield return new WaitForSeconds(0.1f);
			}
			
			GameplayController._instance.StartMultiplayer();
			yield break;
		}
		
		public void UpgradeTorre(int numPlayer, int torreId, int modeloId, int oro, int vidas)
		{
			d(">>>>> UPGRADE TORRE: numPlayer=" + numPlayer + " torreId=" + torreId + " modeloId=" + modeloId + " oro=" + oro + " vidas=" + vidas);
			// Photon finds the handler by this exact name string and passes the arguments in
			// order. Renaming a handler, or changing the type or order of its parameters, must be
			// done on both ends.
			photonView.RPC("gpNetUpgradeTorre", PhotonOthersTarget, numPlayer, torreId, modeloId, oro, vidas);
		}
		
		public void VenderTorre(int numPlayer, int torreId, int oro, int vidas)
		{
			d(">>>>> VENDER TORRE: numPlayer=" + numPlayer + " torreId=" + torreId + " oro=" + oro + " vidas=" + vidas);
			photonView.RPC("gpNetVenderTorre", PhotonOthersTarget, numPlayer, torreId, oro, vidas);
		}
		
		public void EnviarUnidad(string nombre, int unidadId, int carril, int oro, int vidas, bool neutral, int portalNeutral, int colaNeutral)
		{
			d(">>>> ENVIAR UNIDAD: nombre=" + nombre + " unidadId=" + unidadId + " carril=" + carril);
			// Eight arguments, in the same order and of the same types as gpNetEnviarUnidad.
			photonView.RPC("gpNetEnviarUnidad", PhotonOthersTarget, nombre, unidadId, carril, oro, vidas, neutral, portalNeutral, colaNeutral);
		}
		
		/// <summary>
		/// Two CambiaPortal overloads send the same RPC name. The receiver tells them apart by
		/// argument types: (string, string) here and (int, int) below.
		/// </summary>
		public void CambiaPortal(string unidad, string portal)
		{
			d(">>>> CAMBIA PORTAL: unidad=" + unidad + " portal=" + portal);
			photonView.RPC("gpNetCambiaPortal", PhotonOthersTarget, unidad, portal);
		}
		
		public void MatarUnidad(string unidad)
		{
			d(">>>> MATAR UNIDAD: " + unidad);
			photonView.RPC("gpNetMatarUnidad", PhotonOthersTarget, unidad);
		}
		
		public void MoverDefensoresTorre(int numPlayer, int numTorre, Vector3 posicion)
		{
			d(">>>> MOVER DEFENSORES TORRE: numPlayer=" + numPlayer + " numTorre=" + numTorre + " posicion=" + posicion);
			photonView.RPC("gpNetMoverDefensoresTorre", PhotonOthersTarget, numPlayer, numTorre, posicion);
		}
		
		public void EmparejarDefensor(string defensor, string enemigo)
		{
			d(">>>> EMPAREJAR DEFENSOR: " + defensor + " vs. " + enemigo);
			photonView.RPC("gpNetEmparejarDefensor", PhotonOthersTarget, defensor, enemigo);
		}
		
		public void MorirDefensor(string defensor)
		{
			d(">>> MORIR DEFENSOR: " + defensor);
			photonView.RPC("gpNetMorirDefensor", PhotonOthersTarget, defensor);
		}
		
		public void UnidadLlegaDestino(string enemigo, int oro, int vidas)
		{
			d(">>> UNIDAD LLEGA DESTINO: " + enemigo);
			photonView.RPC("gpNetUnidadLlegaDestino", PhotonOthersTarget, enemigo, oro, vidas);
		}
		
		public void ActualizaJugador(int oro, int vidas)
		{
			d(">>> ACTUALIZA JUGADOR: ");
			photonView.RPC("gpNetActualizaJugador", PhotonOthersTarget, oro, vidas);
		}
		
		/// <summary>
		/// This int overload resolves to gpNetCambiaPortal(int, int) on the receiver.
		/// </summary>
		public void CambiaPortal(int numPlayer, int portal)
		{
			d(">>>> Cambia Portal " + numPlayer + " " + portal);
			photonView.RPC("gpNetCambiaPortal", PhotonOthersTarget, numPlayer, portal);
		}
		
		public void AplicarEfecto(string unidad, int efecto)
		{
			d(">>>> Aplicar efecto " + unidad + " " + efecto);
			photonView.RPC("gpNetAplicarEfecto", PhotonOthersTarget, unidad, efecto);
		}										
		
		public void Paz(int numplayer, int nivel)
		{
			d(">>> Paz " + numplayer);
			photonView.RPC("gpNetPaz", PhotonOthersTarget, numplayer, nivel);
		}
		
		public void Eclipse(int numplayer, int nivel)
		{
			d(">>> Eclipse " + numplayer);
			photonView.RPC("gpNetEclipse", PhotonOthersTarget, numplayer, nivel);
		}
		
		
		public void Congelar(int numplayer, int nivel)
		{
			d(">>> Congelar " + numplayer);
			photonView.RPC("gpNetCongelar", PhotonOthersTarget, numplayer, nivel);
		}
		
		public void Meteoritos(int numPlayer, int proyectil, int cantidad, float x, float y)
		{
			d(">>> Meteoritos " + numPlayer + " " + proyectil + " " + cantidad + " " + x + " " + y);
			photonView.RPC("gpNetMeteoritos", PhotonOthersTarget, numPlayer, proyectil, cantidad, x, y);
		}
		
		public void TormentaArena(int numPlayer, int hechizoID)
		{
			d(">>> TormetaArena " + numPlayer + " " + hechizoID);
			photonView.RPC("gpNetTormentaArena", PhotonOthersTarget, numPlayer, hechizoID);
		}
		
		public void AumentarVelocidad(int numPlayer, int hechizoID)
		{
			d(">>> Aumentar Velocidad " + numPlayer + " " + hechizoID);
			photonView.RPC("gpNetAumentarVelocidad", PhotonOthersTarget, numPlayer, hechizoID);
		}
		
		public void MostrarHechizo(int numPlayer, int hechizoID)
		{
			d(">>> Mostrar hechizo " + numPlayer + " " + hechizoID);
			photonView.RPC("gpNetMostrarHechizo", PhotonOthersTarget, numPlayer, hechizoID);
		}
		
		public void ModificaArmadura(int numPlayer, int hechizoID)
		{
			d(">>>> ModificaArmadura " + numPlayer + " " + hechizoID);
			photonView.RPC("gpNetModificaArmadura", PhotonOthersTarget, numPlayer, hechizoID);
		}
		
		public void MensajeChat(int numplayer, string linea)
		{
			d(">>> Chat: " + numplayer + " " + linea);
			photonView.RPC("gpNetMensajeChat", PhotonOthersTarget, numplayer, linea);
		}
		
		public void JugadorMuerto(int numplayer)
		{
			d(">>> JugadorMuerto " + numplayer);
			photonView.RPC("gpNetJugadorMuerto", PhotonOthersTarget, numplayer);
		}
		
		public void DesbloquearTorre(int numPlayer, int idTorre)
		{
			d(">>> DesbloquearTorre " + numPlayer + " " + idTorre);
			// Unlike most RPCs these names lack the "gpNet" prefix. The strings must still match
			// their handlers exactly.
			photonView.RPC("gpDesbloquearTorre", PhotonOthersTarget, numPlayer, idTorre);
		}
		
		public void BloquearTorre(int numPlayer, int idTorre, int hechizoID)
		{
			d(">>> BloquearTorre " + numPlayer + " " + idTorre + " " + hechizoID);
			photonView.RPC("gpBloquearTorre", PhotonOthersTarget, numPlayer, idTorre, hechizoID);
		}
		
		public void JugadorAbandonaPartida(int numPlayer)
		{
			d(">>> Jugador " + numPlayer + " abandona la partida ");
			photonView.RPC("gpJugadorAbandonaPartida", PhotonOthersTarget, numPlayer);
		}
		
		public void InformacionTorres(JugadorControlador jugador)
		{
			// Builds a comma-separated list of tower model ids in array order. For ids 3, 0, 7 the
			// result is "3,0,7". With no towers it is an empty string. The receiver matches
			// entries by position.
			string info = string.Empty;
			for (int i = 0; i < jugador.modelo.torres.Length; i++)
			{
				if (i != 0)
					info += ",";
				info += jugador.modelo.torres[i].modelo.id;
			}
			d(">>> InformacionTorres " + jugador.modelo.numPlayer + " -> " + info);
			photonView.RPC("gpInformacionTorres", PhotonOthersTarget, jugador.modelo.numPlayer, info);
		}
		
		public void VictoriaPorDesconexion()
		{
			d(">>> VictoriaPorDesconexion");
			photonView.RPC("gpVictoriaPorDesconexion", PhotonOthersTarget);
		}
		
		public void JugadorElige(int numplayer, int eleccion)
		{
			d(">>> JugadorElige " + numplayer + " " + eleccion);
			// OthersBuffered makes the server keep the call and replay it to players who join
			// later, so a rival entering after this choice still receives it.
			photonView.RPC("gpNetJugadorElige", PhotonTargets.OthersBuffered, numplayer, eleccion);
		}

		public void JugadorAceptaReto(int numplayer)
		{
			d(">>> JugadorAceptaReto " + numplayer);
			// Buffered for the same reason as JugadorElige.
			photonView.RPC("gpNetAceptaReto", PhotonTargets.OthersBuffered, numplayer);
		}

		#region Métodos RPC relacionados con la gestión la partida
		// ****************************************** RPC (BEGIN) ******************************************

		private bool JugadorValido(int numPlayer)
		{
			// Only player numbers 0 and 1 exist. Handlers check this before indexing jugadores.
			return numPlayer == 0 || numPlayer == 1;
		}
		
		/// <summary>
		/// Guards the index into that player's torres array against values received from the
		/// network.
		/// </summary>
		private bool TorreValida(int numPlayer, int torreId)
		{
			if(!JugadorValido(numPlayer))
				return false;
			return torreId >= 0 && torreId < GameplayController._instance.jugadores[numPlayer].modelo.torres.Length;
		}

		[RPC]
		public void gpNetInfoJugador(int numplayer, string playerName)
		{
			if(!JugadorValido(numplayer))
				return;
			GameplayController._instance.jugadores[numplayer].modelo.nick = playerName;
			GameplayController._instance.jugadores[numplayer].vista.RefrescaAspecto();
			
			// Only the announcement for player 1 triggers a reply with player 0's nick and the
			// game start. That reply arrives with numplayer 0, so it does not bounce back again.
			if (numplayer == 1)
			{
				photonView.RPC("gpNetInfoJugador", PhotonOthersTarget, 0, GameplayController._instance.jugadores[0].modelo.nick);

				GameplayController._instance.StartMultiplayer();
			}
		}

		
		/// <summary>
		/// Función que gestiona una actualización de torre realizada por el jugador rival
		/// </summary>
		/// <param name="numPlayer"></param>
		/// <param name="torreId"></param>
		/// <param name="modeloId"></param>
		/// <param name="oro"></param>
		/// <param name="vidas"></param>
		[RPC]
		public void gpNetUpgradeTorre(int numPlayer, int torreId, int modeloId, int oro, int vidas)
		{
			d("<<<< UPGRADE TORRE: numPlayer=" + numPlayer + " torreId=" + torreId + " modeloId=" + modeloId + " oro=" + oro + " vidas=" + vidas);
			if(!TorreValida(numPlayer, torreId))
				return;
			
			// Gold is set to the sender's value before the upgrade is applied.
			GameplayController._instance.jugadores[numPlayer].setOro(oro);
			
			TorreControlador torre = GameplayController._instance.jugadores[numPlayer].modelo.torres[torreId];
			// The model is resolved with that player's own condiciones, not the local player's.
			TorreModelo modelo = AlmacenTorres._GetModeloGameplay(modeloId, GameplayController._instance.jugadores[numPlayer].condiciones);
			GameplayController._instance.UpgradeTorre(torre, modelo);
		}
		
		
		/// <summary>
		/// Función que gestiona la venta de una torre realizada por el jugador rival
		/// </summary>
		/// <param name="numPlayer"></param>
		/// <param name="torreId"></param>
		/// <param name="oro"></param>
		/// <param name="vidas"></param>
		[RPC]
		public void gpNetVenderTorre(int numPlayer, int torreId, int oro, int vidas)
		{
			d("<<<< VENDER TORRE: numPlayer=" + numPlayer + " torreId=" + torreId + " oro=" + oro + " vidas=" + vidas);
			if(!TorreValida(numPlayer, torreId))
				return;
			
			GameplayController._instance.jugadores[numPlayer].setOro(oro);
			TorreControlador torre = GameplayController._instance.jugadores[numPlayer].modelo.torres[torreId];
			GameplayController._instance.VenderTorre(torre);
		}
		
		/// <summary>
		/// Función que gestiona la llegada de un envío realizado por el jugador rival
		/// </summary>
		/// <param name="nombre"></param>
		/// <param name="unidadId"></param>
		/// <param name="carril"></param>
		/// <param name="oro"></param>
		/// <param name="vidas"></param>
		[RPC]
		public void gpNetEnviarUnidad(string nombre, int unidadId, int carril, int oro, int vidas, bool neutral, int portalNeutral, int colaNeutral)
		{
			d("<<<<< ENVIAR UNIDAD: nombre=" + nombre + " unidadId=" + unidadId + " carril=" + carril);
			// The sender's gold goes to jugadorRival. The unit is created passing jugadorLocal.
			GameplayController._instance.jugadorRival.setOro(oro);
			GameplayController._instance.CrearUnidad(GameplayController._instance.jugadorLocal, nombre, unidadId, carril, neutral, portalNeutral, colaNeutral);
		}
		
		/// <summary>
		/// Función que gestiona el cambio de portal de una unidad determinada
		/// </summary>
		/// <param name="unidad">
		/// Nombre de la unidad asociado a la unidad en gestión
		/// </param>
		/// <param name="portal">
		/// Nombre del portal asociado al portal.
		/// </param>
		[RPC]
		public void gpNetCambiaPortal(string unidad, string portal)
		{
			d("<<<< CAMBIA PORTAL: unidad=" + unidad + " portal=" + portal);
			// Units are matched by GameObject name, so names must be identical on both clients. A
			// unit already gone here is ignored.
			if(GameObject.Find(unidad) == null)
				return;
			GameplayController._instance.CambiaPortalUnidad(GameObject.Find(unidad).GetComponent<UnidadControlador>(), portal);
		}
		
		/// <summary>
		/// Función que gestiona la matanza de una unidad determinada
		/// </summary>
		/// <param name="nombre">
		/// Nombre de la unidad
		/// </param>
		[RPC]
		public void gpNetMatarUnidad(string nombre)
		{
			d("<<<< MATAR UNIDAD: " + nombre);
			
			if(GameObject.Find(nombre) != null)
			{
				UnidadControlador unidad = GameObject.Find(nombre).GetComponent<UnidadControlador>();
				GameplayController._instance.MatarUnidad(unidad);
			}
		}
		
		/// <summary>
		/// Función que gestiona el movimiento de los soldados de una torre determinada
		/// </summary>
		/// <param name="numPlayer">
		/// Número de jugador asociado a la torre
		/// </param>
		/// <param name="numTorre">
		/// Número de la torre.
		/// </param>
		/// <param name="posicion">
		/// Posición donde se van a mover los defensores.
		/// </param>
		[RPC]
		public void gpNetMoverDefensoresTorre(int numPlayer, int numTorre, Vector3 posicion)
		{
			d("<<<< MOVER DEFENSORES TORRE: numPlayer=" + numPlayer + " numTorre=" + numTorre + " posicion=" + posicion);
			if(!TorreValida(numPlayer, numTorre))
				return;
			GameplayController._instance.MoverDefensoresTorre(GameplayController._instance.jugadores[numPlayer].modelo.torres[numTorre], posicion);
		}
		
		/// <summary>
		/// FUnción que gestiona el emparejamiento entre un defensor y una unidad
		/// </summary>
		/// <param name="defensor">
		/// Nombre del defensor seleccionado
		/// </param>
		/// <param name="enemigo">
		/// Nombre del enemigo al que se quiere golpear
		/// </param>
		[RPC]
		public void gpNetEmparejarDefensor(string defensor, string enemigo)
		{
			d("<<<<<< EMPAREJAR DEFENSOR: defensor=" + defensor + " enemigo=" + enemigo);
			
			DefensorControlador def = null;
			if(GameObject.Find(defensor) != null)
			{
				def = GameObject.Find(defensor).GetComponent<DefensorControlador>();	
			}
			else
			{
				// A pairing whose defensor or enemigo cannot be found is reported to analytics and
				// dropped.
				AnalyticsApi.GetInstance().RegistrarError("gpNetEmparejarDefensor() no encuentra defensor " + defensor);
				return;	
			}
			
			UnidadControlador en = null;
			if(GameObject.Find(enemigo) != null)
			{
				en = GameObject.Find(enemigo).GetComponent<UnidadControlador>();
			}
			else
			{
				AnalyticsApi.GetInstance().RegistrarError("gpNetEmparejarDefensor() no encuentra enemigo " + enemigo);
				return;
			}
			
			// Realizamos el emparejamiento: se envía a través de la red la solicitud hecha por el jugador local
			GameplayController._instance.EmparejarDefensor(def, en);
		}
		
		
		[RPC]
		public void gpNetMorirDefensor(string defensor)
		{
			d("<<<<<< MORIR DEFENSOR: defensor=" + defensor);
			DefensorControlador def;
			if(GameObject.Find(defensor) != null)
			{
				def = GameObject.Find(defensor).GetComponent<DefensorControlador>();	
			}
			else
			{
				return;	
			}
				
			
			GameplayController._instance.MorirDefensor(def);
		}
		
		/// <summary>
		/// Función que gestiona la llegada de las unidades al destino marcado y actualiza el oro y las vidas recibidas.
		/// </summary>
		/// <param name="enemigo">
		/// Nombre de la unidad encargado de la gestión ante un jugador
		/// </param>
		/// <param name="oro">
		/// Oro actual que tiene el jugador
		/// </param>
		/// <param name="vidas">
		/// Vida que tiene el jugador actualmente.
		/// </param>
		[RPC]
		public void gpNetUnidadLlegaDestino(string enemigo, int oro, int vidas)
		{
			d("<<<< UnidadLlegaDestino " + enemigo);
			
			// Even when the unit is gone, the rival's gold and lives are still applied so the
			// counters stay in step. In that case no reward is paid.
			if(GameObject.Find(enemigo) == null)
			{
				AnalyticsApi.GetInstance().RegistrarError("gpNetUnidadLlegaDestino(" + enemigo + "," + oro + "," + vidas + ") no encontrado!");
				GameplayController._instance.jugadorRival.setOroVidas(oro, vidas);
				return;
			}
			
			UnidadControlador unidad = GameObject.Find(enemigo).GetComponent<UnidadControlador>();
			GameplayController._instance.jugadorRival.setOroVidas(oro, vidas);
			
			if(!unidad.getModelo().neutral)
			{
				// Solo sumamos oro si la unidad llegada no es neutral. Las unidades neutrales no se restan ni suman (es un recurso externo)
				GameplayController._instance.jugadorLocal.SumarOro(unidad.getModelo().recompensa);
			}
			GameplayController._instance.UnidadLlegaDestino(unidad);
		}
		
		[RPC]
		public void gpNetActualizaJugador(int oro, int vidas)
		{
			GameplayController._instance.jugadorRival.setOro(oro);
		}
		
		/// <summary>
		/// Gestiona el cambio de portar a un jugador determinado
		/// </summary>
		/// <param name="numPlayer"></param>
		/// <param name="portal"></param>
		[RPC]
		public void gpNetCambiaPortal(int numPlayer, int portal)
		{
			// An out-of-range player number is reported to analytics with the map name and then
			// ignored.
			if(numPlayer != 0 && numPlayer != 1)
			{
				AnalyticsApi.GetInstance().RegistrarError("gpnetCambiaPortal erroneo numplayer=" + numPlayer + " portal=" + portal + " mapa=" + CondicionesPartida.GetInstance().EscenaNivel);
				return;
			}
			GameplayController._instance.CambiaPortalJugador(GameplayController._instance.jugadores[numPlayer], portal);
		}
		
		[RPC]
		public void gpNetAplicarEfecto(string unidad, int efecto)
		{
			d(">>>> APLICAR EFECTO " + unidad + " " + efecto);			
			
			if(GameObject.Find(unidad) != null)
			{						
				UnidadControlador mov  = GameObject.Find(unidad).GetComponent<UnidadControlador>();
				GameplayController._instance.AplicarEfecto(mov, efecto);
			}
			else
			{
				// The unit was already removed, so the effect is dropped.
				d(">>>> APLICAR EFECTO, LA UNIDAD YA SE HA DESACTIVADO");
			}
			
		}						
		
		[RPC]
		public void gpNetPaz(int numplayer, int nivel)
		{
			d(">>> PAZ " + numplayer);
			// Paz, Eclipse and Congelar send only the level. The spell id is fixed in each
			// handler, while the other spell RPCs carry hechizoID.
			GameplayController._instance.HechizoPaz(numplayer, AlmacenHechizos._GetHechizo(0, nivel));
		}
		
		[RPC]
		public void gpNetEclipse(int numplayer, int nivel)
		{
			d(">>> ECLIPSE " + numplayer);
			GameplayController._instance.HechizoEclipse(numplayer, AlmacenHechizos._GetHechizo(5, nivel));
		}
		
		[RPC]
		public void gpNetCongelar(int numplayer, int nivel)
		{
			d(">>> CONGELAR " + numplayer);
			GameplayController._instance.HechizoCongelar(numplayer, AlmacenHechizos._GetHechizo(1, nivel));
		}

		[RPC]
		public void gpNetMeteoritos(int numPlayer, int proyectil, int cantidad, float x, float y)
		{
			d(">>>> NetMeteoritos");
			GameplayController._instance.HechizoMeteoritos(numPlayer, proyectil, cantidad, x, y);
		}
		
		[RPC]
		public void gpNetTormentaArena(int numPlayer, int hechizoID)
		{
			d(">>>> TormentaArena " + numPlayer + " " + hechizoID);
			GameplayController._instance.HechizoTormentaArena(numPlayer, AlmacenHechizos._GetHechizo(hechizoID));
		}

		[RPC]
		public void gpNetAumentarVelocidad(int numPlayer, int hechizoID)
		{
			d(">>>> AumentarVelocidad " + numPlayer + " " + hechizoID);
			GameplayController._instance.HechizoVelocidad(numPlayer, AlmacenHechizos._GetHechizo(hechizoID));
		}
		
		[RPC]
		public void gpNetMostrarHechizo(int numPlayer, int hechizoID)
		{
			d(">>>> Mostrar hechizo " + numPlayer + " " + hechizoID);
			UIGeneral._instance.ActivaIndicadorMagia(numPlayer, AlmacenHechizos._GetHechizo(hechizoID));
		}
		
		[RPC]
		public void gpNetModificaArmadura(int numPlayer, int hechizoID)
		{
			d(">>> ModificaArmadura " + numPlayer + " " + hechizoID);
			GameplayController._instance.HechizoArmadura(numPlayer, AlmacenHechizos._GetHechizo(hechizoID));
		}
		
		[RPC]
		public void gpNetMensajeChat(int numplayer, string linea)
		{
			d(">>> MensajeChat " + numplayer + " " + linea);
			GameplayController._instance.NuevoMensajeChat(numplayer, linea);
		}
		
		[RPC]
		public void gpNetJugadorMuerto(int numplayer)
		{
			GameplayController._instance.JugadorMuerto(numplayer);
		}
		
		[RPC]
		public void gpDesbloquearTorre(int numplayer, int idtorre)
		{
			GameplayController._instance.DesbloquearTorre(numplayer, idtorre);
		}
		
		[RPC]
		public void gpBloquearTorre(int numplayer, int idtorre, int hechizoID)
		{
			GameplayController._instance.BloquearTorre(numplayer, idtorre, hechizoID);
		}
		
		[RPC]
		public void gpJugadorAbandonaPartida(int numPlayer)
		{
			d(">>> Jugador " + numPlayer + " abandona la partida ");
			// Set before JugadorMuerto runs, so the flag is already true inside that call.
			GameplayController.rivalAbandona = true;
			GameplayController._instance.JugadorMuerto(numPlayer);
		}
		
		[RPC]
		public void gpInformacionTorres(int numPlayer, string info)
		{
			d(">>> Información torres " + numPlayer + " -> " + info);
			// If this client has already declared victory by disconnection, it answers with that
			// result instead of syncing towers.
			if(UIGeneral._instance.victoriaPorDesconexion)
			{
				d("--- YA SE HA DADO POR GANADOR AL RIVAL ---");
				VictoriaPorDesconexion();
				return;
			}
			if(!JugadorValido(numPlayer) || info == null)
				return;
			// Towers are compared by position, up to the shorter of the two lengths. Received
			// "3,4,7" against local ids 3, 0, 7 replaces only index 1, with model 4. Entries that
			// are not numbers, including the single "" from an empty string, are skipped.
			string[] dataInfo = info.Split(',');
			for(int j = 0; j < dataInfo.Length && j < GameplayController._instance.jugadores[numPlayer].modelo.torres.Length; j ++)
			{
				if(GameplayController._instance.jugadores[numPlayer].modelo.torres[j].modelo.id.ToString() != dataInfo[j])
				{
					int modeloId;
					if(!int.TryParse(dataInfo[j], out modeloId))
						continue;
					// Actualizamos el modelo de torre almacenado por el jugador con el enviado por el jugador remoto
					GameplayController._instance.jugadores[numPlayer].modelo.torres[j].setModelo(AlmacenTorres._GetModelo(modeloId));
				}
			}
		}
		
		[RPC]
		public void gpVictoriaPorDesconexion()
		{
			d(">>> Victoria por desconexion");
			UIGeneral._instance.OnDesconectado();
		}
		
		[RPC]
		public void gpNetJugadorElige(int numplayer, int eleccion)
		{
			UIGeneral._instance.JugadorRivalElige(numplayer, eleccion);
		}


		[RPC]
		public void gpNetAceptaReto(int numplayer)
		{
			UIGeneral._instance.RetoAceptado();	
		}
		// ****************************************** RPC (END) ******************************************
		#endregion
		
		
	}
}
