/*
 * Generic upgrade popup that, outside the tutorial and once a building is at tier 1 or higher,
 * hands the building to its dedicated popup by Id and closes itself. Buildings at tier 0,
 * refreshes during the tutorial and refreshes while the popup is hidden get the base upgrade view.
 */
using UnityEngine;
using zaltanix.util;

namespace zaltanix.osiris.gestion
{	
	public class PopupEdificioSimple : PopupConstruccion
	{                
        public PopupLaboratorio popupLaboratorio;
        public PopupTemplo popupTemplo;
        public PopupCuartel popupCuartel;
        public PopupEdificioSaqueos popupEdificioSaqueos;
        public PopupEdificioClan popupEdificioClan;
		
		public override void RefrescaAspecto ()
		{
            if (Edificio == null)
            {
                return;
            }

			EdificioModelo modelo = Edificio.modelo;
            
            Debug.Log("TutorialControlador.Instance.EstaMostrandose: " + TutorialControlador.Instance.EstaMostrandose
                      + ", EstaMostrandose: " + EstaMostrandose
                      + ", modelo.tier: " + modelo.tier);
            
            // Activar sets EstaMostrandose before calling this, so the redirect happens on
            // opening; refreshes after closing skip it.
            if (!TutorialControlador.Instance.EstaMostrandose && EstaMostrandose)
            {
                if (modelo.tier > 0)
                {
                    // Each case activates the dedicated popup before Cerrar hides this one. Cases
                    // 9 and 10 return and skip the base refresh below, while 8, 20, 21 and unknown
                    // Ids still reach it.
                    switch (modelo.Id)
                    {
                        //Cuartel
                        case 8:
                            popupCuartel.Activar(Edificio);
                            Cerrar();
                            break;
                        
                        //Laboratorio
                        case 9:
                            popupLaboratorio.Activar(Edificio);
                            Cerrar();
                            return;
                        
                        //Templo
                        case 10:
                            popupTemplo.Activar(Edificio);
                            Cerrar();
                            return;

                        //Saqueos
                        case 20:
                            popupEdificioSaqueos.Activar(Edificio);
                            Cerrar();
                            break;

                        //Clan
                        case 21:
                            popupEdificioClan.Activar(Edificio);
                            Cerrar();    
                            break;
                        
                        default:
                            // Unknown Ids only raise an assertion, then fall through to the base
                            // view.
                            DebugExtra.ASSERT(false, "No se ha configurado PopupEdificioSimple para el edificio con id " + modelo.Id);
                            break;
                    }
                }
            }

            base.RefrescaAspecto();
		}
	}
}
