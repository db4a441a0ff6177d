/*
 * Runs the versus screen that searches for an opponent, presents the match and backs out of the
 * search, working through the loading-screen singleton WidgetCargando, the Photon network
 * controller and the shared match data in CondicionesPartida. A search starts with Conectar,
 * ConectarRetando or ConectarSaqueo, which reset match data, close the loading screen and start
 * timed coroutines. When the tween ends, EntrarPartida joins a random room or BuscarSaqueo asks
 * the plunder service for a rival. A found match, whether from Ready, the bot fallback or a
 * plunder rival, ends in MostrarDatosPartida, and leaving goes through AbandonarCola or
 * Desconectar. WidgetCargando.onTweenFinished is the shared callback slot that orders these steps,
 * so each step sets it before triggering the next loading-screen tween.
 */
using System;
using UnityEngine;
using System.Collections;
using zaltanix.osiris.gestion;
using zaltanix.osiris.almacen;
using zaltanix.osiris.estadisticas;

namespace zaltanix.osiris
{
	/// <summary>
	/// Reached through GetInstance, which caches one instance in a static field.
	/// </summary>
	public class WidgetVs : zaltanix.util.MonoBehaviour {

		/// <summary>
		/// PlayerPrefs key under which TutorialPvpAcabado is stored.
		/// </summary>
		private const string KEY_TUTORIAL_PVP_ACABADO = "TutorialPvpAcabado";

		public UIPlayTween playTween;
		public UILabel titulo;

		[Header("Iconos")]
		public GameObject oIconoBatallaEpica;
		public GameObject oIconoEscaramuza;
		public GameObject oIconoSaqueo;

		[Header("AvatarJugador1")]
		public UISprite avatarJugador1;
		public UILabel textoNombreJugador1;
		public UILabel textoEloJugador1;
		public UILabel textoNivelCiudadJugador1;
		public GameObject oIndicadorEloJugador1;

		[Header("AvatarJugador2")]
		public UISprite avatarJugador2;
		public UILabel textoNombreJugador2;
		public UILabel textoEloJugador2;
		public UILabel textoNivelCiudadJugador2;
		public GameObject oIndicadorEloJugador2;

		[Header("Botín/Derrota")]
		public GameObject oBotin;
		public UILabel tituloBotin;
		public UILabel textoBotin;
		public GameObject oDerrota;
		public UILabel tituloDerrota;
		public UILabel textoDerrotaElo;
		public UILabel textoDerrotaVidas;
		public GameObject oWidgets;
		public GameObject oFondo;

		public UITweener tweenBotonCerrar;
		/// <summary>
		/// Delay before the close button appears, and also the first part of the delay before
		/// EsperarYForzarBot substitutes a bot.
		/// </summary>
		public float segundosDeEspera;
		/// <summary>
		/// Added to segundosDeEspera for the bot fallback, so values of 10 and 20 give a bot after
		/// 30 seconds of searching.
		/// </summary>
		public float segundosHastaPartidaContraBot;
		/// <summary>
		/// Interval between tier switches while an epic search runs.
		/// </summary>
		public float segundosHastaCambioTier;

		public AudioSource efectoOponenteEncontrado;
		/// <summary>
		/// Interval between statistics lines in MuestraEstadisticas.
		/// </summary>
		public float segundoshastaCambioEstadistica;

		public UITweener tweenAvatarIzquierda;
		public UITweener tweenBocadilloIzquierda;
		public UILabel textoAvatarIzquierda;
		public GameObject oAvatarIzquierda;
		public UILabel tituloTiempoRestante;
		public UILabel textoTiempoRestante;
		public GameObject oTiempoRestante;

		/// <summary>
		/// Set by the Conectar methods; it decides which coroutines run, which network path is
		/// taken and which panel is shown.
		/// </summary>
		private CondicionesPartida.enumTipoPartida tipoPartida;
		/// <summary>
		/// The tier the search started with; tier is the one currently searched, which
		/// EsperarYCambiarTierEpica swings around this value.
		/// </summary>
		private int tierOriginal;
		private int tier;
		/// <summary>
		/// Rival id passed to the plunder search; an empty value asks for any rival and also
		/// selects the error text in MostrarErrorOponenteNoEncontrado.
		/// </summary>
		private string rivalIdForzadoSaqueo;
		/// <summary>
		/// Set on any disconnect and cleared only once a popup was shown, so OnLevelWasLoaded can
		/// retry the popup after a scene change.
		/// </summary>
		private bool oponenteDesconectado = false;

		/// <summary>
		/// Static so it outlives this instance; it is set by IniciarTutorialPvp and never reset in
		/// this class.
		/// </summary>
		private static bool tutorialPvpIniciado = false;

		private static WidgetVs instance = null;

		/// <summary>
		/// MostrarPartida opens the loading screen only on its second call; every Conectar method
		/// resets this to false.
		/// </summary>
		private bool requisitoAperturaCumplido;

		public bool OponenteDesconectado {
			get { return this.oponenteDesconectado; }
		}

		/// <summary>
		/// Stored through PlayerPrefsX, so the value persists between sessions; it reads false
		/// until set.
		/// </summary>
		public static bool TutorialPvpAcabado {
			get {
				return PlayerPrefsX.GetBool(KEY_TUTORIAL_PVP_ACABADO, false);
			}

			set {
				PlayerPrefsX.SetBool(KEY_TUTORIAL_PVP_ACABADO, value);
			}
		}

		public static bool TutorialPvpIniciado {
			get { return tutorialPvpIniciado; }
		}

		/// <summary>
		/// Looks for an existing WidgetVs in the scene first; only if none exists is a new
		/// GameObject created, and that component has none of its inspector fields assigned.
		/// </summary>
		public static WidgetVs GetInstance()
		{
			if (instance == null) 
			{
				instance = GameObject.FindObjectOfType (typeof(WidgetVs)) as WidgetVs;
				if (instance == null) 
				{
					GameObject container = new GameObject ("WidgetVs");
					instance = container.AddComponent <WidgetVs> ();
				}
			}
			return instance;
		}

		/// <summary>
		/// Localizes the fixed titles and hides the icons, close button, player widgets and plunder
		/// timer, so nothing shows until a Mostrar method runs.
		/// </summary>
		void Start () {
			this.tituloBotin.text = Language.Get ("GS_LOOT", "GESTION");
			this.tituloDerrota.text = Language.Get ("GS_DEFEAT", "GESTION");

			this.oIconoBatallaEpica.SetActive (false);
			this.oIconoEscaramuza.SetActive (false);
			this.oIconoSaqueo.SetActive (false);

			this.tweenBotonCerrar.gameObject.SetActive (false);
			this.oWidgets.gameObject.SetActive (false);

			this.textoAvatarIzquierda.text = Language.Get ("GS_UNDER_PLUNDER_EXPLANATION", "GESTION");
			this.tweenAvatarIzquierda.ResetToBeginning ();
			this.tweenBocadilloIzquierda.ResetToBeginning ();

			this.tituloTiempoRestante.text = Language.Get ("GS_ESTIMATED_TIME_LEFT", "GESTION");
			this.oTiempoRestante.SetActive (false);
		}

		/// <summary>
		/// Alternates the epic and skirmish panels every three seconds until the coroutine is
		/// stopped.
		/// </summary>
		IEnumerator TestAnimacion()
		{
			while (true) 
			{
				yield return new WaitForSeconds(3);
				this.MostrarBatallaEpica();
				yield return new WaitForSeconds(3);
				this.MostrarEscaramuza();
			}
		}

		/// <summary>
		/// The type is stored here and in CondicionesPartida before Actualizar runs. EntrarPartida
		/// is queued on onTweenFinished, so the network search starts only once the loading screen
		/// has closed.
		/// </summary>
		public void Conectar(CondicionesPartida.enumTipoPartida nuevoTipoPartida, int nuevoTier)
		{
			this.tipoPartida = nuevoTipoPartida;
			CondicionesPartida.GetInstance().TipoPartida = nuevoTipoPartida;
			this.tierOriginal = this.tier = nuevoTier;
			this.requisitoAperturaCumplido = false;
			Misiones.ReiniciarDatosPartida();
			CondicionesPartida.GetInstance().Actualizar();
			WidgetCargando.GetInstance().musica.FadeIn();
			WidgetCargando.GetInstance().SetCargaInicial(false);
			WidgetCargando.GetInstance().SetClave("GS_WAITING_FOR_OPPONENT");
			WidgetCargando.GetInstance().onTweenFinished = this.EntrarPartida;
			WidgetCargando.GetInstance().Cerrar();
			this.StartCoroutine ("EsperarYMostrarBotonCerrar");
			this.StartCoroutine ("MuestraEstadisticas");

			// Epic searches with a tier above zero cycle tiers and never fall back to a bot;
			// friend matches get neither; every other type gets the bot fallback.
			if(this.tipoPartida == CondicionesPartida.enumTipoPartida.EPICA)
			{
				if(this.tier > 0)
				{
					this.StartCoroutine ("EsperarYCambiarTierEpica");
				}
			}
			else if(this.tipoPartida != CondicionesPartida.enumTipoPartida.AMIGOS)
			{
				this.StartCoroutine ("EsperarYForzarBot");
			}
		}

		/// <summary>
		/// Waits for the top wall tween, then cycles through five statistics, wrapping around,
		/// until the coroutines are stopped. Entries 3 and 4 show ranked counters for epic matches
		/// and normal counters otherwise.
		/// </summary>
		IEnumerator MuestraEstadisticas()
		{
			int indice = 0;
			yield return new WaitForSeconds(WidgetCargando.GetInstance().tweenParedSuperior.duration);
			while(true)
			{
				// Wraps after the fifth entry, so the order is 0,1,2,3,4,0,…; the default case is
				// reached only if a case is removed.
				if(indice > 4)
				{
					indice = 0;
				}
				string textoEstadistica = string.Empty;
				switch (indice) 
				{
				case 0:
					textoEstadistica = string.Format (Language.Get ("GS_UNITS_KILLED_STATISTIC", "GESTION"), Estadisticas.UnidadesMatadas);
					break;
				case 1:
					textoEstadistica = string.Format (Language.Get ("GS_UNITS_SUMMONED_STATISTIC", "GESTION"), Estadisticas.UnidadesInvocadas);
					break;
				case 2:
					textoEstadistica = string.Format (Language.Get ("GS_TOWERS_BUILT_STATISTIC", "GESTION"), Estadisticas.TorresConstruidas);
					break;
				case 3:
					if (this.tipoPartida == CondicionesPartida.enumTipoPartida.EPICA)
					{
						textoEstadistica = string.Format (Language.Get ("GS_EPIC_BATTLE_MATCHES_PLAYED_STATISTIC", "GESTION"), Estadisticas.PartidasRankingJugadas);
					}
					else
					{
						textoEstadistica =string.Format (Language.Get ("GS_SKIRMISH_MATCHES_PLAYED_STATISTIC", "GESTION"), Estadisticas.PartidasNormalesJugadas);
					}
					break;
				case 4:
					if (this.tipoPartida == CondicionesPartida.enumTipoPartida.EPICA)
					{
						textoEstadistica = string.Format (Language.Get ("GS_EPIC_BATTLE_MATCHES_WON_STATISTIC", "GESTION"), Estadisticas.PartidasRankingGanadas);
					}
					else
					{
						textoEstadistica =string.Format (Language.Get ("GS_SKIRMISH_MATCHES_WON_STATISTIC", "GESTION"), Estadisticas.PartidasNormalesGanadas);
					}
					break;
				default:
					zaltanix.util.DebugExtra.ASSERT(false, "MuestraEstadisticas en WidgetVs no esta configurado para indice " + indice);
					break;
				}
				WidgetCargando.GetInstance().SetTextoSuperior(textoEstadistica);
				indice++;
				yield return new WaitForSeconds(this.segundoshastaCambioEstadistica);
			}
		}

		/// <summary>
		/// Each interval offsets the original tier by -1, 0, +1, 0 in turn and clamps to 1..4. From
		/// tier 1 the sequence is 1,1,2,1, and from tier 4 it is 3,4,4,4. The room is left and
		/// re-entered with the new tier each time.
		/// </summary>
		IEnumerator EsperarYCambiarTierEpica()
		{
			Debug.Log("EsperarYCambiarTierEpica");
			int[] sentido = new int[]{ -1, 0, 1, 0 };
			int contadorSentido = 0;
			while(true)
			{
				yield return new WaitForSeconds(this.segundosHastaCambioTier);
				// The post-increment followed by the modulo keeps the index within 0..3.
				this.tier = Mathf.Clamp(this.tierOriginal + sentido[contadorSentido++], 1, 4);
				contadorSentido %= sentido.Length;
				Debug.Log("CAMBIANDO AL TIER " +  this.tier);
				this.SalirPartida();
				// Re-entering must wait until the old room is gone and the client is back in the
				// lobby, otherwise the join would start from the previous room.
				while(PhotonNetwork.room != null || !PhotonNetwork.insideLobby) 
				{
					yield return null;
				}
				// The new tier is written to CondicionesPartida before EntrarPartida re-subscribes
				// the handlers that SalirPartida removed.
				CondicionesPartida.GetInstance().Tier = this.tier;
				this.EntrarPartida ();
			}

		}

		/// <summary>
		/// Friend challenge: the tier is 0, and onTweenFinished is cleared, so no random room is
		/// joined and no tier-cycling or bot coroutine starts.
		/// </summary>
		public void ConectarRetando()
		{
			this.tipoPartida = CondicionesPartida.enumTipoPartida.AMIGOS;
			this.tierOriginal = this.tier = 0;
			this.requisitoAperturaCumplido = false;
			Misiones.ReiniciarDatosPartida();
			CondicionesPartida.GetInstance().Actualizar();
			WidgetCargando.GetInstance().musica.FadeIn();
			WidgetCargando.GetInstance().SetCargaInicial(false);
			WidgetCargando.GetInstance().SetClave("GS_WAITING_FOR_OPPONENT");
			WidgetCargando.GetInstance().onTweenFinished = null;
			WidgetCargando.GetInstance().Cerrar();
			this.StartCoroutine ("EsperarYMostrarBotonCerrar");
			this.StartCoroutine ("MuestraEstadisticas");
		}

		/// <summary>
		/// Hides the button, waits, then shows it and replays its tween from the start.
		/// </summary>
		IEnumerator EsperarYMostrarBotonCerrar()
		{
			this.tweenBotonCerrar.gameObject.SetActive (false);
			yield return new WaitForSeconds(this.segundosDeEspera);
			this.tweenBotonCerrar.gameObject.SetActive (true);
			this.tweenBotonCerrar.ResetToBeginning ();
			this.tweenBotonCerrar.PlayForward ();
		}

		/// <summary>
		/// After both delays, the network search is left, a random multiplayer map is prepared, a
		/// fake rival is generated and the match is presented as if an opponent had been found.
		/// </summary>
		IEnumerator EsperarYForzarBot()
		{
			Debug.Log("EsperarYForzarBot");
			yield return new WaitForSeconds(this.segundosDeEspera + this.segundosHastaPartidaContraBot);
			Debug.Log("Forzar bot");

			// Unsubscribing first keeps later network events, such as a late Ready, from reaching
			// this widget.
			this.SalirPartida();
			CondicionesPartida.GetInstance().PrepararEscenario(GeneralConfig.GetRandomMultiplayer(false, this.tipoPartida), true, this.tipoPartida, string.Empty, CondicionesPartida.enumNivelDificultad.NORMAL, -1, -1);
			SelectRivalRandom();

			this.MostrarDatosPartida();
		}

		/// <summary>
		/// Stops every coroutine on this component: statistics, tier cycling, bot fallback,
		/// close-button delay and plunder timer alike. It is subscribed to OnMapNegotation, so map
		/// negotiation halts tier switches and the bot fallback.
		/// </summary>
		public void PararCorutinas()
		{
			this.StopAllCoroutines ();
		}

		/// <summary>
		/// Pairs with SalirPartida, which removes these same handlers. The tier cycle calls
		/// SalirPartida before every re-entry, so each handler stays subscribed once. For friend
		/// matches this only subscribes and joins nothing.
		/// </summary>
		public void EntrarPartida()
		{
			PhotonNetworkController._instance.OnMapNegotation += this.PararCorutinas;
			Debug.Log("EntrarPartida");
			PhotonNetworkController._instance.OnMatchMakingReady += this.Ready;
			PhotonNetworkController._instance.OnPlayerDisconnect += OnPlayerDisconnected;
			PhotonNetworkController._instance.OnDisconnect += OnDisconnected;

			if(this.tipoPartida != CondicionesPartida.enumTipoPartida.AMIGOS)
			{
				// Stored before joining so Ready later prepares the scenario from the same map
				// data.
				PhotonNetworkController._instance.DatosPartida = GeneralConfig.GetRandomMultiplayer(true, this.tipoPartida);
				PhotonNetworkController._instance.EntrarEnPartidaAleatoria((int)this.tipoPartida, this.tier);
			}
		}

		/// <summary>
		/// Element 0 of the EloCalculator result is shown as the win gain and element 1, negated,
		/// as the Elo loss; the lives loss is a fixed -1. It always compares local against rival,
		/// regardless of the slot swap in ActualizarDatosPartida.
		/// </summary>
		private void MostrarBatallaEpica()
		{
			this.titulo.text = Language.Get ("GS_EPIC_BATTLE_TITLE", "GESTION");
			this.ActualizarDatosPartida ();

			int[] numCalculo = HerramientasGenerales.EloCalculator (CondicionesPartida.GetInstance().JugadorLocal.Elo, CondicionesPartida.GetInstance().JugadorRival.Elo); 

			this.textoBotin.text = numCalculo [0].ToString ();
			this.oBotin.SetActive (true);
			this.textoDerrotaElo.text = (-numCalculo [1]).ToString ();
			this.textoDerrotaVidas.text = (-1).ToString ();
			this.oDerrota.SetActive (true);

			this.oIndicadorEloJugador1.SetActive (true);
			this.oIndicadorEloJugador2.SetActive (true);

			this.oIconoBatallaEpica.SetActive (true);
			this.oIconoEscaramuza.SetActive (false);
			this.oIconoSaqueo.SetActive (false);

			this.oWidgets.SetActive (true);
			this.gameObject.SetActive (true);
			this.playTween.Play (true);
		}

		private void MostrarEscaramuza()
		{
			this.titulo.text = Language.Get ("GS_SKIRMISH_TITLE", "GESTION");
			this.ActualizarDatosPartida ();
			this.oBotin.SetActive (false);
			this.oDerrota.SetActive (false);

			this.oIndicadorEloJugador1.SetActive (true);
			this.oIndicadorEloJugador2.SetActive (true);

			this.oIconoBatallaEpica.SetActive (false);
			this.oIconoEscaramuza.SetActive (true);
			this.oIconoSaqueo.SetActive (false);

			this.oWidgets.SetActive (true);
			this.gameObject.SetActive (true);
			this.playTween.Play (true);
		}

		/// <summary>
		/// Plunder hides the Elo indicators as well as the loot and defeat boxes.
		/// </summary>
		private void MostrarSaqueo()
		{
			this.titulo.text = Language.Get ("GS_PLUNDER_TITLE", "GESTION");
			this.ActualizarDatosPartida ();
			this.oBotin.SetActive (false);
			this.oDerrota.SetActive (false);

			this.oIndicadorEloJugador1.SetActive (false);
			this.oIndicadorEloJugador2.SetActive (false);

			this.oIconoBatallaEpica.SetActive (false);
			this.oIconoEscaramuza.SetActive (false);
			this.oIconoSaqueo.SetActive (true);

			this.oWidgets.SetActive (true);
			this.gameObject.SetActive (true);
			this.playTween.Play (true);
		}

		/// <summary>
		/// With no players counted in the room the local player fills slot 1; otherwise the rival
		/// goes to slot 1 and the local player to slot 2. It also stores each player's Elo change
		/// computed against the other one.
		/// </summary>
		private void ActualizarDatosPartida()
		{
			CondicionesJugadorPartida jugador1 = CondicionesPartida.GetInstance().JugadorLocal;
			CondicionesJugadorPartida jugador2 = CondicionesPartida.GetInstance().JugadorRival;
			if (PhotonNetworkController._instance.NumPlayerInRoom != 0)
			{
				jugador1 = CondicionesPartida.GetInstance().JugadorRival;
				jugador2 = CondicionesPartida.GetInstance().JugadorLocal;
			}
			this.textoNombreJugador1.text = jugador1.Nick;
			this.textoEloJugador1.text = jugador1.Elo.ToString();
			this.textoNivelCiudadJugador1.text = jugador1.NivelCiudad.ToString();
			this.avatarJugador1.spriteName = Usuario.CalcularSkin (jugador1.Skin);
			this.textoNombreJugador2.text = jugador2.Nick;
			this.textoEloJugador2.text = jugador2.Elo.ToString();
			this.textoNivelCiudadJugador2.text = jugador2.NivelCiudad.ToString();
			this.avatarJugador2.spriteName = Usuario.CalcularSkin(jugador2.Skin);
			jugador1.CambioElo = HerramientasGenerales.EloCalculator (jugador1.Elo, jugador2.Elo);
			jugador2.CambioElo = HerramientasGenerales.EloCalculator (jugador2.Elo, jugador1.Elo);
		}

		private void Ocultar()
		{
			this.oFondo.SetActive(false);
			this.oWidgets.SetActive(false);
		}

		/// <summary>
		/// Queued by CargarEscena; the opening itself depends on MostrarPartida's two-call rule.
		/// </summary>
		private void OcultarYAbrir()
		{
			Debug.Log("OcultarYAbrir");
			this.Ocultar();

			this.MostrarPartida ();
		}

		/// <summary>
		/// Hides the panel and reopens the loading screen right away, without the two-call rule.
		/// </summary>
		private void OcultarYAbrirInmediato()
		{
			Debug.Log("OcultarYAbrirInmediato");
			this.Ocultar();
			WidgetCargando.GetInstance().AbrirEIniciarMusica();
		}

		private void OnDisconnected()
		{
			Debug.Log("OnDisconnected");
			Desconectar();
		}

		private void OnPlayerDisconnected()
		{
			Debug.Log("OnPlayerDisconnected");
			Desconectar ();
		}

		/// <summary>
		/// The flag is set before the scene check, so a disconnect that arrives during loading is
		/// still reported by OnLevelWasLoaded.
		/// </summary>
		private void Desconectar()
		{
			this.oponenteDesconectado = true;
			// While a scene is loading, or outside the Management scene, a disconnect is only
			// recorded here. This avoids opening popups or the loading screen during a scene change.
			if (WidgetCargando.GetInstance().CargandoEscena || Application.loadedLevelName != "Management")
			{
				Debug.Log("CARGANDO ESCENA, NO HACER NADA");
				return;
			}
			this.MostrarRivalDesconectado ();
			this.AbandonarCola ();
		}

		/// <summary>
		/// Waits for any scene load to finish. If the loading screen is half closed, Management
		/// loads after it hides; otherwise it loads at once.
		/// </summary>
		private IEnumerator EsperarYVolverAGestion()
		{
			Debug.Log("EsperarYVolverAGestion esperando");
			while(WidgetCargando.GetInstance().CargandoEscena)
			{
				yield return null;
			}
			Debug.Log("EsperarYVolverAGestion ejecutandose");
			if(WidgetCargando.GetInstance ().EstadoActual == WidgetCargando.Estado.ENTRECERRADO)
			{
				Debug.Log("ENTRECERRAR");
				WidgetCargando.GetInstance ().onTweenFinished = this.VolverAGestion;
				WidgetCargando.GetInstance ().OcultarEntrecerrado();
			}
			else
			{
				this.VolverAGestion();
			}
		}

		private void AbrirYa()
		{
			Debug.Log("AbrirYa");
			WidgetCargando.GetInstance ().Abrir ();
		}

		/// <summary>
		/// Clears onTweenFinished so no earlier callback fires after the Management scene loads.
		/// </summary>
		private void VolverAGestion()
		{
			Debug.Log("VolverAGestion");
			this.Ocultar();
			WidgetCargando.GetInstance().onTweenFinished = null;
			WidgetCargando.GetInstance().CargarEscenaNombreSinAnimacion("Management", "GS_WAITING_FOR_OPPONENT");
		}

		/// <summary>
		/// Nothing happens unless an object named PopupEspera exists, and the flag is cleared only
		/// in that case.
		/// </summary>
		private void MostrarRivalDesconectado()
		{
			GameObject oPopup = GameObject.Find("PopupEspera");
			if (oPopup != null)
			{
				this.oponenteDesconectado = false;
				PopupEspera popup = oPopup.GetComponent<PopupEspera>();
				popup.ActivarError(Language.Get("GS_OPPONENT_DISCONNECTED_POPUP_TITLE", "GESTION"), true);
			}
		}

		/// <summary>
		/// Retries the disconnect popup in the newly loaded scene while the flag is still set.
		/// </summary>
		void OnLevelWasLoaded (int level)
		{
			if(this.oponenteDesconectado)
			{
				this.MostrarRivalDesconectado();
			}
		}

		/// <summary>
		/// Plunder types skip SalirPartida because their search goes through
		/// GestionPeticionesSaqueos rather than a network room.
		/// </summary>
		private void PararBusquedaPartida()
		{
			this.PararCorutinas();
			this.tweenBotonCerrar.gameObject.SetActive (false);
			if(this.tipoPartida != CondicionesPartida.enumTipoPartida.EDITOR_SAQUEO &&
			   this.tipoPartida != CondicionesPartida.enumTipoPartida.PARTIDA_SAQUEO)
			{
				this.SalirPartida ();
			}
		}

		/// <summary>
		/// A half-closed loading screen must hide before it can open, so the opening is queued on
		/// its tween end; otherwise it opens directly.
		/// </summary>
		private void AbandonarCola()
		{
			Debug.Log("AbandonarCola");
			this.PararBusquedaPartida();

			if (WidgetCargando.GetInstance ().EstadoActual == WidgetCargando.Estado.ENTRECERRADO) {
				WidgetCargando.GetInstance ().onTweenFinished = this.OcultarYAbrirInmediato;
				WidgetCargando.GetInstance ().OcultarEntrecerrado();
			}
			else
			{
				WidgetCargando.GetInstance().AbrirEIniciarMusica();
			}
		}

		/// <summary>
		/// Removes the four handlers added by EntrarPartida; removing a handler that isn't
		/// subscribed does nothing in C#. Friend matches cancel the challenge instead of leaving a
		/// room.
		/// </summary>
		private void SalirPartida()
		{
			PhotonNetworkController._instance.OnMapNegotation -= this.PararCorutinas;
			PhotonNetworkController._instance.OnMatchMakingReady -= this.Ready;
			PhotonNetworkController._instance.OnPlayerDisconnect -= OnPlayerDisconnected;
			PhotonNetworkController._instance.OnDisconnect -= OnDisconnected;
			if(this.tipoPartida == CondicionesPartida.enumTipoPartida.AMIGOS)
			{
				PhotonNetworkController._instance.chat.CancelarReto(PopupAviso.RetandoA);
			}
			else
			{
				PhotonNetworkController._instance.SalirPartida();
			}
		}

		/// <summary>
		/// Only the negotiation and ready handlers are removed here, so a disconnect during the
		/// match start still reaches Desconectar.
		/// </summary>
		private void Ready()
		{
			Debug.Log("Ready");
			this.PararCorutinas ();

			PhotonNetworkController._instance.OnMapNegotation -= this.PararCorutinas;
			PhotonNetworkController._instance.OnMatchMakingReady -= this.Ready;

			CondicionesPartida.GetInstance().PrepararEscenario(PhotonNetworkController._instance.DatosPartida, false, this.tipoPartida, CondicionesPartida.GetInstance().JugadorRival.Id, CondicionesPartida.enumNivelDificultad.NORMAL, -1, -1);
			this.MostrarDatosPartida();
		}

		/// <summary>
		/// Every match-found path ends here: coroutines stop, the panel method for the type is
		/// queued, and then the loading screen half closes. The panel appears when that tween ends,
		/// and friend matches reuse the skirmish panel.
		/// </summary>
		private void MostrarDatosPartida()
		{
			Debug.Log ("MostrarDatosPartida");
			this.oFondo.SetActive (true);
			this.PararCorutinas();
			this.tweenBotonCerrar.gameObject.SetActive (false);

			switch (this.tipoPartida) 
			{
			case CondicionesPartida.enumTipoPartida.EPICA:
				WidgetCargando.GetInstance().onTweenFinished = this.MostrarBatallaEpica;
				break;
			case CondicionesPartida.enumTipoPartida.ESCARAMUZA:
				WidgetCargando.GetInstance().onTweenFinished = this.MostrarEscaramuza;
				break;
			case CondicionesPartida.enumTipoPartida.PARTIDA_SAQUEO:
				WidgetCargando.GetInstance().onTweenFinished = this.MostrarSaqueo;
				break;
			case CondicionesPartida.enumTipoPartida.AMIGOS:
				WidgetCargando.GetInstance().onTweenFinished = this.MostrarEscaramuza;
				break;
			default:
				zaltanix.util.DebugExtra.ASSERT(false, "WidgetVs no está implementado para el tipo de partida " + this.tipoPartida.ToString());
				break;
			}
			if(GeneralConfig.SonidoHabilitado)
			{
				this.efectoOponenteEncontrado.Play();
			}
			WidgetCargando.GetInstance().MostrarEntrecerrado ();
		}

		/// <summary>
		/// OcultarYAbrir runs when the Gameplay load tween finishes.
		/// </summary>
		public void CargarEscena()
		{
			Debug.Log ("CargarEscena");
			WidgetCargando.GetInstance().onTweenFinished = this.OcultarYAbrir;
			WidgetCargando.GetInstance().CargarEscenaNombreSinAnimacion ("Gameplay", "GS_WAITING_FOR_OPPONENT");
		}

		public void Cerrar()
		{
			Debug.Log ("Cerrar");
			this.AbandonarCola ();
		}

		private void MostrarErrorRetoRechazado()
		{
			GameObject oPopup = GameObject.Find("PopupEspera");
			if (oPopup != null)
			{
				this.oponenteDesconectado = false;
				PopupEspera popup = oPopup.GetComponent<PopupEspera>();
				popup.ActivarError(Language.Get("GS_CHALLENGE_REJECTED_POPUP_TITLE", "GESTION"), true);
			}
		}

		/// <summary>
		/// Stops the search locally and reports a rejected challenge without calling SalirPartida.
		/// </summary>
		public void AbandonarSinNotificar()
		{
			Debug.Log ("AbandonarSinNotificar");
			this.PararCorutinas();
			this.tweenBotonCerrar.gameObject.SetActive (false);

			this.MostrarErrorRetoRechazado ();
			WidgetCargando.GetInstance().AbrirEIniciarMusica();
		}

		/// <summary>
		/// The first call after a Conectar method only records the flag; the second opens the
		/// loading screen and starts the music.
		/// </summary>
		public void MostrarPartida()
		{
			Debug.Log ("MostrarPartida");
			if(!this.requisitoAperturaCumplido)
			{
				this.requisitoAperturaCumplido = true;
				return;
			}
			WidgetCargando.GetInstance ().AbrirEIniciarMusica ();
		}

		/// <summary>
		/// Random.Range with ints excludes the upper bound, so the name key runs from 1 to 10, the
		/// Elo offset from -50 to 49, the level offset from -10 to 9 and the skin from 0 to 3. Elo
		/// is capped at 1190 and the city level floored at 5. For example, a local Elo of 1180 plus
		/// 30 gives 1190, and a local level of 3 minus 4 gives 5.
		/// </summary>
		private static void SelectRivalRandom()
		{
			CondicionesPartida.GetInstance().JugadorRival.Nick = Language.Get("GP_BOT_NAME_" + UnityEngine.Random.Range(1, 11), "GAMEPLAY");
			CondicionesPartida.GetInstance().JugadorRival.Elo = CondicionesPartida.GetInstance().JugadorLocal.Elo + UnityEngine.Random.Range(-50, 50);
			CondicionesPartida.GetInstance().JugadorRival.NivelCiudad = CondicionesPartida.GetInstance().JugadorLocal.NivelCiudad + UnityEngine.Random.Range(-10, 10);
			if (CondicionesPartida.GetInstance().JugadorRival.Elo > 1190)
			{
				CondicionesPartida.GetInstance().JugadorRival.Elo = 1190;
			}
			if (CondicionesPartida.GetInstance().JugadorRival.NivelCiudad < 5)
			{
				CondicionesPartida.GetInstance().JugadorRival.NivelCiudad = 5;
			}
			CondicionesPartida.GetInstance().JugadorRival.Skin = UnityEngine.Random.Range(0, 4);
		}

		/// <summary>
		/// Prepares the fixed tutorial scenario as a skirmish against a random fake rival and loads
		/// Gameplay directly, without any network search.
		/// </summary>
		public void IniciarTutorialPvp()
		{
			tutorialPvpIniciado = true;
			CondicionesPartida.GetInstance().PrepararEscenario("escenario-pvp-tutorial", false, CondicionesPartida.enumTipoPartida.ESCARAMUZA, string.Empty, CondicionesPartida.enumNivelDificultad.NORMAL, -1, -1);
			SelectRivalRandom();
			WidgetCargando.GetInstance().CargarEscenaNombre("Gameplay");
		}

		public void MarcarTutorialPvpComoAcabado()
		{
			TutorialPvpAcabado = true;
		}

		public bool BotonCerrarMostrandose()
		{
	        return tweenBotonCerrar.gameObject.activeInHierarchy;
		}

		/// <summary>
		/// The empty default asks for any rival. Unlike Conectar, no statistics, tier or bot
		/// coroutine starts, and the tier fields are left unchanged.
		/// </summary>
		public void ConectarSaqueo(string rivalIdForzado = "")
		{
			this.tipoPartida = CondicionesPartida.enumTipoPartida.PARTIDA_SAQUEO;
			this.rivalIdForzadoSaqueo = rivalIdForzado;

			this.requisitoAperturaCumplido = false;
			Misiones.ReiniciarDatosPartida();
			CondicionesPartida.GetInstance().Actualizar();
			WidgetCargando.GetInstance().musica.FadeIn();
			WidgetCargando.GetInstance().SetCargaInicial(false);
			WidgetCargando.GetInstance().SetClave("GS_LOOKING_FOR_OPPONENT");
			WidgetCargando.GetInstance().onTweenFinished = this.BuscarSaqueo;
			WidgetCargando.GetInstance().Cerrar();
			this.StartCoroutine ("EsperarYMostrarBotonCerrar");
		}

		/// <summary>
		/// If the plunder service is missing, a connection error is shown and the search is
		/// abandoned; otherwise the three result callbacks are handed to it.
		/// </summary>
		private void BuscarSaqueo()
		{
			if (GestionPeticionesSaqueos.Instancia == null) 
			{
				Debug.LogError ("ERROR: no se encontro GestionPeticionesSaqueos");
				this.MostrarErrorConexion ();

				this.AbandonarCola ();
			} 
			else 
			{
				GestionPeticionesSaqueos.Instancia.BuscarRival(
					this.OnBuscarRivalExito,
					this.OnBuscarRivalError,
					this.OnBuscarRivalErrorLogico,
					this.rivalIdForzadoSaqueo
				);
			}
		}

		/// <summary>
		/// PreparaEscenarioPartidaSaqueos runs before the rival fields are written. The skin
		/// arrives as a string and int.Parse throws on text that is not an integer.
		/// </summary>
		void OnBuscarRivalExito (
			string rivalId, 
			string rivalNick,
			int rivalNivel,
			int oro, 
			int piedra, 
			string defensas, 
			string slot,
			string idioma,
			string skin,
			int tierEdificioSaqueo
		)
		{
			Debug.Log("OnBuscarRivalExito");
			this.PararCorutinas();
			this.tweenBotonCerrar.gameObject.SetActive (false);
			CondicionesPartida.GetInstance ().PreparaEscenarioPartidaSaqueos ();

			CondicionesPartida.GetInstance().JugadorRival.Id = rivalId;
			CondicionesPartida.GetInstance().JugadorRival.Nick = rivalNick;
			CondicionesPartida.GetInstance().JugadorRival.NivelCiudad = rivalNivel;
			CondicionesPartida.GetInstance().JugadorRival.Oro = oro;
			CondicionesPartida.GetInstance().JugadorRival.Piedra = piedra;
			CondicionesPartida.GetInstance().JugadorRival.Defensas = defensas;
			CondicionesPartida.GetInstance().JugadorRival.Slot = slot;
			CondicionesPartida.GetInstance().JugadorRival.Idioma = idioma;
			CondicionesPartida.GetInstance().JugadorRival.Skin = int.Parse (skin);
			CondicionesPartida.GetInstance().JugadorRival.TierEdificioSaqueo = tierEdificioSaqueo;

			this.MostrarDatosPartida();
		}

		void OnBuscarRivalError ()
		{
			Debug.Log("OnBuscarRivalError");
			this.MostrarErrorConexion ();
			this.AbandonarCola ();
		}

		/// <summary>
		/// A logical error means no rival was found, unlike OnBuscarRivalError, which reports a
		/// connection failure.
		/// </summary>
		void OnBuscarRivalErrorLogico ()
		{
			Debug.Log("OnBuscarRivalErrorLogico");
			this.MostrarErrorOponenteNoEncontrado ();
			this.AbandonarCola ();		
		}

		private void MostrarErrorOponenteNoEncontrado()
		{
			GameObject oPopup = GameObject.Find("PopupEspera");
			if (oPopup != null)
			{
				PopupEspera popup = oPopup.GetComponent<PopupEspera>();
				// A forced rival id shows the vengeance error text, while an empty one shows the
				// generic opponent-not-found text.
				string clave = string.IsNullOrEmpty(this.rivalIdForzadoSaqueo) ? "GS_OPPONENT_NOT_FOUND_POPUP_TITLE" : "GS_VENGEANCE_ERROR_POPUP_TITLE";
				string texto = Language.Get (clave, "GESTION");
				popup.ActivarError(texto, true);
			}
		}

		private void MostrarErrorConexion()
		{
			GameObject oPopup = GameObject.Find("PopupEspera");
			if (oPopup != null)
			{
				PopupEspera popup = oPopup.GetComponent<PopupEspera>();
				popup.ActivarError(Language.Get("GS_CONNECTION_ERROR_POPUP_TITLE", "GESTION"), true);
			}
		}

		public delegate void OnFinSaqueo();

		/// <summary>
		/// The coroutine is started by name so OcultarSaqueoEnProceso can stop it by the same name.
		/// </summary>
		public void MostrarSaqueoEnProceso(OnFinSaqueo onFinSaqueo)
		{
			this.oAvatarIzquierda.SetActive(true);
			this.tweenAvatarIzquierda.PlayForward();
			this.tweenBocadilloIzquierda.PlayForward();
			this.oTiempoRestante.SetActive(true);
			this.StartCoroutine ("ActualizarSaqueoEnProceso", onFinSaqueo);
		}

		public void OcultarSaqueoEnProceso()
		{
			this.tweenAvatarIzquierda.PlayReverse();
			this.tweenBocadilloIzquierda.PlayReverse();
			this.oTiempoRestante.SetActive (false);
			this.StopCoroutine ("ActualizarSaqueoEnProceso");
		}

		/// <summary>
		/// The lock lasts 150 seconds from the last plunder, so 40 seconds elapsed leaves 110, and
		/// more than 150 elapsed gives a negative value. A last-plunder date in the future makes
		/// the result exceed 150; that case is logged and capped at 150.
		/// </summary>
		public float GetSegundosRestantesSaqueoEnProceso()
		{
			DateTime fechaActual = GameConfig.GetFechaActual();
			DateTime fechaUltimoSaqueo = GameConfig.GetUsuarioLocalData().GetFechaUltimoSaqueo();
			float segundosTranscurridos = (float)fechaActual.Subtract(fechaUltimoSaqueo).TotalSeconds;
			float segundosRestantes = 150f - segundosTranscurridos;
			Debug.Log ("fechaUltimoSaqueo: " + fechaUltimoSaqueo + ", fechaActual: " + fechaActual + ", segundosTranscurridos: " + segundosTranscurridos + ", segundosRestantes: " + segundosRestantes + ", segundosRestante - padding: " + (120f - segundosTranscurridos));
			if(segundosRestantes > 150f)
			{
				AnalyticsApi.GetInstance().RegistrarError("TIEMPO DE BLOQUEO DE SAQUEO EXCESIVO id: " + Usuario.GetInstance().Id + ", DateTime.UtcNow: " + DateTime.UtcNow + ", fechaUltimoSaqueo: " + fechaUltimoSaqueo + ", GameConfig.fechaReferenciaServidor: " + GameConfig.fechaReferenciaServidor + ", fechaActual: " + fechaActual +", segundosTranscurridos: " + segundosTranscurridos + ", segundosRestantes: " + segundosRestantes + ", segundosRestante - padding: " + (120f - segundosTranscurridos));

				segundosRestantes = 150f;
			}
			return segundosRestantes;
		}

		/// <summary>
		/// Reads the remaining time once, then counts it down by each frame's delta time. The "0"
		/// format rounds the label, so 110.4 shows as 110. At zero or below, the panel is hidden
		/// and the callback runs if one was given.
		/// </summary>
		private IEnumerator ActualizarSaqueoEnProceso(OnFinSaqueo onFinSaqueo)
		{
			float segundosRestantes = this.GetSegundosRestantesSaqueoEnProceso();
			while(true)
			{
				this.textoTiempoRestante.text = segundosRestantes.ToString ("0");
				if (segundosRestantes <= 0)
				{
					this.OcultarSaqueoEnProceso ();
					if (onFinSaqueo != null)
					{
						onFinSaqueo();
					}

					yield break;
				}
				yield return null;
				segundosRestantes -= Time.deltaTime;
			}
		}
	}
}
