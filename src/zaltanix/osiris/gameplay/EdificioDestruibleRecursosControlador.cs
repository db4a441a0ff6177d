/*
 * A damageable building that pays out its stored gold and stone as it is hit. Each hit releases a
 * share of what is left in proportion to the damage. The share appears as icons that fly to
 * destinoRecursos and credit the resource when they land.
 */
namespace zaltanix.osiris.gameplay
{
    using zaltanix.util;
    using System;
    using UnityEngine;

    public class EdificioDestruibleRecursosControlador : EdificioDestruibleControlador
    {
        public EdificioDestruibleRecursosModelo modeloRecursos;

        public override void Golepado(int vidas)
        {
            Debug.Log("Golpeado");
            if (base.modelo.vida != 0)
            {
                int cantOro = 0, cantPiedra=0;
                if (this.modeloRecursos.recursosOro > 0)
                {
                    // The share is the stock times damage divided by remaining life, and the long
                    // cast stops the product overflowing int. For example, 100 gold at life 10 hit
                    // for 3 pays 30; at life 7 the next hit of 3 pays 30 again. A killing blow
                    // pays everything left, including what integer division dropped.
                    if (base.modelo.vida <= vidas)
                        cantOro = this.modeloRecursos.recursosOro;
                    else
                        cantOro = (int)((long)this.modeloRecursos.recursosOro * vidas / base.modelo.vida);
                    this.modeloRecursos.recursosOro -= cantOro; 
                    CreaIcono("icono_moneda", "OnOroRecogido", cantOro);
                }
                if (this.modeloRecursos.recursosPiedra > 0)
                {
                    if (base.modelo.vida <= vidas)
                        cantPiedra = this.modeloRecursos.recursosPiedra;
                    else
                        cantPiedra = (int)((long)this.modeloRecursos.recursosPiedra * vidas / base.modelo.vida);
                    this.modeloRecursos.recursosPiedra -= cantPiedra;
                    CreaIcono("icono_piedra", "OnPiedraRecogida", cantPiedra);
                }
                // Life is lowered only after both shares are computed, since they divide by the
                // life before the hit.
                base.modelo.vida -= vidas; 
                if (base.modelo.vida <= 0)
                {
                    base.modelo.vida = 0;
                    base.Destruir();
                }
                else
                {
                    ((EdificioDestruibleRecursosVista)base.vista).Golepado();
                    ((EdificioDestruibleRecursosVista)base.vista).Refrescar();
                }
            }
        }
        protected void CreaIcono(string icono, string evento, int cantidad)
        {
            Vector3 vector = MathExtra._CameraPos2Camera(UIGeneral._instance.camara.camera, base.transform.position, UIGeneral._instance.camaraNGui) + new Vector3(UnityEngine.Random.Range(-0.2f, 0.2f), UnityEngine.Random.Range(-0.2f, 0.2f), (float)0);
            // The amount is credited only when the icon ends its flight, by sending the given
            // message to _Escenario.
            UIGeneral._instance.CreaIconoVolador(vector, this.modeloRecursos.destinoRecursos.transform.position, icono, delegate {
                GameObject.Find("_Escenario").SendMessage(evento, cantidad, SendMessageOptions.RequireReceiver);
            });
        }
    }
}
