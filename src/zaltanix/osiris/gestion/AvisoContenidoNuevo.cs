/*
 * Hides the new-campaign notice at start when the float stored under "last_version_campaign"
 * (default 0) is at least ultimoContenidoNuevoCampaign.
 */
using UnityEngine;
using zaltanix.osiris.almacen;
using zaltanix.util;

namespace zaltanix.osiris.gestion
{
	public class AvisoContenidoNuevo : zaltanix.util.MonoBehaviour
	{
		// EDITOR
		public GameObject avisoNuevoCampaign;
		
		public float ultimoContenidoNuevoCampaign = 0;
		
		// local
		protected float lastAvisoCampaign = 0;

		void Start()
		{
			lastAvisoCampaign = PlayerPrefs.GetFloat("last_version_campaign", 0);
			if(lastAvisoCampaign >= ultimoContenidoNuevoCampaign){
				avisoNuevoCampaign.SetActive(false);
			}
		}
	}
}
