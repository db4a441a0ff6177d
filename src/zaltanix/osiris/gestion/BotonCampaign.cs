/*
 * Campaign entry button. Activar fills its localized texts from idCampaign and shows either the
 * play button or the lock text, depending on whether the user has a score in the required campaign
 * and level. Pulsar asks JugadorControlador to open the campaign unless Deshabilitar has set the
 * flag, which Refrescar clears.
 */
using UnityEngine;
using zaltanix.osiris.almacen;

namespace zaltanix.osiris.gestion
{
    public class BotonCampaign : zaltanix.util.MonoBehaviour
    {
		public int idCampaign;
		public int minCampaign;
		public int minLevel;
        public UILabel titulo;
		public UILabel descripcion;
		public UILabel textoBoton;
		public GameObject boton;

		public UILabel textoBlocqueo;
       

        private bool deshabilitado;

        public void Activar()
        {
            gameObject.SetActive(true);
			
			titulo.text = Language.Get("GS_POPUP_CAMPAIGN_" + idCampaign + "_TITLE", "GESTION");
			descripcion.text = Language.Get("GS_POPUP_CAMPAIGN_" + idCampaign + "_DESCRIPCION", "GESTION");
			if(textoBlocqueo){
				textoBlocqueo.text = Language.Get("GS_POPUP_CAMPAIGN_" + idCampaign + "_TEXTO_BLOQUEO", "GESTION");
			}
			textoBoton.text = Language.Get("GS_POPUP_CAMPAIGN_BOTON", "GESTION");
			
			// The campaign is locked only when both minCampaign and minLevel are above zero and
			// GetScore returns a negative value. A zero in either field always unlocks it.
			if (minCampaign > 0 && minLevel>0 && Usuario.GetInstance().GetScore(minCampaign, minLevel) < 0) {
                this.textoBlocqueo.gameObject.SetActive(true);
				boton.SetActive(false);
            } else {
                this.boton.SetActive(true);
                this.textoBlocqueo.gameObject.SetActive(false);
            }
        }
		
        public void Deshabilitar()
        {
            this.deshabilitado = true;
        }

        public void Pulsar()
        {
            Debug.Log("BotonCampaña Pulsar");

            if (this.deshabilitado)
            {
                return;
            }

            JugadorControlador.instancia.MostrarCampanya(idCampaign);
        }

        /// <summary>
        /// The muerto argument is not read, so any call re-enables Pulsar.
        /// </summary>
        public void Refrescar(bool muerto)
        {
            this.deshabilitado = false;
        }
    }
}
