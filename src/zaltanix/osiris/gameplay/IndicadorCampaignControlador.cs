/*
 * Controls one level marker on the campaign map. Awake records, from saved scores, whether the
 * path past this level has already been revealed. Start then decides whether the marker is the
 * next level to play, a completed level or locked, and shows or hides its path pieces. Unity runs
 * every Awake in a scene before any Start, so Start reads the previous marker's CaminoYaMostrado
 * after that marker has updated it.
 */
using UnityEngine;

namespace zaltanix.osiris.gameplay
{
	public class IndicadorCampaignControlador : zaltanix.util.MonoBehaviour
	{
        public IndicadorCampaignVista vista;
        public IndicadorCampaignModelo modelo;

        /// <summary>
        /// A score of -1 means the level has no recorded score; the checks below treat any other
        /// value as played.
        /// </summary>
        protected int GetScore(int campaign, int level)
        {
            return Usuario.GetInstance().GetScore( campaign, level);
        }

        protected int MyScore()
        {
            return GetScore(CampaignController._instance.Campaign, modelo.Nivel);
        }
        
        protected bool NextLevelWithScore()
        {
            // Buscamos si el nivel siguiente tiene score
            if (modelo.nivelSiguiente.Length == 0)
            {
                // With no linked next markers, the level numbered one higher is checked.
                if (GetScore(modelo.Campaign, modelo.Nivel+1) != -1) return true;
                else return false;
            }
            else foreach (IndicadorCampaignControlador icc in modelo.nivelSiguiente)
            {
                if (GetScore(modelo.Campaign, icc.modelo.Nivel) != -1) return true;
                else return false;
            }
            return false;
        }

        protected bool PreviousLevelWithScore()
        {
            // Buscamos si el nivel anterior tiene score
            if (modelo.nivelAnterior == null) return true;
            if (GetScore(CampaignController._instance.Campaign, modelo.nivelAnterior.modelo.Nivel) != -1) return true;
            else return false;
        }

        /// <summary>
        /// True for a marker with no previous one; otherwise the path to this marker exists once
        /// the previous marker's path was revealed.
        /// </summary>
        protected bool HayCaminoHastaAqui
        {
            get
            {
                if (modelo.nivelAnterior != null) return modelo.nivelAnterior.modelo.CaminoYaMostrado;                  
                else return true;
            }
        }

        // Esta función decide si el camino se muestra o no.
        void Awake()
        {
            if (!modelo.CaminoYaMostrado && NextLevelWithScore())
            {
                modelo.CaminoYaMostrado = true;
            }
        }

        // Use this for initialization
        void Start()
        {
            if (modelo.OcultarCuandoBloqueado)
            {
                OcultarCamino();
            }

            // The extra path pieces lead to the second next marker, so they stay hidden when that
            // level hides itself while locked.
            if (modelo.nivelSiguiente.Length > 1 && modelo.nivelSiguiente[1].modelo.OcultarCuandoBloqueado)
            {
                foreach (GameObject go in modelo.trozosCaminoAdicional) go.gameObject.SetActive(false);
            }


            // Lógica para ver si se muestra la ficha correspondiente:
            if ((PreviousLevelWithScore() && HayCaminoHastaAqui) || modelo.Nivel == 1)
            {
                // Reachable but unscored, so this is the level to play next.
                if (MyScore() == -1)
                {
                    Activar(true);
                    if (modelo.OcultarCuandoBloqueado)
                    {
                        OcultarCamino();
                    }
                }
                // Lógica para ver si este nivel tiene el camino visible hasta el siguiente o no
                else
                {
                    Activar(false);  // No es el nivel actual
                    // The path is animated only the first time; afterwards it is drawn complete.
                    if (!modelo.CaminoYaMostrado)
                    {
                        if (modelo.trozosCamino.Length > 0)
                        {
                            MostrarCamino();
                        }
                    }
                    else vista.MostrarCaminoCompleto();
                }
            }
            else if (modelo.OcultarCuandoBloqueado) gameObject.SetActive(false);
            vista.Refrescar();
        }

        private void OcultarCamino()
        {
            if (modelo.OcultarCuandoBloqueado)
            {
                foreach (GameObject go in modelo.trozosCamino) go.gameObject.SetActive(false);
                foreach (GameObject go in modelo.trozosCaminoAdicional) go.gameObject.SetActive(false);
            }
        }

        public void Activar(bool esNivelActual)
        {
            modelo.Activado = true;
            modelo.NivelActual = esNivelActual;
            Debug.Log("Poniendo " + modelo.Nivel + " activado (nivel actual=" + esNivelActual);
            vista.Refrescar();
        }

        public void Desactivar()
        {
            Debug.Log("Poniendo " + modelo.Nivel + " desactivado");
            modelo.Activado = false;
            vista.Refrescar();
            vista.OcultarCamino(); // Hay veces que no se oculta
        }

        public void MostrarCamino()
        {
            vista.MostrarCamino();
        }

        public void OnClick()
        {
            zaltanix.util.AudioCollection._instance.Play("gui_click");
            CampaignController._instance.OnClick(modelo.Nivel, modelo.Activado, modelo.Implementado);
        }
    }
}
