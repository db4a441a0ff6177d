/*
 * Drives the popup for sending a clan message. Activar stores the clan, clears the input, blocks
 * clicks, stops camera movement and pushes Desactivar onto the back-button stack, and
 * EnviarMensaje passes the typed text to a request coroutine. The coroutine closes the popup and
 * writes the message into the clan model before the request finishes; on a transport failure it
 * plays an error sound and restarts the scene. Hiding runs the reverse tween, and
 * OnPopupTweenFinished turns the panel off once the click blocker is inactive.
 */
using UnityEngine;
using System.Collections;
using zaltanix.util;

namespace zaltanix.osiris.gestion
{
    public class PopupEnviarMensajeClan : zaltanix.util.MonoBehaviour
    {
        public GameObject oContenedor;
        public TweenPosition tween;
        public UILabel titulo;
        public UIWidget bloqueoClicks;
        public UIInput inputMensaje;
        public UILabel textoBotonEnviar;

        public bool EstaMostrandose { get { return estaMostrandose; } }

        private bool estaMostrandose = false;
        private UIPanel panel;
        private JugadorControlador jugador;
        private CamaraMovimiento camaraMovimiento;
        private bool inicializado = false;
        private ClanModelo clan;

        private void Start()
        {
            if (inicializado == true) return;
            inicializado = true;

            panel = GetComponent<UIPanel>();
            panel.enabled = false;
            oContenedor.SetActive(false);

            titulo.text = Language.Get("GS_POPUP_ENVIAR_MENSAJE_CLAN_TITULO", "GESTION");
            textoBotonEnviar.text = Language.Get("GS_POPUP_ENVIAR_MENSAJE_CLAN_BOTON", "GESTION");

            inputMensaje.onValidate = Validar;
        }

        public void Activar(ClanModelo _clan)
        {
            // Start runs here if Unity has not called it yet, so the panel and the validator are
            // set up before the first show.
            if (inicializado == false) Start();

            estaMostrandose = true;
            panel.enabled = true;
            if (bloqueoClicks.bottomAnchor.target == null)
            {
                Transform rootNGUI = GameObject.Find("RootNGUI").transform;
                bloqueoClicks.bottomAnchor.target = rootNGUI;
                bloqueoClicks.topAnchor.target = rootNGUI;
                bloqueoClicks.leftAnchor.target = rootNGUI;
                bloqueoClicks.rightAnchor.target = rootNGUI;
            }

            bloqueoClicks.cachedGameObject.SetActive(true);
            oContenedor.SetActive(true);

            GestionBotonAtras.Instance.Apilar(Desactivar);

            if (jugador == null) InicializarJugador();
            jugador.vista.OnPopupMostrado();
            camaraMovimiento.SendMessage("OnDisable");

            clan = _clan;
            // The input is cleared on every show, so text from an earlier send never carries over.
            inputMensaje.value = string.Empty;

            tween.PlayForward();
        }

        private void InicializarJugador()
        {
            jugador = GameObject.Find("InterfazRecursos").GetComponent<JugadorControlador>();
            camaraMovimiento = GameObject.Find("tk2dCamera").GetComponent<CamaraMovimiento>();
        }

        private void Desactivar()
        {
            bloqueoClicks.cachedGameObject.SetActive(false);
            tween.PlayReverse();

            estaMostrandose = false;
            if (jugador == null) // En un INICIO ha sucedido algunas veces ¿Por qué?
            {
                AnalyticsApi.GetInstance().RegistrarError("NullReferenceException de jugador en Desactivar de PopupOpciones");
                return;
            }
            jugador.vista.OnPopupOcultado();
            if (jugador.vista.MostrandoPopup == false) camaraMovimiento.SendMessage("OnEnable");
        }

        private void Cerrar()
        {
            Debug.Log("Cerrar");
            GestionBotonAtras.Instance.Desapilar();
            Desactivar();
        }

        public void OnPopupTweenFinished()
        {
            // The blocker is inactive only after Desactivar, so the panel is switched off at the
            // end of the hide tween, not the show tween.
            if (bloqueoClicks.cachedGameObject.activeSelf == false)
            {
                panel.enabled = false;
                oContenedor.SetActive(false);
            }
        }

        public void EnviarMensaje()
        {
            Debug.Log("PopupEnviarMensajeClan::EnviarMensaje");
            string mensaje = inputMensaje.value;
            // The string overload of StartCoroutine passes the text as the coroutine's single
            // argument.
            StartCoroutine("PedirEnviarMensaje", mensaje);
        }

        /// <summary>
        /// Needs clan to be set by Activar. The request is built first, then the popup closes and
        /// the local model takes the message before any reply arrives; only resultadoOk decides
        /// whether the scene restarts.
        /// </summary>
        private IEnumerator PedirEnviarMensaje(string _mensaje)
        {
            string idClan = clan.Id;

            PeticionClan peticionClan = new PeticionClan(PeticionClan.PETICION_CLAN_ACCION.SEND_CLAN_MESSAGE, idClan, _mensaje, string.Empty, string.Empty, string.Empty, true, string.Empty, string.Empty, string.Empty);

            Cerrar();
            clan.Mensaje = _mensaje;

            yield return StartCoroutine(peticionClan.WaitEjecucion());
            if (peticionClan.resultadoOk == false)
            {
                AudioCollection._instance.Play("gui_error");
                InicializacionGestion.GetInstance().ReiniciarEscena();
                yield break;
            }
        }

        /// <summary>
        /// Unlike the clan name and description validators, this accepts any letter; only
        /// underscores and characters at cursor position 150 or later are rejected.
        /// </summary>
        public static char Validar(string text, int pos, char ch) // Siento NO haber podido dejar todo esto en el prefab, pero los prefabs no soportan la referencia a una función estática por algún motivo
        {
            if (ch == '_' || // Los guiones bajos no están permitidos
                pos >= 150) // Si el valor de la posición del cursor es mayor o igual que el máximo permitido, no dejará escribir más
                return (char)0; // Que no permita escribir el caractér
            return ch;
        }
    }
}
