/*
 * Shows the arena chooser popup and sends the player on to the epic battle or skirmish popups.
 * MostrarArena first checks the tutorial state, then Activar turns on the panel, the click blocker
 * and the container. It also registers Desactivar on the back-button stack, pauses camera movement
 * and refreshes the epic-battle lock. Closing plays the tween in reverse, and OnPopupTweenFinished
 * hides the panel only once the blocker is inactive.
 */
using UnityEngine;
using zaltanix.osiris.gestion;
using zaltanix.util;

namespace zaltanix.osiris.gestion
{
    /// <summary>
    /// Popup para elegir qué acceso a la arena.
    /// </summary>
    public class PopupArena : zaltanix.util.MonoBehaviour
    {
        public GameObject oContenedor;
        public TweenPosition tween;
        public UILabel tituloArena;
        public UILabel textoDescripcionArena;
        public UILabel tituloBatallaEpica;
        public UILabel textoDescripcionBatallaEpica;
        public UILabel tituloEscaramuza;
        public UILabel textoDescripcionEscaramuza;
        public PopupBatallaEpica popupBatallaEpica;
        public PopupEscaramuza popupEscaramuza;
        /// <summary>
        /// Stretched over the whole root UI while the popup is open; its active state is also what
        /// OnPopupTweenFinished reads to tell an opening tween from a closing one.
        /// </summary>
        public UIWidget bloqueoClicks;
        public GameObject oIndicadorBloqueadoBatallaEpica;
        public UILabel textoRequerimientoNivelBatallaEpica;

        private bool estaMostrandose;
        private UIPanel panel;
        private CamaraMovimiento camaraMovimiento;
        private JugadorControlador jugador;

        /// <summary>
        /// Devuelve si este popup se está mostrando.
        /// </summary>
        public bool EstaMostrandose
        {
            get { return this.estaMostrandose; }
        }

        private void Start()
        {
            tituloArena.text = Language.Get("GS_ARENA_TITLE", "GESTION");
            textoDescripcionArena.text = Language.Get("GS_ARENA_DESCRIPTION", "GESTION");
            tituloBatallaEpica.text = Language.Get("GS_EPIC_BATTLE_TITLE", "GESTION");
            textoDescripcionBatallaEpica.text = Language.Get("GS_EPIC_BATTLE_DESCRIPTION", "GESTION");
            tituloEscaramuza.text = Language.Get("GS_SKIRMISH_TITLE", "GESTION");
            textoDescripcionEscaramuza.text = Language.Get("GS_SKIRMISH_DESCRIPTION", "GESTION");

            panel = GetComponent<UIPanel>();
            panel.enabled = false;
            oContenedor.SetActive(false);
        }

        /// <summary>
        /// Este método se llama para inicializar el popup justo antes de mostrarlo.
        /// </summary>
        public void Activar()
        {
            this.estaMostrandose = true;
            panel.enabled = true;

            // The anchors are bound to the root UI only on the first Activar; a null bottom anchor
            // target means that has not happened yet.
            if (bloqueoClicks.bottomAnchor.target == null)
            {
                Transform rootNgui = GameObject.Find("RootNGUI").transform;
                bloqueoClicks.bottomAnchor.target = rootNgui;
                bloqueoClicks.topAnchor.target = rootNgui;
                bloqueoClicks.leftAnchor.target = rootNgui;
                bloqueoClicks.rightAnchor.target = rootNgui;
            }
            bloqueoClicks.cachedGameObject.SetActive(true);
            oContenedor.SetActive(true);
            // Desactivar goes on the back-button stack so the back button closes the popup; Cerrar
            // pops the stack itself before calling Desactivar.
            GestionBotonAtras.Instance.Apilar(Desactivar);

            // Both references are found on the first Activar only; Desactivar uses them without a
            // check, so it relies on Activar having run before.
            if (this.jugador == null)
            {
                this.jugador = GameObject.Find("InterfazRecursos").GetComponent<JugadorControlador>();
                this.camaraMovimiento = GameObject.Find("tk2dCamera").GetComponent<CamaraMovimiento>();
            }
            this.jugador.vista.OnPopupMostrado();
            // Camera movement is paused by sending it OnDisable while the popup is up; Desactivar
            // sends OnEnable back.
            this.camaraMovimiento.SendMessage("OnDisable");

            RefrescarAspecto();
            this.tween.PlayForward();
        }

        public void RefrescarAspecto()
        {
            // The lock indicator shows below level 10 (level 9 shows it, level 10 hides it).
            // IniciarBatallaEpica reads its activeSelf as the lock, so this must run before that
            // button is used.
            this.oIndicadorBloqueadoBatallaEpica.SetActive(Usuario.GetInstance().Nivel < 10);
        }

        private void Desactivar()
        {
            // While the tutorial is showing, closing advances it if its close button is enabled
            // and steps it back otherwise.
            if (TutorialControlador.Instance.EstaMostrandose) {
                if (TutorialControlador.Instance.BotonCerrarHabilitado) {
                    TutorialControlador.Instance.Continuar();
                } else {
                    TutorialControlador.Instance.Retroceder();
                }
            }
            this.bloqueoClicks.cachedGameObject.SetActive(false);
            this.tween.PlayReverse();
            this.estaMostrandose = false;
            this.jugador.vista.OnPopupOcultado();
            // The camera is re-enabled only when the player view no longer reports any popup as
            // shown.
            if (!this.jugador.vista.MostrandoPopup) {
                this.camaraMovimiento.SendMessage("OnEnable");
            }
        }

        private void IniciarBatallaEpica() {
            Debug.Log("IniciarBatallaEpica");
            if (TutorialControlador.Instance.EstaMostrandose || this.oIndicadorBloqueadoBatallaEpica.activeSelf) {
                // no se puede pulsar en fase tutorial o si está bloqueado por nivel.
                return;
            }
            this.popupBatallaEpica.Activar();
        }

        private void IniciarEscaramuza() {
            Debug.Log("IniciarEscaramuza");
            if (TutorialControlador.Instance.EstaMostrandose) {
                TutorialControlador.Instance.Continuar();
            }
            this.popupEscaramuza.Activar();
        }

        private void Cerrar()
        {
            Debug.Log("Cerrar");
			GestionBotonAtras.Instance.Desapilar();
            this.Desactivar();
        }

        /// <summary>
        /// Este method se llama desde un TweenCallback del objeto. Cuando se completa el Tween y el popup no está activo. Parece que el additive de UIPlayTween está estropeado pues no lo desactiva.
        /// </summary>
        public void OnPopupTweenFinished()
        {
            // The tween callback fires at the end of both directions; only after Desactivar has
            // hidden the blocker is the panel turned off. estaMostrandose was already cleared in
            // Desactivar.
            if (!bloqueoClicks.cachedGameObject.activeSelf)
            {
                this.panel.enabled = false;
                oContenedor.SetActive(false);
            }
        }

        /// <summary>
        /// Abre el popup de la arena.
        /// </summary>
        public void MostrarArena() {
            Debug.Log("MostrarArena");
            // During the tutorial the popup opens only when the tutorial building id is 1, after
            // advancing the tutorial. Otherwise the tutorial advances only if the arena button was
            // pointed out, and the popup stays closed.
            if (TutorialControlador.Instance.EstaMostrandose) {
                if (TutorialControlador.Instance.IdEdificioTutorial == 1)
                {
                    TutorialControlador.Instance.Continuar();
                }
                else
                {
                    if (TutorialControlador.Instance.BotonArenaIndicado)
                    {
                        TutorialControlador.Instance.Continuar();
                    }
                    return;
                }
            }
            this.Activar();
        }
    }
}
