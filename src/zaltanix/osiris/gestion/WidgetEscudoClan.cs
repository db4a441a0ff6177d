/*
 * Shows one clan shield sprite and, when clicked, passes the index given in Activar to the stored
 * callback. A click before Activar does nothing.
 */
using UnityEngine;
using zaltanix.util;

namespace zaltanix.osiris.gestion {
	public class WidgetEscudoClan : zaltanix.util.MonoBehaviour {
		public UISprite escudo;

		private int indice;

		public delegate void OnEscudoSeleccionado(int _indice);
		private OnEscudoSeleccionado escudoSeleccionadoCallback;

		public void Activar(int _indice, string _icono, OnEscudoSeleccionado _escudoSeleccionadoCallback) {
			indice = _indice;
			escudo.spriteName = _icono;
			escudoSeleccionadoCallback = _escudoSeleccionadoCallback;
		}
		
		public void OnBotonClick() {
			Debug.Log("WidgetEscudoClan::OnBotonClick");
			if(escudoSeleccionadoCallback != null) {
				escudoSeleccionadoCallback(indice);
			}
		}
	}
}
