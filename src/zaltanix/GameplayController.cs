/*
 * Runs one match scene: it chooses and loads the level, wires both player seats to that level's
 * portals, towers and camera limits, then starts either an offline game against a scripted rival
 * or a networked game. Most game actions (building or selling towers, sending and killing units,
 * portal changes, spells, chat and deaths) pass through a method here that applies them locally
 * and, when a networked human seat is involved, mirrors them through NetworkGameplay. The public
 * static flags InNet, Comenzado, Pausado and GeneraFavorDivino hold match state and are reset in
 * Awake. Control runs from Awake and Start into PreloadLevel, then PreparaSingle or
 * PreparaMultiplayer, then IniciaGameplay and the opening countdown that finally starts the waves.
 * End-of-match methods compute campaign scores and update ranking values and analytics.
 */
using UnityEngine;

namespace zaltanix {
	
	namespace osiris {

		namespace gameplay {

			using System;
			using System.Collections;
			using System.Collections.Generic;

			using zaltanix.util;
			using zaltanix.osiris.almacen;
			using zaltanix.osiris.estadisticas;

			/// <summary>
			/// Scene controller. Awake publishes it through _instance, and OnDestroy clears that
			/// reference again.
			/// </summary>
			public class GameplayController : MonoBehaviour {

				/// <summary>
				/// Set in Awake and cleared in OnDestroy, so it is null before the scene's
				/// controller wakes up and after it is destroyed.
				/// </summary>
				public static GameplayController _instance = null;

				/// <summary>
				/// True once a networked game is under way: PreparaMultiplayer sets it, and so do
				/// both failure exits in PreloadLevel. Many methods below check it to decide
				/// whether to send a network message.
				/// </summary>
				public static bool InNet = false;
				/// <summary>
				/// Becomes true when the countdown starts or StartMultiplayer runs. It goes back to
				/// false when a match ends. UnidadLlegaDestino and JugadorMuerto ignore events
				/// while it is false.
				/// </summary>
				public static bool Comenzado = false;
				public static bool rivalAbandona = false;
				/// <summary>
				/// Gates the per-second gold in AutoIncoming. Awake turns it on, and
				/// CuentaAtrasInicial then replaces it with the level's setting.
				/// </summary>
				public static bool GeneraFavorDivino = false;

				/// <summary>
				/// Slot indices passed to GameObjectPool.getObject. This file itself requests
				/// POOL_INDICADORX and POOL_PROYECTIL.
				/// </summary>
				public const int POOL_PROYECTIL = 0;
				public const int POOL_UNIDAD = 1;
				public const int CHORRO_SANGRE = 2;
				public const int POOL_DEFENSOR = 3;
				public const int POOL_INDICADORX = 4;
				public const int POOL_EFECTO_RECOGER = 5;
				public const int POOL_EFECTO_UNIDAD = 6;

				/// <summary>
				/// Both seats, indexed 0 and 1. Awake sets modelo.numPlayer to the array index, so
				/// later code uses numPlayer directly as an index into jugadores and faraones.
				/// </summary>
				public JugadorControlador[] jugadores;
				public FaraonControlador[] faraones;
				/// <summary>
				/// Filled by SeleccionaJugadorLocal. They are null until it runs, and every method
				/// that reads them depends on that call.
				/// </summary>
				public JugadorControlador jugadorLocal;
				public JugadorControlador jugadorRival;
				public PortalControlador portalInicial;
				public PortalControlador[] portalNeutral;

				public enum enumTipoJuego {
					Local,
					Multijugador,
					SinglePlayer,
					Replay
				};

				/// <summary>
				/// Copied from the loaded level in PreloadLevel. A Multijugador level with a forced
				/// bot is turned into Local there.
				/// </summary>
				public enumTipoJuego tipoDeNivel;

				public ColaUnidades colaUnidades;
				public OleadasControlador oleadas;
				public GameplayLevelLoader loader;
				public GameplayScriptPlayer rivalPlayer;

				public static bool Pausado = false;
				/// <summary>
				/// Total real seconds spent paused. It is reset in Awake and grows in
				/// ReanudarGameplay.
				/// </summary>
				public static float tiempoPausado = 0;
				protected float tiempoInicioPausa = 0;
				protected float escalaTiempoAntesDePausa = 1;

				/// <summary>
				/// Draw detection state. The first player death records the seat here and starts
				/// EsperaEmpate. A death on the other seat before that coroutine ends produces a
				/// draw.
				/// </summary>
				protected bool EsperandoEmpate = false;
				protected int EsperandoEmpateJugador = -1;
				public bool ResultadoEmpate = false;

				public bool SoloDificultadNormal = false;

				/// <summary>
				/// Rules applied to the local seat through jugadorLocal.condiciones. PreloadLevel
				/// replaces it with a LimitadorJugadorReto for challenge matches, and this happens
				/// before SeleccionaJugadorLocal assigns it.
				/// </summary>
				public iJugadorCondicional limitadorLocal = new LimitadorJugadorLocalGameplay();

				/// <summary>
				/// True only when the game is networked and the given seat is the human one. Action
				/// methods call this with the acting seat so that only the side that caused an
				/// action sends it.
				/// </summary>
				protected bool Net(int idplayer) {
					if (!InNet) return false;
					if (jugadores[idplayer].modelo._esJugador) return true;			
					return false;
				}

				// Use this for initialization
				void Awake() {
					// These statics outlive the previous scene's controller, so each new match
					// starts by clearing them.
					InNet = false;
					Comenzado = false;

					_instance = this;

					GeneraFavorDivino = true;

					jugadores[0].modelo.numPlayer = 0;
					jugadores[1].modelo.numPlayer = 1;

					// Requests 60 frames per second for the match.
					Application.targetFrameRate = 60;

					tiempoPausado = 0;
				}

				void OnDisable() {
					// Ensures that a controller disabled while paused does not leave
					// Time.timeScale stuck at 0.01.
					ReanudarGameplay();
				}

				void OnDestroy() {
					_instance = null;
				}

				// Use this for initialization
				void Start() {
					UIGeneral._instance.DesactivarMenuUnidades();
					StartCoroutine(PreloadLevel());
				}

				public void PausarGameplay() {
					// The speed is saved only on the first call. A second call while already
					// paused would otherwise store 0.01 as the speed to return to. Each call still
					// restarts tiempoInicioPausa, so tiempoPausado counts only from the last call.
					if (!Pausado) escalaTiempoAntesDePausa = Time.timeScale;
					Pausado = true;
					Time.timeScale = 0.01f;
					tiempoInicioPausa = Time.realtimeSinceStartup;
				}

				public void ReanudarGameplay() {
					if (Pausado) {
						// Adds the real-time length of this pause. realtimeSinceStartup is not
						// affected by timeScale.
						tiempoPausado += Time.realtimeSinceStartup - tiempoInicioPausa;
						Pausado = false;
						// The speed from before the pause comes back, such as a raid's 1.5.
						Time.timeScale = escalaTiempoAntesDePausa;
					}
				}

				/// <summary>
				/// Sets each pharaoh's look from that seat's skin and starts its walk. The length
				/// checks skip seats the level has no pharaoh for, for example a level with no
				/// pharaohs at all.
				/// </summary>
				void PonerAspectoFaraones() {
					if (loader.levelInfo.faraones.Length > jugadorLocal.modelo.numPlayer) {
						loader.levelInfo.faraones[jugadorLocal.modelo.numPlayer].modelo.faraonNumero = Usuario.CalcularFaraon(CondicionesPartida.GetInstance().JugadorLocal.Skin);
						loader.levelInfo.faraones[jugadorLocal.modelo.numPlayer].vista.Andar();
					}
					if (loader.levelInfo.faraones.Length > jugadorRival.modelo.numPlayer) {
						loader.levelInfo.faraones[jugadorRival.modelo.numPlayer].modelo.faraonNumero = Usuario.CalcularFaraon(CondicionesPartida.GetInstance().JugadorRival.Skin);
						loader.levelInfo.faraones[jugadorRival.modelo.numPlayer].vista.Andar();
					}
				}

				/// <summary>
				/// Coroutine started from Start. It decides which scene to load, waits for the
				/// loader, then copies the level's setup into the seats, UI and camera before
				/// handing off to the offline or network start.
				/// </summary>
				IEnumerator PreloadLevel() {
					// A pending value under this PlayerPrefs key wins over the match settings. It
					// is cleared at once, so it applies to a single load only.
					string levelToLoad = PlayerPrefs.GetString("loadDebugForTest", string.Empty);		
					PlayerPrefs.SetString("loadDebugForTest", string.Empty);

					// If the opponent is already gone, the coroutine stops before loading
					// anything.
					if (WidgetVs.GetInstance().OponenteDesconectado) {
						Debug.Log("OPONENTE DESCONECTADO, NO SE HACE NADA EN EL GAMEPLAY!!!!!");

						yield break;
					}
					
					// Priority of the scene name: a challenge's scene, then the PlayerPrefs value,
					// then CondicionesPartida.EscenaNivel, then a fixed default name.
					if (CondicionesPartida.GetInstance().TipoPartida == CondicionesPartida.enumTipoPartida.RETO)
						levelToLoad = CondicionesPartida.GetInstance().Reto.Escena;

					if (levelToLoad == string.Empty)
						levelToLoad = CondicionesPartida.GetInstance().EscenaNivel;
					if (levelToLoad == string.Empty)
						levelToLoad = "1-6 heliopolis";

					// Written back so that later readers of EscenaNivel see the scene that was
					// actually chosen.
					CondicionesPartida.GetInstance().EscenaNivel = levelToLoad;

					Debug.Log("CARGANDO NIVEL " + levelToLoad + " Campaña " + CondicionesPartida.GetInstance().Campaign + "-" + CondicionesPartida.GetInstance().CampaignLevel);
					loader.LoadLevel(levelToLoad);

					// Set before SeleccionaJugadorLocal runs, so the challenge limits reach
					// jugadorLocal.condiciones.
					if (CondicionesPartida.GetInstance().TipoPartida == CondicionesPartida.enumTipoPartida.RETO)
						limitadorLocal = new LimitadorJugadorReto(CondicionesPartida.GetInstance().Reto);

					// Polls the loader every 0.1 seconds of scaled time until it reports loaded. A
					// loader that never finishes keeps this loop running forever.
					while (!loader.loaded)
						yield return new WaitForSeconds(0.1f);

					yield return new WaitForSeconds(0.1f);

					WidgetCargando.GetInstance().AnimarTrasCargado();

					UIGeneral._instance.PonHandlesConexion();

					Debug.Log("Tipo de nivel = " + loader.levelInfo.tipoEscenario + " BotForzado=" + CondicionesPartida.GetInstance().BotForzado);

					faraones = loader.levelInfo.faraones;
					tipoDeNivel = loader.levelInfo.tipoEscenario;

					// A forced bot turns a multiplayer level into a local game. The Local branch
					// below then handles it like any offline match.
					if (tipoDeNivel == enumTipoJuego.Multijugador && CondicionesPartida.GetInstance().BotForzado)
						tipoDeNivel = enumTipoJuego.Local;

					if (tipoDeNivel == enumTipoJuego.Local || tipoDeNivel == enumTipoJuego.SinglePlayer)
						jugadorRival.modelo.nick = loader.levelInfo.GetNick();					

					if (tipoDeNivel == enumTipoJuego.SinglePlayer){
						UIGeneral._instance.OcultarChat();
					}

					// Real multiplayer needs a Photon room holding at least two players. Either
					// failure sets InNet, clears the network handles, shows the rival-disconnected
					// UI and stops the setup.
					if (tipoDeNivel == enumTipoJuego.Multijugador && CondicionesPartida.GetInstance().BotForzado == false) {
						if (PhotonNetwork.room == null) {
							//Something went wrong, the client doesn't seem to be in a room...
							Debug.Log("JUEGO MULTIJUGADOR SIN ROOM... SALIENDO.");
							InNet = true;
							PhotonNetworkController._instance.ClearHandles();
							UIGeneral._instance.OnRivalDesconectado();							
							yield break;
						}
						if ( PhotonNetwork.room.playerCount < 2) {
							//Something went wrong, the client doesn't seem to be in a room...
							Debug.Log("SOLO UN JUGADOR EN LA ROOM... SALIENDO.");
							InNet = true;
							PhotonNetworkController._instance.ClearHandles();
							UIGeneral._instance.OnRivalDesconectado();
							yield break;
						}
					}
				

					portalInicial = loader.levelInfo.portalOrigen;
					portalNeutral = loader.levelInfo.portalesNeutrales;
					
					// Moves each seat and copies its BoxCollider center and size from the level's
					// zones. When this array is not empty it must hold at least two entries,
					// because the loop always reads indices 0 and 1.
					if (loader.levelInfo.zonaJugador.Length > 0) {
						for (int i=0; i<2; i++) {
							jugadores[i].transform.position = loader.levelInfo.zonaJugador[i].transform.position;
							jugadores[i].GetComponent<BoxCollider>().center = loader.levelInfo.zonaJugador[i].GetComponent<BoxCollider>().center;
							jugadores[i].GetComponent<BoxCollider>().size = loader.levelInfo.zonaJugador[i].GetComponent<BoxCollider>().size;
						}
					}					

					// Asymmetric levels give each seat its own portal set. Seat 0 uses portales
					// and seat 1 uses sp_PortalesRival, and each is followed by the shared neutral
					// portals. For example, 2 own portals and 1 neutral make a 3-slot array with
					// the neutral portal at index 2.
					if (!loader.levelInfo.escenarioSimetrico) {
						jugadores[0].modelo.portalInicial = loader.levelInfo.portalOrigen;
						jugadores[0].modelo.portales = new PortalControlador[loader.levelInfo.portales.Length + loader.levelInfo.portalesNeutrales.Length];
						for (int i = 0; i < loader.levelInfo.portales.Length; i++)
							jugadores[0].modelo.portales[i] = loader.levelInfo.portales[i];
						for (int i = 0; i < loader.levelInfo.portalesNeutrales.Length; i++)
							jugadores[0].modelo.portales[loader.levelInfo.portales.Length + i] = loader.levelInfo.portalesNeutrales[i];
						// Index 0 becomes both the original and the selected portal. This requires
						// a non-empty combined array.
						jugadores[0].modelo.portalOriginal = jugadores[0].modelo.portales[0];
						jugadores[0].modelo.portalSeleccionado = jugadores[0].modelo.portales[0];

						jugadores[1].modelo.portalInicial = loader.levelInfo.sp_PortalOrigenRival;
						jugadores[1].modelo.portales = new PortalControlador[loader.levelInfo.sp_PortalesRival.Length + loader.levelInfo.portalesNeutrales.Length];
						for (int i = 0; i < loader.levelInfo.sp_PortalesRival.Length; i++)
							jugadores[1].modelo.portales[i] = loader.levelInfo.sp_PortalesRival[i];
						for (int i = 0; i < loader.levelInfo.portalesNeutrales.Length; i++)
							jugadores[1].modelo.portales[loader.levelInfo.sp_PortalesRival.Length + i] = loader.levelInfo.portalesNeutrales[i];
						jugadores[1].modelo.portalOriginal = jugadores[1].modelo.portales[0];
						jugadores[1].modelo.portalSeleccionado = jugadores[1].modelo.portales[0];

						// For each seat's portal at index j, clicking its first aspect sends a
						// message named SetPortal plus j to that seat's GameObject. The array
						// order above therefore decides which SetPortal method a click reaches.
						for (int i=0; i<jugadores.Length; i++) {
							for (int j = 0; j < jugadores[i].modelo.portales.Length; j++) {
								PortalControlador pc = jugadores[i].modelo.portales[j];
								if (pc.vista.aspecto.Length > 0) {
									pc.vista.aspecto[0].GetComponent<tk2dUIItem>().SendMessageOnClickMethodName = "SetPortal" + j;
									pc.vista.aspecto[0].GetComponent<tk2dUIItem>().sendMessageTarget = jugadores[i].gameObject;
								}
							}
							jugadores[i].SetPortal0();
						}

						jugadores[0].modelo.caminoEspejado = false;
						jugadores[1].modelo.caminoEspejado = false;
					} else {
						for (int i=0; i<jugadores.Length; i++) {
							jugadores[i].modelo.portalInicial = loader.levelInfo.portalOrigen;					
							jugadores[i].modelo.portales = new PortalControlador[loader.levelInfo.portales.Length + loader.levelInfo.portalesNeutrales.Length];
							for (int j = 0; j < loader.levelInfo.portales.Length; j++)
								jugadores[i].modelo.portales[j] = loader.levelInfo.portales[j];
							for (int j = 0; j < loader.levelInfo.portalesNeutrales.Length; j++)
								jugadores[i].modelo.portales[loader.levelInfo.portales.Length + j] = loader.levelInfo.portalesNeutrales[j];
							jugadores[i].modelo.portalOriginal = jugadores[i].modelo.portales[0];
							jugadores[i].modelo.portalSeleccionado = jugadores[i].modelo.portales[0];
							jugadores[i].SetPortal0();
						}

						// On a shared portal, aspect 0 routes clicks to seat 0 and aspect 1 routes
						// them to seat 1. Only the non-neutral portales get click targets in this
						// branch.
						for (int i=0; i < loader.levelInfo.portales.Length; i++) {
							PortalControlador pc = loader.levelInfo.portales[i];
							if (pc.vista.aspecto.Length > 0) {
								pc.vista.aspecto[0].GetComponent<tk2dUIItem>().SendMessageOnClickMethodName = "SetPortal" + i;
								pc.vista.aspecto[0].GetComponent<tk2dUIItem>().sendMessageTarget = jugadores[0].gameObject;
							}
							if (pc.vista.aspecto.Length > 1) {
								pc.vista.aspecto[1].GetComponent<tk2dUIItem>().SendMessageOnClickMethodName = "SetPortal" + i;
								pc.vista.aspecto[1].GetComponent<tk2dUIItem>().sendMessageTarget = jugadores[1].gameObject;
							}
						}
					}

					oleadas = loader.levelInfo.oleadas;
					// Waves stay inactive until the end of CuentaAtrasInicial, which reactivates
					// them and calls DoStart.
					oleadas.gameObject.SetActive(false);

					jugadores[0].modelo.torres = loader.levelInfo.torresJugador1;
					jugadores[0].InicializaTorres();
					jugadores[1].modelo.torres = loader.levelInfo.torresJugador2;
					jugadores[1].InicializaTorres();

					UIGeneral._instance.posicionJugador1 = loader.levelInfo.posicionJugador1.transform.position;
					UIGeneral._instance.posicionJugador2 = loader.levelInfo.posicionJugador2.transform.position;

					// Both limits must be assigned before RecalculaLimites runs.
					UIGeneral._instance.camara.GetComponent<CamaraMovimiento>().limiteCamara1 = loader.levelInfo.LimiteCamara1;
					UIGeneral._instance.camara.GetComponent<CamaraMovimiento>().limiteCamara2 = loader.levelInfo.LimiteCamara2;
					UIGeneral._instance.camara.GetComponent<CamaraMovimiento>().RecalculaLimites();

					// Optional message: levels without a SetZoom receiver are left as they are.
					loader.levelInfo.gameObject.SendMessage("SetZoom", SendMessageOptions.DontRequireReceiver);

					// Levels that hide the second scoreboard play its alpha tween in reverse.
					if (!loader.levelInfo.mostrarMarcador2) {
						UIGeneral._instance.alphaJugadores[1].PlayReverse();
					}

					// Replay has no case here, so for that level type setup ends after the shared
					// steps above.
					switch (tipoDeNivel) {
						case enumTipoJuego.Local:
						case enumTipoJuego.SinglePlayer:
							PonerAspectoFaraones();
							PreparaSingle();
							break;
						case enumTipoJuego.Multijugador:
							PreparaMultiplayer();
							break;
					}
				}

				/// <summary>
				/// Called at the end of offline setup, or by the level itself when autoIniciarNivel
				/// is off. It only logs and then starts the 20-second opening countdown.
				/// </summary>
				public void IniciaGameplay() {
					Debug.Log("TIPO DE PARTIDA = " + CondicionesPartida.GetInstance().TipoPartida);

					// CambioElo[0] is the gain for a win and CambioElo[1] is the loss for a
					// defeat. The report methods below use them the same way.
					Debug.Log("ELO 1 " + CondicionesPartida.GetInstance().JugadorLocal.Elo + " si gana +" + CondicionesPartida.GetInstance().JugadorLocal.CambioElo[0] + " si pierde -" + CondicionesPartida.GetInstance().JugadorLocal.CambioElo[1]);

					StartCoroutine(CuentaAtrasInicial(20));
				}

				/// <summary>
				/// Only ranked (EPICA) matches are handled. The user's Elo is set to the match's
				/// starting Elo minus the loss amount, and a ranking-loss request is built with the
				/// local stats and the rival's id.
				/// </summary>
				public void ReportarFinalPartidaSinAcabar() {
					if (CondicionesPartida.GetInstance().TipoPartida != CondicionesPartida.enumTipoPartida.EPICA) return;
					
					Usuario.GetInstance().Elo = CondicionesPartida.GetInstance().JugadorLocal.Elo - CondicionesPartida.GetInstance().JugadorLocal.CambioElo[1];
					
					string grafoPartida = string.Empty;

					PeticionPartidasActions b = new PeticionPartidasActions(
						PeticionPartidasActions.PETICION_PARTIDA_ACCION.ADD_RANKING_LOST,
						CondicionesPartida.GetInstance().JugadorRival.Elo.ToString(),
						jugadorLocal.modelo.numUnidadesMatadas,
						jugadorLocal.modelo.numUnidadesInvocadas,
						jugadorLocal.modelo.numTorresCreadas,
						CondicionesPartida.GetInstance().JugadorRival.Id,
						grafoPartida);
				}

				/// <summary>
				/// Match-end reporting, chosen by match type. t is whole minutes played, because
				/// integer division drops the rest: for example 150 seconds gives 2.
				/// </summary>
				public void ReportarFinalPartida(bool ganador) {
					PeticionPartidasActions.PETICION_PARTIDA_ACCION a;

					string grafoPartida = string.Empty;

					int t = UIGeneral._instance.GetTiempoTranscurrido() / 60;

					switch (CondicionesPartida.GetInstance().TipoPartida) {
						// Campaign and challenge matches only send an analytics event. The event
						// label includes the minutes, and the method returns without building a
						// request.
						case CondicionesPartida.enumTipoPartida.CAMPAIGN: {
							string EtiqEvent = CondicionesPartida.GetInstance().Campaign + "_" + CondicionesPartida.GetInstance().CampaignLevel + "_" + t;
							AnalyticsApi.GetInstance().EventoTrackAcabarPartida("CAMPANA", EtiqEvent);
							return; }
						case CondicionesPartida.enumTipoPartida.RETO: {
							string eventKey = "reto_" + CondicionesPartida.GetInstance().Reto.ID + "_" + t;
							AnalyticsApi.GetInstance().EventoTrackAcabarPartida("RETO", eventKey);
							return; }
						// Friendly matches pass the rival's id as the grafoPartida value of the
						// request.
						case CondicionesPartida.enumTipoPartida.AMIGOS:
							grafoPartida = CondicionesPartida.GetInstance().JugadorRival.Id;
							if (ganador)
								a = PeticionPartidasActions.PETICION_PARTIDA_ACCION.ADD_NORMAL_WIN;
							else
								a = PeticionPartidasActions.PETICION_PARTIDA_ACCION.ADD_NORMAL_LOST;
							break;
						case CondicionesPartida.enumTipoPartida.ESCARAMUZA:
							if (ganador)
								a = PeticionPartidasActions.PETICION_PARTIDA_ACCION.ADD_NORMAL_WIN;
							else
								a = PeticionPartidasActions.PETICION_PARTIDA_ACCION.ADD_NORMAL_LOST;
							AnalyticsApi.GetInstance().EventoTrackAcabarPartida(CondicionesPartida.GetInstance().TipoPartida.ToString(), t.ToString());							
							break;
						// Ranked matches update both sides. A win adds the local gain and lowers
						// the rival's friend-list Elo by the rival's loss amount. A defeat does
						// the opposite with the other index.
						case CondicionesPartida.enumTipoPartida.EPICA:
							if (ganador) {
								a = PeticionPartidasActions.PETICION_PARTIDA_ACCION.ADD_RANKING_WIN;

								Usuario.GetInstance().Elo += CondicionesPartida.GetInstance().JugadorLocal.CambioElo[0];
								foreach (Friend f in Usuario.GetInstance().GetAllFriends()) {
									if (f.GetId() == CondicionesPartida.GetInstance().JugadorRival.Id) 
										f.SetElo(f.GetElo() - CondicionesPartida.GetInstance().JugadorRival.CambioElo[1]);
								}
							} else {
								a = PeticionPartidasActions.PETICION_PARTIDA_ACCION.ADD_RANKING_LOST;

								Usuario.GetInstance().Elo -= CondicionesPartida.GetInstance().JugadorLocal.CambioElo[1];
								foreach (Friend f in Usuario.GetInstance().GetAllFriends()) {
									if (f.GetId() == CondicionesPartida.GetInstance().JugadorRival.Id) 
										f.SetElo(f.GetElo() + CondicionesPartida.GetInstance().JugadorRival.CambioElo[0]);
								}
							}
							AnalyticsApi.GetInstance().EventoTrackAcabarPartida("BATALLA_EPICA", t.ToString());
							break;
						// Raid matches and unknown types return without building a request.
						case CondicionesPartida.enumTipoPartida.PARTIDA_SAQUEO: return;
						default:
							Debug.LogError("ERROR!!!!! Tipo de partida no reconocido!");
							return;
					}

					// Reached only by the friendly, skirmish and ranked cases, which each set the
					// action a.
					PeticionPartidasActions b = new PeticionPartidasActions(
						a,
						CondicionesPartida.GetInstance().JugadorRival.Elo.ToString(),
						jugadorLocal.modelo.numUnidadesMatadas,
						jugadorLocal.modelo.numUnidadesInvocadas,
						jugadorLocal.modelo.numTorresCreadas,
						CondicionesPartida.GetInstance().JugadorRival.Id,
						grafoPartida);
				}
				
				/// <summary>
				/// Builds the score in three bands: a difficulty base in millions, 10,000 per
				/// remaining life, and a time bonus below 10,000. A difficulty outside the four
				/// cases adds no base.
				/// </summary>
				public int CalculaPutuacion(float tiempo) {
					// 		PUNTUACIÓN 
					//		- Dificultad (FACIL = x1; NORMAL = x2; DIFICIL = x3; SUPERDIFICIL = x4) 
					// 		- Vidas restantes ( 10.000 x vida ) 
					//  	- Tiempo en superarlo ( 100 x (99 - tiempo en min ) + (60 - tiempo en seg) ). (Tiempo máximo 99:59 = 1 punto)
					int puntuacion = 0;
					// tiempo is in seconds. Minutes are capped at 99, but seconds always come from
					// tiempo modulo 60.
					int minutos = Mathf.FloorToInt(tiempo/60f);
					int segundos = Mathf.FloorToInt(tiempo%60);
					if(minutos > 99)
						minutos = 99;

					switch (CondicionesPartida.GetInstance().NivelDificultad) {
						case CondicionesPartida.enumNivelDificultad.FACIL:
							puntuacion = 1000000;
							break;
						case CondicionesPartida.enumNivelDificultad.NORMAL:
							puntuacion = 2000000;
							break;
						case CondicionesPartida.enumNivelDificultad.DIFICIL:
							puntuacion = 3000000;
							break;
						case CondicionesPartida.enumNivelDificultad.SUPERDIFICIL:
							puntuacion = 4000000;
							break;
					}

					puntuacion +=  jugadorLocal.modelo.vidas * 10000;
					// Worked example: NORMAL difficulty, 12 lives and 125.5 seconds. That gives
					// minutos 2 and segundos 5, so the result is 2000000 + 120000 + 97*100 + 55 =
					// 2129755.
					minutos = 99 - minutos;
					// segundos is between 1 and 60 here, because the floored remainder is between
					// 0 and 59.
					segundos = 60 - segundos;
					puntuacion += minutos * 100 + segundos;

					return puntuacion;
				}

				/// <summary>
				/// Report the campaign completed.
				/// </summary>
				public int ReportarNivelCompletado(float tiempo, int maxScore) {
					// 		PUNTUACIÓN 
					//		- Dificultad (FACIL = x1; NORMAL = x2; DIFICIL = x3; SUPERDIFICIL = x4) 
					// 		- Vidas restantes ( 10.000 x vida ) 
					//  	- Tiempo en superarlo ( 100 x (99 - tiempo en min ) + (60 - tiempo en seg) ). (Tiempo máximo 99:59 = 1 punto)
					int puntuacion = 0;					
					// Computes the same score as CalculaPutuacion.
					int minutos = Mathf.FloorToInt(tiempo/60f);
					int segundos = Mathf.FloorToInt(tiempo%60);
					if(minutos > 99)
						minutos = 99;

					switch (CondicionesPartida.GetInstance().NivelDificultad) {
						case CondicionesPartida.enumNivelDificultad.FACIL:
							puntuacion = 1000000;
							break;
						case CondicionesPartida.enumNivelDificultad.NORMAL:
							puntuacion = 2000000;
							break;
						case CondicionesPartida.enumNivelDificultad.DIFICIL:
							puntuacion = 3000000;
							break;
						case CondicionesPartida.enumNivelDificultad.SUPERDIFICIL:
							puntuacion = 4000000;
							break;
					}
					puntuacion +=  jugadorLocal.modelo.vidas * 10000;
					minutos = 99 - minutos;
					segundos = 60 - segundos;
					puntuacion += minutos * 100 + segundos;

					// The stored and returned value is the higher of this score and maxScore. An
					// equal score takes the else branch.
					if (puntuacion < maxScore){
						puntuacion = maxScore;
					} else  {
						// Send friends a notification if the user has beaten their score.
						int camp = CondicionesPartida.GetInstance().Campaign;
						int campLevel = CondicionesPartida.GetInstance().CampaignLevel;
						// Friends are notified when their score lies between the old best and the
						// new score, both ends included, and is not -1. For example, with a best
						// of 2100000 and a new score of 2129755, a friend at 2110000 is notified
						// and one at 2200000 is not.
						foreach (Friend f in Usuario.GetInstance().GetScoreAmigos(camp, campLevel)) {

							int fscore = f.GetScore(camp, campLevel);
							if (fscore >= maxScore && fscore <= puntuacion && fscore != -1){							
								App42Api.GetInstance().SendPush(f.GetId(), string.Format(Language.Get("OT_PUNTUACION_SUPERADA","OTROS"), Usuario.GetInstance().Nick, Language.Get("CP_" + camp + "_" + campLevel  + "_NOMBRE","CAMPAIGN")));
							}
						}
					}

					// Built with the final value, so a worse run still carries the previous best.
					PeticionCampaign a = new PeticionCampaign(
						PeticionCampaign.PETICION_CAMPAIGN_ACCION.ADD_LEVEL,
						CondicionesPartida.GetInstance().Campaign.ToString(),
						CondicionesPartida.GetInstance().CampaignLevel.ToString(),
						puntuacion);

					return puntuacion;
				}

				/// <summary>
				/// Shared offline and network setup. It gives starting gold and lives, starts
				/// income, and starts the match when offline.
				/// </summary>
				protected void PreparaSingle() {
					foreach (JugadorControlador jc in jugadores) {
						// The level's starting gold is used, or 420 when the level sets 0. In a
						// raid, seat 1 gets four times as much: for example, 300 becomes 1200.
						if (loader.levelInfo.dineroInicialJugador != 0)
							jc.SumarOro(loader.levelInfo.dineroInicialJugador * ((jc.modelo.numPlayer == 1 && loader.levelInfo.esSaqueo) ? 4 : 1));
						else
							jc.SumarOro(420);

						// Lives come from the challenge when playing one. Otherwise the level
						// value is used, or 20 when that is 0.
						if (CondicionesPartida.GetInstance().TipoPartida == CondicionesPartida.enumTipoPartida.RETO) {
							jc.SumarVidas(CondicionesPartida.GetInstance().Reto.Vidas);
						} else if (loader.levelInfo.vidaInicialJugador != 0)
							jc.SumarVidas(loader.levelInfo.vidaInicialJugador);
						else
							jc.SumarVidas(20);
					}

					if (loader.levelInfo.esSaqueo) {
						// Raids run at triple speed. PausarGameplay stores this value and
						// ReanudarGameplay restores it.
						Time.timeScale = 3f;
					}

					// Gold added per second per seat. A level value of 0 means 3.
					StartCoroutine(AutoIncoming((loader.levelInfo.autoIncoming == 0) ? 3:loader.levelInfo.autoIncoming));

					// Offline, the local seat is always 0 and seat 1 follows the level's script.
					// When InNet is already true, as through StartMultiplayer, the seats are not
					// chosen here and the match starts directly.
					if (!InNet) {
						SeleccionaJugadorLocal(0,CondicionesPartida.GetInstance().JugadorLocal.Nick);

						rivalPlayer.Load(1,loader.levelInfo.GetScript());

						if (loader.levelInfo.autoIniciarNivel)
							IniciaGameplay();

						loader.IniciaExtras();
					} else
						IniciaGameplay();
				}

				/// <summary>
				/// Opening sequence. It shows a camera and pharaoh intro for non-single-player
				/// levels, marks the match as started, runs the optional countdown, sets up the
				/// unit menu and finally starts the waves.
				/// </summary>
				IEnumerator CuentaAtrasInicial(float tiempo) {

					if (loader.levelInfo.mostrarMarcador2) {
						UIGeneral._instance.OcultarNombreJugador();						
					}

					// Enfocar al jugador (en modo multijugador) antes de empezar
					if (loader.levelInfo.tipoEscenario != enumTipoJuego.SinglePlayer) {

						UIGeneral._instance.DesactivarMovimiento();
						// The camera starts halfway between the two player positions and then
						// tweens toward the rival's side.
						UIGeneral._instance.camara.camera.transform.position = (loader.levelInfo.posicionJugador1.transform.position + loader.levelInfo.posicionJugador2.transform.position) / 2;
						if (jugadorRival.modelo.numPlayer == 1)
							UIGeneral._instance.camara.GetComponent<CamaraMovimiento>().MoveTween(loader.levelInfo.posicionJugador2.transform.position, 3f);
						else
							UIGeneral._instance.camara.GetComponent<CamaraMovimiento>().MoveTween(loader.levelInfo.posicionJugador1.transform.position, 3f);

						WidgetVs.GetInstance().MostrarPartida();

						// The integer Range excludes its maximum, so the index is 1 to 5. The
						// rival's line and the local reply use the same index.
						int fraseFaraones = UnityEngine.Random.Range(1,6);

						if (loader.levelInfo.faraones.Length > 0)
							loader.levelInfo.faraones[jugadorRival.modelo.numPlayer].Salir(true,Language.Get("GP_FRASE_FARAON_MULTIJUGADOR_" + fraseFaraones, "GAMEPLAY"));

						// Waits for the rival pharaoh's walk time plus 2 seconds, or just 2
						// seconds when the level has no pharaohs.
						yield return new WaitForSeconds((loader.levelInfo.faraones.Length > 0 ? loader.levelInfo.faraones[jugadorRival.modelo.numPlayer].modelo.tiempoAndando : 0f) + 2f);

						if (jugadorRival.modelo.numPlayer == 1)
							UIGeneral._instance.camara.GetComponent<CamaraMovimiento>().MoveTween(loader.levelInfo.posicionJugador1.transform.position, 3f);
						else
							UIGeneral._instance.camara.GetComponent<CamaraMovimiento>().MoveTween(loader.levelInfo.posicionJugador2.transform.position, 3f);

						if (loader.levelInfo.faraones.Length > 0) 
							loader.levelInfo.faraones[jugadorLocal.modelo.numPlayer].Salir(true,Language.Get("GP_FRASE_FARAON_RESPUESTA_" + fraseFaraones,"GAMEPLAY"));		

						yield return new WaitForSeconds(4.5f);
						UIGeneral._instance.ActivarMovimiento();
					}

					// Offline levels can start the rival's script here. A networked rival is never
					// driven by the script.
					if (loader.levelInfo.autoIniciarScript && !InNet)
						rivalPlayer.Run();

					Comenzado = true;

					// From here on, per-second income follows the level's setting instead of the
					// value set in Awake.
					GeneraFavorDivino = loader.levelInfo.generaFavorDivino;

					UIGeneral._instance.MostrarBotonesMagias();

					if (!loader.levelInfo.desactivarEsperaInicial) {
						// Localized text can contain a literal backslash-n, which is replaced with
						// a real line break. Spells are disabled for 20 seconds to match the
						// countdown that IniciaGameplay starts.
						UIGeneral._instance.TextoAdvertencia(string.Format(Language.Get("GP_MENSAJE_ESPERA_INICIAL", "GAMEPLAY"),Mathf.CeilToInt(tiempo)).Replace("\\n","\n"));
						UIGeneral._instance.MostrarAdvertencia();
						UIGeneral._instance.DesactivarHechizos(20f);

						// One step per scaled second. WaitForSeconds follows Time.timeScale, so in
						// a raid at 3x speed the 20 steps take about 6.7 real seconds.
						while (tiempo > 0) {
							yield return new WaitForSeconds(1.0f);
							tiempo--;
							UIGeneral._instance.TextoAdvertencia(string.Format(Language.Get("GP_MENSAJE_ESPERA_INICIAL", "GAMEPLAY"),Mathf.CeilToInt(tiempo)).Replace("\\n","\n"));
						}
						UIGeneral._instance.OcultarAdvertencia();
					}

					if (loader.levelInfo.ocultarMenuUnidades)
						UIGeneral._instance.DesactivarMenuUnidades();
					else
						UIGeneral._instance.ActivarMenuUnidades();

					//1.0 Poner el menu unidades no local bajar
					if (tipoDeNivel != enumTipoJuego.SinglePlayer) {
						yield return new WaitForSeconds(0.5f);
						GameObject.Find("BotonCategoriaUnidad2").SendMessage("OnClick", SendMessageOptions.RequireReceiver);
					}

					// Waves start only after the whole intro and countdown.
					oleadas.gameObject.SetActive(true);
					oleadas.DoStart();
				}

				/// <summary>
				/// Marks the game as networked and begins the connection. The rest of the setup
				/// waits for StartMultiplayer.
				/// </summary>
				protected void PreparaMultiplayer(){
					InNet = true;
					NetworkGameplay._instance.Conectar();
				}

				/// <summary>
				/// Network counterpart of the offline start. InNet is already true here, so
				/// PreparaSingle goes straight to IniciaGameplay.
				/// </summary>
				public void StartMultiplayer(){
					PonerAspectoFaraones();
					PreparaSingle();
					Comenzado = true;
				}

				/// <summary>
				/// num must be 0 or 1. Any other value leaves the previous pair in place, which is
				/// null on a first call.
				/// </summary>
				public void SeleccionaJugadorLocal(int num, string nick){
					Debug.Log("SELECCIONANDO JUGADOR LOCAL " + num + " " + nick);
					switch (num) {
						case 0:
							jugadorLocal = jugadores[0];
							jugadorRival = jugadores[1];
							break;
						case 1:
							jugadorLocal = jugadores[1];
							jugadorRival = jugadores[0];
							break;
					}

					UIGeneral._instance.SetJugadorLocal(num);

					jugadorLocal.modelo._esJugador = true;
					jugadorLocal.modelo.nick = nick;
					// The local seat gets limitadorLocal, which may hold challenge limits. The
					// rival always gets a new rival limiter.
					jugadorLocal.condiciones = limitadorLocal;

					jugadorLocal.vista.RefrescaAspecto();

					jugadorRival.modelo._esJugador = false;
					jugadorRival.condiciones = new LimitadorJugadorRivalGameplay();

					// The rival-portal marker sits 4.5 units above the first point of the first
					// path of portal 0. Single-player levels take it from the rival's portals and
					// other levels from the local seat's portals.
					if (tipoDeNivel == enumTipoJuego.SinglePlayer)
						UIGeneral._instance.PortalRivalActivado = jugadorRival.modelo.portales[0].modelo.caminos[0].getPoint(0, jugadorRival.modelo.caminoEspejado) + new Vector3(0, 4.5f, 0);
					else
						UIGeneral._instance.PortalRivalActivado = jugadorLocal.modelo.portales[0].modelo.caminos[0].getPoint(0, jugadorLocal.modelo.caminoEspejado) + new Vector3(0, 4.5f, 0);

				}

				/// <summary>
				/// Never ends on its own: every scaled second it gives each seat the given gold
				/// while GeneraFavorDivino is true.
				/// </summary>
				IEnumerator AutoIncoming(int oro) {
					while(true) {
						yield return new WaitForSeconds(1.0f);
                        if (GeneraFavorDivino) {
    						foreach (JugadorControlador j in jugadores)
	    					    j.SumarOro(oro);
                        }
					}
				}

				#region TORRES 
				/// <summary>
				/// oldModeloId is read before setModelo replaces the model.
				/// </summary>
				public void UpgradeTorre(TorreControlador torre, TorreModelo nuevoModelo) {
					int oldModeloId = torre.modelo.id;

					torre.setModelo(nuevoModelo);
					torre.vista.OnTorreCambiada();					

					// The owner's current gold and lives are sent along with the upgrade.
					if (Net(torre.owner.modelo.numPlayer)) {
						NetworkGameplay._instance.UpgradeTorre(torre.owner.modelo.numPlayer, torre.ID, nuevoModelo.id, torre.owner.modelo.oro, torre.owner.modelo.vidas);
					}

					// Local statistics are kept only for the local seat's towers and are skipped
					// in raid editor, raid replay and raid matches.
					if (torre.owner.modelo.numPlayer == jugadorLocal.modelo.numPlayer && CondicionesPartida.GetInstance().TipoPartida != CondicionesPartida.enumTipoPartida.EDITOR_SAQUEO && CondicionesPartida.GetInstance().TipoPartida != CondicionesPartida.enumTipoPartida.REPLAY_SAQUEO && CondicionesPartida.GetInstance().TipoPartida != CondicionesPartida.enumTipoPartida.PARTIDA_SAQUEO) {
						// Model 1 is the model VenderTorre resets a slot to, so upgrading from it
						// counts as building a new tower. Any other starting model counts as an
						// upgrade.
						if (oldModeloId == 1) {
							jugadorLocal.modelo.numTorresCreadas++;
							Estadisticas.AddTorreConstruida();
						}
						else
							Estadisticas.AddTorreSubida(nuevoModelo);
					}
				}

				public void VenderTorre(TorreControlador torre) {	
					// The refund is read from the tower's current model, so it must come before
					// setModelo resets the slot.
					torre.Vender();
					// In the raid editor no gold is added. The object named _Escenario, if
					// present, receives OnTorreVendida instead.
					if (CondicionesPartida.GetInstance().TipoPartida != CondicionesPartida.enumTipoPartida.EDITOR_SAQUEO)
						torre.owner.SumarOro(torre.modelo.venta);
					else {
						if (GameObject.Find("_Escenario") != null)
							GameObject.Find("_Escenario").SendMessage("OnTorreVendida",torre,SendMessageOptions.RequireReceiver);
					}
					torre.setModelo(AlmacenTorres._GetModelo(1));

					if (Net(torre.owner.modelo.numPlayer)) {
						NetworkGameplay._instance.VenderTorre(torre.owner.modelo.numPlayer, torre.ID, torre.owner.modelo.oro, torre.owner.modelo.vidas);
					}
				}
				#endregion

				#region UNIDADES

				/// <summary>
				/// jugadorDestino is the seat that receives the unit. oponente is the other seat,
				/// the sender, and its numPlayer is used as the index for its limiter and pharaoh.
				/// </summary>
				public void CrearUnidad(JugadorControlador jugadorDestino, string nombre, int unidadId, int carril, bool neutral, int portalNeutral, int colaNeutral) {
					int oponente;
					if (jugadorDestino == jugadores[0])
						oponente = jugadores[1].modelo.numPlayer;
					else
						oponente = jugadores[0].modelo.numPlayer;

					// Counts non-neutral enemies sent at the local seat. CambiaPortalUnidad lowers
					// the same counter.
					if (jugadorDestino == jugadorLocal && !neutral)
						UIGeneral._instance.EnemigosRivalesInvocados++;

					colaUnidades.AddUnidad(jugadorDestino, nombre, unidadId, carril, neutral, portalNeutral, jugadores[oponente].condiciones, colaNeutral);

					if (faraones.Length > oponente && !neutral)
						faraones[oponente].LanzandoUnidades();

					// A unit aimed at the rival was sent by the local seat, so it counts toward
					// local statistics.
					if (jugadorDestino.modelo.numPlayer == jugadorRival.modelo.numPlayer && !neutral) {
						Estadisticas.AddUnidadInvocada();
						jugadorLocal.modelo.numUnidadesInvocadas++;
					}

					// Only the human sender's client sends the unit over the network. colaNeutral
					// is sent increased by 10.
					if (Net(oponente)) {
						NetworkGameplay._instance.EnviarUnidad(nombre, unidadId, carril, jugadorLocal.modelo.oro, jugadorLocal.modelo.vidas, neutral, portalNeutral, colaNeutral + 10);
					}

					if (CondicionesPartida.GetInstance().TipoPartida == CondicionesPartida.enumTipoPartida.PARTIDA_SAQUEO)
					  SaqueoRecorder.LanzarUnidad(unidadId,carril);
				}

				/// <summary>
				/// A kill is mirrored online only when the unit belongs to the rival side.
				/// </summary>
				public void MatarUnidad(UnidadControlador ud) {
					ud.Morir();
					if (ud.getModelo().bando == UnidadModelo.BandoUnidad.RIVAL && InNet) {
						jugadorLocal.modelo.numUnidadesMatadas ++;
						NetworkGameplay._instance.MatarUnidad(ud.name);
					}
					if (CondicionesPartida.GetInstance().TipoPartida == CondicionesPartida.enumTipoPartida.PARTIDA_SAQUEO) {
						// Raid recording takes the unit id from the third underscore-separated
						// part of the name. For example, a name like a_b_7 gives 7, so names must
						// have at least three parts and an integer third part.
						int id = int.Parse(ud.name.Split('_')[2]);
						SaqueoRecorder.MatarUnidad(id);
					}
				}

				public void MorirDefensor(DefensorControlador dc) {
					dc.Morir();
					// Only the owner's client reports its defenders' deaths.
					if (dc.torre.owner == jugadorLocal && InNet) {
						NetworkGameplay._instance.MorirDefensor(dc.name);
					}
				}

				public void RecogerRecursos(TorreControlador torre, int cantidad) {
					// Offline, every collection pays out. Online, only the local seat's towers
					// pay, and the new gold and lives are sent after the change.
					if (torre.owner == jugadorLocal || !InNet) {
						torre.owner.SumarOro(cantidad);
						if (InNet)
							NetworkGameplay._instance.ActualizaJugador(jugadorLocal.modelo.oro,jugadorLocal.modelo.vidas);
					}
				}

				public void CambiaPortalUnidad(UnidadControlador uc, string portalNombre) {
					// The portal is looked up by GameObject name, so a portal with that name must
					// exist.
					PortalControlador portal = GameObject.Find(portalNombre).GetComponent<PortalControlador>();
					portal.Entrar(uc);

					if (uc.getModelo().bando == UnidadModelo.BandoUnidad.RIVAL && !uc.getModelo().neutral)
						UIGeneral._instance.EnemigosRivalesInvocados--;

					if (uc.getModelo().bando == UnidadModelo.BandoUnidad.RIVAL && InNet)
						NetworkGameplay._instance.CambiaPortal(uc.name, portalNombre);

					if (CondicionesPartida.GetInstance().TipoPartida == CondicionesPartida.enumTipoPartida.PARTIDA_SAQUEO) {
						int id = int.Parse(uc.name.Split('_')[2]);
						SaqueoRecorder.SaltarUnidadPortal(id,portalNombre);
					}
				}

				/// <summary>
				/// Units arriving before the match starts, or after it has ended, are returned to
				/// the pool with no effect on lives or gold.
				/// </summary>
				public void UnidadLlegaDestino(UnidadControlador uc) {
					if (!Comenzado) {
						uc.Resetear();
						GameObjectPool._instance.unloadObject(uc.gameObject);
						return;
					}

					// A rival unit reached the local seat: the local seat loses lives, and the
					// rival gains the reward unless the unit is neutral. Online, the result is
					// then sent to the other client.
					if (uc.getModelo().bando == UnidadModelo.BandoUnidad.RIVAL && Comenzado) {
						jugadorLocal.QuitarVidas(uc.getModelo().consumeVidas);
						if (faraones.Length > 0) {
							faraones[jugadorLocal.modelo.numPlayer].QuitaVida();
							faraones[jugadorRival.modelo.numPlayer].UnidadLlegaDestino();
						}
						if (!uc.getModelo().neutral)
							jugadorRival.SumarOro(uc.getModelo().recompensa);
						if (InNet)
							NetworkGameplay._instance.UnidadLlegaDestino(uc.name, jugadorLocal.modelo.oro, jugadorLocal.modelo.vidas);
					} else {
						// A local unit reached the rival. Offline, the rival loses lives and the
						// local seat earns the reward, except in raids. Online, neither lives nor
						// gold change here.
						if (!InNet)
							jugadorRival.QuitarVidas(uc.getModelo().consumeVidas);
						if (faraones.Length > 0) {
							faraones[jugadorRival.modelo.numPlayer].QuitaVida();
							faraones[jugadorLocal.modelo.numPlayer].UnidadLlegaDestino();
						}
						if (!InNet && CondicionesPartida.GetInstance().TipoPartida != CondicionesPartida.enumTipoPartida.PARTIDA_SAQUEO)
							jugadorLocal.SumarOro(uc.getModelo().recompensa);
					}
					// Every exit resets the unit before giving it back to the pool.
					uc.Resetear();
					GameObjectPool._instance.unloadObject(uc.gameObject);
				}

				#endregion

				#region DEFENSORES 
				//Metodos para los defensores
				public void MoverDefensoresTorre(TorreControlador torre, Vector3 posicion) {
					// Applied locally first; only the owning local seat sends the move online.
					torre.NuevoDestinoDefensores(posicion);
					if (torre.owner == jugadorLocal && InNet) {
						NetworkGameplay._instance.MoverDefensoresTorre(jugadorLocal.modelo.numPlayer, torre.ID, posicion);
					}
				}

				public void EmparejarDefensor(DefensorControlador defensor, UnidadControlador enemigo) {
					defensor.Emparejar(enemigo);

					if (defensor.torre.owner == jugadorLocal && InNet) {
						NetworkGameplay._instance.EmparejarDefensor(defensor.name, enemigo.name);
					}
				}
				#endregion

				/// <summary>
				/// The marker is moved before SetPortal's result is known. Recording and network
				/// sync happen only when SetPortal returns true.
				/// </summary>
				public void CambiaPortalJugador(JugadorControlador jc, int portal) {
					if (jc == jugadorRival) {
						if (tipoDeNivel == enumTipoJuego.SinglePlayer)
							UIGeneral._instance.PortalRivalActivado = jugadorRival.modelo.portales[portal].modelo.caminos[0].getPoint(0, jugadorRival.modelo.caminoEspejado) + new Vector3(0, 4.5f, 0);
						else
							UIGeneral._instance.PortalRivalActivado = jugadorLocal.modelo.portales[portal].modelo.caminos[0].getPoint(0, jugadorLocal.modelo.caminoEspejado) + new Vector3(0, 4.5f, 0);
					}
					if (jc.SetPortal(portal)){
						if (CondicionesPartida.GetInstance().TipoPartida == CondicionesPartida.enumTipoPartida.PARTIDA_SAQUEO)
							SaqueoRecorder.SeleccionaPortal(portal);

						if (jc == jugadorLocal && InNet)
							NetworkGameplay._instance.CambiaPortal(jugadorLocal.modelo.numPlayer, portal);	
					}
				}

				public void AplicarEfecto(UnidadControlador uc, int efecto) {
					uc.AplicarEfecto(efecto);
					
					// Only effects on rival-side units are sent online.
					if (InNet && uc.getModelo().bando == UnidadModelo.BandoUnidad.RIVAL)
						NetworkGameplay._instance.AplicarEfecto(uc.name, efecto);
				}

				/// <summary>
				/// Adds the sender's nick in its seat's colour, then the message text in a fixed
				/// colour. Only lines typed by the local seat are sent on, so received lines are
				/// not sent back.
				/// </summary>
				public void NuevoMensajeChat(int numplayer, string linea) {
					string nuevaLinea;
					if (numplayer==0)
						nuevaLinea = "[197b8d]" + jugadores[numplayer].modelo.nick + "[-]";
					else
						nuevaLinea = "[a34821]" + jugadores[numplayer].modelo.nick + "[-]";

					UIGeneral._instance.NuevoMensajeChat(nuevaLinea);
					UIGeneral._instance.NuevoMensajeChat("[371f11]" + linea + "[-]");

					if (numplayer == jugadorLocal.modelo.numPlayer)
						NetworkGameplay._instance.MensajeChat(numplayer, linea);
				}

				/// <summary>
				/// Ignored while the match is not under way.
				/// </summary>
				public void JugadorMuerto(int numPlayer) {
					Debug.Log("Jugador muerto!");
					if (!Comenzado) return;
					Debug.Log("JugadorMuerto " + numPlayer);

					if (numPlayer == jugadorLocal.modelo.numPlayer && InNet)
                        NetworkGameplay._instance.JugadorMuerto(numPlayer);


					// In campaign, the local seat's defeat opens the consumables shop and does not
					// end the match.
					if (CondicionesPartida.GetInstance().TipoPartida == CondicionesPartida.enumTipoPartida.CAMPAIGN  && numPlayer == jugadorLocal.modelo.numPlayer) {
						UIGeneral._instance.MostrarTiendaConsumibles(true);
						return;
					}

					// A second death from the other seat while EsperaEmpate is waiting ends the
					// match as a draw. A repeated death on the same seat is ignored.
					if (EsperandoEmpate) {
						if (numPlayer != EsperandoEmpateJugador) {
							// Stopping a coroutine by name works only for one started by name,
							// which is why EsperaEmpate is started with a string below.
							StopCoroutine("EsperaEmpate");
							EsperandoEmpate = false;
							EasyTouch.SetEnabled(false);
							Comenzado = false;
							ResultadoEmpate = true;
							UIGeneral._instance.FinPartida(Language.Get("GP_FIN_PARTIDA_EMPATE","GAMEPLAY"));
						}
					} else {
						EsperandoEmpate = true;
						EsperandoEmpateJugador = numPlayer;
						StartCoroutine("EsperaEmpate",numPlayer);
					}
				}

				/// <summary>
				/// Waits 1 scaled second, or a single frame in raids, then ends the match. It is a
				/// defeat if the dead seat is local and a win otherwise.
				/// </summary>
				IEnumerator EsperaEmpate(int numPlayer) {
					if (CondicionesPartida.GetInstance().TipoPartida != CondicionesPartida.enumTipoPartida.PARTIDA_SAQUEO)
						yield return new WaitForSeconds(1f);
					else
						yield return null;

					EsperandoEmpate = false;
					Comenzado = false;
					EasyTouch.SetEnabled(false);

					if (numPlayer == jugadorLocal.modelo.numPlayer) {
						UIGeneral._instance.FinPartida(Language.Get("GP_FIN_PARTIDA_PERDER","GAMEPLAY"));
						if (faraones.Length > 0) {
							faraones[jugadorLocal.modelo.numPlayer].Morir();
							faraones[jugadorRival.modelo.numPlayer].Ganar();
						}
					} else {
						UIGeneral._instance.FinPartida(Language.Get("GP_FIN_PARTIDA_GANAR","GAMEPLAY"),true);

						if (faraones.Length > 0) {
							faraones[jugadorLocal.modelo.numPlayer].Ganar();
							faraones[jugadorRival.modelo.numPlayer].Morir();
						}
					}
				}

				#region MAGIA 
				/// <summary>
				/// Plays the casting pharaoh's spell animation when the level has pharaohs.
				/// </summary>
				protected void AnimaHechizo(int numplayer) {
					if (faraones.Length>0)
						faraones[numplayer].LanzaMagia();
				}

				public void HechizoPaz(int numPlayer, HechizoModelo hechizo) {
					UIGeneral._instance.ActivaIndicadorMagia(0,hechizo);
					UIGeneral._instance.ActivaIndicadorMagia(1,hechizo);
					UIGeneral._instance.AnimacionHechizo(String.Empty,"GS_SPELL_1_NAME");

					// The unit menu is disabled for cantidad1 unless the level already hides it.
					if (!loader.levelInfo.ocultarMenuUnidades)
						UIGeneral._instance.DesactivarMenuUnidades(hechizo.cantidad1);

					AnimaHechizo(jugadores[numPlayer].modelo.numPlayer);

					// The spell level is sent, not its id.
					if (numPlayer == jugadorLocal.modelo.numPlayer && InNet)
						NetworkGameplay._instance.Paz(numPlayer, hechizo.nivel);
				}

				public void HechizoEclipse(int numPlayer, HechizoModelo hechizo) {
					UIGeneral._instance.ActivaIndicadorMagia(0,hechizo);
					UIGeneral._instance.ActivaIndicadorMagia(1,hechizo);
					UIGeneral._instance.AnimacionHechizo(String.Empty,"GS_SPELL_6_NAME");

					// Spells stay disabled for cantidad1, while the curtain coroutine shows its
					// overlay for about cantidad1 + 1 seconds.
					UIGeneral._instance.DesactivarHechizos(hechizo.cantidad1);

					StartCoroutine(_AnimacionHechizoEclipse(hechizo.cantidad1));					

					AnimaHechizo(jugadores[numPlayer].modelo.numPlayer);

					if (numPlayer == jugadorLocal.modelo.numPlayer && InNet)
						NetworkGameplay._instance.Eclipse(numPlayer, hechizo.nivel);
				}

				IEnumerator _AnimacionHechizoEclipse(float seconds) {
					UIGeneral._instance.MostrarCortinilla();					
					yield return new WaitForSeconds(1f);
					AudioCollection._instance.Play("eclipse");
					yield return new WaitForSeconds(seconds);
					UIGeneral._instance.OcultarCortinilla();
				}

				/// <summary>
				/// numPlayer is the seat whose units freeze. The network message goes out when that
				/// seat is the rival, meaning the local seat cast it.
				/// </summary>
				public void HechizoCongelar(int numPlayer, HechizoModelo hechizo) {					
					StartCoroutine(_Congelar(numPlayer,hechizo.cantidad1));

					UIGeneral._instance.ActivaIndicadorMagia(numPlayer,hechizo);
					UIGeneral._instance.AnimacionHechizo(String.Empty,"GS_SPELL_2_NAME");
					
					AnimaHechizo(jugadores[numPlayer].modelo.numPlayer);

					if (numPlayer == jugadorRival.modelo.numPlayer && InNet)
						NetworkGameplay._instance.Congelar(numPlayer, hechizo.nivel);
				}

				/// <summary>
				/// Each pass searches for tagged units at that moment. The thaw therefore acts on
				/// the living units of that seat that exist after tiempo seconds, not on the exact
				/// set that was frozen.
				/// </summary>
				IEnumerator _Congelar(int numPlayer,float tiempo) {
					foreach (GameObject unidad in GameObject.FindGameObjectsWithTag("UNIDAD")) {
						UnidadControlador uc = unidad.GetComponent<UnidadControlador>();
						if (uc.getModelo().jugador.modelo.numPlayer == numPlayer && !uc.muerto)
							uc.Congelar();
					}

					AudioCollection._instance.Play("magia_congelar");
					yield return new WaitForSeconds(tiempo);

					foreach (GameObject unidad in GameObject.FindGameObjectsWithTag("UNIDAD")) {
						UnidadControlador uc = unidad.GetComponent<UnidadControlador>();
						if (uc.getModelo().jugador.modelo.numPlayer == numPlayer && !uc.muerto)
							uc.Descongelar();
					}

					AudioCollection._instance.Play("explosion_congelar");
				}

				public void HechizoMeteoritos(int numPlayer, int proyectil, int cantidad, float x, float y) {
					// The target marker comes from the pool. Its sorting order is derived from y
					// so it layers with the scene.
					GameObject g = GameObjectPool._instance.getObject(POOL_INDICADORX);
					g.transform.position = new Vector3(x, y, 0);					
					g.GetComponent<tk2dSprite>().SortingOrder = MathExtra.getSortingOrder(y);
					g.GetComponent<SpriteTweenAlpha>().PlayForward();

					StartCoroutine(LanzarMeteoritos(numPlayer, proyectil, cantidad, new Vector3(x,y,0)));
					AnimaHechizo(jugadores[numPlayer].modelo.numPlayer);
				}

				/// <summary>
				/// Launches cantidad projectiles, one every 0.2 scaled seconds. For example, 5
				/// projectiles take 1 second.
				/// </summary>
				IEnumerator LanzarMeteoritos(int numPlayer, int proyectil, int cantidad, Vector3 clickPos) {
					for(int i=0; i < cantidad; i++) {
						yield return new WaitForSeconds(0.2f);
						GameObject g = GameObjectPool._instance.getObject(POOL_PROYECTIL);
						ProyectilControlador p = g.GetComponent<ProyectilControlador>();
						p.setModelo(
							AlmacenProyectiles._GetProyectilGameplay(proyectil, jugadores[numPlayer].condiciones).Clone()
						);
						p.modificadorDamage = jugadores[numPlayer].modelo.modificadorAtaqueTorres;
						// Each shot starts 25 right and 50 above the click. The integer Range(-1,
						// 1) returns only -1 or 0, so the target is offset by -1 or 0 on each
						// axis.
						p.LanzarCiego(clickPos + new Vector3(25, 50, 0), clickPos + new Vector3(UnityEngine.Random.Range(-1, 1), UnityEngine.Random.Range(-1, 1), 0));
						g.GetComponent<SpriteTweenAlpha>().PlayForward();
					}
				}

				public void HechizoTormentaArena(int numPlayer, HechizoModelo hechizo) {

					// Has no effect in raid and campaign matches.
					if (CondicionesPartida.GetInstance().TipoPartida == CondicionesPartida.enumTipoPartida.PARTIDA_SAQUEO || CondicionesPartida.GetInstance().TipoPartida == CondicionesPartida.enumTipoPartida.CAMPAIGN)
						return;

					UIGeneral._instance.ActivaIndicadorMagia(numPlayer,hechizo);
					StartCoroutine(TormentaArena(numPlayer, hechizo));
					UIGeneral._instance.AnimacionHechizo(String.Empty,"GS_SPELL_7_NAME");
					AnimaHechizo(jugadores[numPlayer].modelo.numPlayer);
				}

				/// <summary>
				/// Blocks up to cantidad2 distinct random towers of the target seat, 0.1 seconds
				/// apart. Only towers with model id 10 or more and toquesDesbloqueo of 0 qualify.
				/// For example, asking for 3 towers when 2 qualify blocks 2.
				/// </summary>
				IEnumerator TormentaArena(int numPlayer, HechizoModelo modelo) {
					List<TorreControlador> torresDisponibles = new List<TorreControlador>();
					int torresABloquear = (int)modelo.cantidad2;
					yield return new WaitForSeconds(0.1f);

					foreach (TorreControlador tc in jugadores[numPlayer].modelo.torres) {
						if (tc.modelo.id >= 10 && tc.modelo.toquesDesbloqueo == 0) {
							torresDisponibles.Add(tc);
						}
					}

					while (torresABloquear > 0 && torresDisponibles.Count > 0) {
						int rndTorre = UnityEngine.Random.Range(0, torresDisponibles.Count);

						// Closes the tower menu if it is open on the tower about to be blocked.
						if (TorreUIManager._instance.EstaSeleccionadaTorre(torresDisponibles[rndTorre]))
							TorreUIManager._instance.OcultarMenuTorre();

						BloquearTorre(numPlayer, torresDisponibles[rndTorre].ID, modelo.ID);
						torresDisponibles.RemoveAt(rndTorre);
						torresABloquear--;
						yield return new WaitForSeconds(0.1f);
					}
				}

				protected float ultimoSonidoBloqueo = -1f;

				/// <summary>
				/// The spell's cantidad1 is passed to the tower as the block amount. idTorre
				/// indexes the seat's torres array.
				/// </summary>
				public void BloquearTorre(int numPlayer, int idTorre, int hechizoID) {
					HechizoModelo tormenta = AlmacenHechizos._GetHechizo(hechizoID);
					jugadores[numPlayer].modelo.torres[idTorre].BloquearTorre((int)tormenta.cantidad1);

					// -1 marks that no block sound has played yet. After that the sound plays at
					// most once every 15 real seconds.
					if (ultimoSonidoBloqueo == -1f || Time.realtimeSinceStartup - ultimoSonidoBloqueo > 15f) {
						AudioCollection._instance.Play("tornado");
						ultimoSonidoBloqueo = Time.realtimeSinceStartup;
					}

					// Sent when the blocked seat is the rival, that is, when the local seat cast
					// the storm.
					if (numPlayer == jugadorRival.modelo.numPlayer && InNet) {
						NetworkGameplay._instance.BloquearTorre(numPlayer, idTorre, hechizoID);
					}
				}

				public void DesbloquearTorre(int numPlayer, int idTorre) {
					jugadores[numPlayer].modelo.torres[idTorre].DesbloquearTorre();

					if (numPlayer == jugadorLocal.modelo.numPlayer && InNet) {
						NetworkGameplay._instance.DesbloquearTorre(numPlayer, idTorre);
					}
				}

				public void HechizoVelocidad(int numPlayer, HechizoModelo hechizo) {
					UIGeneral._instance.ActivaIndicadorMagia(numPlayer, hechizo);
					StartCoroutine(Velocidad(numPlayer, hechizo));
					UIGeneral._instance.AnimacionHechizo(String.Empty,"GS_SPELL_4_NAME");

					AnimaHechizo(jugadores[numPlayer].modelo.numPlayer);

					if (numPlayer == jugadorLocal.modelo.numPlayer && InNet)
						NetworkGameplay._instance.AumentarVelocidad(numPlayer, hechizo.ID);

					AudioCollection._instance.Play("magia_velocidad");

					if (CondicionesPartida.GetInstance().TipoPartida == CondicionesPartida.enumTipoPartida.PARTIDA_SAQUEO)
						SaqueoRecorder.LanzarHechizo(hechizo.tipo,hechizo.nivel);
				}

				/// <summary>
				/// Adds a multiplier of cantidad2 to the seat's unit speed, refreshes the seat's
				/// existing units, and after cantidad1 seconds removes the same modifier through
				/// its handle and refreshes them again.
				/// </summary>
				IEnumerator Velocidad(int numPlayer, HechizoModelo modelo) {
					Modificador m = jugadores[numPlayer].modelo.modificadorVelocidadUnidades.Add(new ModificadorMultiplicador(modelo.cantidad2));

					//Recalculamos velocidad unidades existentes
					foreach (GameObject go in GameObject.FindGameObjectsWithTag("UNIDAD")) {
						UnidadControlador uc = go.GetComponent<UnidadControlador>();
						if (uc.getModelo().jugador.modelo.numPlayer == numPlayer) {
							uc.RefreshWaypoint();							
							uc.vista.IniciarVelocidad();
						}
					}

					yield return new WaitForSeconds(modelo.cantidad1);
					jugadores[numPlayer].modelo.modificadorVelocidadUnidades.Delete(m);

					//Recalculamos velocidad unidades existentes
					foreach (GameObject go in GameObject.FindGameObjectsWithTag("UNIDAD")) {
						UnidadControlador uc = go.GetComponent<UnidadControlador>();
						if (uc.getModelo().jugador.modelo.numPlayer == numPlayer) {
							uc.RefreshWaypoint();							
							uc.vista.DetenerVelocidad();
						}
					}
				}

				/// <summary>
				/// The name animation and network message are shown only for a local cast in a
				/// networked game.
				/// </summary>
				public void HechizoRegateo(int numPlayer, HechizoModelo hechizo) {
					UIGeneral._instance.ActivaIndicadorMagia(numPlayer, hechizo);
					StartCoroutine(ModificaCoste(numPlayer, hechizo));
					AnimaHechizo(jugadores[numPlayer].modelo.numPlayer);

					if (numPlayer == jugadorLocal.modelo.numPlayer && InNet) {
						UIGeneral._instance.AnimacionHechizo(String.Empty,"GS_SPELL_3_NAME");
						NetworkGameplay._instance.MostrarHechizo(numPlayer, hechizo.ID);
					}

					if (CondicionesPartida.GetInstance().TipoPartida == CondicionesPartida.enumTipoPartida.PARTIDA_SAQUEO) {
						SaqueoRecorder.LanzarHechizo(hechizo.tipo, hechizo.nivel);
					}
				}

				/// <summary>
				/// The cost multiplier lasts cantidad1 seconds. The unit menu is refreshed after
				/// adding and after removing it so prices shown match.
				/// </summary>
				IEnumerator ModificaCoste(int numPlayer,HechizoModelo modelo) {
					Modificador m = jugadores [numPlayer].modelo.modificadorCoste.Add (new ModificadorMultiplicador (modelo.cantidad2));
					UIGeneral._instance.RefrescaMenuUnidades();
					yield return new WaitForSeconds(modelo.cantidad1);
					jugadores[numPlayer].modelo.modificadorCoste.Delete(m);
					UIGeneral._instance.RefrescaMenuUnidades();
				}

				public void HechizoArmadura(int numPlayer, HechizoModelo hechizo) {
					UIGeneral._instance.ActivaIndicadorMagia(numPlayer,hechizo);
					StartCoroutine(ModificaArmadura(numPlayer,hechizo));
					UIGeneral._instance.AnimacionHechizo(String.Empty,"GS_SPELL_8_NAME");

					AnimaHechizo(jugadores[numPlayer].modelo.numPlayer);

					if (numPlayer == jugadorLocal.modelo.numPlayer && InNet){
						NetworkGameplay._instance.ModificaArmadura(numPlayer, hechizo.ID);
					}

					if (CondicionesPartida.GetInstance().TipoPartida == CondicionesPartida.enumTipoPartida.PARTIDA_SAQUEO) {
						SaqueoRecorder.LanzarHechizo(hechizo.tipo,hechizo.nivel);
					}
				}

				/// <summary>
				/// Armor modifier from cantidad2. The extra 1-second wait makes it last cantidad1 +
				/// 1 seconds. Units without the component or without an owner are skipped in both
				/// passes.
				/// </summary>
				IEnumerator ModificaArmadura(int numPlayer,HechizoModelo modelo) {
					Modificador modif = jugadores [numPlayer].modelo.modificadorArmadura.Add (new ModificadorMultiplicador (modelo.cantidad2));

					foreach (GameObject unidad in GameObject.FindGameObjectsWithTag("UNIDAD")) {
						UnidadControlador uc = unidad.GetComponent<UnidadControlador>();

						if (uc != null && uc.getModelo().jugador != null) {
							if (uc.getModelo().jugador.modelo.numPlayer == numPlayer) {
								uc.vista.PonerArmadura();
							}
						}
					}


					//GRITO MONSTRUO
					AudioCollection._instance.Play("enemy_grow");
					yield return new WaitForSeconds(1f);

					yield return new WaitForSeconds(modelo.cantidad1);
					jugadores[numPlayer].modelo.modificadorArmadura.Delete(modif);
					
					foreach(GameObject unidad in GameObject.FindGameObjectsWithTag("UNIDAD")) {
						UnidadControlador uc = unidad.GetComponent<UnidadControlador>();
						
						if (uc != null && uc.getModelo().jugador != null) {
							if (uc.getModelo().jugador.modelo.numPlayer == numPlayer) {
								uc.vista.QuitarArmadura();
							}
						}
					}
				}
				#endregion
			}
		}
	}
}
