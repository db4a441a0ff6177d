using System;
using System.Collections;
using UnityEngine;
using zaltanix.util;
using zaltanix.osiris.almacen;
using zaltanix.osiris.gameplay;

namespace zaltanix.osiris.gestion
{
	/// <summary>
	/// Controlador raiz de la escena Management. Espera el resultado del login que lanzo
	/// WidgetCargando, prepara la ciudad, abre la pantalla de carga (o la de inicio) y encadena los
	/// popups del arranque: gemas por volver, racha diaria, oferta especial, popups opcionales y por
	/// ultimo el tutorial. Los popups secundarios se cargan despues, poco a poco
	/// (WidgetsAdicionalesCargados).
	/// </summary>
	public class InicializacionGestion : zaltanix.util.MonoBehaviour
	{
		/// <summary>
		/// Una vuelta a la aplicacion tras al menos este tiempo en segundo plano recarga la escena,
		/// salvo que noReiniciarAlVolver este activo.
		/// </summary>
		private const double SEGUNDOS_PAUSA_REINICIO = 60;

		public JugadorControlador jugador;
		public BotonOfertaEspecial botonOfertaEspecial;
		public BotonAyudaEscudoSaqueos botonAyudaEscudoSaqueos;
		public BotonReto botonReto;
		public VideoAdRecompensaControlador videoAdRecompensaControlador;

		/// <summary>
		/// Prefabs de Resources con los popups que no hacen falta al arrancar. Cada uno se instancia
		/// con su propio nombre bajo padreWidgetsAdicionales (RootNGUI si no se asigna), porque los
		/// demas scripts los buscan con GameObject.Find.
		/// </summary>
		public string[] widgetsAdicionales;
		public Transform padreWidgetsAdicionales;

		public NotificacionRatearJuego notificacionRatearJuego;
		public NotificacionOferta notificacionOferta;
		public NotificacionLikeFacebook notificacionLikeFacebook;
		public NotificacionFollowTwitter notificacionFollowTwitter;
		public NotificacionInvitarAmigosFacebook notificacionInvitarAmigosFacebook;

		/// <summary>
		/// Lo activan quienes mandan la aplicacion a segundo plano a proposito (compras, videos,
		/// enlazar cuentas) para que la vuelta no recargue la escena.
		/// </summary>
		public bool noReiniciarAlVolver;

		private static InicializacionGestion instance;

		private bool widgetsAdicionalesCargados;
		private bool cargandoWidgetsAdicionales;
		private bool reiniciando;
		private bool loginRealizado;
		private bool tutorialIniciado;
		private DateTime fechaPausa;

		public bool WidgetsAdicionalesCargados { get { return widgetsAdicionalesCargados; } }
		public bool Reiniciando { get { return reiniciando; } }

		/// <summary>
		/// No crea ninguna instancia: fuera de la escena Management devuelve null.
		/// </summary>
		public static InicializacionGestion GetInstance()
		{
			if (instance == null)
				instance = FindObjectOfType(typeof(InicializacionGestion)) as InicializacionGestion;
			return instance;
		}

		void Awake()
		{
			instance = this;
		}

		void OnDestroy()
		{
			if (instance == this)
				instance = null;
		}

		void Start()
		{
			if (jugador == null)
				jugador = GameObject.Find("InterfazRecursos").GetComponent<JugadorControlador>();
			StartCoroutine("Inicializar");
		}

		private IEnumerator Inicializar()
		{
			// The login was started by WidgetCargando when the scene load began.
			while (WidgetCargando.GetInstance().EstadoLoginActual == WidgetCargando.EstadoLogin.NO_REALIZADO || WidgetCargando.GetInstance().CargandoEscena)
				yield return null;

			IniciarEdificios();

			WidgetCargando.EstadoLogin estadoLogin = WidgetCargando.GetInstance().EstadoLoginActual;
			bool pantallaInicio = MenuInicio._instance != null;

			if (estadoLogin == WidgetCargando.EstadoLogin.REALIZADO)
			{
				InicializacionGeneral.GetInstance().InicializarTrasLogin();
				OnLoginExito();
				// The walls were left closed by the scene load (already open when coming from the
				// start screen); the city music starts either way.
				WidgetCargando.GetInstance().AbrirEIniciarMusica();
			}
			else
			{
				AbrirCarga();
				if (estadoLogin == WidgetCargando.EstadoLogin.ERROR)
				{
					ReiniciarEscena();
				}
				else
				{
					// A new player, a name already taken or a second account: the player picks a
					// name, and MenuLogin calls OnLoginExito once the login goes through.
					MenuLogin menuLogin = jugador.vista.menuLoginSimple != null ? jugador.vista.menuLoginSimple : jugador.vista.menuLoginSoloAvatar;
					menuLogin.Activar();
				}
			}

			if (pantallaInicio)
				MenuInicio._instance.Destruir();
			else
				EsperarYLiberarRecursos();
		}

		private void AbrirCarga()
		{
			if (WidgetCargando.GetInstance().EstadoActual != WidgetCargando.Estado.ABIERTO)
				WidgetCargando.GetInstance().Abrir();
		}

		private void IniciarEdificios()
		{
			foreach (EdificioControlador edificio in EdificioControlador.Edificios)
			{
				if (edificio != null)
					edificio.Iniciar();
			}
		}

		/// <summary>
		/// The player is logged in: buildings are refreshed with the server data, the resource bar
		/// and menu buttons appear, network features start and the start-up popup chain begins.
		/// </summary>
		public void OnLoginExito()
		{
			Debug.Log("InicializacionGestion OnLoginExito");
			if (loginRealizado)
				return;
			loginRealizado = true;

			IniciarEdificios();

			JugadorVista vista = jugador.vista;
			vista.MostrarRecursos();
			vista.MostrarBotonAjustes();
			if (TutorialControlador.TutorialAcabado)
			{
				vista.MostrarBotonArena();
				vista.MostrarBotonCampanya();
				vista.MostrarBotonChat();
				vista.MostrarBotonRanking();
				vista.MostrarBotonLogros();
				vista.MostrarBotonRetos();
				vista.MostrarBotonMisiones();
				vista.MostrarBotonTienda();
				vista.MostrarBotonVideo();
				vista.MostrarBotonSaquear();
				vista.MostrarBotonRegistroDefensa();
				vista.MostrarBotonAltar();
			}
			else
			{
				// The tutorial shows these buttons at steps 54 and 56, so a resumed tutorial past
				// them needs them already.
				if (TutorialControlador.PasoTutorial >= 54)
				{
					vista.MostrarBotonArena();
					vista.MostrarBotonCampanya();
				}
				if (TutorialControlador.PasoTutorial >= 56)
				{
					vista.MostrarBotonChat();
					vista.MostrarBotonRanking();
				}
			}

			TutorialControlador.Instance.CargarEnemigos();
			if (botonAyudaEscudoSaqueos != null)
				botonAyudaEscudoSaqueos.Iniciar();
			vista.popupActualizacionRequerida.ComprobarVersion();

			IniciarRed();
			CargarReto();

			if (GeneralConfig.recibirGemasVueltaAlJuego && TutorialControlador.TutorialAcabado)
				vista.popupGemasGratis.Activar();
			else
				IniciarPopupRachaDiaria();
		}

		private void IniciarRed()
		{
			PhotonNetworkController red = PhotonNetworkController._instance;
			if (red == null)
				return;
			if (!red.Conectado)
				red.Iniciar();
			jugador.vista.popupAviso.RecibirAvisos();
			if (jugador.vista.barraChat != null)
				jugador.vista.barraChat.Iniciar();
		}

		private void CargarReto()
		{
			if (jugador.retosController == null || string.IsNullOrEmpty(GameConfig.idReto))
				return;
			jugador.retosController.CargarReto(GameConfig.idReto, OnRetoCargado);
		}

		private void OnRetoCargado(RetosModelo reto)
		{
			if (reto != null && botonReto != null && jugador.retosController.EsNuevo)
				botonReto.MostrarBocadilloNuevoReto();
		}

		/// <summary>
		/// Second link of the chain, after the free-gems popup: the daily streak is offered once per
		/// day, and its popup goes on to IniciarBotonOfertaEspecial.
		/// </summary>
		public void IniciarPopupRachaDiaria()
		{
			if (!Usuario.GetInstance().RachaCobrada && TutorialControlador.TutorialAcabado)
			{
				jugador.vista.popupRachaDiaria.Activar();
				// The popup has announced the mission that follows a claimed one: it is drawn now.
				if (zaltanix.osiris.estadisticas.Misiones.MisionCobrada())
					zaltanix.osiris.estadisticas.Misiones.ObtenerNuevaMision();
			}
			else
				IniciarBotonOfertaEspecial();
		}

		/// <summary>
		/// Third link: the special offer. If its popup opens, closing it calls IniciarTutorial;
		/// otherwise the optional popups are tried, and the tutorial starts when none shows.
		/// </summary>
		public void IniciarBotonOfertaEspecial()
		{
			botonOfertaEspecial.Activar();
			if (botonOfertaEspecial.popupOfertaEspecial.EstaMostrandose)
				return;

			jugador.vista.popupConectarFacebook.Activar();
			if (jugador.vista.popupConectarFacebook.EstaMostrandose)
				return;

			jugador.vista.popupValorarJuego.Activar();
			if (jugador.vista.popupValorarJuego.EstaMostrandose)
				return;

			IniciarTutorial();
		}

		/// <summary>
		/// Last link; every start-up popup calls it when it closes. Only the first call in the scene
		/// starts the tutorial and the in-game notifications.
		/// </summary>
		public void IniciarTutorial()
		{
			if (tutorialIniciado)
				return;
			tutorialIniciado = true;

			TutorialControlador.Instance.Iniciar();

			if (notificacionRatearJuego != null) notificacionRatearJuego.Iniciar();
			if (notificacionOferta != null) notificacionOferta.Iniciar();
			if (notificacionLikeFacebook != null) notificacionLikeFacebook.Iniciar();
			if (notificacionFollowTwitter != null) notificacionFollowTwitter.Iniciar();
			if (notificacionInvitarAmigosFacebook != null) notificacionInvitarAmigosFacebook.Iniciar();
		}

		/// <summary>
		/// Starting the PvP tutorial, or declining it, counts as having done it.
		/// </summary>
		public void MarcarTutorialPvpComoIniciado()
		{
			WidgetVs.GetInstance().MarcarTutorialPvpComoAcabado();
		}

		/// <summary>
		/// Called by MenuInicio once its white flash has covered the screen and it has destroyed
		/// itself, and directly when the scene is entered from another one.
		/// </summary>
		public void EsperarYLiberarRecursos()
		{
			StartCoroutine("DoEsperarYLiberarRecursos");
		}

		private IEnumerator DoEsperarYLiberarRecursos()
		{
			yield return new WaitForEndOfFrame();
			yield return Resources.UnloadUnusedAssets();
			GC.Collect();

			if (!widgetsAdicionalesCargados && !cargandoWidgetsAdicionales)
				StartCoroutine("CargarWidgetsAdicionales");
		}

		private IEnumerator CargarWidgetsAdicionales()
		{
			cargandoWidgetsAdicionales = true;
			Transform padre = padreWidgetsAdicionales != null ? padreWidgetsAdicionales : GameObject.Find("RootNGUI").transform;

			if (widgetsAdicionales != null)
			{
				foreach (string nombre in widgetsAdicionales)
				{
					GameObject prefab = Resources.Load<GameObject>(nombre);
					if (prefab == null)
					{
						Debug.Log("No se encuentra el widget adicional " + nombre);
						continue;
					}
					GameObject widget = (GameObject)Instantiate(prefab);
					widget.name = prefab.name;
					widget.transform.parent = padre;
					widget.transform.localScale = Vector3.one;
					// One widget per frame, so the city stays responsive while they load.
					yield return null;
				}
			}

			cargandoWidgetsAdicionales = false;
			widgetsAdicionalesCargados = true;
		}

		/// <summary>
		/// After a failed request: the disconnection alert is shown and its button reloads the
		/// scene, which logs in again and resyncs with the server.
		/// </summary>
		public void ReiniciarEscena()
		{
			if (reiniciando)
				return;
			reiniciando = true;
			EtceteraAndroidManager.alertButtonClickedEvent += OnAlertaReinicioPulsada;
			EtceteraAndroid.showAlert(Language.Get("OT_DESCONNECTION_ALERT_TITLE", "OTROS"), Language.Get("OT_DESCONNECTION_ALERT_MESSAGE", "OTROS"), Language.Get("OT_DESCONNECTION_ALERT_RETRY_BUTTON", "OTROS"));
		}

		private void OnAlertaReinicioPulsada(string texto)
		{
			EtceteraAndroidManager.alertButtonClickedEvent -= OnAlertaReinicioPulsada;
			CargarGestion();
		}

		public void ReiniciarEscenaSinAlerta()
		{
			if (reiniciando)
				return;
			reiniciando = true;
			CargarGestion();
		}

		private void CargarGestion()
		{
			WidgetCargando.GetInstance().CargarEscenaNombre("Management", "GS_LOADING_CITY");
		}

		void OnApplicationPause(bool pausa)
		{
			if (pausa)
			{
				fechaPausa = DateTime.UtcNow;
				return;
			}
			if (noReiniciarAlVolver)
			{
				StartCoroutine(OlvidarNoReiniciar());
				return;
			}
			if (loginRealizado && !WidgetCargando.GetInstance().CargandoEscena && DateTime.UtcNow.Subtract(fechaPausa).TotalSeconds >= SEGUNDOS_PAUSA_REINICIO)
				ReiniciarEscenaSinAlerta();
		}

		/// <summary>
		/// noReiniciarAlVolver vale para una sola vuelta; se borra al final del frame, despues de que
		/// LoginGeneral.OnApplicationPause lo lea en esa misma vuelta.
		/// </summary>
		private IEnumerator OlvidarNoReiniciar()
		{
			yield return new WaitForEndOfFrame();
			noReiniciarAlVolver = false;
		}
	}
}
