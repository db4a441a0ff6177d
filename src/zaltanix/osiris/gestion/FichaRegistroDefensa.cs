/*
 * Turns one sorted registry element into a visible row by enabling exactly one of three sub-cards
 * and passing it the matching data. Start looks up the registry popup once, and UpdateItem calls
 * Start first if Unity has not yet done so.
 */
using zaltanix.util;
using Debug = UnityEngine.Debug;

namespace zaltanix.osiris.gestion {
	public class FichaRegistroDefensa : InfiniteItem
	{
		public FichaSaqueo fichaSaqueo;
		public FichaInvitacion fichaInvitacion;
		public FichaMensajeClan fichaMensajeClan;
		
		PopupRegistroDefensa popupRegistroDefensa;
		
		Item item;
		bool inicializado=false;
		void Start() {
			if (this.inicializado)
				return;
			this.inicializado = true;
			this.popupRegistroDefensa = UnityEngine.GameObject.Find("PopupRegistroDefensa").GetComponent<PopupRegistroDefensa>();
		}
		
		public override void UpdateItem(object _data)	{
			if (!this.inicializado) {
				this.Start();
			}
			
			PopupRegistroDefensa.ElementoOrdenado elemento = (PopupRegistroDefensa.ElementoOrdenado)_data;
			
			// The order of these checks sets the priority. A non-null mensajeGenerico shows the
			// invitation card, otherwise a non-empty defensaSaqueo shows the raid card, and any
			// other element falls through to the clan-message card.
			if (elemento.mensajeGenerico != null) {
				fichaInvitacion.gameObject.SetActive(true);
				fichaInvitacion.UpdateItem(elemento.mensajeGenerico);
				fichaSaqueo.gameObject.SetActive(false);
				fichaMensajeClan.gameObject.SetActive(false);
			} else if (!string.IsNullOrEmpty(elemento.defensaSaqueo)) {
				fichaSaqueo.gameObject.SetActive(true);
				fichaSaqueo.UpdateItem(elemento.defensaSaqueo);
				fichaInvitacion.gameObject.SetActive(false);
				fichaMensajeClan.gameObject.SetActive(false);
			} else {
				fichaMensajeClan.gameObject.SetActive(true);
				Debug.LogWarning("UpdateItem, elemento.mensajeClan: " + elemento.mensajeClan);
				fichaMensajeClan.UpdateItem(elemento.mensajeClan);
				fichaInvitacion.gameObject.SetActive(false);
				fichaSaqueo.gameObject.SetActive(false);
			}
			this.transform.localScale = UnityEngine.Vector3.one;
		}
	}
}
