/*
 * Shows one gem pack's amount, price and optional free-gem stamp, and reports that pack's index to
 * whoever configured it when pressed. Activar must run before Pulsar for a press to reach a
 * callback; before that, or after destruction, Pulsar only logs.
 */
using UnityEngine;

using zaltanix.util;

namespace zaltanix.osiris.gestion {
	public class BotonPackGemas : zaltanix.util.MonoBehaviour {		
		public UILabel textoRecursos;
		public UISprite iconoRecursos;
		public UILabel textoPrecio;
		
		public GameObject oSelloDescuento;
		public UILabel textoDescuento;
		/// <summary>
		/// Callback
		/// </summary>
		public delegate void OnBotonClick(int indicePack);
		
		private OnBotonClick onBotonClick;
		private int pack;
		
		/// <summary>
		/// Clearing the callback on destroy drops this button's reference to the owner's handler.
		/// </summary>
		void OnDestroy() {
			onBotonClick = null;
		}
		
		/// <summary>
		/// Crea el popup
		/// </summary>
		/// <param name="indicePack">Indice pack</param>
		/// <param name="recursos">Recursos</param>
		/// <param name="precio">Precio</param>
		/// <param name="descuento">Descuento</param>
		/// <param name="callback">Callback</param>
		public void Activar(int indicePack, int recursos, string precio, int descuento, OnBotonClick callback) {
			pack = indicePack;
			
			textoRecursos.text = MiscExtra.CalcularPrecioConPuntos(recursos);
			textoPrecio.text = precio;
			// A discount of zero or less hides the stamp; a positive count is formatted with
			// CalcularPrecioConPuntos and inserted into the localized GS_FREE_GEMS template.
			if(descuento > 0) {
				//La cantidad de descuento justificada por 3
				string textoDescuentoJustificado = MiscExtra.CalcularPrecioConPuntos(descuento);
				textoDescuento.text = string.Format(Language.Get("GS_FREE_GEMS","GESTION"), textoDescuentoJustificado);
				oSelloDescuento.SetActive(true);
			}else{
				oSelloDescuento.SetActive(false);
			}
			onBotonClick = callback;
		}
		
		public void Pulsar() {
			Debug.Log("BotonPackGemas Pulsar, pack: " + pack);
			if(onBotonClick != null) {
				// Passes the index stored by Activar, so one handler can serve every pack button.
				onBotonClick(pack);
			}
		}
	}
}
