/*
 * Button that summons one unit type and, through a second slide-out button, upgrades it. Start
 * asks the local limiter whether to lock the button and loads the unit model. Update then compares
 * the local player's gold with each cost every frame and greys out the summon and upgrade sprites.
 * The first click arms the button and opens the upgrade panel, broadcasting OnCerrarBoton so
 * sibling buttons close theirs, and a second click creates the unit. SubirNivel replaces the model
 * with its next level and refreshes every label.
 */
using UnityEngine;
using zaltanix.osiris.almacen;

namespace zaltanix.osiris.gameplay
{
    public class BotonCrearUnidad : zaltanix.util.MonoBehaviour
    {
        public int idUnidad;
        public UISprite boton;
        public UILabel coste;
        public UILabel nivel;
        public UILabel costeSubir;
        public UILabel nivelSubir;
        public bool Bloqueado = false;
        public UIPlayTween anmBotonSubir;

        /// <summary>
        /// Model of the unit at its current level. SubirNivel swaps it for the next-level model, so
        /// costs, levels and sprites are read from here.
        /// </summary>
        private UnidadModelo miUnidad;
        public bool btnUpgradeAbierto = false;                     //Variable para ver si el panel de subirNivel esta activo

        /// <summary>
        /// Set by Update when gold falls below the summon cost. It selects the grey sprite and
        /// makes clicks play the error sound.
        /// </summary>
        protected bool desactivadoUnidad = false;
        protected bool desactivadoUpgrade = false;
        protected bool bloqueadoUpgrade = false;


        /// <summary>
        /// Bloqueado is decided once, here. The model has to be loaded before RefrescaUpdate, which
        /// reads its siguienteNivel.
        /// </summary>
        void Start()
        {
            if (!GameplayController._instance.limitadorLocal.PuedeInvocarUnidad(idUnidad))
            {
                Bloqueado = true;
            }

            miUnidad = zaltanix.osiris.almacen.AlmacenUnidades._GetUnidadGameplay(idUnidad, zaltanix.osiris.gameplay.GameplayController._instance.limitadorLocal);
            RefrescaUpdate();
            RefrescaDatos();
        }


        protected void RefrescaUpdate()
        {
            if (!GameplayController._instance.limitadorLocal.PuedeInvocarUnidad(miUnidad.siguienteNivel))
            {
                bloqueadoUpgrade = true;
            }
        }
        /// <summary>
        /// A locked button hides its cost and level labels. Otherwise the labels are filled, and
        /// the upgrade labels show the upgrade cost and the level it leads to (level 2 shows 3), or
        /// stay blank when upgrading is blocked. RefrescaBoton also replaces the double-check
        /// sprite left by the first click.
        /// </summary>
        public void RefrescaDatos()
        {
            if (Bloqueado)
            {
                boton.spriteName = AlmacenUnidades.SPRITE_BLOQUEADO;
                coste.gameObject.SetActive(false);
                nivel.gameObject.SetActive(false);
            }
            else
            {
                coste.gameObject.SetActive(true);
                nivel.gameObject.SetActive(true);

                RefrescaBoton();
                coste.text = miUnidad.Coste.ToString();
                nivel.text = miUnidad.nivelActual.ToString();

                if (!bloqueadoUpgrade)
                {
                    costeSubir.text = miUnidad.costeSubirNivel.ToString();
                    nivelSubir.text = (miUnidad.nivelActual + 1).ToString();
                }
                else
                {
                    costeSubir.text = string.Empty;
                    nivelSubir.text = string.Empty;
                }
                RefrescaBotonUpgrade();

            }

        }

        private void RefrescaBoton()
        {
            if (Bloqueado)
            {
                boton.spriteName = AlmacenUnidades.SPRITE_BLOQUEADO;
                return;
            }

            if (!desactivadoUnidad)
            {
                boton.spriteName = miUnidad.spriteBoton;
            }
            else
            {
                boton.spriteName = miUnidad.spriteBoton + "_gris";
            }
        }

        private void RefrescaBotonUpgrade()
        {
            if (bloqueadoUpgrade)
            {
                anmBotonSubir.tweenTarget.GetComponent<UISprite>().spriteName = AlmacenUnidades.SPRITE_BLOQUEADO;
                return;
            }

            if (!desactivadoUpgrade)
            {
                anmBotonSubir.tweenTarget.GetComponent<UISprite>().spriteName = AlmacenUnidades.SPRITE_UPGRADE;
            }
            else
            {
                anmBotonSubir.tweenTarget.GetComponent<UISprite>().spriteName = AlmacenUnidades.SPRITE_UPGRADE + "_gris";
            }
        }


        /// <summary>
        /// Each flag flips only when gold crosses the matching cost, so each sprite is redrawn once
        /// per change and not on every frame.
        /// </summary>
        void Update()
        {
            if (desactivadoUnidad)
            {
                if (GameplayController._instance.jugadorLocal.modelo.oro >= miUnidad.Coste)
                {
                    desactivadoUnidad = false;
                    RefrescaBoton();
                }
            }
            else
            {
                if (GameplayController._instance.jugadorLocal.modelo.oro < miUnidad.Coste)
                {
                    desactivadoUnidad = true;
                    // Running short of gold for the unit also closes an open upgrade panel.
                    OnCerrarTodo();
                    RefrescaBoton();
                }
            }


            if (desactivadoUpgrade)
            {
                if (GameplayController._instance.jugadorLocal.modelo.oro >= miUnidad.costeSubirNivel)
                {
                    desactivadoUpgrade = false;
                    RefrescaBotonUpgrade();
                }
            }
            else
            {
                if (GameplayController._instance.jugadorLocal.modelo.oro < miUnidad.costeSubirNivel)
                {
                    desactivadoUpgrade = true;
                    RefrescaBotonUpgrade();
                }
            }
        }


        void OnClick()
        {
            if (Bloqueado || desactivadoUnidad)
            {
                zaltanix.util.AudioCollection._instance.Play("gui_error");
                return;
            }
            zaltanix.util.AudioCollection._instance.Play("gui_click");



            // The first click arms the button: double-check sprite, info panel and upgrade tween.
            // The broadcast reaches the BotonCrearUnidad components under the same parent, and
            // OnCerrarBoton makes the others close their panels while this one ignores itself.
            if (!btnUpgradeAbierto)
            {
                boton.spriteName = AlmacenUnidades.SPRITE_DOUBLE_CHECK;

                MenuUnidades._instance.OnPrimerClick(miUnidad);
                btnUpgradeAbierto = true;
                anmBotonSubir.Play(true);

                transform.parent.BroadcastMessage("OnCerrarBoton", this);
                return;
            }
            else
            {
                // Second click. The panel is left open afterwards, so later clicks keep creating
                // units without re-arming until something closes it.
                MenuUnidades._instance.FuerzaCerrarPanelInfo();

                JugadorControlador crea = GameplayController._instance.jugadorLocal;

                if (crea.CrearUnidad(miUnidad))
                {
                    // Once the local player accepts the purchase, the unit is spawned with
                    // jugadorRival as the first argument. Its id is built from the player number
                    // and the unit counter (player 1, counter 4 gives "ud_1_4"), and it gets a
                    // random int from 0 to 2, because Random.Range's int overload excludes its
                    // max.
                    zaltanix.osiris.gameplay.GameplayController._instance.CrearUnidad(GameplayController._instance.jugadorRival, "ud_" + crea.modelo.numPlayer + "_" + crea.ContadorUnidades, miUnidad.ID, Random.Range(0, 3), false, 0, 0);
                }
            }
        }

        void OnCerrarTodo()
        {
            if (btnUpgradeAbierto)
            {
                btnUpgradeAbierto = false;
                anmBotonSubir.Play(true);

                RefrescaDatos();
            }
        }

        /// <summary>
        /// Called by another button's broadcast, or with null from SubirNivel. null never equals
        /// this, so that call closes this button's own panel.
        /// </summary>
        void OnCerrarBoton(BotonCrearUnidad btn)
        {
            if (btn == this)
                return;

            if (btnUpgradeAbierto)
            {
                btnUpgradeAbierto = false;
                anmBotonSubir.Play(true);

                RefrescaDatos();
            }
        }


        public void SubirNivel()
        {
            if (desactivadoUpgrade || bloqueadoUpgrade)
            {
                zaltanix.util.AudioCollection._instance.Play("gui_error");
                return;
            }

            zaltanix.util.AudioCollection._instance.Play("gui_click");

            // A siguienteNivel of -1 means there is no higher level, so nothing is bought.
            if (miUnidad.siguienteNivel != -1 && GameplayController._instance.jugadorLocal.UpgradeUnidad(miUnidad))
            {
                miUnidad = zaltanix.osiris.almacen.AlmacenUnidades._GetUnidadGameplay(miUnidad.siguienteNivel, zaltanix.osiris.gameplay.GameplayController._instance.limitadorLocal);
                zaltanix.osiris.estadisticas.Estadisticas.AddUnidadSubida(miUnidad);
                RefrescaUpdate();
                RefrescaDatos();
                OnCerrarBoton(null);
            }
        }

    }
}
