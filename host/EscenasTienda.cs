// The shop's part of the Management scene: the shop popups (general, gems, gold, stone, lives,
// consumables) with their pack buttons, the special offer's button and popup, the video button and
// popup with the ad controller and its gem reward, the daily streak popup and the welcome-back gems,
// as the editor would have saved them: blank, with the fields their paths dereference and the
// buttons' and tweens' inspector callbacks wired. The store lists the game's gem packs.
using System.Globalization;
using UnityEngine;
using zaltanix.osiris;
using zaltanix.osiris.almacen;
using zaltanix.osiris.gestion;
using MonoBehaviour = UnityEngine.MonoBehaviour;

namespace Host
{
	public static partial class Escenas
	{
		static partial void GestionTienda(GameObject camara, JugadorControlador jugador)
		{
			ListarProductos();
			JugadorVista vista = jugador.vista;
			InicializacionGestion gestion = Object.FindObjectOfType<InicializacionGestion>();

			PopupEspera popupEspera = jugador.popupEspera;

			// The shop button of the menu, the resource bar's buttons to buy more of each, and the shops.
			Boton(Nuevo("BotonTienda", vista.tweenBotonTienda.gameObject), jugador, "MostrarTiendaGeneral");
			Boton(Nuevo("BotonComprarOro", vista.gameObject), jugador, "MostrarTiendaOro");
			Boton(Nuevo("BotonComprarPiedra", vista.gameObject), jugador, "MostrarTiendaPiedra");
			Boton(Nuevo("BotonComprarGemas", vista.gameObject), jugador, "MostrarTiendaGemas");
			Boton(Nuevo("BotonComprarVidas", vista.gameObject), jugador, "MostrarTiendaVidas");
			Boton(Nuevo("BotonTiendaConsumibles", vista.tweenBotonTienda.gameObject), jugador, "MostrarPopupTiendaConsumibless");
			PopupTiendaGeneral general = PopupTienda<PopupTiendaGeneral>("PopupTiendaGeneral", camara, "titulo", "textoDescripcion",
				"oBrillosBotonTiendaGemas", "oBrillosBotonTiendaOro");
			general.botonTiendaGemas = BotonTienda("BotonTiendaGemas", general);
			general.botonTiendaOro = BotonTienda("BotonTiendaOro", general);
			general.botonTiendaPiedras = BotonTienda("BotonTiendaPiedras", general);
			Boton(Nuevo("BotonCerrar", general.oContenedor), general, "Cerrar");

			PopupTiendaGemas gemas = PopupTienda<PopupTiendaGemas>("PopupTiendaGemas", camara, "titulo");
			gemas.popupTiendaGeneral = general;
			gemas.botonesPacks = new BotonPackGemas[GeneralConfig._GetNumeroPacks()];
			for (int i = 0; i < gemas.botonesPacks.Length; i++)
			{
				BotonPackGemas pack = Con<BotonPackGemas>("PackGemas" + (i + 1), gemas.oContenedor);
				Campos(pack, "textoRecursos", "iconoRecursos", "textoPrecio", "oSelloDescuento", "textoDescuento");
				Boton(pack.gameObject, pack, "Pulsar");
				gemas.botonesPacks[i] = pack;
			}
			Boton(Nuevo("BotonCerrar", gemas.oContenedor), gemas, "Cerrar");
			general.popupTiendaGemas = gemas;

			PopupTiendaOro oro = PopupTienda<PopupTiendaOro>("PopupTiendaOro", camara, "titulo");
			oro.popupTiendaGeneral = general;
			oro.botonesPacks = new[] { PackRecursos("PackOro0", oro.oContenedor), PackRecursos("PackOro1", oro.oContenedor), PackRecursos("PackOro2", oro.oContenedor) };
			Boton(Nuevo("BotonCerrar", oro.oContenedor), oro, "Cerrar");
			general.popupTiendaOro = oro;

			PopupTiendaPiedra piedra = PopupTienda<PopupTiendaPiedra>("PopupTiendaPiedra", camara, "titulo");
			piedra.popupTiendaGeneral = general;
			piedra.botonesPacks = new[] { PackRecursos("PackPiedra0", piedra.oContenedor), PackRecursos("PackPiedra1", piedra.oContenedor), PackRecursos("PackPiedra2", piedra.oContenedor) };
			Boton(Nuevo("BotonCerrar", piedra.oContenedor), piedra, "Cerrar");
			general.popupTiendaPiedra = piedra;

			PopupTiendaVidas vidas = PopupTienda<PopupTiendaVidas>("PopupTiendaVidas", camara, "titulo");
			vidas.popupTiendaGeneral = general;
			vidas.botonPackVidas = PackRecursos("PackVidas", vidas.oContenedor);
			Boton(Nuevo("BotonCerrar", vidas.oContenedor), vidas, "Cerrar");

			TiendaConsumibles(camara);

			OfertaEspecial(gestion, vista);

			// Videos: the ad controller, the gem reward the city's videos give, the menu's button and the popup.
			Nuevo("VideoAdControlador", null).AddComponent<VideoAdControlador>();
			gestion.videoAdRecompensaControlador = Nuevo("VideoAdRecompensaControlador", null).AddComponent<VideoAdRecompensaControladorGemas>();
			BotonVideo botonVideo = Con<BotonVideo>("BotonVideo", vista.tweenBotonVideo.gameObject);
			botonVideo.popupEspera = popupEspera;
			Boton(botonVideo.gameObject, botonVideo, "MostrarVideo");
			PopupVideo video = Popup<PopupVideo>("PopupVideo", camara, "bloqueoClicks", "iconoGemas", "cantidadGemas", "iconoCopas",
				"iconoRecursos", "cantidadRecursos", "textoSuperior", "textoInferior", "textoBoton");
			video.popupEspera = popupEspera;
			video.tween = Parado(video.oContenedor.AddComponent<TweenAlpha>(), video, "OnPopupTweenFinished");
			Boton(Nuevo("BotonVerVideo", video.oContenedor), video, "Pulsar");
			Boton(Nuevo("BotonCerrar", video.oContenedor), video, "Cerrar");

			vista.popupRachaDiaria = RachaDiaria(camara, video);
			vista.popupGemasGratis = GemasGratis(camara);
		}

		/// <summary>
		/// The store's products as its console holds them: one per gem pack of the game (numbered from 1), priced by
		/// GeneralConfig (cents), in euros.
		/// </summary>
		private static void ListarProductos()
		{
			for (int i = 1; i <= GeneralConfig._GetNumeroPacks(); i++)
			{
				InAppsApi.GetInstance().Listar(new InAppProduct
				{
					productIdentifier = InAppsApi.GetInstance().GetIdentificadorProducto(i),
					price = (GeneralConfig._GetDineroPorPack(i) / 100m).ToString("0.00", CultureInfo.InvariantCulture),
					currencySymbol = "€",
					currencyCode = "EUR",
				});
			}
		}

		/// <summary>A button: its onClick calls metodo on destino, as set in the inspector.</summary>
		private static UIButton Boton(GameObject go, MonoBehaviour destino, string metodo)
		{
			UIButton boton = go.AddComponent<UIButton>();
			boton.onClick.Add(new EventDelegate(destino, metodo));
			return boton;
		}

		/// <summary>A shop popup: its click blocker, its slide (whose end calls OnPopupTweenFinished) and the named fields.</summary>
		private static T PopupTienda<T>(string nombre, GameObject padre, params string[] campos) where T : MonoBehaviour
		{
			T popup = Popup<T>(nombre, padre, campos);
			GameObject o = (GameObject)typeof(T).GetField("oContenedor").GetValue(popup);
			typeof(T).GetField("bloqueoClicks").SetValue(popup, Con<UISprite>("BloqueoClicks", popup.gameObject));
			typeof(T).GetField("tween").SetValue(popup, Parado(o.AddComponent<TweenPosition>(), popup, "OnPopupTweenFinished"));
			return popup;
		}

		private static BotonTienda BotonTienda(string nombre, PopupTiendaGeneral general)
		{
			BotonTienda boton = Con<BotonTienda>(nombre, general.oContenedor);
			Campos(boton, "titulo", "textoAbrir");
			Boton(boton.gameObject, boton, "Pulsar");
			return boton;
		}

		/// <summary>A pack of resources: its buy button, which Deshabilitar hides, calls Pulsar.</summary>
		private static BotonPackRecursos PackRecursos(string nombre, GameObject padre)
		{
			BotonPackRecursos pack = Con<BotonPackRecursos>(nombre, padre);
			Campos(pack, "textoRecursos", "iconoRecursos", "textoPrecio", "textoExplicacion", "iconoPack", "oIndicadorRecursos", "oBotonComprar");
			Boton(pack.oBotonComprar, pack, "Pulsar");
			return pack;
		}

		/// <summary>The merchant's consumables: an offer button and an inventory slot per consumable, made from their prefabs.</summary>
		private static void TiendaConsumibles(GameObject camara)
		{
			Resources.Registrar("BotonConsumibleOferta", () =>
			{
				BotonConsumibleOferta b = Con<BotonConsumibleOferta>("BotonConsumibleOferta", null);
				Campos(b, "icono", "textoPrecio", "textoVidasExtra");
				Boton(b.gameObject, b, "Comprar");
				return b.gameObject;
			});
			Resources.Registrar("ConsumibleInventario", () =>
			{
				ConsumibleInventario c = Con<ConsumibleInventario>("ConsumibleInventario", null);
				Campos(c, "iconoConsumible", "textoCantidad");
				return c.gameObject;
			});
			PopupTiendaConsumibles popup = Popup<PopupTiendaConsumibles>("PopupTiendaConsumibles", camara, "bloqueoClicks", "titulo",
				"textoMercader", "expresion", "gemas", "gridOferta", "gridInventario", "textoInventario");
			popup.tween = Parado(popup.oContenedor.AddComponent<TweenPosition>(), popup, "OnPopupTweenFinished");
			popup.oConsumibleOferta = ((GameObject)Resources.Load("BotonConsumibleOferta")).GetComponent<BotonConsumibleOferta>();
			popup.oConsumibleInventario = ((GameObject)Resources.Load("ConsumibleInventario")).GetComponent<ConsumibleInventario>();
			Boton(Nuevo("BotonCerrar", popup.oContenedor), popup, "Cerrar");
		}

		/// <summary>
		/// The special offer: the base scene holds the button and the popup; here they get the rest of
		/// their fields. The popup's chained animations call back at each tween's end, and the
		/// button opens the popup.
		/// </summary>
		private static void OfertaEspecial(InicializacionGestion gestion, JugadorVista vista)
		{
			BotonOfertaEspecial boton = gestion.botonOfertaEspecial;
			CamposEn(boton.oContenedor, boton, "textoTiempoRestante", "marco");
			Boton(boton.gameObject, boton, "Mostrar");

			PopupOfertaEspecial popup = vista.popupOfertaEspecial;
			GameObject o = popup.oContenedor;
			CamposEn(o, popup, "titulo", "textoDuplicaGemas", "textoPorcentaje", "textoDescuento", "textoGemas", "textoPrecio",
				"textoPrecioAntiguo", "animacionAvatarIzquierda", "animacionBocadilloIzquierda", "textoBocadilloIzquierda",
				"textoSkinExclusiva", "textoNombreSkin", "textoYAdemas", "textoYAdemasLlenarAlmacenes", "textoLlenarAlmacenes", "skin",
				"tweenIcono", "tweenSelloDescuentoPermanente", "tweenAlphaTextoYAdemas", "tweenPositionTextoYAdemas",
				"tweenAlphaPergamino", "tweenRotationPergamino", "tweenAlphaMarcoAvatar", "tweenRotationMarcoAvatar", "tweenSkin",
				"tweenTextoNombreSkin", "tweenTextoSkinExclusiva", "tweenScaleIconoLlenarAlmacenes",
				"tweenAlphaTextoYAdemasLlenarAlmacenes", "tweenPositionTextoYAdemasLlenarAlmacenes", "tweenScaleTextoLlenarAlmacenes");
			BloqueoConFundido(popup, out popup.bloqueoClicks, out popup.tweenBloqueoClicks);
			popup.tweenFin = Parado(o.AddComponent<TweenAlpha>(), popup, "OnPopupTweenFinished");
			popup.playTweenWidgetSuperior = PlayTween("WidgetSuperior", o, popup, "OnPlayTweenWidgetSuperiorFinished");
			popup.playTweenSelloDescuento = PlayTween("SelloDescuento", o, popup, "OnPlayTweenSelloDescuento");
			popup.tweenBotonComprar = Tween<TweenAlpha>("BotonComprarOferta", o, popup, "OnTweenComprarFinished");
			Boton(popup.tweenBotonComprar.gameObject, popup, "Comprar");
			popup.tweenBotonCerrar = Tween<TweenAlpha>("BotonCerrarOferta", o);
			Boton(popup.tweenBotonCerrar.gameObject, popup, "Cerrar");
		}

		/// <summary>A click blocker whose alpha tween fades it in (0 to 1) and out.</summary>
		private static void BloqueoConFundido(MonoBehaviour popup, out UIWidget bloqueo, out TweenAlpha fundido)
		{
			bloqueo = Con<UISprite>("BloqueoClicks", popup.gameObject);
			fundido = Parado(bloqueo.gameObject.AddComponent<TweenAlpha>());
			fundido.from = 0f;
			fundido.to = 1f;
		}

		/// <summary>A play tween over its own object's tween, whose end calls metodo, as its onFinished in the inspector.</summary>
		private static UIPlayTween PlayTween(string nombre, GameObject padre, MonoBehaviour destino, string metodo)
		{
			GameObject go = Nuevo(nombre, padre);
			go.AddComponent<UISprite>();
			Parado(go.AddComponent<TweenScale>(), destino, metodo);
			return go.AddComponent<UIPlayTween>();
		}

		/// <summary>The daily streak: a marker per day of the reward table, each with its claim button; it plays a sound when claimed.</summary>
		private static PopupRachaDiaria RachaDiaria(GameObject camara, PopupVideo video)
		{
			PopupRachaDiaria popup = Popup<PopupRachaDiaria>("PopupRachaDiaria", camara, "tweenMarcoMision", "bloqueoClicks",
				"titulo", "textoArriba", "textoAbajo", "textoMision", "efecto");
			popup.gameObject.AddComponent<AudioSource>();
			popup.tween = Parado(popup.oContenedor.AddComponent<TweenPosition>(), popup, "OnPopupTweenFinished");
			popup.popupVideo = video;
			popup.indicadores = new IndicadorRachaDiaria[7];
			for (int i = 0; i < popup.indicadores.Length; i++)
			{
				IndicadorRachaDiaria indicador = Con<IndicadorRachaDiaria>("IndicadorRacha" + (i + 1), popup.oContenedor);
				Campos(indicador, "oBrillo", "oBoton", "textoBoton", "marcoCantidad", "textoCantidad", "textoDias", "icono");
				Boton(indicador.oBoton, indicador, "Cobrar");
				popup.indicadores[i] = indicador;
			}
			return popup;
		}

		/// <summary>The welcome-back gems: the claim button comes in with its tween, after the top widget's.</summary>
		private static PopupGemasGratis GemasGratis(GameObject camara)
		{
			PopupGemasGratis popup = Popup<PopupGemasGratis>("PopupGemasGratis", camara, "textoDescripcion", "textoGemas",
				"animacionAvatarIzquierda", "animacionBocadilloIzquierda", "textoBocadilloIzquierda", "tweenIcono", "efectoIcono");
			GameObject o = popup.oContenedor;
			BloqueoConFundido(popup, out popup.bloqueoClicks, out popup.tweenBloqueoClicks);
			popup.tweenFin = Parado(o.AddComponent<TweenAlpha>(), popup, "OnPopupTweenFinished");
			popup.playTweenWidgetSuperior = PlayTween("WidgetSuperior", o, popup, "OnPlayTweenWidgetSuperiorFinished");
			popup.tweenBotonCobrar = Tween<TweenAlpha>("BotonCobrarGemasGratis", o, popup, "OnTweenCobrarFinished");
			popup.textoBotonCobrar = Con<UILabel>("Label", popup.tweenBotonCobrar.gameObject);
			Boton(popup.tweenBotonCobrar.gameObject, popup, "Cobrar");
			return popup;
		}
	}
}
