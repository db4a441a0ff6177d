/*
 * Holds one player's gold, lives, towers and portals, applies changes to them, and refreshes the
 * view after each change. Purchases check and deduct gold here before handing the actual change to
 * GameplayController or the caller. When lives reach zero, the player's death is reported once to
 * GameplayController. Portal changes the player asks for go through GameplayController.
 */
using zaltanix.osiris.almacen;
using UnityEngine;

namespace zaltanix.osiris.gameplay
{
    public class JugadorControlador : zaltanix.util.MonoBehaviour
    {
        public JugadorModelo modelo;
        public JugadorVista vista;
        public iJugadorCondicional condiciones;
        protected int contadorUnidades = 0;
        protected bool enviadoMuerto = false;

        /// <summary>
        /// Each read returns the current count and then advances it, so successive reads give 0, 1,
        /// 2 and so on.
        /// </summary>
        public int ContadorUnidades { get { return contadorUnidades++; } }
        
        public void setModelo(JugadorModelo _modelo)
        {
            modelo = _modelo;
            vista.setModelo(modelo);
        }

        public void SumarVidas(int cantidad)
        {
            Debug.Log("SUMANDO VIDAS "+cantidad);
            this.modelo.vidas+=cantidad;
            vista.RefrescaAspecto();
            Debug.Log(" VIDAS AL FINAL "+this.modelo.vidas);
        }

        public void QuitarVidas(int cantidad)
        {
            // A zero or negative amount does nothing, so no sound or lost-life animation plays.
            if (cantidad > 0)
            {
                zaltanix.util.AudioCollection._instance.Play("score_heart_lose");
                
                vista.QuitaVida();
                modelo.vidas -= cantidad;
                if (modelo.vidas <= 0)
                {
                    modelo.vidas = 0;
                    Muerto();
                }
                vista.RefrescaAspecto();
            }
        }

        public void SumarOro(int cantidad)
        {
            modelo.oro += cantidad;
            vista.RefrescaAspecto();
        }

        public void QuitarOro(int cantidad)
        {
            modelo.oro -= cantidad;
            vista.RefrescaAspecto();
        }

        public void Muerto()
        {
            // enviadoMuerto limits the report to once until Resucitar clears it; in a networked
            // match only the local player reports its own death, while offline any player does.
            if (!enviadoMuerto)
            {
                if ((GameplayController._instance.jugadorLocal.modelo.numPlayer == modelo.numPlayer || !GameplayController.InNet))
                {
                    GameplayController._instance.JugadorMuerto(modelo.numPlayer);
                    enviadoMuerto = true;
                }
            }
        }

        public void Resucitar()
        {
            enviadoMuerto = false;
        }

        private void Start()
        {
            collider.enabled = false;
        }

        public void InicializaTorres()
        {
            // Each tower gets this player as owner and an ID from 0 in list order; player 1 in a
            // campaign with a non-empty user Id gets tower model 0, and every other case gets
            // model 1.
            int i = 0;
            foreach (TorreControlador t in modelo.torres)
            {
                t.owner = this;
               
                if (modelo.numPlayer==1 && CondicionesPartida.GetInstance().TipoPartida == CondicionesPartida.enumTipoPartida.CAMPAIGN && Usuario.GetInstance().Id != string.Empty)
                {
                    Debug.Log("Desactivando torre ... ");
                    t.setModelo(AlmacenTorres._GetModelo(0));
                }
                else
                    t.setModelo(AlmacenTorres._GetModelo(1));
                t.ID = i++;
            }
        }

        public bool UpgradeTorre(TorreControlador torre, int nuevoModelo)
        {
            // The cost comes from the gameplay model for the new level under this player's
            // conditions; gold is deducted only when it covers that cost, and false leaves
            // everything unchanged.
            TorreModelo modeloTorre = AlmacenTorres._GetModeloGameplay(nuevoModelo, condiciones);
            if (this.modelo.oro >= modeloTorre.coste)
            {
                this.QuitarOro(modeloTorre.coste);
                GameplayController._instance.UpgradeTorre(torre, modeloTorre);
                return true;
            }
            return false;
        }

        public bool UpgradeUnidad(UnidadModelo ud)
        {
            // Like CrearUnidad, this only pays; on true the caller applies the upgrade.
            if (this.modelo.oro >= ud.costeSubirNivel)
            {
                this.QuitarOro(ud.costeSubirNivel);
                return true;
            }
            return false;
        }

        public bool CrearUnidad(UnidadModelo ud)
        {
            if (this.modelo.oro >= ud.Coste)
            {
                this.QuitarOro(ud.Coste);
                return true;
            }
            return false;
        }

        public void setOroVidas(int oro, int vidas)
        {
            modelo.oro = oro;
            modelo.vidas = vidas;
            vista.RefrescaAspecto();
        }

        public void setOro(int oro)
        {
            modelo.oro = oro;
            vista.RefrescaAspecto();
        }

        public bool SetPortal(int idx)
        {
            Debug.Log("Intentando seleccionar el portal " + idx);
            // An index past the end of portales is rejected with a log instead of throwing.
            if (idx >= this.modelo.portales.Length)
            {
                Debug.Log("ES NECESARIO CORREGIR EL MAPA: SE INTENTA SELECCIONAR UN PORTAL QUE NO EXISTE EN EL JUGADOR."+idx+"/"+this.modelo.portales.Length);
                return false;
            }
            PortalControlador p = this.modelo.portales[idx];
            // The portal itself decides whether this player may select it, and its answer is
            // returned unchanged.
            if (p.Seleccionar(this.modelo.numPlayer))
            {
                Debug.Log("Seleccionado!");
                return true;
            }
            else
            {
                Debug.Log("No se puede seleccionar");
                return false;
            }
        }

        public void SetPortal0()
        {
            // Only the human player's controller acts on these requests, which go through
            // GameplayController rather than calling SetPortal directly.
            if (modelo._esJugador)
                GameplayController._instance.CambiaPortalJugador(this, 0);
        }

        public void SetPortal1()
        {
            if (modelo._esJugador)
                GameplayController._instance.CambiaPortalJugador(this, 1);
        }

        public void SetPortal2()
        {
            if (modelo._esJugador)
                GameplayController._instance.CambiaPortalJugador(this, 2);
        }

        public void SetPortal3()
        {
            if (modelo._esJugador)
                GameplayController._instance.CambiaPortalJugador(this, 3);
        }

        public void SetPortal4()
        {
            if (modelo._esJugador)
                GameplayController._instance.CambiaPortalJugador(this, 4);
        }

        public void SetPortal5()
        {
            if (modelo._esJugador)
                GameplayController._instance.CambiaPortalJugador(this, 5);
        }

         
        public void SetPortalOriginal()
        {
            // Routes through portal 0 first, then marks portalOriginal as selected and lights it
            // up for this player.
            SetPortal0();
            this.modelo.portalSeleccionado = this.modelo.portalOriginal;
            this.modelo.portalOriginal.vista.Activar(this.modelo.numPlayer);
        }
    }
}
