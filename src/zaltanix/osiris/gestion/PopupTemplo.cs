/*
 * Building popup for the temple. On top of the base construction popup it sets the two localized
 * spell-section titles. On each refresh it fills the spell list with the building and the request
 * type looked up for the building's Id.
 */
using zaltanix.osiris.almacen;
using zaltanix.util;
using UnityEngine;

namespace zaltanix.osiris.gestion
{
    public class PopupTemplo : PopupConstruccion
    {
        public WidgetUnidades hechizos;
		public UILabel tituloHechizosAtaque;
		public UILabel tituloHechizosDefensa;

        public override void Start()
        {
            base.Start();
            tituloHechizosAtaque.text = Language.Get("GS_OFFENSIVE_SPELLS_TITLE", "GESTION");
			tituloHechizosDefensa.text = Language.Get("GS_DEFENSIVE_SPELLS_TITLE", "GESTION");
        }
        
        public override void RefrescaAspecto ()
		{
			// Skips the base refresh and the spell list until a building is assigned.
			if (Edificio == null) return;
			base.RefrescaAspecto();
			
			EdificioModelo modeloEdificio = Edificio.modelo;
				
			PETICION_MEJORA_TIPO tipoPeticiones = (PETICION_MEJORA_TIPO) AlmacenEdificios._GetPeticionMejoraTipo(modeloEdificio.Id);
			hechizos.Activar(Edificio, tipoPeticiones);
		}
    }
}
