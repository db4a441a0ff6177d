/*
 * Store entry button. Start sets the localized open label, Activar supplies the title and click
 * callback, and Pulsar calls that callback if one is set.
 */
using UnityEngine;

using zaltanix.util;

namespace zaltanix.osiris.gestion {
	public class BotonTienda : zaltanix.util.MonoBehaviour {
		
		public UILabel titulo;
		public UILabel textoAbrir;
		/// <summary>
		/// Callback
		/// </summary>
		public delegate void OnBotonClick();
		
		private OnBotonClick onBotonClick;
		
		void Start() {
			textoAbrir.text = Language.Get("GS_OPEN","GESTION");
		}
		
		/// <summary>
		/// Drops the reference to the owner's handler when the button is destroyed.
		/// </summary>
		void OnDestroy() {
			onBotonClick = null;
		}
		
		/// <summary>
		/// Crea el popup
		/// </summary>
		/// <param name="textoTitulo">Título</param>
		/// <param name="callback">Callback</param>
		public void Activar(string textoTitulo, OnBotonClick callback) {
			titulo.text = textoTitulo;
			onBotonClick = callback;
		}
		
		public void Pulsar() {
			Debug.Log("BotonTienda Pulsar");
			if(onBotonClick != null) {
				onBotonClick();
			}
		}
	}
}
