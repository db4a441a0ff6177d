// The raids' part of the scenes (see Escenas.cs). In Management: the raid requests' controller, kept
// across loads for the raid battle's own requests (GestionPeticionesSaqueos), the raid building's popup
// (PopupEdificioSaqueos: raid, defences), the defence log (PopupRegistroDefensa, a row of it each
// FichaRegistroDefensa with its FichaSaqueo: replay, revenge), the shield's countdown and its help
// (BotonAyudaEscudoSaqueos, PopupAyudaEscudoSaqueos), and the menu's raid and log buttons. Blank, with
// the inspector callbacks wired; the shared popups they point to are the ones already in the scene, or
// made here when no area has made them.
using System;
using System.Reflection;
using UnityEngine;
using zaltanix.osiris;
using zaltanix.osiris.almacen;
using zaltanix.osiris.gestion;
using MonoBehaviour = UnityEngine.MonoBehaviour;
using Object = UnityEngine.Object;

namespace Host
{
	public static partial class Escenas
	{
		/// <summary>The defence log's row, as the list instantiates it.</summary>
		public const string FICHA_REGISTRO_DEFENSA = "FichaRegistroDefensa";

		static partial void EscenasSaqueos()
		{
			Resources.Registrar(FICHA_REGISTRO_DEFENSA, FichaRegistroDefensa);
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
			if (Object.FindObjectOfType<GestionBotonAtras>() == null)
				Nuevo("GestionBotonAtras", null).AddComponent<GestionBotonAtras>();
			PopupEspera espera = GameObject.Find("PopupEspera") != null ? GameObject.Find("PopupEspera").GetComponent<PopupEspera>() : EsperaSaqueos(camara);

			// The raid building's popup: raid, edit the defences, close.
			PopupEdificioSaqueos edificio = Popup<PopupEdificioSaqueos>("PopupEdificioSaqueos", camara);
			RellenarSaqueos(edificio, edificio.oContenedor);
			edificio.tween.onFinished.Add(new EventDelegate(edificio, "OnPopupTweenFinished"));
			edificio.popupTiendaVidas = Object.FindObjectOfType<PopupTiendaVidas>();
			BotonSaqueos("BotonSaquearRival", edificio.oContenedor, edificio, "Saquear");
			BotonSaqueos("BotonMostrarDefensas", edificio.oContenedor, edificio, "MostrarDefensas");
			BotonSaqueos("BotonCerrarEdificioSaqueos", edificio.oContenedor, edificio, "Cerrar");

			// The defence log and its list.
			PopupRegistroDefensa registro = Popup<PopupRegistroDefensa>("PopupRegistroDefensa", camara, "textoVacio", "lista");
			Campos(registro, "tween", "bloqueoClicks");
			registro.tween.onFinished.Add(new EventDelegate(registro, "OnPopupTweenFinished"));
			registro.lista.itemPrefab = Resources.Load<GameObject>(FICHA_REGISTRO_DEFENSA).transform;
			BotonSaqueos("BotonCerrarRegistroDefensa", registro.oContenedor, registro, "Cerrar");
			jugador.popupRegistroDefensa = registro;

			// The shield: its countdown beside the resources (InicializacionGestion starts it) and its help.
			BotonAyudaEscudoSaqueos escudo = Con<BotonAyudaEscudoSaqueos>("BotonAyudaEscudoSaqueos", camara);
			Campos(escudo, "oContenedor", "textoTiempo");
			escudo.popupEspera = espera;
			BotonSaqueos("BotonEscudoSaqueos", escudo.oContenedor, escudo, "MostrarAyudaEscudoSaqueos");
			Object.FindObjectOfType<InicializacionGestion>().botonAyudaEscudoSaqueos = escudo;
			PopupAyudaEscudoSaqueos ayuda = Popup<PopupAyudaEscudoSaqueos>("PopupAyudaEscudoSaqueos", camara, "textoExplicacion", "textoTiempoPopup");
			Campos(ayuda, "tween", "bloqueoClicks");
			ayuda.tween.onFinished.Add(new EventDelegate(ayuda, "OnPopupTweenFinished"));
			BotonSaqueos("BotonCerrarAyudaEscudo", ayuda.oContenedor, ayuda, "Cerrar");

			// The menu: the log's button opens it; the raid button is named as the raid tutorial finds
			// it and opens the raid building, as a click on the building does.
			jugador.vista.tweenBotonRegistroDefensa.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(registro, "Activar"));
			jugador.vista.tweenBotonSaquear.gameObject.name = "BotonSaquear";
			foreach (EdificioControlador e in Object.FindObjectsOfType<EdificioControlador>())
				if (AlmacenEdificios.edificios[e.tipoEdificio].Id == AlmacenEdificios.ID_EDIFICIO_SAQUEOS)
					jugador.vista.tweenBotonSaquear.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(e, "OnClick"));
		}

		/// <summary>A button that calls metodo on destino when clicked, as its inspector sets it.</summary>
		private static GameObject BotonSaqueos(string nombre, GameObject padre, MonoBehaviour destino, string metodo)
		{
			GameObject go = Nuevo(nombre, padre);
			go.AddComponent<UIButton>().onClick.Add(new EventDelegate(destino, metodo));
			return go;
		}

		/// <summary>The waiting popup, when no area has made it: the raid search shows its errors there.</summary>
		private static PopupEspera EsperaSaqueos(GameObject camara)
		{
			PopupEspera espera = Popup<PopupEspera>("PopupEspera", camara, "textoExplicacion", "tweenBotonCerrar", "tweenIconoCargando");
			Campos(espera, "tween", "bloqueoClicks");
			espera.tween.onFinished.Add(new EventDelegate(espera, "OnPopupTweenFinished"));
			BotonSaqueos("BotonCerrarEspera", espera.oContenedor, espera, "Cerrar");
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
		/// A row of the defence log: the raid's card (its replay and revenge buttons), the invitation's
		/// and the clan message's, each shown by FichaRegistroDefensa for its kind of entry.
		/// </summary>
		private static GameObject FichaRegistroDefensa()
		{
			GameObject go = new GameObject(FICHA_REGISTRO_DEFENSA);
			FichaRegistroDefensa fila = go.AddComponent<FichaRegistroDefensa>();
			FichaSaqueo saqueo = Con<FichaSaqueo>("FichaSaqueo", go, false);
			Campos(saqueo, "fondoVictoria", "textoResultadoVictoria", "textoPorcentajeRobado", "textoMonedas", "textoPiedras",
				"textoNombre", "avatar", "textoNivelCiudad", "textoFecha");
			saqueo.oBotonRepeticion = BotonSaqueos("BotonRepeticion", saqueo.gameObject, saqueo, "MostrarReplay");
			saqueo.textoBotonRepeticion = Con<UILabel>("Label", saqueo.oBotonRepeticion);
			saqueo.textoBotonVenganza = Con<UILabel>("Label", BotonSaqueos("BotonVenganza", saqueo.gameObject, saqueo, "IniciarVenganza"));
			fila.fichaSaqueo = saqueo;
			fila.fichaInvitacion = Con<FichaInvitacion>("FichaInvitacion", go, false);
			fila.fichaMensajeClan = Con<FichaMensajeClan>("FichaMensajeClan", go, false);
			return go;
		}
	}
}
