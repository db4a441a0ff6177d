/*
 * Gem store popup. Activar opens it the way the resource payment popup does (click blocker,
 * back-button stack, player view, camera) and fills each pack button from the in-app product list
 * and GeneralConfig. A button press starts a gem purchase through GestionPeticionesComprar. A
 * successful result closes this popup and the general store and launches flying gem icons.
 * MostrarTienda is the guarded entry point and does nothing while the tutorial is showing.
 */
using UnityEngine;

using zaltanix.util;
using zaltanix.osiris.almacen;

namespace zaltanix.osiris.gestion {
	public class PopupTiendaGemas : zaltanix.util.MonoBehaviour {
		public GameObject oContenedor;
		public TweenPosition tween;
		public UILabel titulo;
		public UIWidget bloqueoClicks;
		
		// Botones de packs de gemas
		public PopupTiendaGeneral popupTiendaGeneral;
		public BotonPackGemas[] botonesPacks;

		public bool EstaMostrandose {
			get{ return estaMostrandose; }
		}
		private bool estaMostrandose;
		private UIPanel panel;
		private JugadorControlador jugador;
		private CamaraMovimiento camaraMovimiento;
		
		private int indicePackActual;
		
		private void Start() {
			titulo.text = Language.Get("GS_GEMS_STORE_POPUP_TITLE","GESTION");
			panel = GetComponent<UIPanel>();
			panel.enabled = false;
			oContenedor.SetActive(false);
		}
		
		public void Activar() {
			estaMostrandose = true;
			panel.enabled = true;
			if(bloqueoClicks.bottomAnchor.target == null) {
				Transform tRootNGUI = GameObject.Find("RootNGUI").transform;
				bloqueoClicks.bottomAnchor.target = tRootNGUI;
				bloqueoClicks.topAnchor.target = tRootNGUI;
				bloqueoClicks.leftAnchor.target = tRootNGUI;
				bloqueoClicks.rightAnchor.target = tRootNGUI;
			}
			bloqueoClicks.cachedGameObject.SetActive(true);
			oContenedor.SetActive(true);	
				
			GestionBotonAtras.Instance.Apilar(Desactivar);
			
			if(jugador == null) {
				jugador = GameObject.Find("InterfazRecursos").GetComponent<JugadorControlador>();
				camaraMovimiento = GameObject.Find("tk2dCamera").GetComponent<CamaraMovimiento>();
			}
			jugador.vista.OnPopupMostrado();
			camaraMovimiento.SendMessage("OnDisable");
			
			// Buttons map to packs by position: button i shows pack i + 1.
			int numeroProductos = InAppsApi.GetInstance().GetNumeroProductos();
			// Inicializar los packs
			for(int i = 0; i < botonesPacks.Length; i++) {
				BotonPackGemas botonPack = botonesPacks[i];
				int numeroPack = i + 1;

				// Comprobar que el producto existe
				string _idProducto = InAppsApi.GetInstance().GetIdentificadorProducto(numeroPack);
				int _recursos = GeneralConfig._GetGemasPorPack(numeroPack);
				int _descuento = GeneralConfig._GetGemasGratisPorPack(numeroPack);

				// Buscar su precio
				for(int j = 0; j < numeroProductos; j++) {
					InAppProduct producto = InAppsApi.GetInstance().GetProducto(_idProducto);
					if(producto != null && producto.productIdentifier == _idProducto) {
						// The price text is the product price followed directly by its currency
						// symbol, for example 4.99 and € give "4.99€".
						string _precio = producto.price + producto.currencySymbol;
						Debug.Log("gemasGratis: " + _descuento);
						
						botonPack.Activar(numeroPack, _recursos, _precio,_descuento, ComprarPack);
						break;
					}
				}
			}
			
			tween.PlayForward();
		}

		private void Desactivar() {
			bloqueoClicks.cachedGameObject.SetActive(false);
			tween.PlayReverse();
			
			estaMostrandose = false;
			jugador.vista.OnPopupOcultado();
			if(!jugador.vista.MostrandoPopup) {
				camaraMovimiento.SendMessage("OnEnable");
			}
			
			// Vuelvo a activar los brillos tras cerrar éste popup.
			if(popupTiendaGeneral.EstaMostrandose) {
				popupTiendaGeneral.ActivarBrillos();
			}
		}
		
		private void Cerrar() {
			Debug.Log("Cerrar");
			GestionBotonAtras.Instance.Desapilar();
			Desactivar();
		}
		
		public void OnPopupTweenFinished() {
			if(!bloqueoClicks.cachedGameObject.activeSelf) {
				panel.enabled = false;
				oContenedor.SetActive(false);
			}
		}
		
		
		
		private void ComprarPack(int indicePack) {
			Debug.Log("ComprarPack, indicePack: " + indicePack);
			// The pack index is saved because the purchase result callback receives only a success
			// flag.
			indicePackActual = indicePack;
			GestionPeticionesComprar.Instancia.ComprarGemas(indicePack, OnCompra);
		}
		
		private void OnCompra(bool result) {
			Debug.Log("OnCompra, result: " + result);
			
			if(result) {
				// The store closes only on success; after a failed purchase it stays open.
				Cerrar();
				popupTiendaGeneral.Cerrar();
				
				int _gemas = GeneralConfig._GetGemasPorPack(indicePackActual);
				jugador.vista.SumarMonedasPremium(-_gemas);
				// The fraction grows with the pack index, for example pack 2 of 6 packs gives (2 +
				// 1) / 6 = 0.5. It is passed with the gem count and the premium currency icon
				// position.
				float porVolador = (float)(indicePackActual + 1) / (float)GeneralConfig._GetNumeroPacks();
				popupTiendaGeneral.CrearIconosVoladores(_gemas, porVolador, EdificioModelo.Mina.NADA, jugador.vista.iconoMonedaPremium.cachedTransform.position, "icono_gema");
			}
		}
		
		public void MostrarTienda() {
			// The store cannot be opened while the tutorial is showing.
			if(TutorialControlador.Instance.EstaMostrandose) {
				return;
			}
			Activar();
		}

		
		
		
	}
}
