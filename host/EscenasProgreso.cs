// What progress adds to the Management scene: the rankings popup and its rows, the mission popup, the
// achievements popup with its badges, the options popup, the linking buttons (WidgetConectaCon), the
// rating and feedback popups, the in-game notifications and the tutorial's continue button and the
// buttons its last steps point at. Only what these paths dereference, blank; the buttons and tweens
// call back as the inspector sets them.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using zaltanix.osiris;
using zaltanix.osiris.almacen;
using zaltanix.osiris.estadisticas;
using zaltanix.osiris.gestion;
using zaltanix.util;
using MonoBehaviour = UnityEngine.MonoBehaviour;

namespace Host
{
	public static partial class Escenas
	{
		/// <summary>Rows of the rankings' list, reused as it scrolls (DietScroller).</summary>
		private const int FILAS_RANKING = 8;

		static partial void GestionProgreso(GameObject camara, JugadorControlador jugador)
		{
			JugadorVista vista = jugador.vista;
			// The bar's fields no area has set.
			Rellenar(vista, vista.gameObject);
			PopupEspera espera = jugador.popupEspera;

			// The menu's buttons.
			Boton(vista.tweenBotonRanking.gameObject, "BotonRanking", jugador, "MostrarRanking");
			Boton(vista.tweenBotonMisiones.gameObject, "BotonMisiones", jugador, "MostrarMisiones");
			Boton(vista.tweenBotonLogros.gameObject, "BotonLogros", jugador, "MostrarLogros");
			Boton(vista.tweenBotonAjustes.gameObject, "BotonAjustes", jugador, "MostrarOpciones");

			Ranking(camara);
			Mision(camara);
			Logros(camara);
			Opciones(camara);
			ConectaCon(vista.menuLoginSimple, espera);
			Valorar(vista, espera);
			Notificaciones(camara);
			Tutorial(camara, vista);
		}

		/////////////////////////////////////////////////////////////////////////
		// Helpers

		/// <summary>
		/// Fills the unset public fields of c whose type is the engine's or a plug-in's (labels, sprites,
		/// tweens, widgets, objects) with blank children named after them; the game's own components
		/// (other popups) are left to whoever builds them.
		/// </summary>
		private static void Rellenar(Component c, GameObject padre)
		{
			Assembly juego = typeof(JugadorControlador).Assembly;
			List<string> campos = new List<string>();
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				Type tipo = f.FieldType;
				bool objeto = tipo == typeof(GameObject) || tipo == typeof(Transform);
				if (!objeto && (!typeof(Component).IsAssignableFrom(tipo) || tipo.Assembly == juego || (tipo.IsAbstract && !typeof(UITweener).IsAssignableFrom(tipo))))
					continue;
				if (f.GetValue(c) as UnityEngine.Object == null)
					campos.Add(f.Name);
			}
			CamposEn(padre, c, campos.ToArray());
		}

		/// <summary>A child with a button that calls metodo on destino (or the object itself when it is one).</summary>
		private static GameObject Boton(GameObject padre, string nombre, MonoBehaviour destino, string metodo)
		{
			GameObject go = GameObject.Find(nombre);
			if (go == null)
				go = Nuevo(nombre, padre);
			go.AddComponent<UIButton>().onClick.Add(new EventDelegate(destino, metodo));
			return go;
		}

		private static void AlAcabar(UITweener tween, MonoBehaviour destino, string metodo)
		{
			tween.onFinished.Add(new EventDelegate(destino, metodo));
		}

		/// <summary>A popup built from its class: its panel, its container and its fields, filled blank.</summary>
		private static T PopupLleno<T>(string nombre, GameObject padre) where T : Component
		{
			T popup = Popup<T>(nombre, padre);
			Rellenar(popup, (GameObject)typeof(T).GetField("oContenedor").GetValue(popup));
			return popup;
		}

		/// <summary>The screen's click block, outside the container, faded in and out by its own tween.</summary>
		private static UIWidget Bloqueo(GameObject popup, out TweenAlpha tween)
		{
			GameObject go = Nuevo("bloqueoClicks", popup, false);
			UIWidget bloqueo = go.AddComponent<UISprite>();
			bloqueo.alpha = 0f;
			tween = Parado(go.AddComponent<TweenAlpha>());
			tween.from = 0f;
			tween.to = 1f;
			return bloqueo;
		}

		/////////////////////////////////////////////////////////////////////////
		// Rankings

		private static void Ranking(GameObject camara)
		{
			PopupRanking popup = Popup<PopupRanking>("PopupRanking", camara);
			GameObject o = popup.oContenedor;
			popup.botonesTiposRanking = new BotonTipoRanking[(int)PopupRanking.TipoRanking.MAX_TIPORANKING];
			for (int i = 0; i < popup.botonesTiposRanking.Length; i++)
			{
				BotonTipoRanking boton = Con<BotonTipoRanking>("BotonRanking" + (PopupRanking.TipoRanking)i, o);
				Rellenar(boton, boton.gameObject);
				boton.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(boton, "Seleccionar"));
				popup.botonesTiposRanking[i] = boton;
			}
			popup.botonesCategoriasRanking = new BotonCategoriaRanking[(int)PopupRanking.CategoriaRanking.MAX_CATEGORIARANKING];
			for (int i = 0; i < popup.botonesCategoriasRanking.Length; i++)
			{
				BotonCategoriaRanking boton = Con<BotonCategoriaRanking>("BotonRanking" + (PopupRanking.CategoriaRanking)i, o);
				Rellenar(boton, boton.gameObject);
				boton.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(boton, "Seleccionar"));
				popup.botonesCategoriasRanking[i] = boton;
			}
			// The list: a scrolled panel, and in it the scroller with its rows, each a player's or a clan's.
			popup.scrollView = Con<UIScrollView>("ScrollViewRanking", o);
			popup.scrollView.gameObject.AddComponent<UIPanel>();
			GameObject lista = Nuevo("ListaRanking", popup.scrollView.gameObject);
			for (int i = 0; i < FILAS_RANKING; i++)
			{
				GameObject fila = Nuevo("FichaRanking" + i, lista);
				fila.AddComponent<Item>();
				FichaRanking ficha = fila.AddComponent<FichaRanking>();
				ficha.fichaRankingJugadores = Con<FichaRankingJugadores>("FichaRankingJugadores", fila);
				Rellenar(ficha.fichaRankingJugadores, ficha.fichaRankingJugadores.gameObject);
				ficha.fichaRankingClanes = Con<FichaRankingClanes>("FichaRankingClanes", fila);
				Rellenar(ficha.fichaRankingClanes, ficha.fichaRankingClanes.gameObject);
			}
			popup.scroller = lista.AddComponent<DietScroller>();
			Rellenar(popup, o);
			AlAcabar(popup.tween, popup, "OnPopupTweenFinished");
			Boton(o, "BotonCerrarRanking", popup, "Cerrar");
		}

		/////////////////////////////////////////////////////////////////////////
		// Missions

		private static void Mision(GameObject camara)
		{
			PopupMision popup = Popup<PopupMision>("PopupMision", camara);
			GameObject o = popup.oContenedor;
			popup.textosObjetivos = Varios<UILabel>("TextoObjetivo", o, 3);
			popup.oTicksObjectivos = new GameObject[3];
			for (int i = 0; i < 3; i++)
				popup.oTicksObjectivos[i] = Nuevo("TickObjetivo" + i, o);
			popup.textosRecompensas = Varios<UILabel>("TextoRecompensa", o, 3);
			popup.iconosRecompensas = Varios<UISprite>("IconoRecompensa", o, 3);
			Rellenar(popup, o);
			AlAcabar(popup.tween, popup, "OnPopupTweenFinished");
			Boton(popup.tweenScaleBotonCobrar.gameObject, "BotonCobrarMision", popup, "Cobrar");
			Boton(o, "BotonCerrarMision", popup, "Cerrar");
		}

		/////////////////////////////////////////////////////////////////////////
		// Achievements

		private static void Logros(GameObject camara)
		{
			PopupLogros popup = Popup<PopupLogros>("PopupLogros", camara);
			GameObject o = popup.oContenedor;
			popup.botonesTierLogro = new BotonTierLogro[(int)Logro.TipoTier.MAX_TIPOTIER];
			for (int i = 0; i < popup.botonesTierLogro.Length; i++)
			{
				BotonTierLogro boton = Con<BotonTierLogro>("BotonTierLogro" + (Logro.TipoTier)i, o);
				Rellenar(boton, boton.gameObject);
				boton.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(boton, "Seleccionar"));
				popup.botonesTierLogro[i] = boton;
			}
			popup.scrollView = Con<UIScrollView>("ScrollViewLogros", o);
			popup.scrollView.gameObject.AddComponent<UIPanel>();
			popup.grid = Con<UIGrid>("GridLogros", popup.scrollView.gameObject);
			popup.grid.maxPerLine = 3;
			// As many badges as the tier with the most achievements; named "1Logro"... as SeleccionarLogro reads them.
			int badges = 0;
			for (int t = 0; t < popup.botonesTierLogro.Length; t++)
				badges = Math.Max(badges, Array.FindAll(AlmacenLogros.logros, l => (int)l.Tier == t).Length);
			popup.widgetsLogros = new WidgetLogro[badges];
			for (int i = 0; i < badges; i++)
			{
				WidgetLogro w = Con<WidgetLogro>((i + 1) + "Logro", popup.grid.gameObject);
				Rellenar(w, w.gameObject);
				Boton(w.tweenScaleBotonCobrar.gameObject, "BotonCobrarLogro" + (i + 1), w, "Cobrar");
				w.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(w, "MostrarInfo"));
				popup.widgetsLogros[i] = w;
			}
			popup.popupLogro = Popup<PopupLogro>("PopupLogro", o);
			Rellenar(popup.popupLogro, popup.popupLogro.oContenedor);
			AlAcabar(popup.popupLogro.tween, popup.popupLogro, "OnPopupTweenFinished");
			Rellenar(popup, o);
			AlAcabar(popup.tween, popup, "OnPopupTweenFinished");
			Boton(o, "BotonCerrarLogros", popup, "Cerrar");
		}

		/////////////////////////////////////////////////////////////////////////
		// Options and linking

		private static void Opciones(GameObject camara)
		{
			PopupOpciones popup = PopupLleno<PopupOpciones>("PopupOpciones", camara);
			GameObject o = popup.oContenedor;
			AlAcabar(popup.tween, popup, "OnPopupTweenFinished");
			// The skin and shop popups are the city's and the shop's, when they are in the scene.
			popup.popupCambiarSkin = UnityEngine.Object.FindObjectOfType<PopupCambiarSkin>();
			popup.popupTiendaGeneral = UnityEngine.Object.FindObjectOfType<PopupTiendaGeneral>();
			Boton(o, "BotonMusica", popup, "ToggleMusica");
			Boton(o, "BotonSonido", popup, "ToggleSonido");
			Boton(o, "BotonTutorialPVP", popup, "IniciarTutorialPVP");
			Boton(o, "BotonCambiarSkin", popup, "CambiarSkin");
			popup.oBotonFacebook.AddComponent<UIButton>().onClick.Add(new EventDelegate(popup, "ConectarConFacebook"));
			popup.oBotonGameCenter.AddComponent<UIButton>().onClick.Add(new EventDelegate(popup, "ConectarConGameCenter"));
			popup.oBotonGooglePlay.AddComponent<UIButton>().onClick.Add(new EventDelegate(popup, "ConectarConGooglePlay"));
			popup.oBotonGameCircle.AddComponent<UIButton>().onClick.Add(new EventDelegate(popup, "ConectarConGameCircle"));
			Boton(o, "BotonCerrarOpciones", popup, "Cerrar");

			// The Facebook popup that the options' button opens: its other fields, and its buttons.
			PopupConectarFacebook facebook = UnityEngine.Object.FindObjectOfType<PopupConectarFacebook>();
			Rellenar(facebook, facebook.oContenedor);
			AlAcabar(facebook.tween, facebook, "OnPopupTweenFinished");
			Boton(facebook.textoBoton.gameObject, "BotonConectarFacebook", facebook, "Conectar");
			Boton(facebook.tweenScaleBotonCerrar.gameObject, "BotonCerrarConectarFacebook", facebook, "Cerrar");
		}

		/// <summary>The linking buttons of the name screen.</summary>
		private static void ConectaCon(MenuLogin menu, PopupEspera espera)
		{
			WidgetConectaCon widget = Con<WidgetConectaCon>("WidgetConectaCon", menu.oContenedor);
			Rellenar(widget, widget.gameObject);
			widget.menuLogin = menu;
			widget.popupEspera = espera;
			widget.oBotonFacebook.AddComponent<UIButton>().onClick.Add(new EventDelegate(widget, "ConectarConFacebook"));
			widget.oBotonGameCenter.AddComponent<UIButton>().onClick.Add(new EventDelegate(widget, "ConectarConGameCenter"));
			widget.oBotonGooglePlay.AddComponent<UIButton>().onClick.Add(new EventDelegate(widget, "ConectarConGooglePlay"));
			widget.oBotonGameCircle.AddComponent<UIButton>().onClick.Add(new EventDelegate(widget, "ConectarConGameCircle"));
		}

		/////////////////////////////////////////////////////////////////////////
		// Rating and feedback

		private static void Valorar(JugadorVista vista, PopupEspera espera)
		{
			PopupValorarJuego popup = vista.popupValorarJuego;
			popup.bloqueoClicks = Bloqueo(popup.gameObject, out popup.tweenBloqueoClicks);
			Rellenar(popup, popup.oContenedor);
			AlAcabar(popup.tweenBloqueoClicks, popup, "OnPopupTweenFinished");
			Boton(popup.textoBotonSi.gameObject, "BotonValorarSi", popup, "Valorar");
			Boton(popup.textoBotonLuego.gameObject, "BotonValorarLuego", popup, "MostrarLuego");
			Boton(popup.textoBotonNo.gameObject, "BotonValorarNo", popup, "Rechazar");

			PopupEnviarFeedback feedback = Popup<PopupEnviarFeedback>("PopupEnviarFeedback", vista.popupValorarJuego.transform.parent.gameObject);
			feedback.bloqueoClicks = Bloqueo(feedback.gameObject, out feedback.tweenBloqueoClicks);
			Rellenar(feedback, feedback.oContenedor);
			AlAcabar(feedback.tweenBloqueoClicks, feedback, "OnPopupTweenFinished");
			AlAcabar(feedback.tweenAlphaBocadillo, feedback, "OnBocadilloTweenFinished");
			Boton(feedback.textoBotonSi.gameObject, "BotonEnviarFeedback", feedback, "EnviarFeedback");
			Boton(feedback.textoBotonNo.gameObject, "BotonNoEnviarFeedback", feedback, "Cerrar");
			vista.popupEnviarFeedback = feedback;
			feedback.popupEspera = espera;
			popup.popupEnviarFeedback = feedback;
		}

		/////////////////////////////////////////////////////////////////////////
		// Notifications

		private static void Notificaciones(GameObject camara)
		{
			PopupNotificacionIngame popup = Popup<PopupNotificacionIngame>("PopupNotificacionIngame", camara);
			Rellenar(popup, popup.oContenedor);
			popup.desplazamientoWidgetMostradoY = 80f;
			popup.boton = popup.contenedor.gameObject.AddComponent<UIButton>();
			popup.boton.onClick.Add(new EventDelegate(popup, "ActivarNotificacion"));
			AlAcabar(popup.tween, popup, "OnPopupTweenFinished");

			InicializacionGestion gestion = InicializacionGestion.GetInstance();
			gestion.notificacionRatearJuego = Con<NotificacionRatearJuego>("NotificacionRatearJuego", null);
			gestion.notificacionLikeFacebook = Con<NotificacionLikeFacebook>("NotificacionLikeFacebook", null);
			gestion.notificacionFollowTwitter = Con<NotificacionFollowTwitter>("NotificacionFollowTwitter", null);
		}

		/////////////////////////////////////////////////////////////////////////
		// Tutorial

		/// <summary>
		/// The arrow's anchor, the advisors' taps (the dialogue's and the click block's that lets them
		/// through), and the menu buttons that its last steps point at (54 to 56), blank unless the
		/// arena, the campaign or the chat made them.
		/// </summary>
		private static void Tutorial(GameObject camara, JugadorVista vista)
		{
			TutorialControlador tutorial = UnityEngine.Object.FindObjectOfType<TutorialControlador>();
			// The arrow keeps itself over a point of the city (tk2d's camera) on the screen (NGUI's).
			UITutorial ui = UnityEngine.Object.FindObjectOfType<UITutorial>();
			AnclaNGUI2dToolkitPosition ancla = ui.flechaIndicadora.GetComponent<AnclaNGUI2dToolkitPosition>();
			if (ancla == null)
			{
				ancla = ui.flechaIndicadora.AddComponent<AnclaNGUI2dToolkitPosition>();
				ancla.sprite = ui.flechaIndicadora.GetComponent<UISprite>() ?? ui.flechaIndicadora.AddComponent<UISprite>();
				ancla.Camara2dToolkit = GameObject.Find("tk2dCamera").GetComponent<tk2dCamera>();
				ancla.CamaraNGUI = camara.GetComponent<UICamera>();
			}
			Boton(tutorial.oBloqueoClicksConContinuar, "BotonContinuarTutorial", tutorial, "OnBotonContinuarClick");
			Boton(ui.pulsaAquiDerecha, "PulsaAquiDerecha", tutorial, "OnBotonContinuarClick");
			Boton(ui.pulsaAquiIzquierda, "PulsaAquiIzquierda", tutorial, "OnBotonContinuarClick");
			if (GameObject.Find("BotonArena") == null)
				Nuevo("BotonArena", vista.tweenBotonArena.gameObject);
			if (GameObject.Find("BotonCampanya") == null)
				Nuevo("BotonCampanya", vista.tweenBotonCampanya.gameObject);
			if (GameObject.Find("BotonChat") == null)
				Nuevo("BotonChat", vista.tweenBotonChat.gameObject);
		}
	}
}
