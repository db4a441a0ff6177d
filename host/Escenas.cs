// The scenes the start goes through, built as the editor would have saved them: "Start" (the launch
// screen with the services kept across loads), the empty intermediate scene that WidgetCargando loads
// between two scenes, and "Management" (the city, as far as the login hands on to it). Only the
// objects and fields that these paths dereference, blank; the inspector callbacks wired. Each area of
// the game (EscenasCiudad.cs, ...) registers its own scenes and adds what it needs to Management.
using System;
using System.Reflection;
using UnityEngine;
using zaltanix.osiris;
using zaltanix.osiris.gestion;
using zaltanix.util;
using MonoBehaviour = UnityEngine.MonoBehaviour;

namespace Host
{
	public static partial class Escenas
	{
		/// <summary>The scene WidgetCargando.escenaIntermedia names.</summary>
		public const string INTERMEDIA = "Vacia";

		/// <summary>Registers the scenes and asks for the first one ("Start"), which the next frame builds.</summary>
		public static void Arrancar(string escena = "Start")
		{
			Motor.RegistrarEscena("Start", Inicio);
			Motor.RegistrarEscena(INTERMEDIA, () => { });
			Motor.RegistrarEscena("Management", Gestion);
			// The enemies the tutorial shows in the city (TutorialControlador.CargarEnemigos), blank.
			Resources.Registrar("EnemigosGestion", () => new GameObject("EnemigosGestion"));
			EscenasBatalla();
			EscenasEnLinea();
			EscenasSaqueos();
			EscenasOtras();
			Application.LoadLevel(escena);
		}

		// Each area's scenes, levels and prefabs (its own file).
		static partial void EscenasBatalla();
		static partial void EscenasEnLinea();
		static partial void EscenasSaqueos();
		static partial void EscenasOtras();

		// What each area adds to Management: its buildings, popups and buttons (its own file).
		static partial void GestionCiudad(GameObject camara, JugadorControlador jugador);
		static partial void GestionTienda(GameObject camara, JugadorControlador jugador);
		static partial void GestionBatalla(GameObject camara, JugadorControlador jugador);
		static partial void GestionEnLinea(GameObject camara, JugadorControlador jugador);
		static partial void GestionSaqueos(GameObject camara, JugadorControlador jugador);
		static partial void GestionClanes(GameObject camara, JugadorControlador jugador);
		static partial void GestionProgreso(GameObject camara, JugadorControlador jugador);
		static partial void GestionOtras(GameObject camara, JugadorControlador jugador);

		/////////////////////////////////////////////////////////////////////////
		// Helpers

		private static GameObject Nuevo(string nombre, GameObject padre, bool activo = true)
		{
			GameObject go = new GameObject(nombre);
			if (padre != null)
				go.transform.parent = padre.transform;
			go.SetActive(activo);
			return go;
		}

		private static T Con<T>(string nombre, GameObject padre, bool activo = true) where T : Component
		{
			return Nuevo(nombre, padre, activo).AddComponent<T>();
		}

		/// <summary>A label with its alpha tween, as the loading texts are.</summary>
		private static UILabel Texto(string nombre, GameObject padre)
		{
			UILabel label = Con<UILabel>(nombre, padre);
			Parado(label.gameObject.AddComponent<TweenAlpha>());
			return label;
		}

		/// <summary>A tween that waits to be played; its onFinished calls metodo on destino, as set in the inspector.</summary>
		private static T Tween<T>(string nombre, GameObject padre, MonoBehaviour destino = null, string metodo = null) where T : UITweener
		{
			GameObject go = Nuevo(nombre, padre);
			go.AddComponent<UISprite>();
			return Parado(go.AddComponent<T>(), destino, metodo);
		}

		private static T Parado<T>(T tween, MonoBehaviour destino = null, string metodo = null) where T : UITweener
		{
			tween.enabled = false;
			if (destino != null)
				tween.onFinished.Add(new EventDelegate(destino, metodo));
			return tween;
		}

		/// <summary>
		/// Fills the named fields of c with blank children named after them: a GameObject, or a
		/// component of the field's type (a tween on a sprite, waiting to be played).
		/// </summary>
		private static void Campos(Component c, params string[] campos)
		{
			CamposEn(c.gameObject, c, campos);
		}

		private static void CamposEn(GameObject padre, Component c, params string[] campos)
		{
			foreach (string campo in campos)
			{
				FieldInfo f = c.GetType().GetField(campo);
				GameObject go = Nuevo(campo, padre);
				Type tipo = f.FieldType;
				if (tipo == typeof(GameObject) || tipo == typeof(Transform))
				{
					f.SetValue(c, tipo == typeof(GameObject) ? go : go.transform);
					continue;
				}
				if (typeof(UITweener).IsAssignableFrom(tipo))
				{
					go.AddComponent<UISprite>();
					if (tipo.IsAbstract)
						tipo = typeof(TweenAlpha);
				}
				Component nuevo = go.AddComponent(tipo);
				if (nuevo is UITweener)
					((UITweener)nuevo).enabled = false;
				f.SetValue(c, nuevo);
			}
		}

		/// <summary>A popup: its panel and its container (oContenedor), which holds the other fields.</summary>
		private static T Popup<T>(string nombre, GameObject padre, params string[] campos) where T : Component
		{
			GameObject go = Nuevo(nombre, padre);
			go.AddComponent<UIPanel>();
			T popup = go.AddComponent<T>();
			Campos(popup, "oContenedor");
			CamposEn((GameObject)typeof(T).GetField("oContenedor").GetValue(popup), popup, campos);
			return popup;
		}

		/// <summary>A button that calls metodo on destino when clicked, as its inspector sets it.</summary>
		private static GameObject Boton(string nombre, GameObject padre, MonoBehaviour destino, string metodo)
		{
			GameObject go = Nuevo(nombre, padre);
			go.AddComponent<UIButton>().onClick.Add(new EventDelegate(destino, metodo));
			return go;
		}

		/// <summary>n blank children named nombre0, nombre1..., each with a component T (a tween on a sprite, waiting).</summary>
		private static T[] Varios<T>(string nombre, GameObject padre, int n) where T : Component
		{
			T[] lista = new T[n];
			for (int i = 0; i < n; i++)
			{
				GameObject go = Nuevo(nombre + i, padre);
				if (typeof(UITweener).IsAssignableFrom(typeof(T)))
					go.AddComponent<UISprite>();
				lista[i] = go.AddComponent<T>();
				if (lista[i] is UITweener)
					((UITweener)(Component)lista[i]).enabled = false;
			}
			return lista;
		}

		/// <summary>The resource bar's icons, where the flying icons go, and the flying icon's template.</summary>
		private static void IconosRecursos(JugadorVista vista)
		{
			GameObject barra = vista.gameObject;
			vista.iconoMoneda = Con<UISprite>("IconoMoneda", barra);
			vista.iconoPiedra = Con<UISprite>("IconoPiedra", barra);
			vista.iconoMonedaPremium = Con<UISprite>("IconoMonedaPremium", barra);
			vista.iconoVida = Con<UISprite>("IconoVida", barra);
			// A prefab: its alpha tween calls FinAparecer at each end, its float FinFlotar.
			Resources.Registrar("IconoVolador", () =>
			{
				IconoVolador i = Con<IconoVolador>("IconoVolador", null);
				i.sprite = i.gameObject.AddComponent<UISprite>();
				i.startTween = Parado(i.gameObject.AddComponent<TweenAlpha>(), i, "FinAparecer");
				i.scaleTween = Parado(i.gameObject.AddComponent<TweenScale>());
				i.flotaTween = Parado(i.gameObject.AddComponent<TweenPosition>(), i, "FinFlotar");
				i.particulas = i.gameObject.AddComponent<ParticleSystem>();
				return i.gameObject;
			});
			IconoVolador icono = ((GameObject)Resources.Load("IconoVolador")).GetComponent<IconoVolador>();
			vista.iconoVolador = icono;
		}

		private static MusicController Musica(string nombre, GameObject padre)
		{
			GameObject go = Nuevo(nombre, padre);
			go.AddComponent<AudioSource>().clip = new AudioClip { length = 30f };
			return go.AddComponent<MusicController>();
		}

		/////////////////////////////////////////////////////////////////////////
		// Start

		private static void Inicio()
		{
			Nuevo("WebServices", null).AddComponent<WebServices>();
			Nuevo("AnalyticsApi", null).AddComponent<AnalyticsApi>();
			Carga();

			// MenuInicio keeps its grandparent across the load.
			GameObject anclaInicio = Nuevo("Camera", Nuevo("UI Inicio", null));
			MenuInicio menu = Con<MenuInicio>("MenuInicio", anclaInicio);
			GameObject o = menu.gameObject;
			menu.oContenedor = Nuevo("Contenedor", o);
			menu.textoCargando = Texto("TextoCargando", menu.oContenedor);
			menu.tweenTextoCargando = menu.textoCargando.GetComponent<TweenAlpha>();
			menu.barraProgreso = Con<UIProgressBar>("BarraProgreso", menu.oContenedor);
			menu.oFondoOscuro = Nuevo("FondoOscuro", o);
			// The stone walls and the spinner whose textures the HD art replaces (AssetBundleLoading).
			menu.texturasMuro = new[] { Con<UITexture>("MuroPiedra", o) };
			menu.rosco = Con<UITexture>("Rosco", o);
			menu.musicaInicial = Musica("MusicaInicial", o);
			menu.sonidoFlash = Con<AudioSource>("SonidoFlash", o);
			// The white flash: a colour tween to white, then an alpha tween that uncovers the screen.
			GameObject flash = Nuevo("FlashBlanco", o, false);
			flash.AddComponent<UISprite>();
			menu.tweenColorFlashBlanco = Parado(flash.AddComponent<TweenColor>(), menu, "OnTweenColorFlashBlancoAcabado");
			menu.tweenAlphaFlashBlanco = Parado(flash.AddComponent<TweenAlpha>(), menu, "OnTweenAlphaFlashBlancoAcabado");
			menu.tweenAlphaFlashBlanco.from = 1f;
			menu.tweenAlphaFlashBlanco.to = 0f;
			GameObject flashFinal = Nuevo("FlashBlancoFinal", o, false);
			flashFinal.AddComponent<UISprite>();
			menu.tweenAlphaFlashBlancoFinal = Parado(flashFinal.AddComponent<TweenAlpha>(), menu, "OnTweenAlphaFlashBlancoFinalAcabado");
			menu.tweenAlphaFlashBlancoFinal.from = 0f;
		}

		/// <summary>The loading walls, kept across loads (WidgetCargando keeps its grandparent).</summary>
		private static void Carga()
		{
			WidgetCargando w = Con<WidgetCargando>("WidgetCargando", Nuevo("Camera", Nuevo("UI WidgetCargando", null)));
			GameObject o = w.gameObject;
			w.tweenParedSuperior = Tween<TweenPosition>("ParedSuperior", o, w, "OnTweenParedSuperiorFinished");
			w.tweenParedSuperior.from = new Vector3(0f, 720f, 0f);
			w.tweenParedInferior = Tween<TweenPosition>("ParedInferior", o);
			w.tweenParedInferior.from = new Vector3(0f, -720f, 0f);
			w.referenciaParedSuperiorVs = Nuevo("ReferenciaParedSuperiorVs", o).transform;
			w.referenciaParedInferiorVs = Nuevo("ReferenciaParedInferiorVs", o).transform;
			w.referenciaParedSuperiorCerrada = Nuevo("ReferenciaParedSuperiorCerrada", o).transform;
			w.referenciaParedInferiorCerrada = Nuevo("ReferenciaParedInferiorCerrada", o).transform;
			w.tweenLogo = Tween<TweenAlpha>("Logo", o);
			w.textoCargando = Texto("TextoCargando", o);
			w.textoCargandoVs = Texto("TextoCargandoVs", o);
			w.tweenIconoCargandoVs = Tween<TweenAlpha>("IconoCargandoVs", o, w, "OnTweenIconoCargandoVsFinished");
			w.oBloqueoClicks = Nuevo("BloqueoClicks", o);
			w.escenaIntermedia = INTERMEDIA;
			w.textoSuperior = Texto("TextoSuperior", o);
			w.tweenTextoSuperior = w.textoSuperior.GetComponent<TweenAlpha>();
			w.musica = Musica("MusicaCarga", o);
			w.efectoAbrir = Con<AudioSource>("EfectoAbrir", o);
			w.efectoCerrar = Con<AudioSource>("EfectoCerrar", o);
		}

		/////////////////////////////////////////////////////////////////////////
		// Management

		private static void Gestion()
		{
			GameObject camara = Nuevo("Camera", Nuevo("RootNGUI", null));
			camara.transform.parent.gameObject.AddComponent<UIRoot>();

			// The city's 2D camera and the tk2d input.
			GameObject tk2d = Nuevo("tk2dCamera", null);
			tk2d.AddComponent<tk2dCamera>();
			tk2d.AddComponent<tk2dUICamera>();
			CamaraMovimiento camaraMovimiento = tk2d.AddComponent<CamaraMovimiento>();
			Nuevo("tk2dUIManager", null).AddComponent<tk2dUIManager>();
			Nuevo("AudioCollection", null).AddComponent<AudioCollection>();
			Musica("_MusicaLogin", null);

			// The resource bar and the menu buttons.
			GameObject recursos = Nuevo("InterfazRecursos", camara);
			JugadorControlador jugador = recursos.AddComponent<JugadorControlador>();
			JugadorVista vista = recursos.AddComponent<JugadorVista>();
			jugador.vista = vista;
			Campos(vista, "tween", "textoMonedas", "barraProgresoMaximoMonedas", "textoMaximoMonedas", "textoPiedras",
				"barraProgresoMaximoPiedras", "textoMaximoPiedras", "textoMonedasPremium", "textoVidas",
				"tweenBotonAjustes", "tweenBotonChat", "tweenBotonRanking", "tweenBotonRegistroDefensa", "tweenBotonMisiones",
				"oIconoNotificacionMision", "tweenBotonLogros", "tweenBotonRetos", "oIconoNotificacionesLogros",
				"textoNotificacionesLogros", "tweenBotonArena", "textoBotonArena", "tweenBotonCampanya", "textoBotonCampanya",
				"tweenBotonSaquear", "textoBotonSaquear", "tweenBotonSurvival", "textoBotonSurvival", "tweenBotonTienda",
				"textoBotonTienda", "oBrilloBotonTienda", "tweenBotonVideo", "tweenBotonAltar", "textoBotonAltar",
				"textoRequerimientoNivelBotonSaquear", "widgetBotonSaquear", "botonesModosJuego");
			vista.datosJugador = Con<WidgetDatosJugador>("DatosJugador", recursos);
			Campos(vista.datosJugador, "avatar", "textoNombre", "textoElo", "textoNivelCiudad", "tween");
			vista.popupActualizacionRequerida = Popup<PopupActualizacionRequerida>("PopupActualizacionRequerida", camara,
				"titulo", "textoBotonActualizar");
			Campos(vista.popupActualizacionRequerida, "tween", "oBloqueoClicks");
			vista.popupConectarFacebook = Popup<PopupConectarFacebook>("PopupConectarFacebook", camara,
				"titulo", "textoDescripcion", "textoRecompensa", "textoBoton");
			vista.popupValorarJuego = Popup<PopupValorarJuego>("PopupValorarJuego", camara,
				"titulo", "subtitulo", "textoBotonSi", "textoBotonLuego", "textoBotonNo");
			vista.popupOfertaEspecial = Popup<PopupOfertaEspecial>("PopupOfertaEspecial", camara, "efectoIcono");
			vista.menuLoginSimple = Login(camara);

			// The tutorial: its controller and the advisors' dialogue.
			GameObject panelTutorial = Nuevo("PanelTutorial", camara);
			panelTutorial.AddComponent<UIPanel>();
			Campos(Con<UITutorial>("UITutorial", panelTutorial), "avatarIzquierda", "animacionAvatarIzquierda",
				"animacionBocadilloIzquierda", "expresionAvatarIzquierda", "animacionBocadilloIzquierdaCambio", "textoIzquierda",
				"avatarDerecha", "animacionAvatarDerecha", "animacionBocadilloDerecha", "expresionAvatarDerecha",
				"animacionBocadilloDerechaCambio", "textoDerecha", "flechaIndicadora", "animacionAparecer",
				"pulsaAquiDerecha", "pulsaAquiIzquierda");
			TutorialControlador tutorial = Con<TutorialControlador>("TutorialControlador", null);
			Campos(tutorial, "oBloqueoClicks", "oBloqueoClicksConContinuar");
			tutorial.jugador = jugador;
			tutorial.camara = camaraMovimiento;

			InicializacionGestion gestion = Con<InicializacionGestion>("InicializacionGestion", null);
			gestion.jugador = jugador;
			gestion.botonOfertaEspecial = Con<BotonOfertaEspecial>("BotonOfertaEspecial", camara);
			Campos(gestion.botonOfertaEspecial, "textoOferta", "textoTiempoRestante", "oContenedor", "marco");
			gestion.botonOfertaEspecial.popupOfertaEspecial = vista.popupOfertaEspecial;

			// Shared by the areas: the back key's stack, the purchases in gems, the wait popup, the
			// cameras (the city's tk2d one is the main one; the NGUI one anchors the tutorial's arrow),
			// the flying icons' NGUI camera, the flash, the city's music, the resource bar's icons.
			Nuevo("GestionBotonAtras", null).AddComponent<GestionBotonAtras>();
			Nuevo("GestionPeticionesComprar", null).AddComponent<GestionPeticionesComprar>();
			jugador.popupEspera = Popup<PopupEspera>("PopupEspera", camara, "bloqueoClicks", "textoExplicacion", "tweenBotonCerrar", "tweenIconoCargando");
			jugador.popupEspera.tween = Parado(jugador.popupEspera.oContenedor.AddComponent<TweenAlpha>(), jugador.popupEspera, "OnPopupTweenFinished");
			Boton("BotonCerrar", jugador.popupEspera.tweenBotonCerrar.gameObject, jugador.popupEspera, "Cerrar");
			tk2d.tag = "MainCamera";
			tk2d.AddComponent<Camera>();
			camara.AddComponent<Camera>();
			camara.AddComponent<UICamera>();
			Con<Camera>("CamaraGestionNGUI", camara.transform.parent.gameObject);
			Tween<TweenAlpha>("FlashGeneral", camara);
			Musica("_Musica", null);
			IconosRecursos(vista);

			GestionCiudad(camara, jugador);
			GestionTienda(camara, jugador);
			GestionBatalla(camara, jugador);
			GestionEnLinea(camara, jugador);
			GestionSaqueos(camara, jugador);
			GestionClanes(camara, jugador);
			GestionProgreso(camara, jugador);
			GestionOtras(camara, jugador);
			Ausentes(camara, jugador);
		}

		/// <summary>The popups JugadorControlador looks up by name (InicializarReferenciasPopups) and the city's buildings link.</summary>
		private static readonly string[] POPUPS_POR_NOMBRE = { "PopupArena", "PopupLogros", "PopupMision", "PopupOpciones", "PopupRanking",
			"PopupTiendaGeneral", "PopupTiendaGemas", "PopupTiendaOro", "PopupTiendaPiedra", "PopupTiendaVidas", "PopupCambiarSkin", "PopupReto",
			"PopupTiendaConsumibles", "PopupCampaign", "PopupEdificioSaqueos", "PopupRegistroDefensa", "PopupAyudaEscudoSaqueos", "PopupEdificioClan" };

		/// <summary>
		/// Once every area has added its part: the popups that no area builds, which the resource bar asks
		/// whether they show (JugadorVista.MostrandoPopup), the start-up chain and the buildings reach, or
		/// JugadorControlador looks up by name. Blank: the fields' ones switched off, those found by name with
		/// their script disabled, so that nothing of them runs and they never show.
		/// </summary>
		private static void Ausentes(GameObject camara, JugadorControlador jugador)
		{
			foreach (Component c in new Component[] { jugador.vista, jugador, InicializacionGestion.GetInstance() })
			{
				foreach (FieldInfo f in c.GetType().GetFields())
				{
					Type tipo = f.FieldType;
					if ((f.GetValue(c) as UnityEngine.Object) == null && typeof(Component).IsAssignableFrom(tipo) && !tipo.IsAbstract
						&& (tipo.Name.StartsWith("Popup") || tipo.GetProperty("EstaMostrandose") != null))
						f.SetValue(c, Nuevo(f.Name, camara, false).AddComponent(tipo));
				}
			}
			foreach (string nombre in POPUPS_POR_NOMBRE)
			{
				if (GameObject.Find(nombre) == null)
					((MonoBehaviour)Nuevo(nombre, camara).AddComponent(Array.Find(typeof(JugadorControlador).Assembly.GetTypes(), t => t.Name == nombre))).enabled = false;
			}
			// The raids' and the clan's popups that an unbuilt building's popup refreshes.
			PopupEdificioSimple simple = GameObject.Find("PopupEdificioSimple").GetComponent<PopupEdificioSimple>();
			simple.popupEdificioSaqueos = GameObject.Find("PopupEdificioSaqueos").GetComponent<PopupEdificioSaqueos>();
			simple.popupEdificioClan = GameObject.Find("PopupEdificioClan").GetComponent<PopupEdificioClan>();
		}

		/// <summary>The name and avatar screen; its button and its tween call back as the inspector sets them.</summary>
		private static MenuLogin Login(GameObject padre)
		{
			MenuLogin menu = Popup<MenuLogin>("MenuLogin", padre);
			Campos(menu, "tween", "tweenAlpha", "oBloqueoClicks");
			menu.tween.onFinished.Add(new EventDelegate(menu, "OnPopupTweenFinished"));
			GameObject o = menu.oContenedor;
			menu.tituloElegirNombre = Con<UILabel>("TituloElegirNombre", o);
			menu.textoError = Con<UILabel>("TextoError", o);
			menu.inputNombre = Con<UIInput>("InputNombre", o);
			menu.inputNombre.label = Con<UILabel>("Label", menu.inputNombre.gameObject);
			menu.oBotonContinuar = Nuevo("BotonContinuar", o);
			menu.oBotonContinuar.AddComponent<UIButton>().onClick.Add(new EventDelegate(menu, "Continuar"));
			menu.textoBotonContinuar = Con<UILabel>("Label", menu.oBotonContinuar);
			menu.oIconoCargando = Nuevo("IconoCargando", o, false);
			// Four avatars to choose from (skins 0 to 3; 4 and 5 come with the special offers).
			SelectorAvatar selector = Con<SelectorAvatar>("SelectorAvatar", o);
			Campos(selector, "spriteAvatarActual", "grid", "tweenMarcoAvatarSeleccionado");
			selector.botonesAvatar = new BotonAvatar[4];
			for (int i = 0; i < selector.botonesAvatar.Length; i++)
			{
				selector.botonesAvatar[i] = Con<BotonAvatar>("Avatar" + i, selector.grid.gameObject);
				selector.botonesAvatar[i].spriteAvatar = selector.botonesAvatar[i].gameObject.AddComponent<UISprite>();
			}
			menu.selectorAvatar = selector;
			return menu;
		}
	}
}
