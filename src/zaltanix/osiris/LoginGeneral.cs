/*
 * Runs the account login and social-link flows from one persistent component. Login and
 * ForzarLogin either log in directly or first request server status, depending on whether the
 * current date is within seven days of the challenge start. Both paths end in DoLogin, which
 * reports failures through the caller's delegates; otherwise it refreshes user data and sends
 * queued links before signalling success. The Facebook and native social flows either queue a link
 * through Linkear or, when the identity belongs to another account, offer to load that account
 * through a popup. Queued links stay in the links list until PeticionRealizarLink drains them.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using zaltanix.osiris.gestion;

namespace zaltanix.osiris
{
	public class LoginGeneral : zaltanix.util.MonoBehaviour
	{
        /// <summary>
        /// Pending link of a social identity to this account, queued by Linkear and sent by
        /// PeticionRealizarLink.
        /// </summary>
        private class LinkSocial 
        {
            public string idLink;
            public Plataforma.PLATAFORMA_SOCIAL plataformaSocial;

            public LinkSocial(string _idLink, Plataforma.PLATAFORMA_SOCIAL _plataformaSocial) 
            {
                this.idLink = _idLink;
                this.plataformaSocial = _plataformaSocial;
            }
        }

        /// <summary>
        /// Callbacks the caller supplies to Login and ForzarLogin; DoLogin invokes at most one of
        /// them per attempt, and each only when it is not null.
        /// </summary>
        public delegate void OnResultadoError();
		public delegate void OnResultadoLogicoError();
		public delegate void OnMultiCuentaError();
		public delegate void OnExito();

		/// <summary>
		/// Shared instance, set by Awake or GetInstance and cleared in OnDisable only when it is
		/// this component.
		/// </summary>
		private static LoginGeneral instance;

        /// <summary>
        /// Identity of the social account being linked; set by the social flows and read by
        /// OnMachacarLinkPulsado.
        /// </summary>
        private string idLink;
        /// <summary>
        /// Id and nick of the other account already linked to the social identity, kept between
        /// showing the popup and OnCargarCuentaPulsado, which passes them to
        /// PeticionCargarOtraCuenta.
        /// </summary>
        private string idOtraCuenta;
        private string nickOtraCuenta;

        /// <summary>
        /// Platform and callbacks of the most recent social flow; later popup handlers read them,
        /// so starting another flow before the popup is answered replaces them.
        /// </summary>
        private Plataforma.PLATAFORMA_SOCIAL plataforma;
        private PopupConfirmacionSimple.OnAceptar onCargarCuenta;
        private PopupConfirmacionSimple.OnAceptar onMachacarLink;

        /// <summary>
        /// First-in, first-out queue of links waiting to be sent; Linkear appends and
        /// PeticionRealizarLink removes from the front.
        /// </summary>
        private List<LinkSocial> links = new List<LinkSocial>();

        /// <summary>
        /// Moment of the last application pause, compared on resume against the current date.
        /// </summary>
        private DateTime tiempoPausa = DateTime.UtcNow;

        /// <summary>
        /// Looks first for an existing LoginGeneral in the scene, otherwise creates a GameObject
        /// with one; that component's Awake registers it and, in play mode, keeps it across scene
        /// loads.
        /// </summary>
        public static LoginGeneral GetInstance()
		{
			if(instance == null)
			{
				instance = FindObjectOfType(typeof(LoginGeneral)) as LoginGeneral;

				if (instance == null)
				{
					GameObject obj = new GameObject("LoginGeneral");
					instance = obj.AddComponent<LoginGeneral>();
				}
			}
			return instance;
		}

		/// <summary>
		/// Clearing here makes the next GetInstance search for or create a component instead of
		/// returning a disabled one.
		/// </summary>
		private void OnDisable()
		{
			if (instance == this)
				instance = null;
		}

		/// <summary>
		/// A second LoginGeneral found while one is registered destroys its own GameObject, so the
		/// first keeps its state and queued links.
		/// </summary>
		void Awake ()
		{
			// No hay ninguna  instancia de este objeto? Entonces registrarse como tal y marcar para que no se destruya
			if(instance == null)
			{
				instance = this;

				// Si estamos en play mode y no nos están destruyendo la escena
				if(Application.isPlaying)
				{
					DontDestroyOnLoad(gameObject);
				}
			}
			// Si se llega a instanciar un objeto al cargar la escena 
			else if (instance != this)
			{
				Debug.Log("Instancia innecesaria de LoginGeneral descartada.");
				Destroy(gameObject);
				return;
			}
		}

		/// <summary>
		/// Date rule: up to seven days after GameConfig.fechaInicioReto it logs in directly, later
		/// it first asks for server status. Example: with a challenge start at day 1, a current
		/// date up to day 8 at the same hour goes straight to DoLogin, and anything later goes
		/// through PedirStatus.
		/// </summary>
		public void Login(string _nombre, int _skin, OnResultadoError callbackError, OnResultadoLogicoError callbackErrorLogico, OnMultiCuentaError callbackMultiCuentaError, OnExito callbackExito)
		{
            DateTime fechaLimite = GameConfig.fechaInicioReto.AddDays(7);
            if (GameConfig.GetFechaActual() <= fechaLimite)
                StartCoroutine(DoLogin(_nombre, _skin, string.Empty, callbackError, callbackErrorLogico, callbackMultiCuentaError, callbackExito, false));
            else
                StartCoroutine(PedirStatus(_nombre, _skin, string.Empty, callbackError, callbackErrorLogico, callbackMultiCuentaError, callbackExito, false));
		}

        /// <summary>
        /// Same date rule as Login, but the given account id and the force flag are passed on, so
        /// DoLogin builds the request with that id and force set.
        /// </summary>
        public void ForzarLogin(string _nombre, int _skin, string _idForzada, OnResultadoError callbackError, OnResultadoLogicoError callbackErrorLogico, OnMultiCuentaError callbackMultiCuentaError, OnExito callbackExito)
        {
            DateTime fechaLimite = GameConfig.fechaInicioReto.AddDays(7);
            if (GameConfig.GetFechaActual() <= fechaLimite)
                StartCoroutine(DoLogin(_nombre, _skin, _idForzada, callbackError, callbackErrorLogico, callbackMultiCuentaError, callbackExito, true));
            else
                StartCoroutine(PedirStatus(_nombre, _skin, _idForzada, callbackError, callbackErrorLogico, callbackMultiCuentaError, callbackExito, true));
        }

        /// <summary>
        /// Stops at the first failing check: transport result, then multi-account, then logical
        /// result. On success it refreshes user, statistics, missions, achievements and buildings,
        /// updates the last-run date and sends pending links; only after the links coroutine
        /// finishes are loginCompletado set and onExito called.
        /// </summary>
        private IEnumerator DoLogin(string nombre, int skin, string idForzada, OnResultadoError onResultadoError, OnResultadoLogicoError onResultadoLogicoError, OnMultiCuentaError onMultiCuentaError, OnExito onExito, bool forzarLogin)
		{                
            PeticionInicializacion peticionInicializacion = null;
            if (forzarLogin)
            {
                Debug.Log("FORZAR LOGIN");
                peticionInicializacion = new PeticionInicializacion(nombre, skin, idForzada, true);   // Forzar login
            }
            else
            {
                peticionInicializacion = new PeticionInicializacion(nombre, skin, string.Empty, false);
            }

            yield return StartCoroutine(peticionInicializacion.WaitEjecucion());

			if(!peticionInicializacion.resultadoOk)
			{
				Debug.Log("NO FUE BIEN, NI REEINTENTANDOLO");
				if(onResultadoError != null)
					onResultadoError();
				
				yield break;
			}

			// Comprobamos si hay multicuenta
			if(peticionInicializacion.EsMultiCuenta())
			{
				if(onMultiCuentaError != null)
					onMultiCuentaError();
				
				yield break;
			}
			
			// Valor de LoginCorrecto si ha ido bien o no.
			if(!peticionInicializacion.resultadoLogicoOk)
			{
				if(onResultadoLogicoError != null)
					onResultadoLogicoError();
				
				yield break;
			}

			// Actualizar Usuario
			Usuario.GetInstance().ActualizarGeneral();

			// Actualizar las estadisticas y misiones
            Debug.Log("Estadisticas Iniciar");
			zaltanix.osiris.estadisticas.Estadisticas.Iniciar();
            Debug.Log("Misiones Iniciar");
			zaltanix.osiris.estadisticas.Misiones.GetInstance().Iniciar();
            Debug.Log("Logros Iniciar");
			zaltanix.osiris.estadisticas.Logros.GetInstance().Iniciar();

			// Cargar edificios y mejoras
			Usuario.GetInstance().ActualizarEdificiosYMejoras();

            // An absence of seven or more days since the stored last run sets the return reward
            // flag. Example: last run at day 1 and login at day 8 gives 7 days, so the flag is
            // set; day 7 gives 6 and leaves it as it was, since it is never cleared here.
            if (GameConfig.GetFechaActual().Subtract(zaltanix.osiris.almacen.GeneralConfig.FechaUltimaEjecucion).TotalDays >= 7)
                zaltanix.osiris.almacen.GeneralConfig.recibirGemasVueltaAlJuego = true;

            // Stored after the comparison so the gap is measured against the previous run.
            zaltanix.osiris.almacen.GeneralConfig.FechaUltimaEjecucion = GameConfig.GetFechaActual();

            // Enviar links pendientes al servidor
            yield return StartCoroutine("PeticionRealizarLink");

			Debug.Log("loginCompletado");
			zaltanix.osiris.almacen.GeneralConfig.loginCompletado = true;

            AnalyticsApi.GetInstance().HabilitarGameAnalytics();

            if (onExito != null)
                onExito();
		}

        public void LoginFacebook(PopupConfirmacionSimple.OnAceptar callbackLinkadoNormal, PopupConfirmacionSimple.OnAceptar callbackCargarCuenta, PopupConfirmacionSimple.OnAceptar callbackMachacarLink, PopupConfirmacionSimple.OnCancelar callbackCancelar, PopupConfirmacionSimple.OnCancelar callbackFallo)
        {
            StartCoroutine(DoLoginFacebook(callbackLinkadoNormal, callbackCargarCuenta, callbackMachacarLink, callbackCancelar, callbackFallo));
        }

        /// <summary>
        /// Initializes Facebook, then checks whether its id already belongs to another account. If
        /// so, that account's nick and id are stored and a two-button popup offers to load it, with
        /// acceptance going to OnCargarCuentaPulsado and refusal to callbackCancelar. Otherwise the
        /// id is queued with Linkear, callbackLinkadoNormal runs and friends start loading. An
        /// empty Facebook id or failed initialization calls callbackFallo.
        /// </summary>
        private IEnumerator DoLoginFacebook(PopupConfirmacionSimple.OnAceptar callbackLinkadoNormal, PopupConfirmacionSimple.OnAceptar callbackCargarCuenta, PopupConfirmacionSimple.OnAceptar callbackMachacarLink, PopupConfirmacionSimple.OnCancelar callbackCancelar, PopupConfirmacionSimple.OnCancelar callbackFallo)
        {
            // Stored before any yield so popup handlers that run later see this flow's platform
            // and callbacks.
            plataforma = Plataforma.PLATAFORMA_SOCIAL.FACEBOOK;
            onCargarCuenta = callbackCargarCuenta;
            onMachacarLink = callbackMachacarLink;

            string nick = Usuario.GetInstance().Nick;

            FacebookApi.GetInstance().LoginFacebookInicial();

            yield return StartCoroutine(FacebookApi.GetInstance().WaitIniciarFace());

            Debug.Log("FacebookApi.GetInstance().GetIniciadoFacebook(): " + FacebookApi.GetInstance().GetIniciadoFacebook());
            if (FacebookApi.GetInstance().GetIniciadoFacebook())
            {
                yield return StartCoroutine( FacebookApi.GetInstance().LinkCheckNative() );

                if (FacebookApi.GetInstance().GetLinkadoOtraCuenta())
                {
                    Debug.Log("Linkado otra cuenta");
                    this.nickOtraCuenta = FacebookApi.GetInstance().GetNickOtraCuentaLinkada();
                    this.idOtraCuenta = FacebookApi.GetInstance().GetIdOtraCuentaLinkada();
                    this.idLink = FacebookApi.GetInstance().GetIdFacebook();
                    Debug.Log("idLink: " + idLink);

                    if (!string.IsNullOrEmpty(this.idLink))
                    {
                        // GameObject.Find returns only active objects, so the wait popup must be
                        // active here or the GetComponent call throws.
                        GameObject.Find("PopupEspera").GetComponent<PopupEspera>().Cerrar();

                        GameObject.Find("PopupConfirmacionSimple").GetComponent<PopupConfirmacionSimple>().ActivarDosBotones(string.Format(Language.Get("GS_LOAD_OTHER_ACCOUNT_POPUP_EXPLANATION", "GESTION"), (object)this.nickOtraCuenta), OnCargarCuentaPulsado, callbackCancelar);
                    }
                    else
                        if (callbackFallo != null)
                        callbackFallo();
                }
                else
                {
                    this.idLink = FacebookApi.GetInstance().GetIdFacebook();
                    Debug.Log("idLink: " + idLink);

                    if (!string.IsNullOrEmpty(this.idLink))
                    {
						// The link is only queued; it reaches the server when PeticionRealizarLink
						// runs, as DoLogin does after login.
						Linkear(FacebookApi.GetInstance().GetIdFacebook(), Plataforma.PLATAFORMA_SOCIAL.FACEBOOK);
                        if (callbackLinkadoNormal != null)
                            callbackLinkadoNormal();
                        StartCoroutine(FacebookApi.GetInstance( ).CargarAmigosFacebook());
                    }
                    else
                        if (callbackFallo != null)
                        callbackFallo();
                }
            }
            else
                if (callbackFallo != null)
                    callbackFallo();
        }

        public void ConectarConSocialNativo(Plataforma.PLATAFORMA_SOCIAL plataformaSocial, PopupConfirmacionSimple.OnAceptar callbackLinkadoNormal, PopupConfirmacionSimple.OnAceptar callbackCargarCuenta, PopupConfirmacionSimple.OnAceptar callbackMachacarLink, PopupConfirmacionSimple.OnCancelar callbackCancelar, PopupConfirmacionSimple.OnCancelar callbackFallo)
        {
            StartCoroutine(DoConectarConSocialNativo(plataformaSocial, callbackLinkadoNormal, callbackCargarCuenta, callbackMachacarLink, callbackCancelar, callbackFallo));
        }

        /// <summary>
        /// Same sequence as DoLoginFacebook but through SocialApi's native platform, and the link
        /// is queued under the given platform instead of Facebook.
        /// </summary>
        private IEnumerator DoConectarConSocialNativo(Plataforma.PLATAFORMA_SOCIAL plataformaSocial, PopupConfirmacionSimple.OnAceptar callbackLinkadoNormal, PopupConfirmacionSimple.OnAceptar callbackCargarCuenta, PopupConfirmacionSimple.OnAceptar callbackMachacarLink, PopupConfirmacionSimple.OnCancelar callbackCancelar, PopupConfirmacionSimple.OnCancelar callbackFallo)
        {
            plataforma = plataformaSocial;
            onCargarCuenta = callbackCargarCuenta;
            onMachacarLink = callbackMachacarLink;

            string nick = Usuario.GetInstance().Nick;

            Debug.Log("IniciarSocialNative");
            SocialApi.GetInstance().IniciarSocialNative();

            Debug.Log("WaitIniciarNative");
            yield return StartCoroutine(SocialApi.GetInstance().WaitIniciarNative());
            Debug.Log("tras WaitIniciarNative");

            Debug.Log("SocialApi.GetInstance().GetIniciadoNativo(): " + SocialApi.GetInstance().GetIniciadoNativo());
            if (SocialApi.GetInstance().GetIniciadoNativo())
            {
                Debug.Log("GetIniciadoNativo true");
                yield return StartCoroutine( SocialApi.GetInstance().LinkCheckNative( ) );

                if (SocialApi.GetInstance().GetLinkadoOtraCuenta())
                {
                    Debug.Log("Linkado otra cuenta");
                    this.nickOtraCuenta = SocialApi.GetInstance().GetNickOtraCuentaLinkada();
                    this.idOtraCuenta = SocialApi.GetInstance().GetIdOtraCuentaLinkada();
                    this.idLink = SocialApi.GetInstance().GetIdSocialNative();
                    Debug.Log("idLink: " + idLink);

                    if (!string.IsNullOrEmpty(this.idLink))
                    {
                        GameObject.Find("PopupEspera").GetComponent<PopupEspera>().Cerrar();

                        GameObject.Find("PopupConfirmacionSimple").GetComponent<PopupConfirmacionSimple>().ActivarDosBotones(string.Format(Language.Get("GS_LOAD_OTHER_ACCOUNT_POPUP_EXPLANATION", "GESTION"), (object)this.nickOtraCuenta), OnCargarCuentaPulsado, callbackCancelar);
                    }
                    else
                        if (callbackFallo != null)
                        callbackFallo();
                }
                else
                {
                    Debug.Log("GetIniciadoNativo false");
                    this.idLink = SocialApi.GetInstance().GetIdSocialNative();
                    Debug.Log("idLink: " + idLink);

                    if (!string.IsNullOrEmpty(this.idLink))
                    {
                        Linkear(idLink, plataformaSocial);
                        Debug.Log("callbackLinkadoNormal");
                        if (callbackLinkadoNormal != null)
                        {
                            Debug.Log("callbackLinkadoNormal DE VERDAD");
                            callbackLinkadoNormal();
                        }
                        StartCoroutine(SocialApi.GetInstance().CargarAmigosNativos());
                    }
                    else
                        if (callbackFallo != null)
                        callbackFallo();
                }
            }
            else
                if (callbackFallo != null)
                    callbackFallo();
        }

        /// <summary>
        /// Appends without a duplicate check, so an id added twice is sent twice.
        /// </summary>
        public void Linkear(string idLink, Plataforma.PLATAFORMA_SOCIAL plataformaSocial)
        {
            links.Add(new LinkSocial(idLink, plataformaSocial));
        }

        /// <summary>
        /// Sends queued links one at a time in queue order as ADD requests. Each link is removed
        /// before its request, so a failed link is dropped, not retried, and failures are only
        /// logged. Once the queue is empty, one analytics event and one friends load run for
        /// Facebook if any Facebook link succeeded, and once for all other platforms together if
        /// any of them succeeded. Example: queue [Facebook ok, native fails] triggers only the
        /// Facebook event and friends load.
        /// </summary>
        public IEnumerator PeticionRealizarLink()
        {
            bool linkFacebook = false;
            bool linkSocial = false;
            // The count is rechecked on each pass, so links queued while a request is in flight
            // are sent too.
            while (links.Count > 0)
            {
                LinkSocial link = links[0];
                links.RemoveAt(0);

                PeticionLink peticionLink = new PeticionLink(PeticionLink.LINKS_TIPO.ADD, link.idLink, link.plataformaSocial);

                yield return StartCoroutine(peticionLink.WaitEjecucion());

                if (!peticionLink.resultadoOk)
                {
                    Debug.Log("NO FUE BIEN, NI REEINTENTANDOLO");
                }
                else
                {
                    if (!peticionLink.resultadoLogicoOk)
                    {
                        Debug.Log("Error logico PeticionLink");
                    }
                    else
                    {
                        if (link.plataformaSocial == Plataforma.PLATAFORMA_SOCIAL.FACEBOOK)
                            linkFacebook = true;
                        else
                            linkSocial = true;
                    }
                }
            }

            if (linkFacebook)
            {
                AnalyticsApi.GetInstance().EventoTrackConectarFacebook();
                StartCoroutine(FacebookApi.GetInstance().CargarAmigosFacebook());
            }

            if (linkSocial)
            {
                AnalyticsApi.GetInstance().EventoTrackConectarCenter();
                StartCoroutine(SocialApi.GetInstance().CargarAmigosNativos());
            }
        }


        /// <summary>
        /// Accept handler of the other-account popup: shows the wait popup when one exists, then
        /// loads the stored account.
        /// </summary>
        private void OnCargarCuentaPulsado()
        {
            GameObject obj = GameObject.Find("PopupEspera");
            if (obj != null)
                obj.GetComponent<PopupEspera>().ActivarEspera(Language.Get("GS_LINKING_ACCOUNT", "GESTION"));

            StartCoroutine(PeticionCargarOtraCuenta(this.nickOtraCuenta, this.idOtraCuenta));
        }

        /// <summary>
        /// Logs in as the linked account with force set. Skin 0 is passed because this skin value
        /// is not taken from the avatar selector. On failure the wait popup closes, an error sound
        /// plays and onCargarCuenta does not run.
        /// </summary>
        private IEnumerator PeticionCargarOtraCuenta(string nickOtraCuentaActual, string idOtraCuentaActual)
        {
            PeticionInicializacion peticionInicializacion = new PeticionInicializacion(nickOtraCuentaActual, 0, idOtraCuentaActual, true);

            yield return StartCoroutine(peticionInicializacion.WaitEjecucion());
            if (!peticionInicializacion.resultadoOk)
            {
                Debug.Log("NO FUE BIEN, NI REEINTENTANDOLO");
                GameObject espera = GameObject.Find("PopupEspera");
                if (espera != null)
                    espera.GetComponent<PopupEspera>().Cerrar();
                zaltanix.util.AudioCollection._instance.Play("gui_error");
                yield break;
            }

            if (!peticionInicializacion.resultadoLogicoOk)
            {
                Debug.Log("Error logico LoginConOtraCuenta");
                GameObject espera = GameObject.Find("PopupEspera");
                if (espera != null)
                    espera.GetComponent<PopupEspera>().Cerrar();
                zaltanix.util.AudioCollection._instance.Play("gui_error");
                yield break;
            }

            Usuario.GetInstance().Actualizar();

            //Actualizar logros por cambio de cuenta y una vez actualizados estadisticas
            estadisticas.Logros.GetInstance().IniciarForzado();

            // onCargarCuenta was stored by the social flow that opened the popup.
            if (onCargarCuenta != null)
                onCargarCuenta();
        }

        /// <summary>
        /// Queues the stored social id under the stored platform, then runs the stored
        /// onMachacarLink; a social flow must have set these fields first.
        /// </summary>
        private void OnMachacarLinkPulsado()
        {
            LoginGeneral.GetInstance().Linkear(this.idLink, this.plataforma);

            if (onMachacarLink != null)
                onMachacarLink();
        }

        /// <summary>
        /// Marks the gameplay and PvP tutorials as done, resets the main tutorial step to -1 with
        /// TutorialAcabado false, and copies the current level into NivelAnterior.
        /// </summary>
        public void ReiniciarDatosCuenta()
		{
			zaltanix.osiris.almacen.GeneralConfig.TutorialGameplay0Acabado = true;
			zaltanix.osiris.almacen.GeneralConfig.TutorialGameplay1Acabado = true;
			WidgetVs.TutorialPvpAcabado = true;
			zaltanix.osiris.gestion.TutorialControlador.PasoTutorial = -1;
			zaltanix.osiris.gestion.TutorialControlador.TutorialAcabado = false;
			
			Usuario.GetInstance().NivelAnterior = Usuario.GetInstance().Nivel;
		}

		/// <summary>
		/// The status result is only logged; in every case DoLogin then starts with the same
		/// arguments. DoLogin is started without being yielded, so the caller learns the outcome
		/// only through the callbacks.
		/// </summary>
		private IEnumerator PedirStatus(string nombre, int skin, string idForzada, OnResultadoError onResultadoError, OnResultadoLogicoError onResultadoLogicoError, OnMultiCuentaError onMultiCuentaError, OnExito onExito, bool forzarLogin)
		{
            Debug.Log("LoginGeneral::PedirStatus");
            PeticionStatus peticionStatus = new PeticionStatus();
            yield return StartCoroutine(peticionStatus.WaitEjecucion());

            if (!peticionStatus.resultadoOk)
            {
                Debug.Log("NO FUE BIEN, NI REEINTENTANDOLO");
            }
            else
            {
                if (!peticionStatus.resultadoLogicoOk)
                {
                    Debug.Log("REPORT " + peticionStatus.msg);
                }
            }

            StartCoroutine(DoLogin(nombre, skin, idForzada, onResultadoError, onResultadoLogicoError, onMultiCuentaError, onExito, forzarLogin));
		}

        /// <summary>
        /// On resume, a pause of 60 seconds or more sets BotonOfertaEspecial.SegundaSesion, unless
        /// InicializacionGestion exists with noReiniciarAlVolver set. Example: resuming 59 seconds
        /// after pausing leaves the flag alone; resuming after 60 sets it.
        /// </summary>
        void OnApplicationPause(bool paused)
        {
            Debug.Log("LOGIN GENERAL OnApplicationPause, paused: " + paused);
            if (!paused)
            {
                if (GameConfig.GetFechaActual().Subtract(tiempoPausa).TotalSeconds >= 60)
                {
                    if (InicializacionGestion.GetInstance() == null || !InicializacionGestion.GetInstance().noReiniciarAlVolver)
                    {
                        Debug.Log("SEGUNDA SESION");
                        BotonOfertaEspecial.SegundaSesion = true;
                    }
                }
            }
            else
                tiempoPausa = GameConfig.GetFechaActual();
        }
    }
}
