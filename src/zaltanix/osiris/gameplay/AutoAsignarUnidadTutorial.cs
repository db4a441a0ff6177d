/*
 * Turns the unit on the same object into a rival, neutral unit built from a stored model, but only
 * while gameplay is running. Its health bar is hidden at start and stays hidden until MostrarVida
 * is called.
 */
using UnityEngine;
using zaltanix.osiris.almacen;

namespace zaltanix.osiris.gameplay
{
	public class AutoAsignarUnidadTutorial : zaltanix.util.MonoBehaviour
	{
		public int Modelo = 9000;
		UnidadControlador uc;
		GameObject barraVida;

		void Start () 
		{
			// Without a running gameplay controller there is no player list to read, so the unit
			// is left as it is.
			if (GameplayController._instance == null)
				return;

			uc=GetComponent<UnidadControlador>();
			
        	if (uc != null)
        	{
            	uc.setModelo (AlmacenUnidades._GetUnidad (Modelo).Clone ());
	      		
	      		uc.getModelo().bando = UnidadModelo.BandoUnidad.RIVAL;
	      		uc.getModelo().jugador = GameplayController._instance.jugadores[1];
            	uc.getModelo().neutral=true;
            	// The integer form of Random.Range excludes its top bound, so the lane is 0, 1 or
            	// 2.
            	uc.getModelo().carril=Random.Range(0,3);

	      		uc.vista.FuerzaVisible();
	      		uc.vista.UpdateSortingOrder();
				uc.vista.FlipHorizontal(true);

				barraVida=uc.transform.FindChild("BarraLlena").gameObject;
				barraVida.SetActive(false);

				uc.vista.Reposo();
			}
		}
		
		public void MostrarVida()
		{
			barraVida.SetActive(true);
		}

	}
}
