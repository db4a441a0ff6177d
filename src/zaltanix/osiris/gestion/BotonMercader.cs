/*
 * Opens the consumables shop through UIGeneral when clicked, but only while gameplay is not
 * paused.
 */
using UnityEngine;
using zaltanix.osiris.gameplay;

namespace zaltanix.osiris.gestion
{
	public class BotonMercader : zaltanix.util.MonoBehaviour {
		
		public void OnClick() {
			
			this.Pulsar();
		}

		private void Pulsar()
		{	
			if(GameplayController.Pausado == false)
			{
				UIGeneral._instance.MostrarTiendaConsumibles(false);
			}
		}
		
	}
}
