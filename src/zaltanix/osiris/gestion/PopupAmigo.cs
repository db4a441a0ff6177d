using UnityEngine;
using System.Collections;
using zaltanix.osiris.almacen;
using zaltanix.osiris.gestion;

namespace zaltanix.osiris.gestion
{
    /// <summary>
    /// Un popup que aparece al clicar en un amigo.
    /// </summary>
    public class PopupAmigo : zaltanix.util.MonoBehaviour
    {
        /// <summary>
        /// Alpha for the challenge button while the friend is offline; the plunder and invite
        /// buttons use a literal 0.5 instead.
        /// </summary>
        private const float ALPHA_BOTON_DESACTIVADO = 0.5f;

        public GameObject oContenedor;
        public TweenScale tween;
        public GameObject oFlechaArriba;
        public GameObject oFlechaAbajo;
        public UIWidget contenedor;
        public Transform widgets;
        public Transform widgetMovil;
        public UIWidget botonCerrar;
        public UILabel textoBotonRetar;
        public UILabel textoBotonSaquear;
        public UILabel textoExplicacionBotonSaquear;
        public UILabel textoNombreAmigo;
        public UILabel textoNombreLocal;
        public UILabel textoVictoriasAmigo;
        public UILabel textoVictoriasLocal;
        public UILabel textoBotonEliminar;
        public UILabel textoBotonChat;
        public UILabel textoBotonInvitar;
        public UIWidget botonInvitar;
        public UILabel textoBotonVerClan;
        public GameObject widgetAvatar; // este widget no puede estar siempre activo porque si no los nombres del widget tapan el contenedor el efecto de transparencia del contenedor no se aplicaría a los nombres mientras se abre el popup parece.
        public UISprite avatar;
        public UIButton botonChat;
        public UIButton botonRetar;
        public UIWidget botonSaquear;
        public UILabel textoNivelCiudad;
        public GameObject oMensajesPorLeer;
        public UILabel textoMensajesPorLeer;
        public float offsetWidgetMovilY;
        public float offsetWidgetsY;
        public UISprite marcoAvatar;
        public UISprite marcoNivelCiudad;
        public PopupChatPrivado popupChatPrivado;
        public PopupVerClan popupVerClan;

        private bool estaMostrandose;
        private UIPanel panel;
        private PopupAviso popupAviso;
        private ListaAmigos listaAmigos;
        private PopupEspera popupEspera;
        private FichaJugador fichaJugador;
        private Friend amigo;
        private bool debajoDeObjetivo;
        private float posicionWidgetMovilOriginalY;
        private float posicionWidgetsOriginalY;

		/// <summary>
        /// Devuelve si este popup se está mostrando.
        /// </summary>
        public bool EstaMostrandose
        {
            get { return this.estaMostrandose; }
        }

        /// <summary>
        /// El objeto Friend en el que esta clase se está basando para funcionar.
        /// </summary>
        public Friend Amigo
        {
            get { return this.amigo; }
        }

        private void Start()
        {
            textoBotonChat.text = Language.Get("GS_CHAT", "GESTION");
            textoBotonEliminar.text = Language.Get("GS_REMOVE", "GESTION");
            textoBotonRetar.text = Language.Get("GS_CHALLENGE", "GESTION");
            textoBotonSaquear.text = Language.Get("GS_PLUNDER", "GESTION");
            textoBotonInvitar.text = Language.Get("GS_POPUP_AMIGO_BOTON_INVITAR", "GESTION");
            textoBotonVerClan.text = Language.Get("GS_POPUP_AMIGO_BOTON_VER_CLAN", "GESTION");
            // The original Y positions are saved once here, so RefrescarAspecto can apply its
            // offsets from a fixed base and never add them twice.
            posicionWidgetMovilOriginalY = widgetMovil.localPosition.y;
            posicionWidgetsOriginalY = widgets.localPosition.y;
            widgetAvatar.SetActive(false);

            // The panel stays disabled and the container inactive until DoActivar, so nothing
            // draws or takes clicks before the first Activar.
            panel = GetComponent<UIPanel>();
            panel.enabled = false;
            oContenedor.SetActive(false);
        }

        private void InicializarReferenciasPopups() {
            GameObject popupAvisoGo = GameObject.Find("PopupAviso");
            if (popupAvisoGo == null) {
                // If PopupAviso is not found, the method returns before setting listaAmigos and
                // popupEspera as well, so those stay null and the next call tries again.
                AnalyticsApi.GetInstance().RegistrarError("NullReferenceException de popupAviso en InicializarReferenciasPopups de PopupAmigo");
                return;
            }
            popupAviso = popupAvisoGo.GetComponent<PopupAviso>();
            listaAmigos = GameObject.Find("BarraLateralChat").GetComponent<BarraLateralChat>().listaAmigos;
            popupEspera = GameObject.Find("PopupEspera").GetComponent<PopupEspera>();

            transform.localScale = Vector3.one; // esto se pone por problemas con la escala del popup que en general se arreglan sin este código pero esta línea es muy barata de ejecutar y este popup aparece muchas veces y puede que haya un caso en que los popups aparezcan mal si no se pone.
        }

        /// <summary>
        /// Este método se llama para inicializar el popup justo antes de mostrarlo.
        /// </summary>
        public void Activar(FichaJugador nuevaFichaJugador, bool ponerDebajo)
        {
            this.fichaJugador = nuevaFichaJugador;
            this.amigo = nuevaFichaJugador.Amigo;
            this.debajoDeObjetivo = ponerDebajo;

            // With no clan id, the clan request is skipped and the popup opens at once; otherwise
            // it opens only when the callback runs, which lets RefrescarAspecto read a cached clan
            // for the invite button.
            if (string.IsNullOrEmpty(Usuario.GetInstance().IdClan)) {
                OnClanRecibido(null);
            } else {
                ClanesControlador.GetInstance().GetClanPorIdSinEsperar(Usuario.GetInstance().IdClan, OnClanRecibido);
            }
        }

        private void OnClanRecibido(ClanModelo _clan) {
            DoActivar();
        }

        private void DoActivar() {
            if (this.popupAviso == null) {
                this.InicializarReferenciasPopups();
            }
            this.estaMostrandose = true;
            panel.enabled = true;
            // The anchors are only bound on the first opening; a non-null bottom target marks that
            // they are already set.
            if (botonCerrar.bottomAnchor.target == null)
            {
                // Estas ligaduras son para que una vez activado el botón de cerrar ocupe toda la pantalla y esté colocado debajo del popup, así si se pulsa en cualquier parte de la pantalla se cierra el popup y los clicks no llegan a los botones de debajo.
                Transform rootNgui = GameObject.Find("RootNGUI").transform;
                botonCerrar.bottomAnchor.target = rootNgui;
                botonCerrar.topAnchor.target = rootNgui;
                botonCerrar.leftAnchor.target = rootNgui;
                botonCerrar.rightAnchor.target = rootNgui;
            }
            botonCerrar.cachedGameObject.SetActive(true);
            // Desactivar is pushed here so the back button closes the popup; Cerrar must pop it
            // again when the popup is closed some other way.
            GestionBotonAtras.Instance.Apilar(Desactivar);

            ActualizarMensajesPorLeer();

            // The container is anchored to the clicked player card, so the popup follows that card
            // on screen.
            contenedor.topAnchor.target = fichaJugador.transform;
            contenedor.bottomAnchor.target = fichaJugador.transform;
            contenedor.leftAnchor.target = fichaJugador.transform;
            contenedor.rightAnchor.target = fichaJugador.transform;

            // The avatar widget is switched on only while the popup is shown; see the note on its
            // field.
            widgetAvatar.SetActive(true);
            RefrescarAspecto();
            oContenedor.SetActive(true);
            this.tween.PlayForward();
        }

        /// <summary>
        /// Refresca el dato en el widget de los mensajes sin leer de un amigo.
        /// </summary>
        public void ActualizarMensajesPorLeer()
        {
            if (this.listaAmigos == null) {
                this.InicializarReferenciasPopups();
            }
            if (this.listaAmigos == null) {
                AnalyticsApi.GetInstance().RegistrarError("NullReferenceException de listaAmigos en ActualizarMensajesPorLeer de PopupAmigo");
                this.oMensajesPorLeer.SetActive(false);
            }
            else if (this.listaAmigos.MensajesPorLeer != null && this.amigo != null && this.listaAmigos.MensajesPorLeer.ContainsKey(this.amigo.GetNick()) && this.listaAmigos.MensajesPorLeer[this.amigo.GetNick()] > 0)
            {
                this.oMensajesPorLeer.SetActive(true);
                int cantidadMensajesPorLeer = this.listaAmigos.MensajesPorLeer[this.amigo.GetNick()];
                string cantidadMensajesPorLeerTexto = cantidadMensajesPorLeer.ToString();
                this.textoMensajesPorLeer.text = cantidadMensajesPorLeerTexto;
            }
            else
            {
                this.oMensajesPorLeer.SetActive(false);
            }
            // The player card keeps its own unread badge, so it is refreshed here too to keep both
            // in step.
            if (this.fichaJugador != null) {
                this.fichaJugador.ActualizarMensajesPorLeer();
            }
        }

        public void SetAmigo(Friend nuevoAmigo)
        {
            this.amigo = nuevoAmigo;
            RefrescarAspecto();
        }

        /// <summary>
        /// El amigo es detectado como conectado.
        /// </summary>
        public void MostrarAmigoConectado()
        {
            this.botonRetar.isEnabled = true;
            this.botonRetar.GetComponent<UIWidget>().alpha = 1;
            this.marcoAvatar.spriteName = "cuadro_boton";
            this.avatar.alpha = 1;
            this.marcoNivelCiudad.spriteName = "chapa_nivel";
            // Chat input is only touched when the private chat is open with this same friend,
            // matched by id.
            if (this.popupChatPrivado.Amigo != null && this.popupChatPrivado.Amigo.GetId() == this.amigo.GetId())
            {
                this.popupChatPrivado.ActivarInput();
            }
        }

        /// <summary>
        /// El amigo es detectado como desconectado.
        /// </summary>
        public void MostrarAmigoDesconectado()
        {
            this.botonRetar.isEnabled = false;
            this.botonRetar.GetComponent<UIWidget>().alpha = ALPHA_BOTON_DESACTIVADO;
            this.marcoAvatar.spriteName = "cuadro_boton_gris";
            this.avatar.alpha = FichaJugador.ALPHA_AVATAR_DESCONECTADO;
            this.marcoNivelCiudad.spriteName = "chapa_nivel_gris";
            if (this.popupChatPrivado.Amigo != null && this.popupChatPrivado.Amigo.GetId() == this.amigo.GetId())
            {
                this.popupChatPrivado.DesactivarInput();
            }
        }

        /// <summary>
        /// Este método refresca todos los datos visibles en el popup.
        /// </summary>
        public void RefrescarAspecto()
        {
            if (popupAviso == null) {
                InicializarReferenciasPopups();
            }

            // The caller must set amigo first; both Activar and SetAmigo do this before
            // refreshing.
            this.textoNombreAmigo.text = this.amigo.GetNick();
            this.textoNombreLocal.text = Usuario.GetInstance().Nick;
            this.textoVictoriasAmigo.text = this.amigo.GetDerrotasPvpNormal().ToString(); // esto no está al revés, es que está mal hecho en el servidor
            this.textoVictoriasLocal.text = this.amigo.GetVictoriasPvpNormal().ToString();
            this.avatar.spriteName = Usuario.CalcularSkin(this.amigo.GetSkin());
			this.textoNivelCiudad.text = this.amigo.GetNivelCiudad().ToString();

            this.MostrarFlecha(this.debajoDeObjetivo);
            // This value is read but not used further.
            float alturaFichaJugador = this.contenedor.topAnchor.absolute;
            // Below the card the widgets go back to their saved positions; above it the inspector
            // offsets are added, e.g. an original Y of 40 with an offset of -120 gives -80.
            if (this.debajoDeObjetivo)
            {
                this.widgetMovil.localPosition = new Vector3(widgetMovil.localPosition.x, this.posicionWidgetMovilOriginalY, widgetMovil.localPosition.z);
                this.widgets.localPosition = new Vector3(widgets.localPosition.x, this.posicionWidgetsOriginalY, widgets.localPosition.z);
            }
            else
            {
                this.widgetMovil.localPosition = new Vector3(widgetMovil.localPosition.x, this.posicionWidgetMovilOriginalY + offsetWidgetMovilY, widgetMovil.localPosition.z);
                this.widgets.localPosition = new Vector3(widgets.localPosition.x, this.posicionWidgetsOriginalY + offsetWidgetsY, widgets.localPosition.z);
            }
            // si no desactivamos y activamos el objeto los widgets se olvidan de las posiciones que pusimos antes, particularmente el widgetMovil
            if (!oContenedor.activeSelf)
            {
                this.gameObject.SetActive(false);
                this.gameObject.SetActive(true);
            }
            if (this.amigo.IsConectado())
            {
                this.MostrarAmigoConectado();
            }
            else
            {
                this.MostrarAmigoDesconectado();
            }

            // si el nivel del usuario es inferior al requisito del edificio 20 o el amigo está conectado pues no se puede saquear
            if (Usuario.GetInstance().Nivel < AlmacenEdificios._GetEdificio(20).RequisitoNivelCiudad[0] || this.amigo.IsConectado())
            {
                this.botonSaquear.alpha = 0.5f;
                this.textoExplicacionBotonSaquear.cachedGameObject.SetActive(false);
            }
            else if (this.amigo.GetNivelCiudad() < AlmacenEdificios._GetEdificio(20).RequisitoNivelCiudad[0] || this.amigo.GetNivelCiudad() + 10 <= Usuario.GetInstance().Nivel)
            {
                this.textoExplicacionBotonSaquear.text = Language.Get("GS_PLUNDER_FRIEND_LOW_LEVEL_EXPLANATION", "GESTION");
                this.botonSaquear.alpha = 0.5f;
                this.textoExplicacionBotonSaquear.cachedGameObject.SetActive(true);
            }
            else
            {
                this.botonSaquear.alpha = 1;
                this.textoExplicacionBotonSaquear.cachedGameObject.SetActive(false);
            }

            // El botón de invitar si no tengo los permisos adecuados lo bloqueo.
            ClanModelo miClan = ClanesControlador.GetInstance().GetClanPorIdSinRefrescar(Usuario.GetInstance().IdClan);
            if (miClan == null)
            {
                botonInvitar.alpha = 0.5f;
                botonInvitar.collider.enabled = false;
            }
            else
            {
                ClanModelo.MiembroClan miMiembroClan = miClan.GetMiembroPorId(Usuario.GetInstance().Id);
                if (miMiembroClan == null || miMiembroClan.Rango < 1)
                {
                    botonInvitar.alpha = 0.5f;
                    botonInvitar.collider.enabled = false;
                }
                else
                {
                    botonInvitar.alpha = 1f;
                    botonInvitar.collider.enabled = true;
                }
            }
        }

        private void Desactivar()
        {
            widgetAvatar.SetActive(false);
            botonCerrar.cachedGameObject.SetActive(false);
            // The container is hidden later by OnPopupTweenFinished, once the reverse tween ends.
            this.tween.PlayReverse();
        }

        /// <summary>
        /// Muestra la flecha de arriba o la de abajo y oculta la otra.
        /// </summary>
        public void MostrarFlecha(bool usarFlechaArriba)
        {
            this.oFlechaArriba.SetActive(usarFlechaArriba);
            this.oFlechaAbajo.SetActive(!usarFlechaArriba);
        }

        /// <summary>
        /// Desapilar first takes Desactivar off the back-button stack, then closes; calling
        /// Desactivar on its own would leave a stale entry there.
        /// </summary>
        private void Cerrar()
        {
            Debug.Log("Cerrar");
            GestionBotonAtras.Instance.Desapilar();
            this.Desactivar();
        }

        /// <summary>
        /// Abre el chat con este amigo abriendo un popup.
        /// </summary>
        public void MostrarChat()
        {
            Debug.Log("MostrarChat");
            // The badge is hidden as soon as the chat opens, and the player card is updated to
            // match.
            this.oMensajesPorLeer.SetActive(false);
            if (this.fichaJugador != null) {
                this.fichaJugador.ActualizarMensajesPorLeer();
            }
            this.popupChatPrivado.Activar(this.amigo);
        }

        /// <summary>
        /// Elimina a este amigo.
        /// </summary>
        public void Eliminar()
        {
            Debug.Log("Eliminar");
            this.StartCoroutine("IniciarPeticionEliminar");
        }

        /// <summary>
        /// Envia la petición al servidor para eliminar a este amigo.
        /// </summary>
        /// <returns></returns>
        private IEnumerator IniciarPeticionEliminar()
        {
            popupEspera.ActivarEspera(Language.Get("GS_REMOVING_FRIEND", "GESTION"));
            PeticionFriends pf = new PeticionFriends(PeticionFriends.PETICION_FRIENDS_ACCION.DELETE_FRIEND, this.amigo.GetId());
            yield return StartCoroutine(pf.WaitEjecucion());
            // A transport failure and a logical failure from the server both show the same error
            // and leave the friend in the list.
            if (!pf.resultadoOk)
            {
                Debug.Log("NO FUE BIEN, NI REEINTENTANDOLO");
                zaltanix.util.AudioCollection._instance.Play("gui_error");
                popupEspera.MostrarError(Language.Get("GS_REMOVE_FRIEND_ERROR", "GESTION"), true);
                yield break;
            }
            if (!pf.resultadoLogicoOk)
            {
				Debug.Log("REPORT " + pf.msg);
                zaltanix.util.AudioCollection._instance.Play("gui_error");
                popupEspera.MostrarError(Language.Get("GS_REMOVE_FRIEND_ERROR", "GESTION"), true);
                yield break;
            }
            // The popup closes before the local friend list changes, and the list widget is then
            // rebuilt without this friend.
            this.Cerrar();
            Usuario.GetInstance().EliminarFriend(this.amigo.GetId());
            this.listaAmigos.RefrescarWidgetAmigos();
            popupEspera.Cerrar();
        }

        /// <summary>
        /// Reta a este amigo a un duelo.
        /// </summary>
        public void Retar()
        {
            Debug.Log("Retar");
            this.popupAviso.Retar(amigo.GetNick());
        }

        /// <summary>
        /// Este method se llama desde un TweenCallback del objeto. Cuando se completa el Tween y el popup no está activo puesto que parece que el additive de UIPlayTween está estropeado pues no lo desactiva.
        /// </summary>
        public void OnPopupTweenFinished()
        {
            // A closed button marks a closing tween; when the opening tween ends, the button is
            // still active and nothing is hidden.
            if (!botonCerrar.cachedGameObject.activeSelf)
            {
                this.estaMostrandose = false;
                panel.enabled = false;
                oContenedor.SetActive(false);
            }
        }

        /// <summary>
        /// Comprueba si se puede saquear a este amigo y, si se puede, inicia el saqueo.
        /// </summary>
        public void Saquear()
        {
            Debug.Log("Saquear");
            // The order of these checks sets which error is shown when several apply; the player's
            // own level lock comes first.
            if (Usuario.GetInstance().Nivel < AlmacenEdificios._GetEdificio(20).RequisitoNivelCiudad[0])
            {
                popupEspera.ActivarError(Language.Get("GS_PLUNDER_FRIEND_PLUNDER_LOCKED_POPUP_TITLE", "GESTION"), true);
            }
            else if (this.amigo.IsConectado())
            {
                popupEspera.ActivarError(Language.Get("GS_PLUNDER_FRIEND_CONNECTED_POPUP_TITLE", "GESTION"), true);
            }
            else if (this.amigo.GetNivelCiudad() < AlmacenEdificios._GetEdificio(20).RequisitoNivelCiudad[0])
            {
                popupEspera.ActivarError(Language.Get("GS_PLUNDER_FRIEND_MINIMUM_LEVEL_POPUP_TITLE", "GESTION"), true);
            }
            else if (this.amigo.GetNivelCiudad() + 10 <= Usuario.GetInstance().Nivel)
            {
                popupEspera.ActivarError(Language.Get("GS_PLUNDER_FRIEND_LOW_LEVEL_POPUP_TITLE", "GESTION"), true);
            }
            else
            {
                this.StartCoroutine("DoSaquear");
            }
        }

        /// <summary>
        /// Corrutina para saquear.
        /// </summary>
        /// <returns></returns>
        IEnumerator DoSaquear() {
            AnalyticsApi.GetInstance().EventoTrackJugarPartida("SAQUEO");
            // With no lives left, the lives shop opens instead, after waiting for the extra
            // widgets to load, since PopupTiendaVidas must exist before Find can return it.
            if (Usuario.GetInstance().Vidas <= 0)
            {
                if (!InicializacionGestion.GetInstance().WidgetsAdicionalesCargados)
                {
                    PopupEspera popupEspera = GameObject.Find("PopupEspera").GetComponent<PopupEspera>();
                    popupEspera.ActivarEspera(Language.Get("GS_LOADING_CITY", "GESTION"));
                    while (!InicializacionGestion.GetInstance().WidgetsAdicionalesCargados)
                    {
                        yield return null;
                    }
                    popupEspera.Cerrar();
                }
                PopupTiendaVidas popupTiendaVidas = GameObject.Find("PopupTiendaVidas").GetComponent<PopupTiendaVidas>();
                popupTiendaVidas.Activar();
            }
            else
            {
                CondicionesPartida.GetInstance().PreparaDatosSaqueo();
                WidgetVs.GetInstance().ConectarSaqueo(this.amigo.GetId());
            }

        }

        /// <summary>
        /// De momento solo registra la pulsación del botón de ver clan.
        /// </summary>
        public void VerClan()
        {
            Debug.Log("PopupAmigo::VerClan");
        }

        /// <summary>
        /// Envía la petición de ingreso a un clan a este amigo.
        /// </summary>
        public void Invitar()
        {
            Debug.Log("PopupAmigo::Invitar");
            ClanesControlador.GetInstance().Invitar(this.amigo.GetId());
            this.Cerrar();
        }
    }
}
