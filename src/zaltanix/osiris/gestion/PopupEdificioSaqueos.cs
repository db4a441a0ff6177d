/*
 * Popup for the plunder building: on top of the base upgrade view, it labels the plunder and
 * defence buttons and shows attack and defence budgets as progress bars, adding the next level's
 * gain when there is a next level. Saquear starts a plunder match, or opens the lives shop when
 * the player has no lives left. MostrarDefensas loads the Gameplay scene set up for the plunder
 * editor. Both actions do nothing while the tutorial is showing.
 */
using UnityEngine;
using zaltanix.osiris.almacen;

namespace zaltanix.osiris.gestion
{    
	public class PopupEdificioSaqueos : PopupConstruccion
	{        
        public UILabel tituloBotonSaqueo;
        public UILabel tituloBotonMostrarDefensas;

        public UILabel textoNuevoNivelAtaque;
        public UILabel textoNuevoNivelDefensa;

        public UILabel tituloAtaque;
        public UILabel tituloDefensa;

        public WidgetCaracteristica caracteristicaAtaque;
        public WidgetCaracteristica caracteristicaDefensa;
        
        /// <summary>
        /// Opened by Saquear instead of a match when lives are zero or fewer.
        /// </summary>
        public PopupTiendaVidas popupTiendaVidas;
        
        public override void Start ()
        {            
            base.Start();                        
        }
        
        public override void RefrescaAspecto()
        {
            if (Edificio == null)
            {
                return;
            }
            
            base.RefrescaAspecto();
            
            tituloBotonSaqueo.text = Language.Get("GS_PLUNDER", "GESTION");
            tituloBotonMostrarDefensas.text = Language.Get("GS_DEFENSES", "GESTION");
            
            tituloAtaque.text = Language.Get("GS_ATTACK_BUDGET", "GESTION");
            tituloDefensa.text = Language.Get("GS_DEFENSE_BUDGET", "GESTION");            
            
            string spriteIcono = "icono_poder_divino";
            
            //Caracteristica ataque
            int actual = BalanceoGeneral.GetPresupuestoAtaque(Edificio.modelo.NivelEdificio);
            int maximo = BalanceoGeneral.GetPresupuestoAtaqueMaximo();
            // The float cast avoids integer division, which would give 0 for any budget below the
            // maximum; for example, 40 of 200 gives 0.2.
            float proporcionActual = (float) actual / maximo;
            
            //Caracteristica defensa
            int defensaActual = BalanceoGeneral.GetPresupuestoDefensa(Edificio.modelo.NivelEdificio);
            int defensaMaximo = BalanceoGeneral.GetPresupuestoDefensaMaximo();
            float proporcionDefensaActual = (float) defensaActual / defensaMaximo;
            
            
            // A next level exists while NivelEdificio + 1 is still an index of TiempoSubirTier;
            // with 5 entries, levels 0 to 3 show the preview and level 4 does not.
            if (Edificio.modelo.NivelEdificio + 1 < Edificio.modelo.TiempoSubirTier.Length)
            {                                                                
                textoNuevoNivelAtaque.text = string.Format(Language.Get("GS_LEVEL", "GESTION"), Edificio.modelo.NivelEdificio + 1);
                textoNuevoNivelAtaque.cachedGameObject.SetActive(true);
                            
                int nuevoValor = BalanceoGeneral.GetPresupuestoAtaque(Edificio.modelo.NivelEdificio + 1);                                                                
                // The bar gets the current and next shares and the label gets the increase;
                // budgets of 40 now and 60 next with a maximum of 200 give 0.2, 0.3 and "20".
                // Defence below follows the same steps.
                int diferencia = nuevoValor - actual;                
                float proporcionNueva =  (float) nuevoValor / maximo;                
                
                caracteristicaAtaque.ActivarCaracteristicaConProgreso(string.Empty, 
                                                                      spriteIcono, 
                                                                      actual.ToString(),
                                                                      proporcionActual, 
                                                                      diferencia.ToString(),
                                                                      proporcionNueva);
                                                                      
                textoNuevoNivelDefensa.text = string.Format(Language.Get("GS_LEVEL", "GESTION"), Edificio.modelo.NivelEdificio + 1);
                textoNuevoNivelDefensa.cachedGameObject.SetActive(true);
                            
                int nuevoValorDefensa = BalanceoGeneral.GetPresupuestoDefensa(Edificio.modelo.NivelEdificio + 1);                                                                
                int diferenciaDefensa = nuevoValorDefensa - defensaActual;                
                float proporcionNuevaDefensa =  (float) nuevoValorDefensa / defensaMaximo;
                
                caracteristicaDefensa.ActivarCaracteristicaConProgreso(string.Empty, 
                                                                       spriteIcono, 
                                                                       defensaActual.ToString(),
                                                                       proporcionDefensaActual, 
                                                                       diferenciaDefensa.ToString(),
                                                                       proporcionNuevaDefensa);
            }
            else
            {
                //En el caso de que el edificio actualmente esta en su maximo tier, no mostramos su desbloqueo de "Nivel X" (textoDesbloqueos)
                textoNuevoNivelAtaque.cachedGameObject.SetActive(false);                
                // At the last level the same bars are shown with no increase text and a next share
                // of 0.
                caracteristicaAtaque.ActivarCaracteristicaConProgreso(string.Empty, 
                                                                      spriteIcono, 
                                                                      actual.ToString(),
                                                                      proporcionActual, 
                                                                      string.Empty,
                                                                      0);
                textoNuevoNivelDefensa.cachedGameObject.SetActive(false);                
                caracteristicaDefensa.ActivarCaracteristicaConProgreso(string.Empty, 
                                                                      spriteIcono, 
                                                                      defensaActual.ToString(),
                                                                      proporcionDefensaActual, 
                                                                      string.Empty,
                                                                      0);
            }
        }
        
        public void Saquear()
		{
			Debug.Log("Saquear");
            
            // The tutorial check comes before the analytics event, so tutorial clicks are not
            // tracked.
            if (TutorialControlador.Instance.EstaMostrandose)
            {
                return;
            }

            // Tracked for every attempt outside the tutorial, including attempts that end in the
            // lives shop.
            AnalyticsApi.GetInstance().EventoTrackJugarPartida("SAQUEO");

			if (Usuario.GetInstance().Vidas <= 0)
			{
				popupTiendaVidas.Activar();
            }
            else
            {
                // Plunder data is prepared before the versus widget connects, with an empty string
                // as its argument.
                CondicionesPartida.GetInstance().PreparaDatosSaqueo();
                
                WidgetVs.GetInstance().ConectarSaqueo(string.Empty);
            }
		}

		public void MostrarDefensas()
		{
            Debug.Log("MostrarDefensas");

            if (TutorialControlador.Instance.EstaMostrandose)
            {
                return;
            }

			// The same plunder data as in Saquear is prepared first, then the editor scenario,
			// before the Gameplay scene loads with false as its second argument.
			CondicionesPartida.GetInstance().PreparaDatosSaqueo();
			
			CondicionesPartida.GetInstance().PreparaEscenarioEditorSaqueos();
            			
			WidgetCargando.GetInstance().CargarEscenaNombre("Gameplay", false);
		}
	}
}
