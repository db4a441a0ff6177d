// The battles' scenes, built as the editor would have saved them: "MapaCampaign" and "MapaCampaign2"
// (a campaign's map with its level markers and the level's info panel), "Gameplay" (the battle: both players, the
// interface, the level loader, the unit queue and the pools of units, projectiles and effects) and,
// under each campaign level's name, the smallest level the code accepts in place of its scene (the
// level's art is not here). Only the objects and fields that the battle's paths dereference, blank; the
// inspector callbacks wired. The online and raid battles reuse EscenaGameplay.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using zaltanix.osiris;
using zaltanix.osiris.almacen;
using zaltanix.osiris.gameplay;
using zaltanix.osiris.gestion;
using zaltanix.util;
using MonoBehaviour = UnityEngine.MonoBehaviour;
using JugadorGestion = zaltanix.osiris.gestion.JugadorControlador;
using JugadorControlador = zaltanix.osiris.gameplay.JugadorControlador;

namespace Host
{
	public static partial class Escenas
	{
		/// <summary>Unit of the one wave that a level without waves of its own gets (the first beetle).</summary>
		public const int UNIDAD_OLEADA = 1;

		/// <summary>Seconds before that wave comes, once the battle has begun: past the game's countdown (GameplayController's
		/// 20 seconds, while the spells are locked).</summary>
		public const float PAUSA_OLEADA = 25f;

		/// <summary>
		/// The rival's scripts, named and written as GameplayRecorder writes a played battle ("seconds,
		/// ACTION, id, value" a line): the online bot's, a unit sent at the local player every second and a
		/// half from the countdown's end for ten minutes, so that its match ends by a player's lives; a
		/// campaign level's, the plainest, one unit (the level ends once no rival unit is left).
		/// </summary>
		public const string SCRIPT_RIVAL = "bot_citylevel_1_replay_100000_1";
		public static readonly string TEXTO_SCRIPT_RIVAL = string.Concat(Enumerable.Range(0, 400).Select(i =>
			(20 + i * 1.5).ToString(CultureInfo.InvariantCulture) + ", CREA_UNIDAD, 1, 0\n"));
		public const string SCRIPT_NIVEL = "campaign_replay_100000_1";
		public const string TEXTO_SCRIPT_NIVEL = "2.5, CREA_UNIDAD, 1, 0\n";

		/// <summary>Where the units come from and where they go: the path of the level's portal.</summary>
		public static readonly Vector3[] CAMINO = { new Vector3(0f, 0f, 0f), new Vector3(6f, 0f, 0f), new Vector3(12f, 0f, 0f) };

		static partial void EscenasBatalla()
		{
			Motor.RegistrarEscena("MapaCampaign", () => MapaCampaign(1));
			Motor.RegistrarEscena("MapaCampaign2", () => MapaCampaign(2));
			Motor.RegistrarEscena("Gameplay", EscenaGameplay);
			foreach (string[] campanya in GeneralConfig.NIVELES_CAMPAIGN)
				foreach (string nivel in campanya)
					Motor.RegistrarEscena(nivel, () => Nivel(false));
			Motor.RegistrarEscena(GeneralConfig.NIVELES_CAMPAIGN[0][0], NivelTutorial);
			PrefabsBatalla();
		}

		static partial void GestionBatalla(GameObject camara, JugadorGestion jugador)
		{
			// The first campaign's button: it opens the map.
			BotonCampaign boton = Con<BotonCampaign>("BotonCampaign", camara);
			boton.idCampaign = 1;
			boton.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(boton, "Pulsar"));
			Campos(boton, "titulo", "descripcion", "textoBoton", "boton", "textoBlocqueo");

			// The weekly challenge: its controller (which loads it at login), its button and its popup.
			jugador.retosController = Con<RetosController>("RetosController", null);
			InicializacionGestion gestion = UnityEngine.Object.FindObjectOfType<InicializacionGestion>();
			gestion.botonReto = Con<BotonReto>("BotonReto", camara);
			Campos(gestion.botonReto, "bocadilloNuevoReto", "textoTiempoRestante");
			gestion.botonReto.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(jugador, "MostrarPopupReto"));
			PopupRetoSemanal(camara);
		}

		/// <summary>The challenge's popup: its rules, the player's score and place, and the ranking's list.</summary>
		private static void PopupRetoSemanal(GameObject camara)
		{
			// It sizes itself to the main camera's aspect: the city's 2D camera (Escenas.Gestion).
			PopupReto popup = Popup<PopupReto>("PopupReto", camara, "fondoScrollObject", "titulo", "textoDescripcion", "tituloReglas",
				"tituloRanking", "tituloUltimosGanadores", "tituloBotonJugar", "textoRetoFinalizado", "textoCargando", "iconoCargandoObject",
				"tituloRecompensa", "iconoRecompensa", "textoRecompensa", "tituloPuntuacion", "textoPuntuacion", "textoTiempoPartida",
				"tituloPosicion", "textoPosicion", "tituloNivel", "textoNivel", "tituloVidas", "textoVidas", "lineaVidasObject",
				"tituloLvlTorres", "lineaLvlTorresObject", "tituloNumeroTorres", "textoNumeroTorres", "lineaNumeroTorresObject",
				"tituloMagias", "lineaMagiasObject", "tablaReglas");
			Campos(popup, "tween", "bloqueoClicks");
			popup.tween.onFinished.Add(new EventDelegate(popup, "OnPopupTweenFinished"));
			GameObject o = popup.oContenedor;
			popup.botonJugarObject = Boton("BotonJugarReto", o, popup, "Jugar");
			popup.textosLvlTorres = Varios<UILabel>("TextoLvlTorre", o, 5);
			popup.textosBloqueadoTorres = Varios<UILabel>("TextoBloqueadoTorre", o, 5);
			popup.iconosMagias = Varios<UISprite>("IconoMagia", o, 5);
			popup.widgetsUltimoGanador = new WidgetUltimoGanador[3];
			for (int i = 0; i < 3; i++)
				Campos(popup.widgetsUltimoGanador[i] = Con<WidgetUltimoGanador>("UltimoGanador" + i, o), "avatar", "textoPosicion", "textoNombre");
			// The ranking: a scroll view whose list recycles a few rows.
			popup.scrollView = Con<UIScrollView>("ScrollView", o);
			popup.scrollView.gameObject.AddComponent<UIPanel>();
			popup.scroller = Con<DietScroller>("Scroller", popup.scrollView.gameObject);
			Campos(popup.scroller, "fondo");
			for (int i = 0; i < 6; i++)
			{
				GameObject fila = Nuevo("FichaRankingReto" + i, popup.scroller.gameObject);
				fila.AddComponent<Item>();
				Campos(fila.AddComponent<FichaRankingReto>(), "avatar", "textoNombre", "textoNivelCiudad", "textoPosicionRanking", "textoPuntuacion",
					"textoTiempo", "iconoRecompensa", "textoRecompensa", "fondo");
			}
		}

		/////////////////////////////////////////////////////////////////////////
		// Helpers

		/////////////////////////////////////////////////////////////////////////
		// MapaCampaign

		/// <summary>The map of a campaign: its camera, its level markers (one per level) and the level's info panel.</summary>
		private static void MapaCampaign(int campaign)
		{
			GameObject tk2d = Nuevo("tk2dCamera", null);
			tk2d.AddComponent<Camera>();
			tk2d.AddComponent<tk2dCamera>();
			CamaraMovimiento camara = tk2d.AddComponent<CamaraMovimiento>();
			Nuevo("AudioCollection", null).AddComponent<AudioCollection>();
			GameObject ui = Nuevo("Camera", Nuevo("UI Root", null));

			CampaignController campanya = Con<CampaignController>("CampaignController", null);
			campanya.Campaign = campaign;
			campanya.camara = tk2d.GetComponent<tk2dCamera>();

			UICampaign panel = Con<UICampaign>("UICampaign", ui);
			campanya.UICampaign = panel;
			panel.camaraMovimiento = camara;
			Campos(panel, "tituloNivel", "descripcionNivel", "labelNoImplementado", "GridRanking");
			panel.prefabRanking = Resources.Load<GameObject>("ElementoRanking");
			// The info panel opens and closes with one play of its tweens; their end calls FinAnimacion.
			GameObject info = Nuevo("PanelInfoNivel", ui);
			panel.animacionInfoNivel = info.AddComponent<UIPlayTween>();
			info.AddComponent<UISprite>();
			panel.tweenPanelInfo = Parado(info.AddComponent<TweenAlpha>(), panel, "FinAnimacion");
			GameObject jugar = Boton("BotonJugar", info, panel, "OnJugar");
			jugar.AddComponent<UISprite>();
			panel.tweenBotonJugar = Parado(jugar.AddComponent<TweenAlpha>());
			// The four difficulty buttons, each with its "selected" mark.
			panel.botonDificultadActivado = new UISprite[4];
			for (int i = 0; i < 4; i++)
				panel.botonDificultadActivado[i] = Con<UISprite>("Activado", Boton("BotonDificultad" + i, info, panel, "SeleccionaDificultad" + i));
			Boton("BotonVolverCiudad", ui, panel, "OnVolverCiudad");

			// The markers, one after another along the path; a click on one opens its level's info.
			int niveles = GeneralConfig._GetNivelesCampaign(campaign - 1);
			campanya.niveles = new IndicadorCampaignControlador[niveles];
			for (int i = 0; i < niveles; i++)
			{
				GameObject marca = Nuevo("Nivel" + (i + 1), null);
				marca.transform.position = new Vector3(0f, i * 3f, 0f);
				IndicadorCampaignModelo modelo = marca.AddComponent<IndicadorCampaignModelo>();
				modelo.Campaign = campaign;
				modelo.Nivel = i + 1;
				// One piece of path to the next level, drawn when this one is beaten.
				GameObject trozo = Nuevo("Camino", marca);
				trozo.AddComponent<tk2dSprite>();
				trozo.AddComponent<SpriteTweenScale>();
				modelo.trozosCamino = i + 1 < niveles ? new[] { trozo } : new GameObject[0];
				modelo.trozosCaminoAdicional = new GameObject[0];
				modelo.nivelAnterior = i > 0 ? campanya.niveles[i - 1] : null;
				IndicadorCampaignVista vista = marca.AddComponent<IndicadorCampaignVista>();
				vista.modelo = modelo;
				Campos(vista, "sprite", "aparecer");
				IndicadorCampaignControlador marcador = marca.AddComponent<IndicadorCampaignControlador>();
				marcador.modelo = modelo;
				marcador.vista = vista;
				campanya.niveles[i] = marcador;
			}
			for (int i = 0; i < niveles; i++)
				campanya.niveles[i].modelo.nivelSiguiente = i + 1 < niveles ? new[] { campanya.niveles[i + 1] } : new IndicadorCampaignControlador[0];
		}

		/////////////////////////////////////////////////////////////////////////
		// Gameplay

		/// <summary>
		/// The battle's scene: the cameras, the controller "_GameplayController" with both players, the
		/// level loader, the rival's script player and the unit queue; the pools; the interface (UIGeneral,
		/// UIResultado). The level itself comes from its own scene (Nivel), which the loader adds.
		/// </summary>
		public static void EscenaGameplay()
		{
			if (PhotonNetworkController._instance == null)
				Nuevo("PhotonNetworkController", null).AddComponent<PhotonNetworkController>();
			Nuevo("AudioCollection", null).AddComponent<AudioCollection>();
			Nuevo("tk2dUIManager", null).AddComponent<tk2dUIManager>();

			GameObject tk2d = Nuevo("tk2dCamera", null);
			tk2d.AddComponent<Camera>();
			tk2d.AddComponent<tk2dUICamera>();
			tk2dCamera camara2d = tk2d.AddComponent<tk2dCamera>();
			tk2d.AddComponent<CamaraMovimiento>();
			GameObject raiz = Nuevo("UI Root", null);
			raiz.AddComponent<UIRoot>();
			GameObject ui = Nuevo("Camera", raiz);
			Camera camaraUI = ui.AddComponent<Camera>();
			Con<BackClick>("BackClick", ui).camaraGameplay = tk2d.GetComponent<Camera>();

			Nuevo("GameObjectPool", null).AddComponent<GameObjectPool>().prefabs = new[]
			{
				Resources.Load<GameObject>("Proyectil"), Resources.Load<GameObject>("Unidad"), Resources.Load<GameObject>("ChorroSangre"),
				Resources.Load<GameObject>("Defensor"), Resources.Load<GameObject>("IndicadorX"), Resources.Load<GameObject>("EfectoRecoger"),
				Resources.Load<GameObject>("EfectoUnidad"),
			};

			// The versus screen, which the battle asks whether the rival left: the online battles' own when
			// it came with them, else a blank one.
			if (UnityEngine.Object.FindObjectOfType<WidgetVs>() == null)
			{
				WidgetVs vs = Con<WidgetVs>("WidgetVs", ui);
				Campos(vs, "tituloBotin", "tituloDerrota", "oIconoBatallaEpica", "oIconoEscaramuza", "oIconoSaqueo", "tweenBotonCerrar",
					"oWidgets", "textoAvatarIzquierda", "tweenAvatarIzquierda", "tweenBocadilloIzquierda", "tituloTiempoRestante", "oTiempoRestante");
			}

			UIGeneral general = Interfaz(ui, camara2d, camaraUI);
			Acciones(ui, general, camara2d, camaraUI);

			// The controller, deactivated while it is put together so that its Awake finds the players.
			GameObject control = Nuevo("_GameplayController", null, false);
			GameplayController gc = control.AddComponent<GameplayController>();
			gc.jugadores = new JugadorControlador[2];
			for (int i = 0; i < 2; i++)
				gc.jugadores[i] = Jugador("Jugador" + (i + 1), control, ui);
			// Until the battle picks the local player, the first is the local one.
			gc.jugadorLocal = gc.jugadores[0];
			gc.jugadorRival = gc.jugadores[1];
			gc.loader = control.AddComponent<GameplayLevelLoader>();
			gc.rivalPlayer = control.AddComponent<GameplayScriptPlayer>();
			gc.colaUnidades = control.AddComponent<ColaUnidades>();
			control.SetActive(true);
		}

		/// <summary>A player: its model, its view (gold, lives, nick) and the collider of its zone.</summary>
		private static JugadorControlador Jugador(string nombre, GameObject padre, GameObject ui)
		{
			GameObject go = Nuevo(nombre, padre);
			go.AddComponent<BoxCollider>();
			JugadorControlador jugador = go.AddComponent<JugadorControlador>();
			jugador.modelo = go.AddComponent<JugadorModelo>();
			jugador.vista = go.AddComponent<zaltanix.osiris.gameplay.JugadorVista>();
			jugador.vista.modelo = jugador.modelo;
			CamposEn(Nuevo("Marcador" + nombre, ui), jugador.vista, "labelOro", "labelVidas", "labelNick", "animacionQuitaVida", "animacionQuitaVidaTemblor");
			return jugador;
		}

		/// <summary>The battle's interface: UIGeneral and what it shows.</summary>
		private static UIGeneral Interfaz(GameObject ui, tk2dCamera camara2d, Camera camaraUI)
		{
			GameObject go = Nuevo("UIGeneral", ui);
			go.AddComponent<AudioSource>();
			UIGeneral general = go.AddComponent<UIGeneral>();
			general.camara = camara2d;
			general.camaraNGui = camaraUI;
			Campos(general, "spriteBoton", "avatarBoton", "hechizosGeneral", "menuUnidades", "animacionUnidades",
				"Resultado", "botonRetar", "resultadoTexto", "resultadoVidas", "resultadoTiempo", "resultadoRanking",
				"menuPausa", "textoPausa", "hechizoTexto", "hechizoChispa", "animacionSalirMagia", "panelAdvertencia",
				"textoAdvertencia", "bocadilloIzquierda", "bocadilloDerecha", "labelBocadilloIzquierda", "labelBocadilloDerecha", "tiempo",
				"tweenTiempo", "botonRepetirTutorial", "ResultadoComprarVidas", "BotonComprarVidas", "alphaComprarVidas",
				"botonRevertirCambios", "botonSalir", "botonEliminar", "botonSkip");
			general.animacionPausa = general.menuPausa.AddComponent<UIPlayTween>();
			// The eclipse's curtain over the battle.
			Campos(general, "animacionEclipse");
			general.animacionEclipse.gameObject.AddComponent<tk2dSprite>();

			general.hechizoAnimacion = Con<UIPlayTween>("HechizoAnimacion", go);
			general.animacionFlash = Con<UIPlayTween>("AnimacionFlash", go);
			general.ocultaJugador = Varios<UIPlayTween>("OcultaJugador", go, 2);
			general.alphaJugadores = Varios<TweenAlpha>("AlphaJugador", go, 2);
			general.magiasJugador1 = new IndicadorMagia[0];
			general.magiasJugador2 = new IndicadorMagia[0];
			general.textoBotonesVolver = new UILabel[0];
			general.indicadoresOleadas = new IndicadorOleadasFlotante[0];
			general.resultadoNombre = Varios<UILabel>("ResultadoNombre", general.Resultado, 2);
			general.resultadoELO = Varios<UILabel>("ResultadoELO", general.Resultado, 2);
			general.resultadoCopas = Varios<UILabel>("ResultadoCopas", general.Resultado, 2);
			general.resultadoBocadillo = new[] { Nuevo("ResultadoBocadillo0", general.Resultado), Nuevo("ResultadoBocadillo1", general.Resultado) };

			ChatUI chat = Con<ChatUI>("ChatUI", go);
			Campos(chat, "txtChat", "textoLineas", "tweenPanel", "oAvisoNuevo");
			general.chat = chat;
			IndicadorOleadasFlotante indicador = Con<IndicadorOleadasFlotante>("IndicadorEnemigos", go);
			Campos(indicador, "flecha", "barraContador", "tween");
			indicador.camaraGameplay = camara2d.GetComponent<Camera>();
			indicador.camaraUI = camaraUI;
			general.indicadorEnemigos = indicador;

			// The results: the online battles' panel (Resultado, which UIResultado shows) with its button
			// back to the city, and the campaign's, hidden until UIResultado shows it (one of its objects
			// only for a campaign), with its buttons: back to the map (or the city), and play again.
			UIResultado resultado = Con<UIResultado>("UIResultado", ui);
			resultado.gameObject.AddComponent<AudioSource>();
			Boton("BotonVolverMenu", general.Resultado, general, "OnVolverAlMenu");
			general.resultadoCampaign = Nuevo("ResultadoCampaign", resultado.gameObject, false);
			Boton("BotonVolverMenu", general.resultadoCampaign, general, "OnVolverAlMenu");
			Boton("BotonRepetirBatalla", general.resultadoCampaign, general, "OnRepetirBatalla");
			CamposEn(general.resultadoCampaign, resultado, "labelResultado", "labelDificultad", "txtDificultad", "labelVidas", "txtVidas", "txtTotal", "txtTiempo",
				"labelCompartir", "pergaminoGanar", "pergaminoPerder", "banderaCampaign", "tituloNivelCampaign", "spriteDificultad",
				"GridRanking", "banderaGrande", "escudo");
			// The share panels, hidden until UIResultado shows them: the large one that a won battle opens (once a
			// day, above city level 5), with its share and close buttons and the fade its close plays; the small
			// row shown with the results, with its two buttons.
			resultado.redesSocialesGrande = Nuevo("RedesSocialesGrande", resultado.gameObject, false);
			Parado(resultado.redesSocialesGrande.AddComponent<TweenAlpha>()).to = 0f;
			Boton("BotonCompartirFacebookGrande", resultado.redesSocialesGrande, resultado, "OnCompartirFacebookGrande");
			Boton("BotonCerrarCompartir", resultado.redesSocialesGrande, resultado, "OnCompartirRedesCerrar");
			resultado.redesSociales = Nuevo("RedesSociales", resultado.gameObject, false);
			Boton("BotonCompartirFacebook", resultado.redesSociales, resultado, "CompartirFacebook");
			Boton("BotonCompartirTwitter", resultado.redesSociales, resultado, "CompartirTwitter");
			resultado.Resultado = general.Resultado;
			resultado.prefabElementoRanking = Resources.Load<GameObject>("ElementoRanking");
			resultado.objetosSoloEpica = new GameObject[0];
			resultado.objetosSoloEscaramuza = new GameObject[0];
			resultado.objetosSoloCampaign = new[] { general.resultadoCampaign };
			resultado.objetosDesactivaSaqueo = new GameObject[0];
			resultado.objetosActivaSaqueo = new GameObject[0];
			resultado.banderas = new UISprite[0];
			resultado.espadas = new UISprite[0];
			general.uiResultado = resultado;
			return general;
		}

		/// <summary>
		/// What the player does in battle: the tower menu (build, upgrade, sell, move its soldiers),
		/// the units' menu, the spells, the consumables and the pause.
		/// </summary>
		private static void Acciones(GameObject ui, UIGeneral general, tk2dCamera camara2d, Camera camaraUI)
		{
			UICamera camaraNGUI = ui.AddComponent<UICamera>();
			GameObject toque = Nuevo("FullClick", ui);
			toque.AddComponent<BoxCollider>();
			toque.AddComponent<FullClick>().camaraGameplay = camara2d.GetComponent<Camera>();

			// The tower menu: six round buttons around the tower, each confirmed by a second click.
			TorreUIManager torres = Con<TorreUIManager>("TorreUIManager", ui);
			torres.oUICamera = camaraUI;
			torres.oGameplayCamera = camara2d;
			torres.backClick = ui.transform.FindChild("BackClick").GetComponent<BackClick>();
			torres.oMenuTorre = Nuevo("MenuTorre", torres.gameObject);
			AnclaNGUI2dToolkitPosition ancla = torres.oMenuTorre.AddComponent<AnclaNGUI2dToolkitPosition>();
			ancla.Camara2dToolkit = camara2d;
			ancla.CamaraNGUI = camaraNGUI;
			torres.oMenuTorre.AddComponent<UISprite>();
			Parado(torres.oMenuTorre.AddComponent<TweenScale>());
			torres.oMenuTorreBotones = new UISprite[6];
			torres.oMenuTorreTextos = new UILabel[6];
			for (int i = 0; i < 6; i++)
			{
				GameObject boton = Nuevo("BotonTorre" + i, torres.oMenuTorre);
				torres.oMenuTorreBotones[i] = boton.AddComponent<UISprite>();
				Parado(boton.AddComponent<TweenScale>());
				boton.AddComponent<CircularButton>();
				torres.oMenuTorreTextos[i] = Con<UILabel>("Texto", boton);
			}
			torres.panelConstruccion = PanelConstruccion("PanelConstruccion", ui, camaraNGUI);

			// The units' menu: a button per unit (the first beetle), its level-up button beside it.
			MenuUnidades menu = general.menuUnidades.AddComponent<MenuUnidades>();
			menu.botones = new BotonCategoriaUnidad[0];
			menu.panel = PanelConstruccion("PanelUnidad", ui, camaraNGUI);
			GameObject categoria = Nuevo("Categoria", general.menuUnidades);
			BotonCrearUnidad unidad = Con<BotonCrearUnidad>("BotonUnidad0", categoria);
			unidad.idUnidad = 0;
			Campos(unidad, "boton", "coste", "nivel", "costeSubir", "nivelSubir");
			unidad.anmBotonSubir = Con<UIPlayTween>("BotonSubir", unidad.gameObject);
			unidad.anmBotonSubir.tweenTarget = unidad.anmBotonSubir.gameObject;
			unidad.anmBotonSubir.gameObject.AddComponent<UISprite>();
			Parado(unidad.anmBotonSubir.gameObject.AddComponent<TweenScale>());
			unidad.anmBotonSubir.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(unidad, "SubirNivel"));
			general.infoUnidad = Con<PanelInformativoUnidad>("InfoUnidad", ui);
			Campos(general.infoUnidad, "spriteUnidad", "animacionPanel");
			general.infoUnidad.iconos = Varios<UISprite>("Icono", general.infoUnidad.gameObject, 6);
			general.infoUnidad.textos = Varios<UILabel>("Texto", general.infoUnidad.gameObject, 6);

			// The spells, as the levels' scripts find them: two menus under "Hechizos", defence with its four
			// spells and attack with its four.
			GameObject hechizos = Nuevo("Hechizos", general.hechizosGeneral);
			general.botonesHechizos = new[]
			{
				MenuHechizos("BotonHechizosDefensa", hechizos, "BotonHechizoDefensa", new[] { BotonHechizoIndividual.tipoHechizo.PAZ,
					BotonHechizoIndividual.tipoHechizo.ECLIPSE, BotonHechizoIndividual.tipoHechizo.CONGELAR, BotonHechizoIndividual.tipoHechizo.METEORITOS }),
				MenuHechizos("BotonHechizosAtaque", hechizos, "BotonHechizoAtaque", new[] { BotonHechizoIndividual.tipoHechizo.TORMETA,
					BotonHechizoIndividual.tipoHechizo.VELOCIDAD, BotonHechizoIndividual.tipoHechizo.REGATEO, BotonHechizoIndividual.tipoHechizo.ARMADURA }),
			};

			// The consumables the player carries, a button each (UIItems.OnClick with its id).
			UIItems items = Con<UIItems>("UIItems", ui);
			items.inventario = Con<MenuInventario>("MenuInventario", items.gameObject);
			int consumibles = Usuario.GetInstance().InventariConsumibles.Length;
			items.inventario.iconos = new UISprite[consumibles];
			items.inventario.textosCantidad = new UILabel[consumibles];
			for (int i = 0; i < consumibles; i++)
			{
				GameObject icono = Nuevo("Consumible" + i, items.inventario.gameObject);
				items.inventario.iconos[i] = icono.AddComponent<UISprite>();
				icono.AddComponent<BoxCollider>();
				icono.AddComponent<UIButton>().onClick.Add(new EventDelegate(items, "OnClick", i));
				items.inventario.textosCantidad[i] = Con<UILabel>("Cantidad", icono);
			}

			// The pause: its button, and the menu's continue, play again and leave; the menu's tween
			// hides it when it ends.
			general.botonPausar = Boton("BotonPausa", ui, general, "MenuPausa");
			general.menuPausa.AddComponent<UISprite>();
			Parado(general.menuPausa.AddComponent<TweenAlpha>(), general, "DesactivarObjetoPausa");
			general.btnPausaContinuar = Boton("BotonPausaContinuar", general.menuPausa, general, "OnPausaContinuar");
			general.botonPausaRepetir = Boton("BotonPausaRepetir", general.menuPausa, general, "OnRepetirPartida");
			Boton("BotonSalirPartida", general.menuPausa, general, "OnSalirPartida");
			// Lives for gems, offered when the player runs out.
			general.BotonComprarVidas.AddComponent<UIButton>().onClick.Add(new EventDelegate(general, "ComprarVidas"));

			// The consumables' shop, which a campaign offers when the player runs out of lives: buying
			// one goes on with the battle, closing it loses it. Its purchases go through the shop's
			// requests (kept across loads; here where the shop has not left one).
			if (GestionPeticionesComprar.Instancia == null)
				Nuevo("GestionPeticionesComprar", null).AddComponent<GestionPeticionesComprar>();
			// (it is the city's popup, under an NGUI root of the city's name)
			GameObject raizPopups = Nuevo("RootNGUI", null);
			raizPopups.AddComponent<UIRoot>();
			PopupTiendaConsumibles tienda = Popup<PopupTiendaConsumibles>("PopupTiendaConsumibles", raizPopups, "titulo", "textoMercader", "expresion",
				"gemas", "gridOferta", "gridInventario", "textoInventario");
			Campos(tienda, "tween", "bloqueoClicks");
			tienda.tween.onFinished.Add(new EventDelegate(tienda, "OnPopupTweenFinished"));
			tienda.oConsumibleOferta = Resources.Load<GameObject>("BotonConsumibleOferta").GetComponent<BotonConsumibleOferta>();
			tienda.oConsumibleInventario = Resources.Load<GameObject>("ConsumibleInventario").GetComponent<ConsumibleInventario>();
			Boton("BotonCerrarTienda", tienda.oContenedor, tienda, "Cerrar");
			tienda.gameObject.SetActive(false);
			general.tiendaConsumibles = tienda;
		}

		/// <summary>The panel that describes what a button builds or casts.</summary>
		private static PanelInformativoConstruccion PanelConstruccion(string nombre, GameObject padre, UICamera camaraNGUI)
		{
			GameObject go = Nuevo(nombre, padre);
			go.AddComponent<UISprite>();
			PanelInformativoConstruccion panel = go.AddComponent<PanelInformativoConstruccion>();
			Campos(panel, "titulo", "descripcion", "tween");
			panel.texto = Varios<UILabel>("Texto", go, 4);
			panel.sprite = Varios<UISprite>("Icono", go, 4);
			panel.guiCamera = camaraNGUI;
			return panel;
		}

		/////////////////////////////////////////////////////////////////////////
		// The level

		/// <summary>
		/// The smallest level: "_Escenario" with its GameplayInfo (one portal and its path, for both
		/// players and the waves; one wave of one unit; a tower slot each; the player spots and the
		/// camera's limits), its phases (one: the wave beaten) and the level's script. Online (a
		/// rival's or the bot's match) it is a multiplayer level that starts by itself and has no
		/// phases: it ends, as an online match does, by a player's lives.
		/// </summary>
		private static void Nivel(bool enLinea)
		{
			GameplayInfo info = Escenario();
			GameObject escenario = info.gameObject;

			info.torresJugador1 = new[] { Torre("Torre1_0", escenario, new Vector3(6f, 2f, 0f)) };
			info.torresJugador2 = new[] { Torre("Torre2_0", escenario, new Vector3(6f, 22f, 0f)) };

			// The level's waves: the battle's own list stays empty; its one phase brings the wave.
			info.oleadas = Oleadas("Oleadas", escenario, new Oleada[0]);
			if (enLinea)
			{
				// A bot's match runs as a local one, whose level's Init would else run the phases.
				info.tipoEscenario = GameplayController.enumTipoJuego.Multijugador;
				info.autoIniciarNivel = true;
				escenario.SetActive(true);
				return;
			}
			info.spScriptFacil = info.spScriptNormal = info.spScriptDificil = new[] { SCRIPT_NIVEL };
			Oleada oleada = Con<Oleada>("Oleada0", escenario);
			oleada.pausaOleada = PAUSA_OLEADA;
			oleada.oleadas.Add(new ElementoOleada { Id = UNIDAD_OLEADA, Cantidad = 1 });
			OleadasControlador oleadasFase = Oleadas("OleadasFase", escenario, new[] { oleada });
			oleadasFase.modelo.repetirOleadas = false;
			oleadasFase.modelo.autoIniciar = false;

			FaseNivelModelo fase = Con<FaseNivelModelo>("Fase0", escenario);
			fase.ObjetivoFase = FaseNivelModelo.enumTipoObjetivo.EliminarOleadas;
			fase.oleada = oleadasFase;
			escenario.AddComponent<FasesGameplayControlador>().fases = new[] { fase };
			escenario.AddComponent<ScriptExtraBase>();
			escenario.SetActive(true);
		}

		/// <summary>A level's "_Escenario" (inactive) with its GameplayInfo: single player, the rival's script, the
		/// players' and the camera's marks, and one portal, the origin and neutral one.</summary>
		private static GameplayInfo Escenario()
		{
			GameObject escenario = Nuevo("_Escenario", null, false);
			GameplayInfo info = escenario.AddComponent<GameplayInfo>();
			info.tipoEscenario = GameplayController.enumTipoJuego.SinglePlayer;
			info.autoIniciarNivel = false;
			info.spScriptFacil = info.spScriptNormal = info.spScriptDificil = new string[0];
			info.scriptEnemigo = new[] { SCRIPT_RIVAL };
			info.zonaJugador = new BoxCollider[0];
			info.faraones = new FaraonControlador[0];
			info.posicionJugador1 = Nuevo("PosicionJugador1", escenario);
			info.posicionJugador2 = Nuevo("PosicionJugador2", escenario);
			info.posicionJugador2.transform.position = new Vector3(0f, 20f, 0f);
			info.LimiteCamara1 = Nuevo("LimiteCamara1", escenario);
			info.LimiteCamara1.transform.position = new Vector3(-20f, -20f, 0f);
			info.LimiteCamara2 = Nuevo("LimiteCamara2", escenario);
			info.LimiteCamara2.transform.position = new Vector3(20f, 40f, 0f);

			PortalControlador portal = Portal("Portal", escenario);
			info.portalOrigen = portal;
			info.portales = new[] { portal };
			info.portalesNeutrales = new[] { portal };
			info.sp_PortalesRival = new PortalControlador[0];
			return info;
		}

		/// <summary>A portal whose path (CAMINO) ends at its player's goal.</summary>
		private static PortalControlador Portal(string nombre, GameObject padre)
		{
			GameObject go = Nuevo(nombre, padre);
			PortalControlador portal = go.AddComponent<PortalControlador>();
			portal.modelo = go.AddComponent<PortalModelo>();
			portal.modelo.efectoSalidaUnidades = false;
			portal.modelo.efectoLlegadaUnidades = false;
			portal.modelo.unidadesAparecen = false;
			portal.vista = go.AddComponent<PortalVista>();
			portal.vista.modelo = portal.modelo;
			portal.vista.aspecto = new AspectoPortalVista[0];
			Waypoint camino = Con<Waypoint>("Camino", go);
			camino.portales = new int[0];
			// The barracks send their soldiers to the nearest point of it.
			camino.seleccionable = true;
			camino.points = new Transform[CAMINO.Length];
			for (int i = 0; i < CAMINO.Length; i++)
			{
				camino.points[i] = Nuevo("Punto" + i, camino.gameObject).transform;
				camino.points[i].position = CAMINO[i];
			}
			portal.modelo.caminos = new[] { camino };
			return portal;
		}

		/// <summary>A tower slot: its controller and view, and the points its shots and soldiers leave from.</summary>
		private static TorreControlador Torre(string nombre, GameObject padre, Vector3 posicion)
		{
			GameObject go = Nuevo(nombre, padre);
			TorreControlador torre = go.AddComponent<TorreControlador>();
			TorreVista vista = go.AddComponent<TorreVista>();
			torre.vista = vista;
			Campos(torre, "puntoSalidaProyectiles", "puntoSalidaDefensores", "puntoCentroAlcance");
			torre.puntoSalidaProyectilesAdicionales = new GameObject[0];
			Campos(vista, "spriteBase", "spriteBloqueda", "particulasDesbloquearTorre", "animacionSeleccion", "spriteAlcance",
				"spriteAlcanceNuevo", "spriteDestinoDefensores", "spriteAcumulado", "txtAcumulado", "particulasAparecer", "particulasRecoger");
			vista.spriteAlcance.gameObject.AddComponent<SpriteTweenAlpha>();
			vista.spriteAlcanceNuevo.gameObject.AddComponent<SpriteTweenAlpha>();
			vista.spriteAcumulado.gameObject.AddComponent<SpriteTweenAlpha>();
			vista.spriteDestinoDefensores.gameObject.AddComponent<tk2dSpriteAnimator>();
			vista.spriteDestinoDefensores.gameObject.AddComponent<SpriteTweenAlpha>();
			Parado(vista.spriteAcumulado.gameObject.AddComponent<TweenPosition>());
			vista.particulasAparecer.gameObject.AddComponent<Renderer>();
			Con<Renderer>("efectoAparecer", vista.particulasAparecer.gameObject);
			vista.spriteBloqueda.gameObject.AddComponent<tk2dSprite>();
			Con<tk2dSprite>("_SpriteTap", vista.spriteBloqueda.gameObject);
			vista.sprite = Varios<tk2dSprite>("Sprite", go, 6);
			vista.animacionTorreBombas = new UIPlayTween[0];
			vista.torreCollider = go.AddComponent<SphereCollider>();
			GameObject[] extras = new GameObject[16];
			for (int i = 0; i < extras.Length; i++)
			{
				extras[i] = Nuevo("Extra" + i, go);
				extras[i].AddComponent<tk2dSprite>();
				extras[i].AddComponent<tk2dSpriteAnimator>();
			}
			// The archers' two soldiers, who shoot its arrows.
			for (int i = 0; i < 2; i++)
			{
				ArqueroTorreControlador arquero = extras[i].AddComponent<ArqueroTorreControlador>();
				arquero.animacion = extras[i].GetComponent<tk2dSpriteAnimator>();
				arquero.sprite = extras[i].GetComponent<tk2dSprite>();
			}
			vista.extras = extras;
			// Placed last, so that its points (made at the origin) move with it.
			go.transform.position = posicion;
			return torre;
		}

		private static OleadasControlador Oleadas(string nombre, GameObject padre, Oleada[] oleadas)
		{
			GameObject go = Nuevo(nombre, padre);
			OleadasControlador controlador = go.AddComponent<OleadasControlador>();
			controlador.modelo = go.AddComponent<OleadasModelo>();
			controlador.modelo.oleadas = oleadas;
			controlador.modelo.oleadasFacil = new Oleada[0];
			controlador.modelo.oleadasDificil = new Oleada[0];
			controlador.vista = go.AddComponent<OleadasVista>();
			controlador.vista.modelo = controlador.modelo;
			return controlador;
		}

		/// <summary>A spell menu: its button opens it; its spells (boton1 to boton4) each confirmed by a second click.</summary>
		private static BotonHechizos MenuHechizos(string nombre, GameObject padre, string boton, BotonHechizoIndividual.tipoHechizo[] tipos)
		{
			BotonHechizos menu = Con<BotonHechizos>(nombre, padre);
			menu.gameObject.AddComponent<BoxCollider>();
			Campos(menu, "tweenMenu", "panelInformacion", "textoInformacion", "sprite");
			menu.botones = new BotonHechizoIndividual[tipos.Length];
			for (int i = 0; i < tipos.Length; i++)
			{
				BotonHechizoIndividual b = Con<BotonHechizoIndividual>(boton + (i + 1), menu.gameObject);
				b.hechizo = tipos[i];
				b.controladorHechizos = menu;
				b.sprite = b.gameObject.AddComponent<UISprite>();
				b.sprite.spriteName = "boton_magia_" + tipos[i].ToString().ToLowerInvariant();
				menu.botones[i] = b;
			}
			return menu;
		}

		/////////////////////////////////////////////////////////////////////////
		// Prefabs

		/// <summary>What the battle instantiates, blank, in the Resources registry.</summary>
		private static void PrefabsBatalla()
		{
			Resources.Registrar(SCRIPT_RIVAL, () => new TextAsset(TEXTO_SCRIPT_RIVAL));
			Resources.Registrar(SCRIPT_NIVEL, () => new TextAsset(TEXTO_SCRIPT_NIVEL));
			Resources.Registrar("Unidad", () =>
			{
				GameObject go = new GameObject("Unidad");
				go.tag = "UNIDAD";
				// What the towers' range (a trigger) meets.
				go.AddComponent<SphereCollider>().radius = 0.5f;
				go.AddComponent<tk2dSprite>();
				go.AddComponent<SpriteTweenAlpha>();
				go.AddComponent<SpriteTweenScale>();
				UnidadControlador uc = go.AddComponent<UnidadControlador>();
				UnidadVista vista = go.AddComponent<UnidadVista>();
				uc.vista = vista;
				Campos(vista, "animacion", "sprite", "barraVida", "barraVidaFondo", "selector", "animacionSeleccion", "electrocucion",
					"quemado", "congelar", "velocidad", "armaduraOsiris", "particulasArmaduraOsiris");
				vista.selector.gameObject.AddComponent<SpriteTweenAlpha>();
				foreach (Component c in new Component[] { vista.sprite, vista.barraVida, vista.barraVidaFondo, vista.selector })
					c.gameObject.AddComponent<Renderer>();
				vista.particulas = new ParticleSystem[0];
				return go;
			});
			Resources.Registrar("Proyectil", () =>
			{
				GameObject go = new GameObject("Proyectil");
				go.AddComponent<tk2dSprite>();
				go.AddComponent<SpriteTweenAlpha>();
				ProyectilControlador p = go.AddComponent<ProyectilControlador>();
				p.vista = go.AddComponent<ProyectilVista>();
				p.vista.sprite = go.GetComponent<tk2dSprite>();
				Campos(p.vista, "animador");
				// The trails the projectiles' models name, and the impacts' explosions.
				GameObject particulas = Nuevo("Particulas", go);
				foreach (string rastro in new[] { "Humo", "Humo2", "HumoCohete", "RastroHielo", "RastroMagico" })
					Con<ParticleSystem>(rastro, particulas).gameObject.AddComponent<Renderer>();
				p.vista.particulasExplosion = Varios<ParticleSystem>("Explosion", go, 5);
				foreach (ParticleSystem explosion in p.vista.particulasExplosion)
					explosion.gameObject.AddComponent<Renderer>();
				return go;
			});
			Resources.Registrar("ChorroSangre", () =>
			{
				GameObject go = new GameObject("ChorroSangre");
				go.AddComponent<tk2dSprite>();
				go.AddComponent<tk2dSpriteAnimator>();
				return go;
			});
			Resources.Registrar("Defensor", () =>
			{
				// A barracks' soldier: it meets the units in its sight (a trigger) and fights them.
				GameObject go = new GameObject("Defensor");
				go.AddComponent<tk2dSprite>();
				go.AddComponent<SpriteTweenAlpha>();
				go.AddComponent<SphereCollider>().radius = 1f;
				DefensorControlador defensor = go.AddComponent<DefensorControlador>();
				defensor.vista = go.AddComponent<DefensorVista>();
				defensor.vista.spriteAspecto = go.GetComponent<tk2dSprite>();
				Campos(defensor.vista, "sprite", "barraVida", "barraVidaFondo");
				return go;
			});
			Resources.Registrar("IndicadorX", () =>
			{
				GameObject go = new GameObject("IndicadorX");
				go.AddComponent<tk2dSprite>();
				go.AddComponent<SpriteTweenAlpha>();
				return go;
			});
			Resources.Registrar("EfectoRecoger", () =>
			{
				GameObject go = new GameObject("EfectoRecoger");
				go.AddComponent<ParticleSystem>();
				return go;
			});
			Resources.Registrar("EfectoUnidad", () =>
			{
				GameObject go = new GameObject("EfectoUnidad");
				go.AddComponent<tk2dSpriteAnimator>();
				return go;
			});
			// The consumables' shop's rows: one to buy each consumable, one with how many the player holds.
			Resources.Registrar("BotonConsumibleOferta", () =>
			{
				GameObject go = new GameObject("BotonConsumibleOferta");
				BotonConsumibleOferta boton = go.AddComponent<BotonConsumibleOferta>();
				Campos(boton, "icono", "textoPrecio", "textoVidasExtra");
				go.AddComponent<UIButton>().onClick.Add(new EventDelegate(boton, "Comprar"));
				return go;
			});
			Resources.Registrar("ConsumibleInventario", () =>
			{
				GameObject go = new GameObject("ConsumibleInventario");
				Campos(go.AddComponent<ConsumibleInventario>(), "iconoConsumible", "textoCantidad");
				return go;
			});
			Resources.Registrar("ElementoRanking", () =>
			{
				GameObject go = new GameObject("ElementoRanking");
				Campos(go.AddComponent<ElementoRankingVista>(), "labelPosicion", "labelNivel", "labelNombre", "labelPuntos", "labelTiempo",
					"spriteAvatar", "spriteResaltado");
				return go;
			});
		}
	}
}
