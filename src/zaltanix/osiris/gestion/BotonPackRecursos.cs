/*
 * A resource pack purchase button with a disabled state. Activar fills the labels, stores the
 * callback and always re-enables the button. Deshabilitar dims the pack icon to 0.38 alpha and
 * hides the buy button and the resource indicator. Pulsar forwards a press to the callback only
 * while the button is enabled.
 */
using UnityEngine;

using zaltanix.util;

namespace zaltanix.osiris.gestion {
	public class BotonPackRecursos : zaltanix.util.MonoBehaviour {		
		public UILabel textoRecursos;
		public UISprite iconoRecursos;
		public UILabel textoPrecio;
		public UILabel textoExplicacion;
		public UISprite iconoPack;
		public GameObject oIndicadorRecursos;
		public GameObject oBotonComprar;
		/// <summary>
		/// Callback
		/// </summary>
		public delegate void OnBotonClick();
		
		private OnBotonClick onBotonClick;
		private bool deshabilitado;
		
		void OnDestroy() {
			onBotonClick = null;
		}
		
		/// <summary>
		/// Crea el popup
		/// </summary>
		/// <param name="recursos">Recursos</param>
		/// <param name="precio">Precio</param>
		/// <param name="explicacion">Explicación</param>
		/// <param name="callback">Callback</param>
		public void Activar(int recursos, int precio, string explicacion, OnBotonClick callback) {
			textoRecursos.text = MiscExtra.CalcularPrecioConPuntos(recursos);
			textoPrecio.text = MiscExtra.CalcularPrecioConPuntos(precio);
			textoExplicacion.text = explicacion;
			onBotonClick = callback;
			
			// Resets the disabled state, so a button reused after Deshabilitar becomes pressable
			// again. Activar and Deshabilitar are the only writers of this flag.
			deshabilitado = false;
			iconoPack.alpha = 1;
			oBotonComprar.SetActive(true);
			oIndicadorRecursos.SetActive(true);
		}
		
		public void Deshabilitar() {
			deshabilitado = true;
			iconoPack.alpha = 0.38f;
			oBotonComprar.SetActive(false);
			oIndicadorRecursos.SetActive(false);
		}
		
		public void Pulsar() {
			Debug.Log("BotonPackRecursos Pulsar");
			// A disabled button still logs the press but ignores it.
			if(deshabilitado) {
				return;
			}
			if(onBotonClick != null) {
				onBotonClick();
			}
		}
	}
}
