/*
 * Drives the clan create/edit popup. Activar fills the fields from an existing ClanModelo, or
 * clears them for a new clan, and the empty-or-not id in idClan decides both the title texts and
 * whether GuardarCambios runs the create or the edit request coroutine. Privacy, trophy filter and
 * emblem live in private fields that the arrow and emblem buttons change, while name and
 * description are read from the NGUI inputs at send time. Showing pushes Desactivar onto the
 * back-button stack, blocks clicks and stops camera movement; Cerrar pops that entry and hides,
 * and OnPopupTweenFinished turns the panel off once the hide tween ends. After a successful
 * request the shared clan model is updated and the caller's callback runs.
 */
using UnityEngine;
using System.Collections;
using zaltanix.util;
using zaltanix.osiris.almacen;
using System.Text.RegularExpressions;

namespace zaltanix.osiris.gestion
{
    public class PopupEditarClan : zaltanix.util.MonoBehaviour
    {
        /// <summary>
        /// Sprite names swapped by RefrescarBotonGuardarCambios to grey out the save button or
        /// restore it.
        /// </summary>
        private const string SPRITE_BOTON_GRIS = "boton_gris";
        private const string SPRITE_BOTON_NORMAL = "boton_premium";

        public GameObject oContenedor;
        public TweenPosition tween;
        public UILabel titulo;
        public UIWidget bloqueoClicks;
        public UILabel tituloNombre;
        public UIInput inputNombre;
        public UILabel textoNombre;
        public UILabel tituloDescripcion;
        public UIInput inputDescripcion;
        public UILabel tituloPrivacidad;
        public UILabel textoPrivacidad;
        public UILabel tituloFiltroCopas;
        public UILabel textoFiltroCopas;
        public UILabel tituloEscudos;
        public UIGrid gridEscudos;
        public WidgetEscudoClan[] escudosClan;
        public TweenPosition tweenPositionEscudoClan;
        public UILabel textoBotonGuardarCambios;
        public UISprite botonGuardarCambios;
        public Color colorOutlineTextoBotonGuardarCambiosDeshabilitado;
        public Color colorFillTextoBotonGuardarCambiosDeshabilitado;

        /// <summary>
        /// Appended to the name and description titles in Start to mark the two fields that
        /// RefrescarBotonGuardarCambios requires to be non-empty; the bracketed part is NGUI colour
        /// markup.
        /// </summary>
        private string SUFIJO_CAMPO_OBLIGATORIO = " [FF5E2B]*";

        public bool EstaMostrandose { get { return estaMostrandose; } }

        private bool estaMostrandose = false;
        private UIPanel panel;
        private JugadorControlador jugador;
        private CamaraMovimiento camaraMovimiento;
        /// <summary>
        /// Guards Start so its setup runs once, whether Unity calls it or Activar calls it first
        /// because the popup is shown before the object's first frame.
        /// </summary>
        private bool inicializado = false;
        private EventDelegate.Callback callbackEditar;
        /// <summary>
        /// Current privacy, trophy filter and emblem index; these fields, not the clan model, are
        /// what the request coroutines send, and the model is only updated from them after a
        /// successful reply.
        /// </summary>
        private bool esClanPublico = false;
        private int filtroCopas = 0;
        private int indiceEscudo = 0;
        /// <summary>
        /// Empty or null means a new clan: SetIdClan picks the create texts and GuardarCambios
        /// starts PedirCrearClan.
        /// </summary>
        private string idClan = null;
        /// <summary>
        /// Model passed to Activar, or a fresh ClanModelo when none was given; the coroutines write
        /// the saved values back into this same instance before invoking callbackEditar.
        /// </summary>
        private ClanModelo clan;
        /// <summary>
        /// Enabled-state text colours, captured in Start from the editor setup so
        /// RefrescarBotonGuardarCambios can restore them after greying the button.
        /// </summary>
        private Color colorOutlineTextoBotonGuardarCambiosHabilitado;
        private Color colorFillTextoBotonGuardarCambiosHabilitado;

        private void Start()
        {
            if (inicializado == true) return;
            inicializado = true;

            panel = GetComponent<UIPanel>();
            // Hidden until Activar; the panel and container are shown together and are hidden
            // together in OnPopupTweenFinished.
            panel.enabled = false;
            oContenedor.SetActive(false);

            tituloNombre.text = Language.Get("GS_POPUP_EDITAR_CLAN_NOMBRE", "GESTION") + SUFIJO_CAMPO_OBLIGATORIO;
            tituloDescripcion.text = Language.Get("GS_POPUP_EDITAR_CLAN_DESCRIPCION", "GESTION") + SUFIJO_CAMPO_OBLIGATORIO;
            tituloPrivacidad.text = Language.Get("GS_POPUP_EDITAR_CLAN_PRIVACIDAD", "GESTION");
            tituloFiltroCopas.text = Language.Get("GS_POPUP_EDITAR_CLAN_FILTRO_COPAS", "GESTION");
            tituloEscudos.text = Language.Get("GS_POPUP_EDITAR_CLAN_ESCUDO", "GESTION");
            // Each emblem widget gets its index, the configured emblem id for that index and
            // SetEscudo as its callback; the widgets' positions also serve as tween targets in
            // SetEscudo.
            for (int i = 0; i < escudosClan.Length; i++)
            {
                string idEscudo = GeneralConfig.GetEscudoClan(i);
                escudosClan[i].Activar(i, idEscudo, SetEscudo);
            }

            // NGUI calls these once per typed character; returning 0 rejects the character.
            inputNombre.onValidate = ValidarNombre;
            inputDescripcion.onValidate = ValidarDescripcion;
            colorOutlineTextoBotonGuardarCambiosHabilitado = textoBotonGuardarCambios.effectColor; // Recupero el color ya configurado con el NGUIEffectStyleKeyword del texto en editor (no puedo usar NGUIEffectStyleKeyword porque sólo soporta dos tipos de color, y yo necesito un tercero para el estado deshabilitado)
            colorFillTextoBotonGuardarCambiosHabilitado = textoBotonGuardarCambios.color; // Recupero el color ya configurado en el editor
        }

        public void Activar(ClanModelo _clan, EventDelegate.Callback _callbackEditar)
        {
            if (inicializado == false) Start();

            estaMostrandose = true;
            panel.enabled = true;
            // Anchors are set on the first show only, stretching the click blocker over the NGUI
            // root so taps behind the popup are caught.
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

            // Pushes Desactivar so the back button can close the popup; Cerrar pops this entry
            // itself, which keeps the stack balanced when the popup closes through its own
            // buttons.
            GestionBotonAtras.Instance.Apilar(Desactivar);

            // Scene lookups are done once and cached; jugador and camaraMovimiento are both set
            // here.
            if(jugador == null) InicializarJugador();
            jugador.vista.OnPopupMostrado();
            // SendMessage invokes the camera component's OnDisable method by name, stopping camera
            // movement while the popup is up; Desactivar re-enables it.
            camaraMovimiento.SendMessage("OnDisable");

            clan = _clan;
            callbackEditar = _callbackEditar;
            // An existing clan is loaded field by field. SetIdClan runs first so the texts match
            // edit mode, and SetNombre with a non-empty name shows the name as fixed text instead
            // of the input.
            if (clan != null)
            {
                SetIdClan(clan.Id);
                SetNombre(clan.Nombre);
                SetEscudo(clan.IdEscudo);
                SetFiltroCopas(clan.MinimoCopas);
                SetEsPublico(clan.EsPublico);
                SetDescripcion(clan.Descripcion);
            }
            else
            {
                // A new model is created so PedirCrearClan has an instance to fill; LimpiarCampos
                // sets the create-mode texts and the defaults.
                clan = new ClanModelo();
                LimpiarCampos();
            }
            // Runs after the inputs are filled, so an existing clan with a name and description
            // starts with the button enabled, while a new clan starts with it greyed.
            RefrescarBotonGuardarCambios();

            tween.PlayForward();
        }

        private void InicializarJugador()
        {
            jugador = GameObject.Find("InterfazRecursos").GetComponent<JugadorControlador>();
            camaraMovimiento = GameObject.Find("tk2dCamera").GetComponent<CamaraMovimiento>();
        }

        /// <summary>
        /// Hides without touching the back-button stack; this is the entry pushed in Activar, and
        /// Cerrar pops that entry before calling it.
        /// </summary>
        private void Desactivar()
        { 
            bloqueoClicks.cachedGameObject.SetActive(false);
            // The container stays active until the reverse tween ends; OnPopupTweenFinished then
            // disables it because the blocker is now inactive.
            tween.PlayReverse();

            estaMostrandose = false;
            if (jugador == null) // En un INICIO ha sucedido algunas veces ¿Por qué?
            {
                AnalyticsApi.GetInstance().RegistrarError("NullReferenceException de jugador en Desactivar de PopupOpciones");
                return;
            }
            jugador.vista.OnPopupOcultado();
            // The camera is re-enabled only when the view reports no popup left open, so closing
            // this one over another popup keeps the camera still.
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
            // The blocker is inactive only after Desactivar, which tells the end of the hide tween
            // apart from the end of the show tween; after showing, the panel stays on.
            if (bloqueoClicks.cachedGameObject.activeSelf == false)
            {
                panel.enabled = false;
                oContenedor.SetActive(false);
            }
        }

        public void SetIdClan(string _idClan)
        {
            idClan = _idClan;

            // Example: LimpiarCampos passes string.Empty and gets the create title and button
            // texts, while a clan id from Activar gets the edit ones.
            if(string.IsNullOrEmpty(idClan))
            {
                titulo.text = Language.Get("GS_POPUP_CREAR_CLAN_TITULO", "GESTION");
                textoBotonGuardarCambios.text = Language.Get("GS_POPUP_CREAR_CLAN_BOTON_GUARDAR_CAMBIOS", "GESTION");
            }
            else
            {
                titulo.text = Language.Get("GS_POPUP_EDITAR_CLAN_TITULO", "GESTION");
                textoBotonGuardarCambios.text = Language.Get("GS_POPUP_EDITAR_CLAN_BOTON_GUARDAR_CAMBIOS", "GESTION");
            }
        }

        public void SetNombre(string _nombre)
        {
            textoNombre.text = _nombre;
            inputNombre.value = _nombre;

            // An empty name leaves the input visible for typing; a set name shows only the label,
            // so an existing clan's name cannot be edited in this popup.
            if(string.IsNullOrEmpty(_nombre))
            {
                textoNombre.cachedGameObject.SetActive(false);
                inputNombre.gameObject.SetActive(true);
            }
            else
            {
                textoNombre.cachedGameObject.SetActive(true);
                inputNombre.gameObject.SetActive(false);
            }
        }

        public void SetDescripcion(string _descripcion)
        {
            inputDescripcion.value = _descripcion;
        }

        public void SetEsPublico(bool _publico)
        {
            esClanPublico = _publico;

            if (_publico)
            {
                textoPrivacidad.text = Language.Get("GS_POPUP_EDITAR_CLAN_PRIVACIDAD_OPCION_PUBLICO", "GESTION");
            }
            else
            {
                textoPrivacidad.text = Language.Get("GS_POPUP_EDITAR_CLAN_PRIVACIDAD_OPCION_PRIVADO", "GESTION");
            }
        }

        public void SetFiltroCopas(int _filtroCopas)
        {
            filtroCopas = _filtroCopas;
            // The stored value is the raw number; only the label goes through
            // MiscExtra.CalcularPrecioConPuntos.
            textoFiltroCopas.text = MiscExtra.CalcularPrecioConPuntos(_filtroCopas);
        }

        /// <summary>
        /// _indiceEscudo must be a valid index into escudosClan. The marker animates from wherever
        /// it is now, so ResetToBeginning is needed to restart the tween with the new from and to
        /// values, even while an earlier move is still playing.
        /// </summary>
        public void SetEscudo(int _indiceEscudo)
        {
            indiceEscudo = _indiceEscudo;

            tweenPositionEscudoClan.from = tweenPositionEscudoClan.cachedTransform.localPosition;
            tweenPositionEscudoClan.to = escudosClan[_indiceEscudo].transform.localPosition;
            tweenPositionEscudoClan.ResetToBeginning();
            tweenPositionEscudoClan.PlayForward();
        }

        /// <summary>
        /// Snaps the marker onto the first emblem in world space without animating; used when
        /// clearing the form.
        /// </summary>
        public void SetEscudoPorDefecto()
        {
            indiceEscudo = 0;
            tweenPositionEscudoClan.cachedTransform.position = escudosClan[indiceEscudo].transform.position;
        }

        /// <summary>
        /// SetIdClan with an empty id switches the texts to create mode and makes GuardarCambios
        /// run PedirCrearClan; the defaults are public, 800 trophies and emblem 0.
        /// </summary>
        public void LimpiarCampos()
        {
            SetIdClan(string.Empty);
            SetNombre(string.Empty);
            SetDescripcion(string.Empty);
            SetEsPublico(true);
            SetFiltroCopas(800);
            SetEscudoPorDefecto();
        }

        /// <summary>
        /// Privacy has only two values, so both arrows just toggle it between public and private.
        /// </summary>
        public void MostrarPrivacidadAnterior()
        {
            Debug.Log("PopupEditarClan::MostrarPrivacidadAnterior");
            SetEsPublico(!esClanPublico);
        }

        public void MostrarPrivacidadSiguiente()
        {
            Debug.Log("PopupEditarClan::MostrarPrivacidadSiguiente");
            SetEsPublico(!esClanPublico);
        }

        /// <summary>
        /// Steps down by 100 and clamps at 0. Example: 800 gives 700, 50 gives 0, and at 0 nothing
        /// changes.
        /// </summary>
        public void MostrarFiltroCopasAnterior()
        {
            Debug.Log("PopupEditarClan::MostrarFiltroCopasAnterior");
            if (filtroCopas > 0)
            {
                int nuevoValor = Mathf.Max(filtroCopas - 100, 0);
                SetFiltroCopas(nuevoValor);
            }
        }

        /// <summary>
        /// Steps up by 100 and clamps at 3000. Example: 2900 gives 3000, and so does 2950.
        /// </summary>
        public void MostrarFiltroCopasSiguiente()
        {
            Debug.Log("PopupEditarClan::MostrarFiltroCopasSiguiente");
            if (filtroCopas <= 3000)
            {
                int nuevoValor = Mathf.Min(filtroCopas + 100, 3000);
                SetFiltroCopas(nuevoValor);
            }
        }

        public void GuardarCambios()
        {
            Debug.Log("PopupEditarClan::GuardarCambios");
            // The choice comes from idClan as SetIdClan left it, during Activar or LimpiarCampos.
            if (!string.IsNullOrEmpty(idClan))
            {
                StartCoroutine("PedirEditarClan");
            }
            else
            {
                StartCoroutine("PedirCrearClan");
            }
        }

        /// <summary>
        /// Needs Activar to have run first, since it writes into clan and calls Cerrar; on failure
        /// the popup stays open behind the error.
        /// </summary>
        private IEnumerator PedirCrearClan()
        {
            Debug.Log("PedirCrearClan");
            PopupEspera popupEspera = GameObject.Find("PopupEspera").GetComponent<PopupEspera>();
            popupEspera.ActivarEspera(Language.Get("GS_CREATING_CLAN", "GESTION"));

            string nombreClan = inputNombre.value;
            // This local id shadows the field: the new clan's id is generated here on the client
            // and sent with the create request.
            string idClan = ClanModelo.GenerarId();
            string idLider = Usuario.GetInstance().Id;

            string logo = indiceEscudo.ToString();
            string descripcion = inputDescripcion.value;
            string minCopas = filtroCopas.ToString();
            // The gold cost is fixed at 0, so it is sent as "0" and RestarMonedas subtracts
            // nothing.
            int costeOro = 0;
            string strCosteOro = costeOro.ToString();
            string tuElo = Usuario.GetInstance().Elo.ToString();

            PeticionClan peticionClan = new PeticionClan(PeticionClan.PETICION_CLAN_ACCION.CREATE_CLAN, nombreClan, idClan, idLider, logo, descripcion, esClanPublico, minCopas, strCosteOro, tuElo);
            yield return StartCoroutine(peticionClan.WaitEjecucion());
            // Both the transport result and the logical result must succeed; otherwise the wait
            // popup shows an error and nothing is written to the model or the user.
            if (peticionClan.resultadoOk == false || peticionClan.resultadoLogicoOk == false)
            {
                AudioCollection._instance.Play("gui_error");
                popupEspera.MostrarError(Language.Get("GS_CONNECTION_ERROR", "GESTION"), true);
                yield break;
            }
            Debug.LogWarning("costeOro: " + costeOro);
            InicializacionGestion.GetInstance().jugador.RestarMonedas(costeOro);

            // The popup closes before the model is filled; callbackEditar runs last, after the
            // clan model and the user's IdClan are set and the clan is added to ClanesControlador.
            popupEspera.Cerrar();
            Cerrar();
            clan.Id = idClan;
            clan.IdLider = idLider;
            clan.IdEscudo = indiceEscudo;
            clan.Descripcion = descripcion;
            clan.MinimoCopas = filtroCopas;
            clan.Elo = Usuario.GetInstance().Elo;
            clan.EsPublico = esClanPublico;
            clan.RankWorld = 101; // En el ranking 100 está el último
            clan.Mensaje = string.Empty;
            clan.FechaMensaje = GameConfig.GetFechaActual();
            clan.Nombre = nombreClan;
            // A new empty member list is set before AgregarJugadorLocal adds the local player.
            clan.MiembrosClan = new System.Collections.Generic.List<ClanModelo.MiembroClan>();
            clan.AgregarJugadorLocal(3);
            Usuario.GetInstance().IdClan = idClan;
            ClanesControlador.GetInstance().AgregarClan(clan); // No está mal que me siga apareciendo en la pestaña MyClans inmediatamente, no estoy mintiendo
            if (callbackEditar != null) callbackEditar();
        }

        /// <summary>
        /// Only privacy, trophy filter, emblem and description are sent and updated. The name is
        /// not changed here, and both the transport and the logical result are checked.
        /// </summary>
        private IEnumerator PedirEditarClan()
        {
            Debug.Log("PedirEditarClan");
            PopupEspera popupEspera = GameObject.Find("PopupEspera").GetComponent<PopupEspera>();
            popupEspera.ActivarEspera(Language.Get("GS_EDITING_CLAN", "GESTION"));

            string idLider = Usuario.GetInstance().Id;

            string logo = indiceEscudo.ToString();
            string descripcion = inputDescripcion.value;
            string minCopas = filtroCopas.ToString();

            // Only the edit-mode fields and the clan id are sent; the three trailing slots are
            // empty.
            PeticionClan peticionClan = new PeticionClan(PeticionClan.PETICION_CLAN_ACCION.EDIT_CLAN, idClan, idLider, logo, descripcion, minCopas, esClanPublico, string.Empty, string.Empty, string.Empty);
            yield return StartCoroutine(peticionClan.WaitEjecucion());
            if (peticionClan.resultadoOk == false || peticionClan.resultadoLogicoOk == false)
            {
                AudioCollection._instance.Play("gui_error");
                popupEspera.MostrarError(Language.Get("GS_CONNECTION_ERROR", "GESTION"), true);
                yield break;
            }

            // The model changes only on success, so after a failed request clan keeps its old
            // values and the inputs keep the user's edits.
            popupEspera.Cerrar();
            Cerrar();
            clan.EsPublico = esClanPublico;
            clan.MinimoCopas = filtroCopas;
            clan.IdEscudo = indiceEscudo;
            clan.Descripcion = descripcion;
            if (callbackEditar != null) callbackEditar();
        }

        /// <summary>
        /// Example traces: in 'Ab3 x' every character passes, because digits and spaces are not
        /// letters; 'Ж' passes the Cyrillic check; 'é' is a letter outside both ranges and is
        /// rejected. Any character at cursor position 20 or later is rejected, which caps the name
        /// at 20 characters.
        /// </summary>
        public static char ValidarNombre(string text, int pos, char ch) // Siento NO haber podido dejar todo esto en el prefab, pero los prefabs no soportan la referencia a una función estática por algún motivo
        {
            if (ch == '_' ||  // Los guiones bajos no están permitidos
                pos >= 20) // Si el valor de la posición del cursor es mayor o igual que el máximo permitido, no dejará escribir más
                return (char)0; // Que no permita escribir el caractér

            if (char.IsLetter(ch)) // Entre las letras sólo admite el alfabeto latino básico y el cirílico
            {
                // Checks if a character is an uppercase alphabet
                if (ch >= 'A' && ch <= 'Z') return ch;

                // Checks if a character is a lowercase alphabet
                if (ch >= 'a' && ch <= 'z') return ch;

                if (Regex.IsMatch(ch.ToString(), @"\p{IsCyrillic}")) return ch; // Admite cirílico

                return (char)0; // Que no deje escribir estas letras
            }
            return ch;
        }

        /// <summary>
        /// Same rules as ValidarNombre except the cursor limit, which caps the description at 120
        /// characters.
        /// </summary>
        public static char ValidarDescripcion(string text, int pos, char ch) // Siento NO haber podido dejar todo esto en el prefab, pero los prefabs no soportan la referencia a una función estática por algún motivo
        {
            if (ch == '_' || // Los guiones bajos no están permitidos
                pos >= 120) // Si el valor de la posición del cursor es mayor o igual que el máximo permitido, no dejará escribir más
                return (char)0; // Que no permita escribir el caractér

            if (char.IsLetter(ch)) // Entre las letras sólo admite el alfabeto latino básico y el cirílico
            {
                // Checks if a character is an uppercase alphabet
                if (ch >= 'A' && ch <= 'Z') return ch;

                // Checks if a character is a lowercase alphabet
                if (ch >= 'a' && ch <= 'z') return ch;

                if (Regex.IsMatch(ch.ToString(), @"\p{IsCyrillic}")) return ch; // Admite cirílico

                return (char)0; // Que no deje escribir estas letras
            }
            return ch;
        }

        /// <summary>
        /// Disabling the collider makes the greyed button ignore clicks, not just look inactive;
        /// Activar calls this after filling the inputs.
        /// </summary>
        public void RefrescarBotonGuardarCambios()
        {
            // El botón no se puede pulsar si no hay al menos un carácter en los dos campos obligatorios

            if (string.IsNullOrEmpty(inputNombre.value) || string.IsNullOrEmpty(inputDescripcion.value))
            {
                // Botón gris
                botonGuardarCambios.spriteName = SPRITE_BOTON_GRIS;
                botonGuardarCambios.collider.enabled = false;
                textoBotonGuardarCambios.effectColor = colorOutlineTextoBotonGuardarCambiosDeshabilitado;
                textoBotonGuardarCambios.color = colorFillTextoBotonGuardarCambiosDeshabilitado;
            }
            else
            {
                // Botón normal
                botonGuardarCambios.spriteName = SPRITE_BOTON_NORMAL;
                botonGuardarCambios.collider.enabled = true;
                textoBotonGuardarCambios.effectColor = colorOutlineTextoBotonGuardarCambiosHabilitado;
                textoBotonGuardarCambios.color = colorFillTextoBotonGuardarCambiosHabilitado;
            }
        }
    }
}
