// Clans, friends and chat in Management: the clan building's popup (PopupEdificioClan, which the clan
// building's tap opens) with the popups it leads to (create or edit, view, search, a member's actions,
// the leader's message, the donation), the chat sidebar (the friends list, the clan chat with its
// donation requests, the private chat), a friend's popup, and the defence log where invitations show
// (unless the raids have built it).
using UnityEngine;
using zaltanix.osiris;
using zaltanix.osiris.almacen;
using zaltanix.osiris.gestion;
using MonoBehaviour = UnityEngine.MonoBehaviour;

namespace Host
{
	public static partial class Escenas
	{
		/// <summary>Shields to choose from when creating a clan.</summary>
		private const int ESCUDOS_CLAN = 6;

		/// <summary>
		/// Wires the clan popups in dependency order. The message, edit and member popups come
		/// first because VerClan takes all three. The view popup must exist before the search
		/// popup, the building popup and the chat bar, which each hold it. BarraChat also returns
		/// the bar that the view and the player share.
		/// </summary>
		static partial void GestionClanes(GameObject camara, JugadorControlador jugador)
		{
			JugadorVista vista = jugador.vista;
			PopupEnviarMensajeClan enviarMensaje = PopupConTween<PopupEnviarMensajeClan, TweenPosition>("PopupEnviarMensajeClan", camara,
				"titulo", "inputMensaje", "textoBotonEnviar");
			// Renamed so this input does not share the object name of the private chat's input,
			// which has the same field name and is renamed to InputChatPrivado further down.
			enviarMensaje.inputMensaje.name = "InputMensajeClan";
			enviarMensaje.inputMensaje.label = Con<UILabel>("Label", enviarMensaje.inputMensaje.gameObject);
			// The click is bound by method name through EventDelegate, so renaming EnviarMensaje
			// on the popup would leave the button silently calling nothing.
			BotonClan("BotonEnviarMensajeClan", enviarMensaje.oContenedor, enviarMensaje, "EnviarMensaje");

			PopupEditarClan editar = EditarClan(camara);
			PopupMiembroClan miembro = MiembroClan(camara);
			PopupVerClan ver = VerClan(camara, enviarMensaje, editar, miembro);
			PopupBuscarClan buscar = BuscarClan(camara, ver);
			EdificioClan(camara, editar, ver, buscar);
			Donar(camara);
			vista.barraChat = BarraChat(camara, vista, ver);
			// The view and the player hold the same BarraLateralChat instance, so either reference
			// reaches one chat.
			jugador.chat = vista.barraChat;
			// The reminder to invite Facebook friends, which the start-up chain starts (InicializacionGestion.IniciarTutorial).
			InicializacionGestion gestion = UnityEngine.Object.FindObjectOfType<InicializacionGestion>();
			// FindObjectOfType returns null when no InicializacionGestion is in the scene, so one
			// must already exist when this runs. The notification is built with a null parent
			// rather than under the camera.
			gestion.notificacionInvitarAmigosFacebook = Con<NotificacionInvitarAmigosFacebook>("NotificacionInvitarAmigosFacebook", null);
			vista.popupInvitarAmigosFacebook = PopupConTween<PopupInvitarAmigosFacebook, TweenAlpha>("PopupInvitarAmigosFacebook", camara);
			// An empty array rather than null, so the popup starts with no scrollers.
			vista.popupInvitarAmigosFacebook.scrollers = new DietScroller[0];
			BotonClan("BotonInvitarAmigosFacebook", vista.popupInvitarAmigosFacebook.oContenedor, vista.popupInvitarAmigosFacebook, "Invitar");
		}

		/// <summary>The building's popup: the base building panel, the clan buttons and the resource request.</summary>
		private static void EdificioClan(GameObject camara, PopupEditarClan editar, PopupVerClan ver, PopupBuscarClan buscar)
		{
			// Besides filling these fields, PopupConTween adds a TweenPosition if the popup has a
			// public field named tween, and a click blocker if it has one named bloqueoClicks.
			PopupEdificioClan p = PopupConTween<PopupEdificioClan, TweenPosition>("PopupEdificioClan", camara,
				"datosGenerales", "edificioActual", "mejorar", "enConstruccion", "mejorarPagando", "explicacionRequisitoMejorar",
				"tituloMejorar", "textoBotonCrearClan", "textoBotonBuscarClan", "textoBotonVerClan", "textoLimitePedir",
				"widgetPedirRecursos", "widgetYaPedido");
			// These sub-objects come from the field list above, so each Campos call must follow
			// it. Otherwise p.datosGenerales and its siblings would still be unset.
			Campos(p.datosGenerales, "titulo", "textoDescripcion", "textoNivel", "oIndicadorNivelEdificio");
			Campos(p.mejorar, "tituloMejorar", "tituloTiempo", "textoTiempoMejorar", "textoPrecio", "iconoPrecio", "boton");
			Campos(p.enConstruccion, "tituloCancelar", "tituloTerminar", "textoPrecio", "textoTiempoRestante");
			Campos(p.mejorarPagando, "tituloMejorar", "textoPrecio");
			Campos(p.explicacionRequisitoMejorar, "textoExplicacion", "textoPrecio", "iconoPrecio");
			// The create and view buttons are kept on the popup; the search button below is only
			// wired, not stored.
			p.oBotonCrearClan = BotonClan("BotonCrearClan", p.oContenedor, p, "CrearClan");
			p.oBotonVerClan = BotonClan("BotonVerClan", p.oContenedor, p, "VerClan");
			BotonClan("BotonBuscarClan", p.oContenedor, p, "BuscarClan");
			// The building popup reuses the edit popup as its create popup rather than building a
			// separate one.
			p.popupCrearClan = editar;
			p.popupVerClan = ver;
			p.popupBuscarClan = buscar;

			WidgetPedirRecursos pedir = p.widgetPedirRecursos;
			Campos(pedir, "textoMaximoPedirOro", "textoMaximoPedirPiedra", "textoBotonPedirOro", "textoBotonPedirPiedra", "tituloPedir");
			// GetComponent returns the UISprite that BotonClan added, so the widget keeps the
			// button's sprite, not its GameObject.
			pedir.botonPedirOro = BotonClan("BotonPedirOro", pedir.gameObject, pedir, "PedirOro").GetComponent<UISprite>();
			pedir.botonPedirPiedra = BotonClan("BotonPedirPiedra", pedir.gameObject, pedir, "PedirPiedra").GetComponent<UISprite>();
			// The already-requested widget gets only its fields; it has no buttons of its own
			// here.
			Campos(p.widgetYaPedido, "tituloPedir", "tituloRecibidos", "tituloTiempoRestante", "textoRecursosRecibidos",
				"barraProgresoRecibido", "iconoRecurso", "textoTiempoRestante");
		}

		private static PopupEditarClan EditarClan(GameObject camara)
		{
			PopupEditarClan p = PopupConTween<PopupEditarClan, TweenPosition>("PopupEditarClan", camara,
				"titulo", "tituloNombre", "inputNombre", "textoNombre", "tituloDescripcion", "inputDescripcion", "tituloPrivacidad",
				"textoPrivacidad", "tituloFiltroCopas", "textoFiltroCopas", "tituloEscudos", "gridEscudos", "tweenPositionEscudoClan",
				"textoBotonGuardarCambios");
			p.inputNombre.name = "InputNombreClan";
			p.inputDescripcion.name = "InputDescripcionClan";
			// Both inputs get the same setup. Every change to either one calls
			// RefrescarBotonGuardarCambios on the popup.
			foreach (UIInput input in new[] { p.inputNombre, p.inputDescripcion })
			{
				input.label = Con<UILabel>("Label", input.gameObject);
				input.onChange.Add(new EventDelegate(p, "RefrescarBotonGuardarCambios"));
			}
			// With ESCUDOS_CLAN at 6 the loop makes Escudo0 through Escudo5 under the shield grid.
			// Changing the constant changes both the array size and the loop.
			p.escudosClan = new WidgetEscudoClan[ESCUDOS_CLAN];
			for (int i = 0; i < ESCUDOS_CLAN; i++)
			{
				p.escudosClan[i] = Con<WidgetEscudoClan>("Escudo" + i, p.gridEscudos.gameObject);
				p.escudosClan[i].escudo = p.escudosClan[i].gameObject.AddComponent<UISprite>();
				// Each shield's click goes to its own WidgetEscudoClan.OnBotonClick, not to the
				// popup.
				p.escudosClan[i].gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(p.escudosClan[i], "OnBotonClick"));
			}
			// Only the save button's sprite is kept; the four arrow buttons after it are wired but
			// not stored.
			p.botonGuardarCambios = BotonClan("BotonGuardarCambiosClan", p.oContenedor, p, "GuardarCambios").GetComponent<UISprite>();
			BotonClan("BotonPrivacidadAnterior", p.oContenedor, p, "MostrarPrivacidadAnterior");
			BotonClan("BotonPrivacidadSiguiente", p.oContenedor, p, "MostrarPrivacidadSiguiente");
			BotonClan("BotonFiltroCopasAnterior", p.oContenedor, p, "MostrarFiltroCopasAnterior");
			BotonClan("BotonFiltroCopasSiguiente", p.oContenedor, p, "MostrarFiltroCopasSiguiente");
			return p;
		}

		private static PopupVerClan VerClan(GameObject camara, PopupEnviarMensajeClan enviarMensaje, PopupEditarClan editar, PopupMiembroClan miembro)
		{
			PopupVerClan p = PopupConTween<PopupVerClan, TweenPosition>("PopupVerClan", camara,
				"titulo", "panelListaMiembrosClan", "textoNombreClan", "textoPrivacidad", "textoFiltroCopas", "tituloLider", "textoLider",
				"iconoClan", "textoDescripcion", "textoCopas", "textoBotonEnviarMensaje", "textoBotonEditarClan", "textoBotonAbandonarClan",
				"textoBotonUnirseClan");
			// All four actions are stored as GameObjects on the popup, unlike the sprite or
			// UIButton the other popups keep.
			p.oBotonEnviarMensaje = BotonClan("BotonEnviarMensaje", p.oContenedor, p, "EnviarMensaje");
			p.oBotonEditarClan = BotonClan("BotonEditarClan", p.oContenedor, p, "EditarClan");
			p.oBotonAbandonarClan = BotonClan("BotonAbandonarClan", p.oContenedor, p, "AbandonarClan");
			p.oBotonUnirseClan = BotonClan("BotonUnirseClan", p.oContenedor, p, "UnirseAlClan");
			p.popupEnviarMensajeClan = enviarMensaje;
			p.popupEditarClan = editar;
			p.popupMiembroClan = miembro;

			// The members' rows: one per member, a tap opens his actions.
			MiembroClanItem fila = PlantillaClan<MiembroClanItem>("FilaMiembroClan", p.oContenedor, "OnButtonClick");
			// The row's fields are filled on the template itself, so every copy the list makes
			// carries them.
			Campos(fila, "textoPosicion", "avatar", "textoNivelCiudad", "iconoLiga", "textoNombre", "textoRango", "tituloDonado",
				"textoDonado", "tituloRecibido", "textoRecibido", "textoCopas", "marco");
			// The list's grid is named GridMiembrosClan and sits under the members' panel; its
			// item prefab is the inactive template's transform.
			p.listaMiembrosClan = Lista("GridMiembrosClan", p.panelListaMiembrosClan.gameObject, fila.transform);
			return p;
		}

		private static PopupBuscarClan BuscarClan(GameObject camara, PopupVerClan ver)
		{
			PopupBuscarClan p = PopupConTween<PopupBuscarClan, TweenPosition>("PopupBuscarClan", camara,
				"titulo", "tituloBuscarClan", "textoBotonBuscarClan", "panelListaClanes", "input", "textoSinResultado", "textoCargado",
				"tweenAlphaTextoSinResultado", "tweenAlphaCargado", "tweenAlphaListaClanes");
			// Renamed for the same reason as the clan message input, since the field is just
			// called input.
			p.input.name = "InputBuscarClan";
			p.input.label = Con<UILabel>("Label", p.input.gameObject);
			BotonClan("BotonBuscar", p.oContenedor, p, "BuscarClan");
			p.popupVerClan = ver;
			// A tap on a clan row calls OnButtonClick on that row's copy; the view popup set above
			// is the one the search popup holds.
			BuscarClanItem fila = PlantillaClan<BuscarClanItem>("FilaClan", p.oContenedor, "OnButtonClick");
			Campos(fila, "textoNombreClan", "textoCopas", "textoPrivacidad", "iconoClan");
			p.listaClanes = Lista("GridClanes", p.panelListaClanes.gameObject, fila.transform);
			return p;
		}

		/// <summary>A member's actions, next to his row; the screen-wide button behind closes it.</summary>
		private static PopupMiembroClan MiembroClan(GameObject camara)
		{
			// A TweenScale rather than the TweenPosition of the full-screen clan popups, since
			// PopupConTween adds whichever W names.
			PopupMiembroClan p = PopupConTween<PopupMiembroClan, TweenScale>("PopupMiembroClan", camara,
				"oFlechaArriba", "oFlechaAbajo", "contenedor", "textoBotonAscender", "textoBotonDegradar", "textoBotonExpulsar",
				"textoBotonAgregar", "textoBotonInvitar", "gridBotones", "marco");
			// The close button is placed on the popup's root, beside the container rather than
			// inside it.
			p.botonCerrar = BotonClan("BotonCerrarMiembroClan", p.gameObject, p, "Cerrar").GetComponent<UISprite>();
			// The five actions sit under gridBotones, not the container, so the grid lays them out
			// together.
			p.oBotonAscender = BotonClan("BotonAscender", p.gridBotones.gameObject, p, "Ascender");
			p.oBotonDegradar = BotonClan("BotonDegradar", p.gridBotones.gameObject, p, "Degradar");
			p.oBotonExpulsar = BotonClan("BotonExpulsar", p.gridBotones.gameObject, p, "Expulsar");
			p.oBotonAgregar = BotonClan("BotonAgregarAmigo", p.gridBotones.gameObject, p, "Agregar");
			p.oBotonInvitar = BotonClan("BotonInvitarAlClan", p.gridBotones.gameObject, p, "Invitar");
			return p;
		}

		/// <summary>The donation's popup, one button per share of what is left (GeneralConfig.GetPorcentajeDonacion).</summary>
		private static void Donar(GameObject camara)
		{
			PopupDonar p = PopupConTween<PopupDonar, TweenScale>("PopupDonar", camara, "oFlechaArriba", "oFlechaAbajo", "contenedor", "titulo");
			p.botonCerrar = BotonClan("BotonCerrarDonar", p.gameObject, p, "Cerrar").GetComponent<UISprite>();
			// Three donation buttons, BotonDonar0 to BotonDonar2.
			p.botonesDonar = new BotonDonar[3];
			for (int i = 0; i < p.botonesDonar.Length; i++)
			{
				// BotonClan gets no target here because the BotonDonar component that receives the
				// click does not exist until the next line. The click is therefore added by hand
				// after it.
				GameObject boton = BotonClan("BotonDonar" + i, p.oContenedor, null, null);
				p.botonesDonar[i] = boton.AddComponent<BotonDonar>();
				boton.GetComponent<UIButton>().onClick.Add(new EventDelegate(p.botonesDonar[i], "OnBotonClick"));
				// Filled on each button's own BotonDonar, not on the popup.
				Campos(p.botonesDonar[i], "textoPorcentaje", "textoCantidad");
			}
		}

		/// <summary>
		/// The sidebar that the chat button of the resource bar slides in: the friends, the clan chat
		/// and the private chat; a friend's card opens his popup.
		/// </summary>
		private static BarraLateralChat BarraChat(GameObject camara, JugadorVista vista, PopupVerClan ver)
		{
			BarraLateralChat barra = Con<BarraLateralChat>("BarraLateralChat", camara);
			// A tap outside the bar (on its click blocker) closes it.
			barra.oBloqueoClicks = BotonClan("BloqueoClicksChat", barra.gameObject, barra, "Cerrar");
			// The blocker starts inactive, so the bar's closed state does not swallow clicks.
			barra.oBloqueoClicks.SetActive(false);
			barra.tween = Parado(barra.gameObject.AddComponent<TweenPosition>());
			// The chat button in the player's view gets a new UIButton whose click calls Mostrar
			// on the bar.
			vista.tweenBotonChat.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(barra, "Mostrar"));

			ChatClan chat = Con<ChatClan>("ChatClan", barra.gameObject);
			barra.chatClan = chat;
			chat.inputMensaje = Con<UIInput>("InputChatClan", chat.gameObject);
			chat.inputMensaje.label = Con<UILabel>("Label", chat.inputMensaje.gameObject);
			BotonClan("BotonEnviarChatClan", chat.gameObject, chat, "EnviarMensaje");
			// A null method means the chat rows get no UIButton of their own. The only tap in a
			// row is the donate button wired below.
			ChatClanItem fila = PlantillaClan<ChatClanItem>("FilaChatClan", chat.gameObject, null);
			Campos(fila, "textoNombre", "textoMensaje", "textoTiempoTranscurrido", "escudo", "textoRango", "mensajeDonarItem");
			// mensajeDonarItem is filled by the Campos call above, so its own fields can only be
			// filled after it.
			MensajeDonarItem donar = fila.mensajeDonarItem;
			Campos(donar, "barraProgreso", "tipoRecurso", "tituloDonado", "textoDonado", "textoBotonDonar", "textoTiempoTranscurrido");
			donar.botonDonar = BotonClan("BotonDonarMiembro", donar.gameObject, donar, "Donar").GetComponent<UISprite>();
			chat.lista = Lista("GridChatClan", chat.gameObject, fila.transform);

			PopupChatPrivado privado = Con<PopupChatPrivado>("PopupChatPrivado", camara);
			// The private chat does not go through PopupConTween. Its container is filled first,
			// and its fields are then placed under that container.
			Campos(privado, "oContenedor");
			CamposEn(privado.oContenedor, privado, "titulo", "textoConversacion", "inputMensaje");
			// Assigned directly because this popup is built with Con, not PopupConTween; it gets
			// the same OnPopupTweenFinished callback.
			privado.tween = Parado(privado.gameObject.AddComponent<TweenScale>(), privado, "OnPopupTweenFinished");
			privado.inputMensaje.name = "InputChatPrivado";
			privado.inputMensaje.label = Con<UILabel>("Label", privado.inputMensaje.gameObject);
			// Unlike the other inputs here, this one gets a BoxCollider added explicitly.
			privado.inputMensaje.gameObject.AddComponent<BoxCollider>();
			privado.oBotonEnviar = BotonClan("BotonEnviarChatPrivado", privado.oContenedor, privado, "Enviar");
			BotonClan("BotonCerrarChatPrivado", privado.oContenedor, privado, "Cerrar");
			barra.popupChatPrivado = privado;

			ListaAmigos amigos = Con<ListaAmigos>("ListaAmigos", barra.gameObject);
			Campos(amigos, "grid", "oSinAmigos");
			amigos.grid.name = "GridAmigos";
			// Built inactive like the list row templates, and kept as the prefab the friends list
			// copies.
			FichaJugador ficha = Con<FichaJugador>("FichaJugador", amigos.gameObject, false);
			Campos(ficha, "avatar", "marcoAvatar", "textoNombre", "textoNivelCiudad", "oMensajesPorLeer", "textoMensajesPorLeer");
			amigos.prefabFichaJugador = ficha;
			// The private chat and the bar hold the same ListaAmigos.
			privado.listaAmigos = amigos;
			barra.listaAmigos = amigos;
			// The friend popup is built last because it needs both the private chat and the clan
			// view.
			amigos.popupAmigo = Amigo(camara, privado, ver);
			return barra;
		}

		/// <summary>A friend's popup, next to his card.</summary>
		private static PopupAmigo Amigo(GameObject camara, PopupChatPrivado privado, PopupVerClan ver)
		{
			PopupAmigo p = PopupConTween<PopupAmigo, TweenScale>("PopupAmigo", camara,
				"oFlechaArriba", "oFlechaAbajo", "contenedor", "widgets", "widgetMovil", "textoBotonRetar", "textoBotonSaquear",
				"textoExplicacionBotonSaquear", "textoNombreAmigo", "textoNombreLocal", "textoVictoriasAmigo", "textoVictoriasLocal",
				"textoBotonEliminar", "textoBotonChat", "textoBotonInvitar", "textoBotonVerClan", "widgetAvatar", "textoNivelCiudad",
				"oMensajesPorLeer", "textoMensajesPorLeer", "marcoNivelCiudad");
			p.botonCerrar = BotonClan("BotonCerrarAmigo", p.gameObject, p, "Cerrar").GetComponent<UISprite>();
			// The avatar and its frame are created under widgetAvatar, which the field list above
			// fills, so these lines must follow it.
			p.avatar = Con<UISprite>("avatar", p.widgetAvatar);
			p.marcoAvatar = Con<UISprite>("marcoAvatar", p.widgetAvatar);
			// Chat and challenge keep their UIButton; loot and invite keep their UISprite; remove
			// and view-clan are only wired.
			p.botonChat = BotonClan("BotonChatAmigo", p.oContenedor, p, "MostrarChat").GetComponent<UIButton>();
			p.botonRetar = BotonClan("BotonRetarAmigo", p.oContenedor, p, "Retar").GetComponent<UIButton>();
			p.botonSaquear = BotonClan("BotonSaquearAmigo", p.oContenedor, p, "Saquear").GetComponent<UISprite>();
			p.botonInvitar = BotonClan("BotonInvitarAmigo", p.oContenedor, p, "Invitar").GetComponent<UISprite>();
			BotonClan("BotonEliminarAmigo", p.oContenedor, p, "Eliminar");
			BotonClan("BotonVerClanAmigo", p.oContenedor, p, "VerClan");
			p.popupChatPrivado = privado;
			p.popupVerClan = ver;
			return p;
		}

		/////////////////////////////////////////////////////////////////////////
		// Helpers of the clan popups

		/// <summary>A popup whose own tween calls OnPopupTweenFinished at either end, and its click blocker.</summary>
		private static T PopupConTween<T, W>(string nombre, GameObject padre, params string[] campos) where T : MonoBehaviour where W : UITweener
		{
			T popup = Popup<T>(nombre, padre, campos);
			// Type.GetField with a name finds public instance fields only. A popup type without a
			// public tween field skips this step and gets no tween of type W.
			System.Reflection.FieldInfo tween = typeof(T).GetField("tween");
			if (tween != null)
				tween.SetValue(popup, Parado(popup.gameObject.AddComponent<W>(), popup, "OnPopupTweenFinished"));
			System.Reflection.FieldInfo bloqueo = typeof(T).GetField("bloqueoClicks");
			// The blocker is a UISprite child named BloqueoClicks, made only when the type has a
			// public bloqueoClicks field.
			if (bloqueo != null)
				bloqueo.SetValue(popup, Con<UISprite>("BloqueoClicks", popup.gameObject));
			return popup;
		}

		/// <summary>A button: its sprite and collider (which the code greys out and turns off) and its click.</summary>
		private static GameObject BotonClan(string nombre, GameObject padre, MonoBehaviour destino, string metodo)
		{
			GameObject boton = Nuevo(nombre, padre);
			boton.AddComponent<UISprite>();
			boton.AddComponent<BoxCollider>();
			UIButton b = boton.AddComponent<UIButton>();
			// With a null destino the button gets its sprite, collider and UIButton but no click.
			// Donar relies on this to add its own click afterwards.
			if (destino != null)
				b.onClick.Add(new EventDelegate(destino, metodo));
			return boton;
		}

		/// <summary>The inactive row a list copies; a tap on a row calls metodo on its copy.</summary>
		private static T PlantillaClan<T>(string nombre, GameObject padre, string metodo) where T : MonoBehaviour
		{
			// The false makes the template inactive, so only the list's copies show.
			T fila = Con<T>(nombre, padre, false);
			// A null method leaves the row without a UIButton, as with the clan chat rows.
			if (metodo != null)
				fila.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(fila, metodo));
			return fila;
		}

		/// <summary>A list whose rows are copies of fila under a grid of that name.</summary>
		private static InfiniteListPopulator Lista(string nombreGrid, GameObject padre, Transform fila)
		{
			// Every list gets a child named Lista under padre, with the grid under that child.
			InfiniteListPopulator lista = Con<InfiniteListPopulator>("Lista", padre);
			lista.grid = Con<UIGrid>(nombreGrid, lista.gameObject);
			lista.itemPrefab = fila;
			return lista;
		}
	}
}
