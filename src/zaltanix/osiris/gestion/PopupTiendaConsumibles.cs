/*
 * Consumables shop popup: on first use it builds an offer button and an inventory slot for each
 * consumable, and each time it opens it redraws them from the user's data. Activar opens it,
 * pushes Desactivar on the back-button stack and, outside gameplay, pauses the player view and
 * camera. Desactivar plays the tween in reverse and hides the click blocker, and
 * OnPopupTweenFinished turns off the panel once that blocker is inactive. The muerto flag set on
 * open decides whether an expression is shown and whether closing reports a failed offer purchase
 * to UIGeneral.
 */
using UnityEngine;
using zaltanix.util;
using zaltanix.osiris.almacen;
using System;
using zaltanix.osiris.gameplay;

namespace zaltanix.osiris.gestion
{
	public class PopupTiendaConsumibles : zaltanix.util.MonoBehaviour {
		#region atributos
		public delegate void OnCompraConsumible(ConsumibleModelo _consumible, int _cantidad, GestionPeticionesComprar.OnComprar _callback, bool _reiniciaEscenaSiError);
		
		public GameObject oContenedor;
		public UITweener tween;
		public UIWidget bloqueoClicks;
		public UILabel titulo;
		public UILabel textoMercader;
		public GameObject expresion;
		public UILabel gemas;
		/// <summary>
		/// Both arrays are indexed by consumable id, so each id must lie in 0..Length-1 or the
		/// store in Start throws.
		/// </summary>
		public BotonConsumibleOferta[] ofertaConsumibles = new BotonConsumibleOferta[AlmacenConsumibles.consumibles.Length];
		public BotonConsumibleOferta oConsumibleOferta;
		public UIGrid gridOferta;
		public ConsumibleInventario[] inventarioConsumibles = new ConsumibleInventario[AlmacenConsumibles.consumibles.Length];
		public ConsumibleInventario oConsumibleInventario;
		public UIGrid gridInventario;
		public UILabel textoInventario;

		private bool estaMostrandose = false;
		public bool EstaMostrandose
		{
			get
			{
				return estaMostrandose;
			}
		}
		
		private UIPanel panel;
		
		private JugadorControlador jugador;
		private CamaraMovimiento camaraMovimiento;

		private bool muerto = false;

		private bool inicializado = false;

		/// <summary>
		/// Stays null until Activar sets it; Activar falls back to GestionPeticionesComprar's
		/// ComprarConsumible when given null.
		/// </summary>
		private PopupTiendaConsumibles.OnCompraConsumible compraConsumbleCallback;
		#endregion
		
		#region monobehaviour
		// Use this for initialization
		void Start()
		{
			// The guard lets Activar call Start early, when the popup is opened before Unity has
			// run Start, without building the buttons twice.
			if(inicializado)
			{
				return;
			}
			inicializado = true;
			panel = GetComponent<UIPanel>();
			panel.enabled = false;
			oContenedor.SetActive(false);
			foreach(ConsumibleModelo consumible in AlmacenConsumibles.consumibles)
			{
				BotonConsumibleOferta botonConsumibleOferta = (BotonConsumibleOferta)Instantiate(oConsumibleOferta);
				// Buttons get the callback as it is now, which is null if Start runs before any
				// Activar; Refrescar passes the current callback again on every show.
				botonConsumibleOferta.Activar(consumible.id, compraConsumbleCallback);
				// The id is put before the clone's name, e.g. id 3 gives "3" followed by the
				// prefab clone name.
				botonConsumibleOferta.name = string.Empty + consumible.id + botonConsumibleOferta.name;
				botonConsumibleOferta.transform.parent = gridOferta.transform;
				botonConsumibleOferta.transform.localScale = new Vector3(1f, 1f, 1f);
				ofertaConsumibles[consumible.id] = botonConsumibleOferta;
				
				ConsumibleInventario consumibleInventario = (ConsumibleInventario)Instantiate(oConsumibleInventario);
				consumibleInventario.Activar(consumible.id, Usuario.GetInstance().InventariConsumibles[consumible.id]);
				consumibleInventario.name = string.Empty + consumible.id + consumibleInventario.name;
				consumibleInventario.transform.parent = gridInventario.transform;
				consumibleInventario.transform.localScale = new Vector3(1f, 1f, 1f);
				inventarioConsumibles[consumible.id] = consumibleInventario;
			}
			
			gridOferta.Reposition();
			gridInventario.Reposition();
		}
		
		public void Activar(bool _muerto, PopupTiendaConsumibles.OnCompraConsumible _compraConsumbleCallback)
		{
			muerto = _muerto;
			
			// Start must run first because it fetches the panel used on the next lines.
			if(inicializado == false)
			{
				Start();
			}
			estaMostrandose = true;
			panel.enabled = true;
			
			// The click blocker is anchored on all four sides to RootNGUI once, the first time its
			// bottom anchor has no target.
			if(bloqueoClicks.bottomAnchor.target == null )
			{
				Transform valor = GameObject.Find("RootNGUI").transform;
				
				bloqueoClicks.bottomAnchor.target = valor;
				bloqueoClicks.topAnchor.target = valor;
				bloqueoClicks.leftAnchor.target = valor;
				bloqueoClicks.rightAnchor.target = valor;
			}
			
			bloqueoClicks.cachedGameObject.SetActive(true);
			oContenedor.SetActive(true);
			
			if(GestionBotonAtras.Instance != null)
			{
				GestionBotonAtras.Instance.Apilar(Desactivar);
			}
			
			// No GameplayController instance means the shop is open outside gameplay, so the
			// player view is told a popup is up and camera movement is switched off by messaging
			// OnDisable.
			if(GameplayController._instance == null)
			{
				if(jugador == null)
				{
					InicializarJugador();
				}
				jugador.vista.OnPopupMostrado();
				camaraMovimiento.SendMessage("OnDisable");
			}
			
			// The callback is chosen before Refrescar so the offer buttons receive it.
			if(_compraConsumbleCallback == null)
			{
				compraConsumbleCallback = GestionPeticionesComprar.Instancia.ComprarConsumible;
			}
			else
			{
				compraConsumbleCallback = _compraConsumbleCallback;
			}

			Refrescar(muerto);
			
			tween.PlayForward();
		}
		
		public void Refrescar(bool _muerto)
		{
			muerto = _muerto;
			
			titulo.text = Language.Get("GS_POPUP_TIENDA_CONSUMIBLE_TITULO", "GESTION");
			textoMercader.text = Language.Get("GS_POPUP_TIENDA_CONSUMIBLE_MERCADER", "GESTION");
			if(muerto)
			{
				expresion.SetActive(true);
			}
			else
			{
				expresion.SetActive(false);
			}

			// Each offer button is redrawn with the muerto state and the current purchase
			// callback, and each slot with the user's current amount for its id.
			foreach(BotonConsumibleOferta botonConsumibleOferta in ofertaConsumibles)
			{
				botonConsumibleOferta.Refrescar(muerto, compraConsumbleCallback);
			}
			
			foreach(ConsumibleInventario consumibleInventario in inventarioConsumibles)
			{
				consumibleInventario.Refrescar(Usuario.GetInstance().InventariConsumibles[consumibleInventario.idConsumible]);
			}

			gemas.text = string.Empty + Usuario.GetInstance().MonedasPremium;
			
			textoInventario.text = Language.Get("GS_POPUP_TIENDA_CONSUMIBLE_INVENTARIO", "GESTION");
		}
		
		private void InicializarJugador()
		{
			jugador = GameObject.Find("InterfazRecursos").GetComponent<JugadorControlador>();
			camaraMovimiento = GameObject.Find("tk2dCamera").GetComponent<CamaraMovimiento>();
		}
		
		private void Desactivar()
		{
			// Hiding the blocker first is what makes OnPopupTweenFinished disable the panel when
			// the reverse tween ends.
			bloqueoClicks.cachedGameObject.SetActive(false);
			tween.PlayReverse();
			
			estaMostrandose = false;
			
			if(GameplayController._instance != null)
			{
				UIGeneral._instance.OcultarTiendaConsumibles();
			}
			else
			{
				// Without a cached player the error is logged and the method returns, so a
				// dead-state close then skips FalloComprarOferta.
				if(jugador == null)
				{
					AnalyticsApi.GetInstance().RegistrarError("NullReferenceException de jugador en Desactivar de PopupOpciones");
					return;
				}
				jugador.vista.OnPopupOcultado();
				
				// Camera movement comes back only when the player view reports no other popup
				// still showing.
				if(!jugador.vista.MostrandoPopup)
				{
					camaraMovimiento.SendMessage("OnEnable");
				}
			}
			
			if(muerto == true)
			{
				UIGeneral._instance.FalloComprarOferta();
			}
		}
		
		private void Cerrar()
		{
			Debug.Log("Cerrar");
			
			// Removes the back-button entry pushed by Activar before hiding.
			if(GestionBotonAtras.Instance != null)
			{
				GestionBotonAtras.Instance.Desapilar();
			}
			
			Desactivar();
		}
		
		public void MostrarTienda()
		{
			Debug.Log("MostrarTienda");
			
			if(TutorialControlador.Instance.EstaMostrandose == true)
			{
				TutorialControlador.Instance.OcultarFlecha();
			}
			
			// Opens in the non-dead state with the default purchase callback.
			Activar(false, null);
		}
		
		public void OnPopupTweenFinished()
		{
			// The tween ends in both directions; only a closing one, with the blocker inactive,
			// turns the panel and container off.
			if(!bloqueoClicks.cachedGameObject.activeSelf)
			{
				panel.enabled = false;
				oContenedor.SetActive(false);
			}
		}
		#endregion
	}
}
