// The raids' part of the scenes (see Escenas.cs). In Management: the raid requests' controller, kept
// across loads for the raid battle's own requests (GestionPeticionesSaqueos), the raid building's popup
// (PopupEdificioSaqueos: raid, defences), the defence log (PopupRegistroDefensa, a row of it each
// FichaRegistroDefensa with its FichaSaqueo: replay, revenge), the shield's countdown and its help
// (BotonAyudaEscudoSaqueos, PopupAyudaEscudoSaqueos), and the menu's raid and log buttons. The raid
// level "saqueos" in its smallest form in place of its scene (for the raid, the defence editor and the
// replay), with what the raid reaches in the battle's scene where that scene has not made it. Blank,
// with the inspector callbacks wired; the shared popups they point to are the ones already in the
// scene, or made here when no area has made them.
using System;
using System.Reflection;
using UnityEngine;
using zaltanix.osiris;
using zaltanix.osiris.almacen;
using zaltanix.osiris.gameplay;
using zaltanix.osiris.gestion;
using zaltanix.util;
using JugadorControlador = zaltanix.osiris.gestion.JugadorControlador;
using MonoBehaviour = UnityEngine.MonoBehaviour;
using Object = UnityEngine.Object;

namespace Host
{
	public static partial class Escenas
	{
		/// <summary>The defence log's row, as the list instantiates it.</summary>
		public const string FICHA_REGISTRO_DEFENSA = "FichaRegistroDefensa";

		/// <summary>The resource that flies from a looted building to its counter.</summary>
		public const string ICONO_VOLADOR_SAQUEOS = "IconoVoladorSaqueos";

		/// <summary>The raid level's tower slots, "Torre1" on (as the defences' text numbers them).</summary>
		public const int HUECOS_SAQUEO = 4;

		static partial void EscenasSaqueos()
		{
			Resources.Registrar(FICHA_REGISTRO_DEFENSA, FichaRegistroDefensa);
			Motor.RegistrarEscena("saqueos", NivelSaqueos);
			Resources.Registrar(ICONO_VOLADOR_SAQUEOS, IconoVoladorSaqueos);
		}

		static partial void GestionSaqueos(GameObject camara, JugadorControlador jugador)
		{
			// The requests' controller, made by the first Management and kept, as the raid battle sends through it too.
			if (GestionPeticionesSaqueos.Instancia == null)
			{
				GameObject peticiones = Nuevo("GestionPeticionesSaqueos", null);
				peticiones.AddComponent<GestionPeticionesSaqueos>();
				Object.DontDestroyOnLoad(peticiones);
			}

			// The raid building's popup: raid, edit the defences, close.
			PopupEdificioSaqueos edificio = Popup<PopupEdificioSaqueos>("PopupEdificioSaqueos", camara);
			RellenarSaqueos(edificio, edificio.oContenedor);
			edificio.tween.onFinished.Add(new EventDelegate(edificio, "OnPopupTweenFinished"));
			edificio.popupTiendaVidas = Object.FindObjectOfType<PopupTiendaVidas>();
			Boton("BotonSaquearRival", edificio.oContenedor, edificio, "Saquear");
			Boton("BotonMostrarDefensas", edificio.oContenedor, edificio, "MostrarDefensas");
			Boton("BotonCerrarEdificioSaqueos", edificio.oContenedor, edificio, "Cerrar");

			// The defence log and its list.
			PopupRegistroDefensa registro = Popup<PopupRegistroDefensa>("PopupRegistroDefensa", camara, "textoVacio", "lista");
			Campos(registro, "tween", "bloqueoClicks");
			registro.tween.onFinished.Add(new EventDelegate(registro, "OnPopupTweenFinished"));
			registro.lista.itemPrefab = Resources.Load<GameObject>(FICHA_REGISTRO_DEFENSA).transform;
			registro.lista.grid = Con<UIGrid>("GridRegistroDefensa", registro.lista.gameObject);
			Boton("BotonCerrarRegistroDefensa", registro.oContenedor, registro, "Cerrar");
			jugador.popupRegistroDefensa = registro;

			// The shield: its countdown beside the resources (InicializacionGestion starts it) and its help.
			BotonAyudaEscudoSaqueos escudo = Con<BotonAyudaEscudoSaqueos>("BotonAyudaEscudoSaqueos", camara);
			Campos(escudo, "oContenedor", "textoTiempo");
			escudo.oContenedor.SetActive(false);
			escudo.popupEspera = jugador.popupEspera;
			Boton("BotonEscudoSaqueos", escudo.oContenedor, escudo, "MostrarAyudaEscudoSaqueos");
			Object.FindObjectOfType<InicializacionGestion>().botonAyudaEscudoSaqueos = escudo;
			PopupAyudaEscudoSaqueos ayuda = Popup<PopupAyudaEscudoSaqueos>("PopupAyudaEscudoSaqueos", camara, "textoExplicacion", "textoTiempoPopup");
			Campos(ayuda, "tween", "bloqueoClicks");
			ayuda.tween.onFinished.Add(new EventDelegate(ayuda, "OnPopupTweenFinished"));
			Boton("BotonCerrarAyudaEscudo", ayuda.oContenedor, ayuda, "Cerrar");

			// The menu: the log's button opens it; the raid button is named as the raid tutorial finds
			// it and opens the raid building, as a click on the building does.
			jugador.vista.tweenBotonRegistroDefensa.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(registro, "Activar"));
			jugador.vista.tweenBotonSaquear.gameObject.name = "BotonSaquear";
			foreach (EdificioControlador e in Object.FindObjectsOfType<EdificioControlador>())
				if (AlmacenEdificios.edificios[e.tipoEdificio].Id == AlmacenEdificios.ID_EDIFICIO_SAQUEOS)
					jugador.vista.tweenBotonSaquear.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(e, "OnClick"));
		}

		/// <summary>The battle's own waiting popup (the raid's video waits there), its blocker anchored to its interface's root.</summary>
		private static PopupEspera EsperaSaqueos(GameObject camara)
		{
			PopupEspera espera = Popup<PopupEspera>("PopupEspera", camara, "textoExplicacion", "tweenBotonCerrar", "tweenIconoCargando");
			Campos(espera, "tween", "bloqueoClicks");
			espera.tween.onFinished.Add(new EventDelegate(espera, "OnPopupTweenFinished"));
			// The click blocker stretches over its interface's root, as anchored in the editor.
			Transform raiz = camara.transform.parent;
			espera.bloqueoClicks.bottomAnchor.target = espera.bloqueoClicks.topAnchor.target = raiz;
			espera.bloqueoClicks.leftAnchor.target = espera.bloqueoClicks.rightAnchor.target = raiz;
			Boton("BotonCerrarEspera", espera.oContenedor, espera, "Cerrar");
			return espera;
		}

		/// <summary>
		/// Fills the blank fields of a popup of the game: each object or component field gets a blank
		/// child named after it (inside padre), and the game's own widgets among them get theirs in turn.
		/// </summary>
		private static void RellenarSaqueos(Component c, GameObject padre, int nivel = 1)
		{
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				Type tipo = f.FieldType;
				if (f.GetValue(c) != null || tipo.IsArray || (tipo != typeof(GameObject) && !typeof(Component).IsAssignableFrom(tipo)))
					continue;
				if (tipo.IsAbstract && !typeof(UITweener).IsAssignableFrom(tipo))
					continue;
				if (typeof(PopupConfirmacion).IsAssignableFrom(tipo) || typeof(PopupTiendaVidas).IsAssignableFrom(tipo))
					continue;
				CamposEn(padre, c, f.Name);
				Component nuevo = f.GetValue(c) as Component;
				if (nuevo is UIProgressBar)
					((UIProgressBar)nuevo).foregroundWidget = Con<UISprite>("Foreground", nuevo.gameObject);
				if (nuevo != null && nivel > 0 && nuevo.GetType().Assembly == typeof(EdificioControlador).Assembly)
					RellenarSaqueos(nuevo, nuevo.gameObject, nivel - 1);
			}
		}

		/// <summary>
		/// A row of the defence log: the raid's card (its replay and revenge buttons), the clan
		/// invitation's (accept, refuse) and the clan leader's message (see the clan), each shown by
		/// FichaRegistroDefensa for its kind of entry.
		/// </summary>
		private static GameObject FichaRegistroDefensa()
		{
			GameObject go = new GameObject(FICHA_REGISTRO_DEFENSA);
			FichaRegistroDefensa fila = go.AddComponent<FichaRegistroDefensa>();
			FichaSaqueo saqueo = Con<FichaSaqueo>("FichaSaqueo", go, false);
			Campos(saqueo, "fondoVictoria", "textoResultadoVictoria", "textoPorcentajeRobado", "textoMonedas", "textoPiedras",
				"textoNombre", "avatar", "textoNivelCiudad", "textoFecha");
			saqueo.oBotonRepeticion = Boton("BotonRepeticion", saqueo.gameObject, saqueo, "MostrarReplay");
			saqueo.textoBotonRepeticion = Con<UILabel>("Label", saqueo.oBotonRepeticion);
			saqueo.textoBotonVenganza = Con<UILabel>("Label", Boton("BotonVenganza", saqueo.gameObject, saqueo, "IniciarVenganza"));
			fila.fichaSaqueo = saqueo;
			FichaInvitacion invitacion = fila.fichaInvitacion = Con<FichaInvitacion>("fichaInvitacion", go, false);
			Campos(invitacion, "textoNivelCiudad", "avatar", "textoInvitacion", "textoBotonAceptar", "textoBotonCancelar", "textoFechaEnvio");
			// The accept button greys out, without its collider, for the player's own clan.
			GameObject aceptar = Boton("BotonAceptarInvitacion", invitacion.gameObject, invitacion, "AceptarInvitacion");
			aceptar.AddComponent<BoxCollider>();
			invitacion.botonAceptar = aceptar.AddComponent<UISprite>();
			Boton("BotonCancelarInvitacion", invitacion.gameObject, invitacion, "CancelarInvitacion");
			FichaMensajeClan mensaje = fila.fichaMensajeClan = Con<FichaMensajeClan>("fichaMensajeClan", go, false);
			Campos(mensaje, "textoNivelCiudad", "avatar", "textoMensaje", "textoBotonVerClan");
			Boton("BotonVerClanMensaje", mensaje.gameObject, mensaje, "VerClan");
			return go;
		}

		/////////////////////////////////////////////////////////////////////////
		// The raid level

		/// <summary>
		/// The raid level "saqueos" in its smallest form, for the raid, the defence editor and the replay
		/// (ScriptSaqueos tells them apart): "_Escenario" with its GameplayInfo (a raid: the defender's
		/// tower slots Torre1 to Torre4, the attacker's origin portal and a portal to each of the three
		/// resource buildings: PortalOro, PortalPiedra, PortalCentro), a phase that never ends (the raid
		/// ends by its clock or its exit),
		/// ScriptSaqueos with the raid's own interface (the editor's, the attack's and the replay's
		/// labels and buttons, the editor's confirmation and help) and the replay's SaqueoPlayer.
		/// </summary>
		private static void NivelSaqueos()
		{
			GameplaySaqueos();
			GameplayInfo info = Escenario();
			GameObject escenario = info.gameObject;
			info.esSaqueo = true;
			info.autoIniciarScript = false;
			info.desactivarEsperaInicial = true;
			info.generaFavorDivino = false;
			info.MostrarIndicadorRival = false;

			// The defender's resources: gold, stone and the centre's share of both.
			EdificioDestruibleRecursosControlador oro = EdificioSaqueo("EdificioOro", escenario);
			EdificioDestruibleRecursosControlador piedra = EdificioSaqueo("EdificioPiedra", escenario);
			EdificioDestruibleRecursosControlador centro = EdificioSaqueo("EdificioCentro", escenario);

			// The raiders walk the origin portal's path, whose end sends them on to the portal the raider
			// picked (the gold's at first), whose path ends at its building.
			info.portalOrigen.modelo.esInicial = true;
			info.portales = new[] { PortalSaqueo("PortalOro", escenario, oro, -4f), PortalSaqueo("PortalPiedra", escenario, piedra, -8f),
				PortalSaqueo("PortalCentro", escenario, centro, -12f) };
			info.torresJugador1 = new TorreControlador[HUECOS_SAQUEO];
			for (int i = 0; i < HUECOS_SAQUEO; i++)
				info.torresJugador1[i] = Torre("Torre" + (i + 1), escenario, new Vector3(3f * (i + 1), 2f, 0f));
			info.torresJugador2 = new TorreControlador[0];
			info.oleadas = Oleadas("Oleadas", escenario, new Oleada[0]);

			// The script first, so that the raid is set up when the phase starts the battle.
			ScriptSaqueos script = escenario.AddComponent<ScriptSaqueos>();
			script.posicionInicialCamara = Nuevo("PosicionInicialCamara", escenario);
			script.edificioOro = oro;
			script.edificioPiedra = piedra;
			script.edificioCentro = centro;
			script.barricadas = new EdificioBloqueanteControlador[0];
			script.faraonJugador = Con<FaraonControlador>("FaraonJugador", escenario);
			script.faraonJugador.modelo = script.faraonJugador.gameObject.AddComponent<FaraonModelo>();
			script.faraonJugador.vista = script.faraonJugador.gameObject.AddComponent<FaraonVista>();
			script.faraonJugador.vista.modelo = script.faraonJugador.modelo;
			Campos(script.faraonJugador.modelo, "salida", "llegada", "posicionBocadillo");
			Campos(script.faraonJugador.vista, "sprite");
			InterfazSaqueos(script, escenario);

			FaseNivelModelo fase = Con<FaseNivelModelo>("Fase0", escenario);
			fase.ObjetivoFase = FaseNivelModelo.enumTipoObjetivo.VidasRival0;
			escenario.AddComponent<FasesGameplayControlador>().fases = new[] { fase };
			Con<SaqueoPlayer>("SaqueoPlayer", escenario);
			escenario.SetActive(true);
		}

		/// <summary>
		/// A portal of the raid that leads to a building: its path (CAMINO, from the origin path's end, at
		/// height y) ends at the building, which its units hit. The raider picks it by tapping its look
		/// ("Aspecto"), as GameplayController wires the level's portals; the one picked before is left ready.
		/// </summary>
		private static PortalControlador PortalSaqueo(string nombre, GameObject padre, EdificioDestruibleRecursosControlador edificio, float y)
		{
			PortalControlador portal = Portal(nombre, padre);
			portal.transform.position = new Vector3(CAMINO[CAMINO.Length - 1].x, y, 0f);
			portal.modelo.edificio = edificio;
			edificio.transform.position = portal.modelo.caminos[0].points[CAMINO.Length - 1].position;
			AspectoPortalVista aspecto = AspectoPortal("Aspecto", portal.gameObject);
			aspecto.gameObject.AddComponent<tk2dUIItem>();
			aspecto.fondoPortal.gameObject.AddComponent<tk2dSprite>();
			aspecto.fondoPortal.gameObject.AddComponent<SpriteTweenScale>();
			aspecto.fondoPortal.gameObject.AddComponent<SpriteTweenAlpha>();
			portal.vista.aspecto = new[] { aspecto };
			return portal;
		}

		/// <summary>A building whose resources the raiders take, each hit a share (its life: three hits).</summary>
		private static EdificioDestruibleRecursosControlador EdificioSaqueo(string nombre, GameObject padre)
		{
			GameObject go = Nuevo(nombre, padre);
			EdificioDestruibleRecursosControlador edificio = go.AddComponent<EdificioDestruibleRecursosControlador>();
			EdificioDestruibleRecursosModelo modelo = go.AddComponent<EdificioDestruibleRecursosModelo>();
			modelo.vida = 3;
			edificio.modelo = modelo;
			edificio.modeloRecursos = modelo;
			EdificioDestruibleRecursosVista vista = go.AddComponent<EdificioDestruibleRecursosVista>();
			vista.modelo = modelo;
			edificio.vista = vista;
			Campos(vista, "barraVida", "aspectoNormal", "aspectoDestruido", "particulas", "particulasFinal", "particulasConstruir", "escalado");
			vista.aspectoVacio = new[] { Nuevo("AspectoVacio", go) };
			vista.aspectoMedio = new[] { Nuevo("AspectoMedio", go) };
			vista.aspectoLleno = new[] { Nuevo("AspectoLleno", go) };
			modelo.destinoRecursos = Nuevo("DestinoRecursos", go);
			return edificio;
		}

		/// <summary>
		/// The raid's interface, in the level: the editor's (the defence budget; close, which asks to
		/// save when the defences changed; help), the attack's (loot and what is left; exit) and the
		/// replay's (what was available and taken, the raider; speed, exit).
		/// </summary>
		private static void InterfazSaqueos(ScriptSaqueos script, GameObject escenario)
		{
			GameObject ui = Nuevo("UISaqueos", escenario);
			script.uiEditar = Nuevo("UIEditar", ui, false);
			script.uiEditar.AddComponent<UIPlayTween>();
			script.uiAtacar = Nuevo("UIAtacar", ui, false);
			script.uiAtacar.AddComponent<UIPlayTween>();
			script.uiReplay = Nuevo("UIReplay", ui, false);
			script.uiReplay.AddComponent<UIPlayTween>();
			CamposEn(script.uiEditar, script, "labelFavorDivino");
			CamposEn(script.uiAtacar, script, "j1PoderDivino", "j1Oro", "j1Piedra", "animacionJ1Oro", "animacionJ1Piedra", "j2Nick", "j2Oro",
				"j2Piedra", "j2Avatar", "uiSaqueoRealizado");
			CamposEn(script.uiReplay, script, "replayOroDisponible", "replayPiedraDisponible", "replayOroSaqueado", "replayPiedraSaqueada",
				"replaySaqueador", "replayPorcentajeSaqueado", "replaySkin", "replayMultiplicador");
			Boton("BotonCerrarEditor", script.uiEditar, script, "OnBotonCerrar");
			Boton("BotonAyudaEditor", script.uiEditar, script, "OnBotonAyuda");
			Boton("BotonSalirSaqueo", script.uiAtacar, script, "OnBackKey");
			Boton("BotonVelocidadReplay", script.uiReplay, script, "CambiaVelocidadReplay");
			Boton("BotonSalirReplay", script.uiReplay, script, "SalirReplay");

			script.popupConfirmarEdicion = Con<GenericPopUp>("PopupConfirmarEdicion", ui);
			Campos(script.popupConfirmarEdicion, "oContenedor");
			Boton("BotonGuardarDefensas", script.popupConfirmarEdicion.oContenedor, script, "SalirEditor");
			Boton("BotonDescartarDefensas", script.popupConfirmarEdicion.oContenedor, script, "SalirSinGuardar");
			script.popupAyuda = Con<GenericPopUp>("PopupAyudaEditor", ui);
			Campos(script.popupAyuda, "oContenedor");
			Boton("BotonCerrarAyudaEditor", script.popupAyuda.oContenedor, script.popupAyuda, "Close");
		}

		/// <summary>
		/// What the raid reaches in the battle's scene (Gameplay) beyond a campaign battle, made when
		/// that scene has not: the unit's info panel that ScriptSaqueos moves, the flying loot, the pause button and the players' markers
		/// it hides, the unit menu (a button per unit of the barracks' first row) and its second
		/// category, which the raid opens, the tower menu that loading defences closes, the
		/// results' raid summary with the extra-loot video it offers, and the advisors' dialogue.
		/// </summary>
		private static void GameplaySaqueos()
		{
			UIGeneral general = UIGeneral._instance;
			GameObject ui = general.transform.parent.gameObject;
			if (general.infoUnidad == null)
			{
				general.infoUnidad = Con<PanelInformativoUnidad>("InfoUnidad", ui);
				Campos(general.infoUnidad, "spriteUnidad");
				GameObject panel = Nuevo("AnimacionPanel", general.infoUnidad.gameObject);
				panel.AddComponent<UISprite>();
				general.infoUnidad.animacionPanel = Parado(panel.AddComponent<TweenPosition>());
				general.infoUnidad.iconos = new UISprite[0];
				general.infoUnidad.textos = new UILabel[0];
			}
			// The raid moves the panel in from the side (its position tween).
			if (general.infoUnidad.animacionPanel.GetComponent<TweenPosition>() == null)
				Parado(general.infoUnidad.animacionPanel.gameObject.AddComponent<TweenPosition>());
			if (general.iconoVolador == null)
				general.iconoVolador = Resources.Load<GameObject>(ICONO_VOLADOR_SAQUEOS);
			if (GameObject.Find("BotonPausa") == null)
				Nuevo("BotonPausa", ui);
			for (int i = 1; i <= 2; i++)
				if (GameObject.Find("MarcadoresJugador" + i) == null)
					Nuevo("MarcadoresJugador" + i, ui);
			MenuUnidades menu = MenuUnidades._instance;
			if (menu == null)
			{
				menu = Con<MenuUnidades>("MenuUnidades", general.menuUnidades != null ? general.menuUnidades : ui);
				menu.panel = PanelConstruccionSaqueos("PanelInfoUnidad", menu.gameObject, ui);
				menu.botones = new BotonCategoriaUnidad[0];
				GameObject unidades = Nuevo("Unidades", menu.gameObject);
				foreach (UnidadModelo unidad in AlmacenUnidades.unidades)
					if (unidad.nivelActual == 1 && unidades.transform.childCount < 3)
					{
						BotonCrearUnidad boton = Con<BotonCrearUnidad>("BotonCrearUnidad" + unidad.ID, unidades);
						boton.idUnidad = unidad.ID;
						Campos(boton, "boton", "coste", "nivel", "costeSubir", "nivelSubir");
						boton.anmBotonSubir = boton.gameObject.AddComponent<UIPlayTween>();
						boton.anmBotonSubir.tweenTarget = boton.boton.gameObject;
					}
			}
			if (GameObject.Find("BotonCategoriaUnidad2") == null)
			{
				BotonCategoriaUnidad categoria = Con<BotonCategoriaUnidad>("BotonCategoriaUnidad2", menu.gameObject);
				categoria.selector = Nuevo("Selector", menu.gameObject);
				categoria.botones = new GameObject[0];
			}
			ResultadoSaqueos(general.uiResultado, ui);
			if (TorreUIManager._instance == null)
			{
				TorreUIManager torres = Con<TorreUIManager>("TorreUIManager", ui);
				torres.oMenuTorre = Nuevo("MenuTorre", torres.gameObject);
				torres.panelConstruccion = PanelConstruccionSaqueos("PanelConstruccion", torres.gameObject, ui);
				torres.backClick = GameObject.Find("BackClick").GetComponent<BackClick>();
				torres.oUICamera = ui.GetComponent<Camera>();
				torres.oMenuTorreBotones = new UISprite[0];
				torres.oMenuTorreTextos = new UILabel[0];
			}
			// The editor's tutorial, on a player's first entry, talks through the advisors' dialogue.
			DialogoTutorial(ui, general.camara, ui.GetComponent<UICamera>());
		}

		/// <summary>The info panel of a unit or tower about to be built, hidden until shown.</summary>
		private static PanelInformativoConstruccion PanelConstruccionSaqueos(string nombre, GameObject padre, GameObject ui)
		{
			PanelInformativoConstruccion panel = Con<PanelInformativoConstruccion>(nombre, padre, false);
			panel.gameObject.AddComponent<UISprite>();
			Campos(panel, "titulo", "descripcion");
			panel.tween = Parado(panel.gameObject.AddComponent<TweenAlpha>());
			panel.texto = new UILabel[4];
			panel.sprite = new UISprite[4];
			for (int i = 0; i < 4; i++)
			{
				panel.texto[i] = Con<UILabel>("Texto" + i, panel.gameObject);
				panel.sprite[i] = Con<UISprite>("Sprite" + i, panel.gameObject);
			}
			panel.guiCamera = ui.GetComponent<UICamera>() ?? ui.AddComponent<UICamera>();
			return panel;
		}

		/// <summary>The flying icon: it shows, floats, flies to its counter and goes (its tweens' ends call it on).</summary>
		private static GameObject IconoVoladorSaqueos()
		{
			GameObject go = new GameObject(ICONO_VOLADOR_SAQUEOS);
			IconoVolador icono = go.AddComponent<IconoVolador>();
			icono.sprite = go.AddComponent<UISprite>();
			icono.startTween = Parado(go.AddComponent<TweenAlpha>(), icono, "FinAparecer");
			icono.flotaTween = Parado(go.AddComponent<TweenPosition>(), icono, "FinFlotar");
			icono.scaleTween = Parado(go.AddComponent<TweenScale>());
			icono.particulas = go.AddComponent<ParticleSystem>();
			return go;
		}

		/// <summary>
		/// The results' raid parts (UIResultado.FinSaqueo): the video that offers the extra loot (with
		/// its waiting popup and the ad controller), the reward it would give, the avatars, the cups'
		/// counter and the heart, and the summary of the loot with its three labels.
		/// </summary>
		private static void ResultadoSaqueos(UIResultado resultado, GameObject ui)
		{
			if (VideoAdControlador.GetInstance() == null)
				Nuevo("VideoAdControlador", null).AddComponent<VideoAdControlador>();
			if (resultado.recompensaRecursos == null)
				resultado.recompensaRecursos = resultado.gameObject.AddComponent<VideoAdRecompensaControladorRecursos>();
			if (resultado.popupVideo == null)
			{
				PopupVideo video = Popup<PopupVideo>("PopupVideo", ui, "bloqueoClicks", "iconoGemas", "cantidadGemas", "iconoCopas",
					"iconoRecursos", "cantidadRecursos", "textoSuperior", "textoInferior", "textoBoton");
				video.tween = Parado(video.oContenedor.AddComponent<TweenAlpha>(), video, "OnPopupTweenFinished");
				video.popupEspera = GameObject.Find("PopupEspera") != null ? GameObject.Find("PopupEspera").GetComponent<PopupEspera>() : EsperaSaqueos(ui);
				Boton("BotonVerVideo", video.oContenedor, video, "Pulsar");
				Boton("BotonCerrarVideo", video.oContenedor, video, "Cerrar");
				resultado.popupVideo = video;
			}
			if (resultado.avatares == null || resultado.avatares.Length < 2)
				resultado.avatares = new[] { Con<UISprite>("Avatar0", resultado.Resultado), Con<UISprite>("Avatar1", resultado.Resultado) };
			if (resultado.GetComponent<AudioSource>() == null)
				resultado.gameObject.AddComponent<AudioSource>();
			foreach (string campo in new[] { "contadorCopasGeneral", "corazonGrande", "corazonAnimacion", "textoCorazon" })
				if (typeof(UIResultado).GetField(campo).GetValue(resultado) == null)
					CamposEn(resultado.Resultado, resultado, campo);
			if (resultado.resumenSaqueo == null)
			{
				resultado.resumenSaqueo = Con<UISprite>("ResumenSaqueo", resultado.Resultado, false);
				Parado(resultado.resumenSaqueo.gameObject.AddComponent<TweenAlpha>());
				resultado.labelSaqueo = new[] { Con<UILabel>("OroSaqueado", resultado.resumenSaqueo.gameObject),
					Con<UILabel>("PiedraSaqueada", resultado.resumenSaqueo.gameObject), Con<UILabel>("PorcentajeSaqueado", resultado.resumenSaqueo.gameObject) };
			}
		}
	}
}
