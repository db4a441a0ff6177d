/*
 * Base class for buildings that units can damage. Golepado lowers life, and at zero Destruir shows
 * the ruin and sends OnEdificioDestruido to the _Escenario object, a message
 * FasesGameplayControlador can receive. A building belonging to the player then waits to return
 * with the player's lives.
 */
using System.Collections;
using UnityEngine;

namespace zaltanix.osiris.gameplay
{
    public class EdificioDestruibleControlador : zaltanix.util.MonoBehaviour
    {
        public EdificioDestruibleModelo modelo;
        public EdificioDestruibleVista vista;

        void Start()
        {
            vista.Refrescar();
        }
        public virtual void Golepado(int vidas)
        {
            // A destroyed building ignores further hits, so Golepado does not call Destruir again.
            if (modelo.vida == 0) return;
            modelo.vida-=vidas;
            if (modelo.vida <= 0)
            {
                modelo.vida = 0;
                Destruir();
            }
            else
            {
                vista.Golepado();
                vista.Refrescar();
            }
        }

        public void Destruir()
        {
            modelo.vida = 0;
            vista.Refrescar();
            vista.Destruir();
            GameObject.Find("_Escenario").SendMessage("OnEdificioDestruido", this, SendMessageOptions.RequireReceiver);

            if (modelo.edificioDelJugador)
                StartCoroutine(EsperarResucitar());
        }

        private System.Collections.IEnumerator EsperarResucitar()
        {
            while (true)
            {
                yield return new WaitForSeconds(0.1f);
                // Polls every 0.1 seconds; once the local player has lives again, the building
                // returns with life equal to that count.
                if (GameplayController._instance.jugadorLocal.modelo.vidas > 0)
                {
                    modelo.vida = GameplayController._instance.jugadorLocal.modelo.vidas; 
                    vista.Resucitar();
                    yield break;
                }
            }
        }
    }
}
