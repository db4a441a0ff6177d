/*
 * Extends the building upgrade popup with a side panel filled after the base refresh: unlocks for
 * building 0, characteristics for buildings that have stats to show, and a production-bonus notice
 * for mines. Only one of the two characteristics widgets is used per popup, and caracteristicas
 * wins when both are assigned, both when showing and when hiding.
 */
using UnityEngine;
using zaltanix.util;
using zaltanix.osiris.almacen;

namespace zaltanix.osiris.gestion
{    
	public class PopupEdificio : PopupConstruccion
	{    
        public WidgetCaracteristicas caracteristicas;
        public WidgetCaracteristicasEspecializaciones caracteristicasEspecializaciones;

        public WidgetDesbloqueos desbloqueos;
        public UILabel textoFavorIsis;
        
        public override void Start ()
        {            
            base.Start();
            
            // textoFavorIsis is optional in this popup, so every use checks it for null.
            if (textoFavorIsis != null)
            {
                textoFavorIsis.text = Language.Get("GS_POPUP_ALTAR_ISIS_ACTIVO", "GESTION");
            }
        }
        
        public override void RefrescaAspecto()
        {
            if (Edificio == null)
            {
                return;
            }
            
            base.RefrescaAspecto();
            
            EdificioModelo modelo = Edificio.modelo;
            
            //Mostramos u ocultamos el texto "Esta activo el efecto Isis de bonus de produccion"
            if (textoFavorIsis != null)
            {
                if (modelo.TipoMina != EdificioModelo.Mina.NADA)
                {
                    // Shown only while the production bonus factor differs from 1; Approximately
                    // avoids an exact float test, so a value such as 1.0000001 still counts as no
                    // bonus.
                    textoFavorIsis.cachedGameObject.SetActive(!Mathf.Approximately(GeneralConfig.GetFactorBonusProduccion(), 1f));
                }
                else
                {
                    textoFavorIsis.cachedGameObject.SetActive(false);
                }
            }
            
            // Building 0 shows unlocks instead of characteristics.
            if (modelo.Id == 0)
            {
                //Activamos el desbloqueo en el centro urbano; Desactivar no hace nada
                if (desbloqueos != null)
                {
                    desbloqueos.Activar(modelo);
                }
                
                //Desactivamos las características
                if (caracteristicas != null)
                {
                    caracteristicas.Desactivar();
                }
                else if (caracteristicasEspecializaciones != null)
                {
                    caracteristicasEspecializaciones.Desactivar();
                }
            }
            else
            {
				//Sólo si tiene algo que mostrar
				if (modelo.tipoTorre != AlmacenTorres.TIPO_TORRE.TORRE_BASE || modelo.RecursosPorTickTier != null || modelo.MaximoMonedaTier != null || modelo.MaximoPiedrasTier != null || modelo.MaximoVidasTier != null)
				{
	                //Activamos las características
					if (caracteristicas != null)
					{
						// Reached when the model is a tower other than the base type or has any
						// per-tier production, coin, stone or lives table.
						caracteristicas.ActivarEdificio(modelo);
					}
					else if (caracteristicasEspecializaciones != null)
					{
						caracteristicasEspecializaciones.ActivarEdificio(modelo);
					}
	                
	                //Desactivamos el desbloqueo; Desactivar no hace nada
	                if (desbloqueos != null)
	                {
	                    desbloqueos.Desactivar();
	                }
				}
				else
				{
					// Buildings with nothing to list get every side widget hidden.
					Debug.Log("NO ES NI TORRE NI CENTRO URBANO");
					if (caracteristicas != null)
					{
						caracteristicas.Desactivar();
					}
					else if (caracteristicasEspecializaciones != null)
					{
						caracteristicasEspecializaciones.Desactivar();
					}
	                
	                //Desactivamos el desbloqueo; Desactivar no hace nada
	                if (desbloqueos != null)
	                {
	                    desbloqueos.Desactivar();
	                }					
				}
            }
        }				
	}	
}
