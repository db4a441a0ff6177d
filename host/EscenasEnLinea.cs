// Online battles in the Management scene (see Escenas.cs): the network controller kept across loads
// (PhotonNetworkController, Photon and its chat), the arena button and popups (PopupArena,
// PopupEscaramuza, PopupBatallaEpica), the versus screen kept with the loading walls (WidgetVs) and the
// friend challenge notice (PopupAviso). Blank, with the inspector callbacks wired; the shared popups they
// point to (PopupTiendaVidas, GestionBotonAtras) are the shop's and the scene's.
using UnityEngine;
using zaltanix.osiris;
using zaltanix.osiris.almacen;
using zaltanix.osiris.gestion;
using MonoBehaviour = UnityEngine.MonoBehaviour;

namespace Host
{
	public static partial class Escenas
	{
		/// <summary>Seconds of the versus screen before the battle loads (its tween's length).</summary>
		public const float SEGUNDOS_VS = 3f;

		static partial void EscenasEnLinea()
		{
			Motor.RegistrarEscena("Gameplay", () =>
			{
				EscenaGameplay();
				GameplayEnLinea();
			});
			// The online maps are levels of the campaigns too: played online, their scene is a multiplayer one.
			foreach (string nivel in GeneralConfig.NIVELES_MULTIPLAYER)
				Motor.RegistrarEscena(nivel, () =>
				{
					CondicionesPartida.enumTipoPartida tipo = CondicionesPartida.GetInstance().TipoPartida;
					Nivel(tipo == CondicionesPartida.enumTipoPartida.ESCARAMUZA || tipo == CondicionesPartida.enumTipoPartida.EPICA || tipo == CondicionesPartida.enumTipoPartida.AMIGOS);
				});
			Motor.RegistrarEscena("escenario-pvp-tutorial", NivelTutorialPvp);
		}

		/// <summary>
		/// The PvP tutorial's level (as WidgetVs.IniciarTutorialPvp names it), built as the campaign levels are
		/// (Escenario, a tower slot each), played locally against the bot's script: its "_Escenario" holds
		/// ScriptTutorialMultiplayer with the marks its camera moves to and points at, and the battle's interface
		/// the advisors' dialogue (the tutorial level's) and the rival's lives ("Vidas2"). The script's end starts
		/// the battle and the bot's script, so neither starts by itself and the level has no phases (whose Init would).
		/// </summary>
		private static void NivelTutorialPvp()
		{
			zaltanix.osiris.gameplay.GameplayInfo info = Escenario();
			GameObject escenario = info.gameObject;
			info.tipoEscenario = zaltanix.osiris.gameplay.GameplayController.enumTipoJuego.Local;
			info.autoIniciarScript = false;
			info.torresJugador1 = new[] { Torre("Torre1_0", escenario, new Vector3(6f, 2f, 0f)) };
			info.torresJugador2 = new[] { Torre("Torre2_0", escenario, new Vector3(6f, 22f, 0f)) };
			info.oleadas = Oleadas("Oleadas", escenario, new zaltanix.osiris.gameplay.Oleada[0]);

			zaltanix.osiris.gameplay.ScriptTutorialMultiplayer script = escenario.AddComponent<zaltanix.osiris.gameplay.ScriptTutorialMultiplayer>();
			Campos(script, "posicionInicialCamara", "posicionRivalCamara", "posicionPortalesEnemigo", "posicionPortalesJugador",
				"posicionEnemigosNeutrales", "puntoLlegadaUnidades", "puntoLlegadaUnidadesRivales");
			// The players' spots, the portals at the path's start, the neutral ground between them, the path's ends.
			script.posicionRivalCamara.transform.position = script.posicionPortalesEnemigo.transform.position = info.posicionJugador2.transform.position;
			script.posicionEnemigosNeutrales.transform.position = new Vector3(6f, 10f, 0f);
			script.puntoLlegadaUnidades.transform.position = script.puntoLlegadaUnidadesRivales.transform.position = CAMINO[CAMINO.Length - 1];

			GameplayTutorial();
			Nuevo("Vidas2", GameObject.Find("MarcadorJugador2"));
			escenario.SetActive(true);
		}

		/// <summary>
		/// The online battle's parts of the Gameplay scene: NetworkGameplay, at the scene's root where the
		/// rival's RPCs find it by its path, and the avatars and swords of the online results.
		/// </summary>
		private static void GameplayEnLinea()
		{
			if (Object.FindObjectOfType<zaltanix.osiris.gameplay.NetworkGameplay>() == null)
				Nuevo("NetworkGameplay", null).AddComponent<zaltanix.osiris.gameplay.NetworkGameplay>();
			zaltanix.osiris.gameplay.UIResultado resultado = Object.FindObjectOfType<zaltanix.osiris.gameplay.UIResultado>();
			if (resultado.avatares == null)
				resultado.avatares = Varios<UISprite>("AvatarResultado", resultado.Resultado, 2);
			if (resultado.animacionEspadas == null)
				resultado.animacionEspadas = new TweenPosition[0];
			// What each player chose at the end (a rematch or the menu), in its bubble.
			foreach (GameObject bocadillo in Object.FindObjectOfType<zaltanix.osiris.gameplay.UIGeneral>().resultadoBocadillo)
				if (bocadillo.transform.FindChild("IconoMenu") == null)
				{
					Nuevo("IconoRetar", bocadillo);
					Nuevo("IconoMenu", bocadillo);
				}
			// The units' category that an online battle opens once its countdown ends.
			zaltanix.osiris.gameplay.MenuUnidades menu = Object.FindObjectOfType<zaltanix.osiris.gameplay.MenuUnidades>();
			if (menu != null && GameObject.Find("BotonCategoriaUnidad2") == null)
			{
				zaltanix.osiris.gameplay.BotonCategoriaUnidad categoria = Con<zaltanix.osiris.gameplay.BotonCategoriaUnidad>("BotonCategoriaUnidad2", menu.gameObject);
				categoria.selector = Nuevo("Selector", menu.gameObject);
				categoria.botones = new GameObject[0];
			}
		}

		static partial void GestionEnLinea(GameObject camara, JugadorControlador jugador)
		{
			// Kept across loads: a second one destroys itself (its Awake); the versus screen stays with the
			// loading walls, so only the first Management makes it.
			Nuevo("PhotonNetworkController", null).AddComponent<PhotonNetworkController>();
			if (Object.FindObjectOfType<WidgetVs>() == null)
				Vs();

			// The friend challenge: its panel is the popup's parent.
			GameObject panelAviso = Nuevo("PanelAviso", camara);
			panelAviso.AddComponent<UIPanel>();
			PopupAviso aviso = Con<PopupAviso>("PopupAviso", panelAviso);
			Campos(aviso, "oContenedor");
			CamposEn(aviso.oContenedor, aviso, "textoNombre", "textoAviso", "tweenFicha", "oBloqueoClicks");
			aviso.tweenFicha.from = new Vector3(0f, 300f, 0f);
			aviso.tweenFicha.onFinished.Add(new EventDelegate(aviso, "OnTweenFichaFinished"));
			aviso.oBotonAceptar = Boton("BotonAceptarReto", aviso.oContenedor, aviso, "Aceptar");
			aviso.oBotonDenegar = Boton("BotonDenegarReto", aviso.oContenedor, aviso, "Denegar");
			jugador.vista.popupAviso = aviso;

			PopupConfirmacionSimple confirmacion = Confirmacion(camara);
			PopupArena arena = Popup<PopupArena>("PopupArena", camara, "tituloArena", "textoDescripcionArena",
				"tituloBatallaEpica", "textoDescripcionBatallaEpica", "tituloEscaramuza", "textoDescripcionEscaramuza",
				"oIndicadorBloqueadoBatallaEpica", "textoRequerimientoNivelBatallaEpica");
			Campos(arena, "tween", "bloqueoClicks");
			arena.tween.onFinished.Add(new EventDelegate(arena, "OnPopupTweenFinished"));
			Boton("BotonBatallaEpica", arena.oContenedor, arena, "IniciarBatallaEpica");
			Boton("BotonEscaramuza", arena.oContenedor, arena, "IniciarEscaramuza");
			Boton("BotonCerrarArena", arena.oContenedor, arena, "Cerrar");

			arena.popupEscaramuza = Popup<PopupEscaramuza>("PopupEscaramuza", camara, "titulo", "textoDescripcion",
				"textoBotonBuscarPartida", "textoExplicacionRanking", "textoSinCoste");
			Campos(arena.popupEscaramuza, "tween", "bloqueoClicks");
			arena.popupEscaramuza.tween.onFinished.Add(new EventDelegate(arena.popupEscaramuza, "OnPopupTweenFinished"));
			arena.popupEscaramuza.popupConfirmacionSimple = confirmacion;
			Boton("BotonBuscarEscaramuza", arena.popupEscaramuza.oContenedor, arena.popupEscaramuza, "BuscarPartida");
			Boton("BotonCerrarEscaramuza", arena.popupEscaramuza.oContenedor, arena.popupEscaramuza, "Cerrar");

			arena.popupBatallaEpica = Popup<PopupBatallaEpica>("PopupBatallaEpica", camara, "titulo", "textoDescripcion",
				"tituloElo", "textoElo", "textoBotonBuscarPartida", "tituloCoste", "textoCantidadCoste", "medalla", "textoLiga");
			Campos(arena.popupBatallaEpica, "tween", "bloqueoClicks");
			arena.popupBatallaEpica.tween.onFinished.Add(new EventDelegate(arena.popupBatallaEpica, "OnPopupTweenFinished"));
			arena.popupBatallaEpica.popupConfirmacionSimple = confirmacion;
			arena.popupBatallaEpica.popupTiendaVidas = Object.FindObjectOfType<PopupTiendaVidas>();
			Boton("BotonBuscarEpica", arena.popupBatallaEpica.oContenedor, arena.popupBatallaEpica, "BuscarPartida");
			Boton("BotonCerrarEpica", arena.popupBatallaEpica.oContenedor, arena.popupBatallaEpica, "Cerrar");

			// The menu's arena button, unless the city has wired it.
			if (jugador.vista.tweenBotonArena.GetComponent<UIButton>() == null)
				jugador.vista.tweenBotonArena.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(jugador, "MostrarArena"));
		}

		/// <summary>The versus screen, beside the loading walls and kept with them.</summary>
		private static void Vs()
		{
			WidgetVs vs = Con<WidgetVs>("WidgetVs", WidgetCargando.GetInstance().transform.parent.gameObject);
			Campos(vs, "titulo", "oIconoBatallaEpica", "oIconoEscaramuza", "oIconoSaqueo", "avatarJugador1", "textoNombreJugador1",
				"textoEloJugador1", "textoNivelCiudadJugador1", "oIndicadorEloJugador1", "avatarJugador2", "textoNombreJugador2",
				"textoEloJugador2", "textoNivelCiudadJugador2", "oIndicadorEloJugador2", "oBotin", "tituloBotin", "textoBotin",
				"oDerrota", "tituloDerrota", "textoDerrotaElo", "textoDerrotaVidas", "oWidgets", "oFondo", "tweenBotonCerrar",
				"efectoOponenteEncontrado", "tweenAvatarIzquierda", "tweenBocadilloIzquierda", "textoAvatarIzquierda",
				"oAvatarIzquierda", "tituloTiempoRestante", "textoTiempoRestante", "oTiempoRestante");
			vs.tweenBotonCerrar.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(vs, "Cerrar"));
			vs.efectoOponenteEncontrado.clip = new AudioClip { length = 2f };
			// The versus screen plays its tween, and when it ends the battle loads.
			vs.oWidgets.AddComponent<UIWidget>();
			TweenAlpha aparecer = Parado(vs.oWidgets.AddComponent<TweenAlpha>(), vs, "CargarEscena");
			aparecer.from = 0f;
			aparecer.to = 1f;
			aparecer.duration = SEGUNDOS_VS;
			vs.playTween = vs.gameObject.AddComponent<UIPlayTween>();
			vs.playTween.tweenTarget = vs.oWidgets;
			// As the comments of WidgetVs give them: a bot after 5 + 20 seconds.
			vs.segundosDeEspera = 5f;
			vs.segundosHastaPartidaContraBot = 20f;
			vs.segundosHastaCambioTier = 10f;
			vs.segundoshastaCambioEstadistica = 4f;
		}

		private static PopupConfirmacionSimple Confirmacion(GameObject camara)
		{
			PopupConfirmacionSimple c = Popup<PopupConfirmacionSimple>("PopupConfirmacionSimple", camara, "textoExplicacion", "textoAceptar", "textoCancelar", "textoOK");
			Campos(c, "tween", "bloqueoClicks");
			c.tween.onFinished.Add(new EventDelegate(c, "OnPopupTweenFinished"));
			c.oBotonAceptar = Boton("BotonAceptarConfirmacion", c.oContenedor, c, "Aceptar");
			c.oBotonCancelar = Boton("BotonCancelarConfirmacion", c.oContenedor, c, "Cancelar");
			c.oBotonOK = Boton("BotonOKConfirmacion", c.oContenedor, c, "Aceptar");
			return c;
		}
	}
}
