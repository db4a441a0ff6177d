/*
 * Runs a clan search popup. Activar resets and shows it, BuscarClan sends the typed name to the
 * server through the PedirBuscarClan coroutine, and the single result is kept in Clanes and listed
 * by index. Closing happens in two stages: Desactivar starts the reverse tween, then
 * OnPopupTweenFinished switches the panel off. Start can run from Activar before Unity calls it,
 * so the inicializado flag limits setup to one pass. While open, the popup blocks clicks behind
 * it, holds a back-button entry and pauses camera movement, and the callback given to Activar is
 * only fired through OnCambiosRealizados.
 */
using UnityEngine;
using System.Collections;
using zaltanix.util;
using zaltanix.osiris.gestion;

namespace zaltanix.osiris.gestion
{
	public class PopupBuscarClan : zaltanix.util.MonoBehaviour
	{
		public GameObject oContenedor;
		public TweenPosition tween;
		public UILabel titulo;
		public UIWidget bloqueoClicks;
		public UILabel tituloBuscarClan;
		public UILabel textoBotonBuscarClan;
		public UIPanel panelListaClanes;
		public InfiniteListPopulator listaClanes;
		public UIInput input;
		public UILabel textoSinResultado;
		public TweenAlpha tweenAlphaTextoSinResultado;
		public TweenAlpha tweenAlphaCargado;
		public TweenAlpha tweenAlphaListaClanes;
		public UILabel textoCargado;
		public PopupVerClan popupVerClan;

		public bool EstaMostrandose { get { return estaMostrandose; } }
		/// <summary>
		/// Holds the last search result as a one-element array; the list is fed index strings that
		/// match positions in this array.
		/// </summary>
		public ClanModelo[] Clanes { get { return clanes; } }

		bool estaMostrandose;
		UIPanel panel;
		JugadorControlador jugador;
		CamaraMovimiento camaraMovimiento;
		bool inicializado;
		ClanModelo[] clanes;
		/// <summary>
		/// Replaced on each Activar; while it is non-null, Desactivar leaves the view's popup state
		/// and the camera as they are.
		/// </summary>
		EventDelegate.Callback callbackCambiosRealizados;

		void Start()
		{
			// Activar may call Start before Unity does; this guard keeps the later call from
			// redoing setup.
			if (inicializado)
				return;

			inicializado = true;

			panel = GetComponent<UIPanel> ();
			panel.enabled = false;
			oContenedor.SetActive(false);

			titulo.text = Language.Get ("GS_POPUP_BUSCAR_CLAN_TITULO", "GESTION");
			tituloBuscarClan.text = Language.Get ("GS_POPUP_BUSCAR_CLAN_TITULO_BUSCAR_CLAN", "GESTION");
			textoBotonBuscarClan.text = Language.Get ("GS_POPUP_BUSCAR_CLAN_BOTON", "GESTION");
			textoCargado.text = Language.Get ("GS_POPUP_BUSCAR_CLAN_CARGADO", "GESTION");
			// Names typed here are checked by the same validator the clan editor uses.
			input.onValidate = PopupEditarClan.ValidarNombre;
			// Registers this instance in a static slot, which OnDestroy clears again.
			BuscarClanItem.popupBuscarClan = this;
		}

		public void Activar(EventDelegate.Callback _callbackCambiosRealizados)
		{
			if (!inicializado)
				Start();

			estaMostrandose = true;

			panel.enabled = true;

			// The click blocker is anchored to the NGUI root only the first time, while it has no
			// target, so it stretches over the root.
			if (bloqueoClicks.bottomAnchor.target == null)
			{
				Transform raiz = GameObject.Find("RootNGUI").transform;
				bloqueoClicks.bottomAnchor.target = raiz;
				bloqueoClicks.topAnchor.target = raiz;
				bloqueoClicks.leftAnchor.target = raiz;
				bloqueoClicks.rightAnchor.target = raiz;
			}
			bloqueoClicks.cachedGameObject.SetActive(true);

			oContenedor.SetActive(true);

			// The back button calls Desactivar; Cerrar pops this entry itself before doing the
			// same.
			GestionBotonAtras.Instance.Apilar(Desactivar);

			if(jugador == null)
				InicializarJugador();
			
			jugador.vista.OnPopupMostrado();
			camaraMovimiento.SendMessage("OnDisable");

			callbackCambiosRealizados = _callbackCambiosRealizados;
			input.value = string.Empty;
			// Each opening starts from an empty list and the initial hint text, which fades in
			// while the list and the loading text fade out.
			listaClanes.InitTableView(new System.Collections.ArrayList(), 0);
			textoSinResultado.text = Language.Get ("GS_POPUP_BUSCAR_CLAN_TEXTO_INICIAL", "GESTION");
			tweenAlphaTextoSinResultado.PlayForward();
			tweenAlphaListaClanes.PlayReverse();
			tweenAlphaCargado.PlayReverse();

			tween.PlayForward();
		}
		void InicializarJugador()
		{
			jugador = GameObject.Find ("InterfazRecursos").GetComponent<JugadorControlador>();
			camaraMovimiento = GameObject.Find ("tk2dCamera").GetComponent<CamaraMovimiento>();
		}

		void Desactivar()
		{
			// Stopping by name works because BuscarClan starts the search by name; a reply still
			// pending is then never shown.
			this.StopCoroutine("PedirBuscarClan");

			// Hiding the blocker also marks the popup as closing for OnPopupTweenFinished.
			bloqueoClicks.cachedGameObject.SetActive(false);

			tween.PlayReverse();

			estaMostrandose = false;
			if (jugador == null)
			{
				AnalyticsApi.GetInstance().RegistrarError("NullReferenceException de jugador en Desactivar de PopupOpciones");
				return;
			}
			// The view is told the popup closed only when no change callback was given, and the
			// camera is re-enabled only once no other popup is showing.
			if (callbackCambiosRealizados == null)
			{
				jugador.vista.OnPopupOcultado();
				if (!jugador.vista.MostrandoPopup)
				{
					camaraMovimiento.SendMessage("OnEnable");
				}
			}
		}

		void Cerrar()
		{
			Debug.Log("Cerrar");
			GestionBotonAtras.Instance.Desapilar();
			Desactivar();
		}

		public void OnPopupTweenFinished()
		{
			// Runs at the end of both tween directions; only after the closing one, with the
			// blocker off, are the panel and container switched off.
			if (!bloqueoClicks.cachedGameObject.activeSelf)
			{
				panel.enabled = false;
				oContenedor.SetActive(false);
			}
		}

		protected void OnDestroy()
		{
			BuscarClanItem.popupBuscarClan = null;
		}

		public void BuscarClan()
		{
			Debug.Log ("PopupBuscarClan::BuscarClan");

			// Symbols are stripped before the empty check, so input made only of NGUI markup
			// starts no search.
			string nombreClan = NGUIText.StripSymbols (input.value);
			if (string.IsNullOrEmpty (nombreClan))
				return;
			
			input.value = string.Empty;
			StartCoroutine ("PedirBuscarClan", nombreClan);
		}
		IEnumerator PedirBuscarClan (string _nombreClan)
		{
			tweenAlphaTextoSinResultado.PlayReverse();
			tweenAlphaListaClanes.PlayReverse();
			tweenAlphaCargado.PlayForward();

			PeticionClan peticionBuscarClan = new PeticionClan(PeticionClan.PETICION_CLAN_ACCION.GET_CLAN_INFO_BY_NAME, _nombreClan, string.Empty, string.Empty, string.Empty, string.Empty, true, string.Empty, string.Empty, string.Empty);
			yield return StartCoroutine(peticionBuscarClan.WaitEjecucion());
			// On failure the loading text stays faded in and the list stays hidden.
			if (!peticionBuscarClan.resultadoOk)
			{
				Debug.Log ("NO FUE BIEN, NI REEINTENTANDOLO");
				yield break;
			}
			
			// Only a result carrying an Id is added to ClanesControlador.
			if (peticionBuscarClan.Clan != null && !string.IsNullOrEmpty (peticionBuscarClan.Clan.Id))
			{
				ClanesControlador.GetInstance().AgregarClan(peticionBuscarClan.Clan);
			}
			
			// The array is set even for a null result, giving a single null element.
			clanes = new ClanModelo[] {peticionBuscarClan.Clan};
			// A missing clan or an empty name counts as no result, and the hint shows the searched
			// name through the localized format.
			if (peticionBuscarClan.Clan == null || string.IsNullOrEmpty (peticionBuscarClan.Clan.Nombre))
			{
				tweenAlphaCargado.PlayReverse();
				tweenAlphaTextoSinResultado.PlayForward();
				textoSinResultado.text = string.Format (Language.Get ("GS_POPUP_BUSCAR_CLAN_SIN_RESULTADO", "GESTION"), _nombreClan);
				yield break;
			}

			tweenAlphaCargado.PlayReverse();
			tweenAlphaListaClanes.PlayForward();

			
			// One entry per clan, holding its index as a string: a single result gives the list
			// one item, "0".
			System.Collections.ArrayList datosClanes = new System.Collections.ArrayList ();
			for (int i = 0; i < clanes.Length ; i++)
			{
				datosClanes.Add (i.ToString ());
			}
			listaClanes.InitTableView(datosClanes, 0);
			// Recolocamos el panel
			panelListaClanes.cachedTransform.localPosition = Vector3.zero;
			// The coroutine is only started while the object is active in the hierarchy, since
			// Unity refuses coroutines on inactive objects. The grid is repositioned one frame
			// after the list rebuild.
			if (this.gameObject.activeInHierarchy)
				StartCoroutine ("EsperaYReposiciona");
		}
		IEnumerator EsperaYReposiciona ()
		{
			yield return null;
			listaClanes.grid.Reposition ();
		}

		/// <summary>
		/// Forwards to the callback stored by Activar and does nothing when none was given.
		/// </summary>
		public void OnCambiosRealizados()
		{
			if (callbackCambiosRealizados != null)
			{
				callbackCambiosRealizados();
			}
		}
	}
}
