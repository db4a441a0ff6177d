/*
 * Building popup for the barracks: after the base popup refresh, it gives the units widget the
 * building and the upgrade request type of its model.
 */
using UnityEngine;
using zaltanix.osiris.almacen;

namespace zaltanix.osiris.gestion
{
	public class PopupCuartel : PopupConstruccion {
		#region atributos
		
		public WidgetUnidades unidades;
		
		#endregion

		#region monobehaviour
		public override void Start()
		{
			base.Start();
		}
		#endregion

		public override void RefrescaAspecto()
		{
			// Returns before the base refresh when no building is set, so nothing on the popup is
			// redrawn.
			if(Edificio == null)
			{
				return;
			}
			
			base.RefrescaAspecto();
			
			EdificioModelo modeloEdificio = Edificio.modelo;
			
			// The building's model Id is looked up in AlmacenEdificios and cast to the
			// request-type enum.
			PETICION_MEJORA_TIPO tipoMejora = (PETICION_MEJORA_TIPO)AlmacenEdificios._GetPeticionMejoraTipo(modeloEdificio.Id);
			
			unidades.Activar(Edificio, tipoMejora);
		}
	}
}
