/*
 * Drives one tower defender through a small state machine. EntrarEnJuego places it and starts
 * regeneration, and IrADestino walks it to its post. DefensorLlegaDestino and OnTriggerEnter look
 * for a ground enemy in reach, then Emparejar and the Luchar coroutine fight until no rival is
 * left, after which the defender walks back to its post. Golepado reports death to
 * GameplayController, and EsperarParaResucitar respawns the defender at its start point;
 * estadoActual gates which of these steps may run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace zaltanix.osiris.gameplay
{
    public class DefensorControlador : zaltanix.util.MonoBehaviour
    {
        /// <summary>
        /// Ground units currently inside this object's trigger; flying units are never added, and
        /// the list is cleared on death and on reset.
        /// </summary>
        public List<UnityEngine.GameObject> enemigosCerca = new List<UnityEngine.GameObject>();
        /// <summary>
        /// IrADestino does nothing while LUCHANDO or MUERTO, and life regenerates only while
        /// HACIA_DESTINO or ESPERANDO_RIVAL.
        /// </summary>
        public DefensorControlador.enumEstadoActual estadoActual;
        public TorreControlador torre;
        public DefensorVista vista;
        protected DefensorModelo modelo;
        protected UnidadControlador rival;
        protected Vector3 posicionInicial;
        /// <summary>
        /// Last post requested by IrADestino; it is stored even when the move is refused, so Luchar
        /// and the respawn can walk back to it later.
        /// </summary>
        protected Vector3 miDestino = Vector3.zero;

        public void setModelo(DefensorModelo _modelo)
        {
            modelo = _modelo;
            vista.setModelo(modelo);
        }

        public void EntrarEnJuego(Vector3 posicion)
        {
            modelo.vida = modelo.vidaInicial;
            posicionInicial = posicion;
            gameObject.transform.position = posicion;
            GetComponent<zaltanix.util.SpriteTweenAlpha>().PlayForward();
            vista.RefrescarVista();
            // Stopping first keeps a single Regenerar loop when this runs again after a respawn;
            // both calls use the string name so the stop finds the running coroutine.
            StopCoroutine("Regenerar");
            StartCoroutine("Regenerar");
        }

        public void IrADestino(Vector3 destino)
        {
            miDestino = destino;
            if ((estadoActual != DefensorControlador.enumEstadoActual.LUCHANDO && estadoActual != DefensorControlador.enumEstadoActual.MUERTO))
            {
                vista.Andar();
                estadoActual = DefensorControlador.enumEstadoActual.HACIA_DESTINO;
                // Travel time is distance divided by 3, a fixed speed of 3 units per second, so a
                // post 6 units away takes 2 seconds; iTween calls DefensorLlegaDestino on this
                // object when the move ends.
                float dist = (gameObject.transform.position - destino).magnitude;
                iTween.MoveTo(gameObject, iTween.Hash(new object[] { "x", destino.x, "y", destino.y, "time", dist / 3f, "easetype", "linear", "oncomplete", "DefensorLlegaDestino" }));
            }
        }

        public void DefensorLlegaDestino()
        {
            estadoActual = DefensorControlador.enumEstadoActual.ESPERANDO_RIVAL;
            vista.Parar();
            if (BuscarRival())
                StartCoroutine("Luchar");
        }

        protected bool BuscarRival()
        {
            // In a networked match only the side that owns the tower pairs defenders.
            if ((GameplayController.InNet && torre.owner != GameplayController._instance.jugadorLocal))
                return false;
            else
            {
                for (int i = 0; i < enemigosCerca.Count; i++)
                {
                    UnityEngine.GameObject miRival = enemigosCerca[i];
                    UnidadControlador uc = miRival.GetComponent<UnidadControlador>();
                    // A candidate must be active, alive, on the ground, within twice the
                    // SphereCollider radius and not yet paired; the first match in list order goes
                    // to GameplayController.EmparejarDefensor and ends the search.
                    if (uc.gameObject.activeSelf && !uc.muerto && !uc.getModelo().voladora)
                    {
                        Vector3 miPos = (gameObject.transform.position - miRival.transform.position);
                        if (miPos.magnitude < ((SphereCollider)collider).radius * 2)
                        {
                            if (uc.getEmparejado() == null)
                            {
                                GameplayController._instance.EmparejarDefensor(this, uc);
                                return true;
                            }
                        }
                    }
                }
                return false;
            }
        }

        public void Emparejar(UnidadControlador uc)
        {
            uc.setEmparejado(this);
            estadoActual = DefensorControlador.enumEstadoActual.LUCHANDO;
            rival = uc;
            vista.Andar();
            vista.setLuchando(uc.gameObject);

            // The defender stops 1.5 units short on the side it comes from, over one second: a
            // defender at x 2 facing a rival at x 5 ends at x 3.5.
            if (((gameObject.transform.position).x < rival.transform.position.x))
            {
                iTween.MoveTo(gameObject, iTween.Hash(new object[] { "x", (rival.transform.position.x) - 1.5f, "y", rival.transform.position.y, "time", 1f, "easetype", "linear"}));
            }
            else
            {
                iTween.MoveTo(gameObject, iTween.Hash(new object[] { "x", (rival.transform.position.x) + 1.5f, "y", rival.transform.position.y, "time", 1f, "easetype", "linear" }));
            }
            StopCoroutine("Luchar");
            StartCoroutine("Luchar");
        }

        private System.Collections.IEnumerator Luchar()
        {
            while (true)
            {
                yield return new WaitForSeconds(modelo.tiempoAtaque);
                if (!rival.gameObject.activeSelf || rival.muerto)
                {
                    // When the rival is gone or dead, another nearby unit is tried; the loop ends
                    // only when none is found.
                    if (!BuscarRival()) break;
                    continue;
                }
                vista.Atacar();
                rival.GolpeFisico(modelo.fuerza, -1);
            }

            // The state must leave LUCHANDO before IrADestino is called, because that method's
            // guard would otherwise refuse the walk back.
            estadoActual = DefensorControlador.enumEstadoActual.HACIA_DESTINO;
            vista.Andar();
            IrADestino(miDestino);
        }

        private System.Collections.IEnumerator Regenerar()
        {
            while (true)
            {
                // Adds regeneracion/5 every 0.2 seconds, which is regeneracion per second; with
                // regeneracion 10, each tick adds 2, capped at vidaInicial.
                yield return new WaitForSeconds(0.2f);
                if ((estadoActual == DefensorControlador.enumEstadoActual.HACIA_DESTINO || estadoActual == DefensorControlador.enumEstadoActual.ESPERANDO_RIVAL))
                {
                    modelo.vida+= modelo.regeneracion/5.0f;
                    if (modelo.vida > modelo.vidaInicial) modelo.vida = modelo.vidaInicial;
                    vista.RefrescarVida();
                }

                if (estadoActual == DefensorControlador.enumEstadoActual.ESPERANDO_RIVAL && UnityEngine.Random.Range(0, 100) < 10)
                    vista.spriteAspecto.FlipX = !vista.spriteAspecto.FlipX;
            }
        }

        public void Golepado(float ataque)
        {
            // Life is clamped at 0, and death is reported only by the tower's local owner or
            // outside network play.
            modelo.vida = modelo.vida-ataque;
            if (modelo.vida <= 0)
            {
                modelo.vida = 0;
                if ((!GameplayController.InNet || torre.owner == GameplayController._instance.jugadorLocal))
                   GameplayController._instance.MorirDefensor(this);
            }
            vista.RefrescarVida();
        }

        public void Morir()
        {
            estadoActual = DefensorControlador.enumEstadoActual.MUERTO;
            StopCoroutine("Luchar");
            vista.Morir();
            // Unity does not start coroutines on an inactive object, so that case is logged
            // instead of scheduling the respawn.
            if (!gameObject.activeSelf)
                AnalyticsApi.GetInstance().RegistrarError("Defensor::Morir llamado cuando no está activo");
            else
                StartCoroutine("EsperarParaResucitar");
            enemigosCerca.Clear();
        }

        private System.Collections.IEnumerator EsperarParaResucitar()
        {
            // The defender fades out over one second, returns to its spawn point, waits
            // tiempoRegeneracion, then holds while the tower still has toquesDesbloqueo above
            // zero.
            yield return new WaitForSeconds(0.5f);
            GetComponent<zaltanix.util.SpriteTweenAlpha>().PlayReverse();
            yield return new WaitForSeconds(1f);
            gameObject.transform.position = posicionInicial;
            yield return new WaitForSeconds(modelo.tiempoRegeneracion);
            while (torre.modelo.toquesDesbloqueo > 0)
                yield return new WaitForSeconds(0.1f);

            vista.Resucitar();
            EntrarEnJuego(posicionInicial);
            // INICIANDO clears MUERTO, so IrADestino accepts the walk to the stored post.
            estadoActual = DefensorControlador.enumEstadoActual.INICIANDO;
            IrADestino(miDestino);
        }

        public void OnTriggerEnter(Collider c)
        {
            // Any object tagged UNIDAD must carry a UnidadControlador, or the lookup below throws.
            if (c.gameObject.tag == "UNIDAD")
            {
                if (c.gameObject.GetComponent<UnidadControlador>().getModelo().voladora) 
                    return;
                enemigosCerca.Add(c.gameObject);
                if (estadoActual == DefensorControlador.enumEstadoActual.ESPERANDO_RIVAL)
                    BuscarRival();
            }
        }

        public void Resetear()
        {
            StopAllCoroutines();
            vista.Resucitar();
            enemigosCerca.Clear();
            estadoActual = DefensorControlador.enumEstadoActual.INICIANDO;
        }

        public void OnTriggerExit(Collider c)
        {
            if (c.gameObject.tag == "UNIDAD")
                enemigosCerca.Remove(c.gameObject);
        }

        public enum enumEstadoActual
        {
            INICIANDO,
            HACIA_DESTINO,
            ESPERANDO_RIVAL,
            LUCHANDO,
            MUERTO
        }
    }
}
