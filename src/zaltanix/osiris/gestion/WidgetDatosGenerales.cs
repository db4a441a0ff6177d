/*
 * Fills the shared header of the building, unit and spell popups: a title, a localized description
 * and a level badge. The three methods differ only in the name lookup and the prefix of the
 * description key.
 */
using UnityEngine;
using zaltanix.osiris.almacen;

namespace zaltanix.osiris.gestion
{
    public class WidgetDatosGenerales : zaltanix.util.MonoBehaviour
    {                
        //lbl        
        public UILabel titulo;
        public UILabel textoDescripcion;
        public UILabel textoNivel;
        
        //ref
        public GameObject oIndicadorNivelEdificio;
        
        public void Activar (EdificioModelo modelo)
        {
            titulo.text = AlmacenEdificios._GetNombreEdificio(modelo.Id);
            // Keys are one-based: Id 4 reads GS_BUILDING_5_DESCRIPTION. Units and spells below
            // follow the same pattern.
            textoDescripcion.text = Language.Get("GS_BUILDING_" + (modelo.Id+1) + "_DESCRIPTION", "GESTION");
            
            int nivelEdificio = modelo.NivelEdificio;
            
            // Level 0 hides the badge entirely, and any other level writes the number and shows
            // it; ActivarUnidad and ActivarHechizo use the same rule.
            if (nivelEdificio == 0)
            {
                oIndicadorNivelEdificio.SetActive(false);
            }
            else
            {
                textoNivel.text = nivelEdificio.ToString();
                oIndicadorNivelEdificio.SetActive(true);
            }
        }
        
        public void ActivarUnidad (MejoraModelo modelo)
        {
            titulo.text = AlmacenMejoras._GetNombreMejora(modelo.Id);
            textoDescripcion.text = Language.Get("GS_UNIT_" + (modelo.Id+1) + "_DESCRIPTION", "GESTION");
            
            int nivelUnidad = modelo.NivelMejora;
            
            if (nivelUnidad == 0)
            {
                oIndicadorNivelEdificio.SetActive(false);
            }
            else
            {
                textoNivel.text = nivelUnidad.ToString();
                oIndicadorNivelEdificio.SetActive(true);
            }
        }
        
        public void ActivarHechizo (MejoraModelo modelo)
        {
            titulo.text = AlmacenMejoras._GetNombreMejora(modelo.Id);
            textoDescripcion.text = Language.Get("GS_SPELL_" + (modelo.Id+1) + "_DESCRIPTION", "GESTION");
            
            int nivel = modelo.NivelMejora;
            
            if (nivel == 0)
            {
                oIndicadorNivelEdificio.SetActive(false);
            }
            else
            {
                textoNivel.text = nivel.ToString();
                oIndicadorNivelEdificio.SetActive(true);
            }
        }
    }
}
