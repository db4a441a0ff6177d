/*
 * Steps a level through its list of phases. Init loads the first phase and starts gameplay. Each
 * destroyed building or completed wave checks whether the current phase is done, and if so loads
 * the next. Past the last phase the rival player is reported dead, which ends the level.
 */
using UnityEngine;

namespace zaltanix.osiris.gameplay
{
    public class FasesGameplayControlador : zaltanix.util.MonoBehaviour
    {
        public FaseNivelModelo[] fases;
        protected FaseNivelModelo faseActual;
        /// <summary>
        /// Starts at -1 so the first NuevaFase loads index 0; with three phases, finishing index 2
        /// gives 3 &gt;= 3 and ends the level.
        /// </summary>
        protected int faseCargada = -1;

        public void Init()
        {
            NuevaFase();
            GameplayController._instance.IniciaGameplay();
        }

        public void NuevaFase()
        {
            if ((this.faseCargada + 1) >= fases.Length)
            {
                Debug.Log("NIVEL COMPLETADO!");
                GameplayController._instance.JugadorMuerto(GameplayController._instance.jugadorRival.modelo.numPlayer);
            }
            else
            {
                this.faseCargada++;
                Debug.Log("PASANDO A LA FASE " + faseCargada);
                this.faseActual = fases[faseCargada];
                this.faseActual.Inicia();
            }
        }

        public void OnEdificioDestruido(EdificioDestruibleControlador edificio)
        {
            Debug.Log("EDIFICIO DESTRUIDO!");
            ComprobarFase();
        }

        public void OnOleadaCompletada(OleadasControlador oc)
        {
            Debug.Log("OLEADA COMPLETADA");
            ComprobarFase();
        }

        protected void ComprobarFase()
        {
            if (this.faseActual.GetCompleted())
                NuevaFase();
        }
    }
}
