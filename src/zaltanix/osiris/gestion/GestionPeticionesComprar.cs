/*
 * Runs every premium purchase in the game: gem packs and offers bought through the store, and
 * gold, stone, lives, buffs and consumables paid with gems, buying the missing gems first when the
 * balance is short. Each public entry point picks an in-game or in-app coroutine. These coroutines
 * show the wait popup, wait on InAppsApi, grant the goods locally through JugadorControlador or
 * Usuario, call the caller's callback, then wait on a PeticionShopActions request and restart the
 * scene if it fails. procesandoCompra ties the wait popup to the resume timeout, and
 * procesandoCompraPendiente paces the replay of unconsumed Android purchases.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Prime31;
using zaltanix.util;
using zaltanix.osiris.gestion;
using zaltanix.osiris.almacen;
using Debug = UnityEngine.Debug;

namespace zaltanix.osiris.gestion
{
    /// <summary>
    /// Reached through the static Instancia; every purchase runs as a coroutine started on this
    /// component.
    /// </summary>
    public class GestionPeticionesComprar : MonoBehaviour
    {
        /// <summary>
        /// Set by the first Awake and cleared on disable or destroy, so Instancia is null while
        /// this component is inactive.
        /// </summary>
        private static GestionPeticionesComprar instancia = null;
	
	    public static GestionPeticionesComprar Instancia { get { return instancia; } }

		/// <summary>
		/// True from MostrarPopupEspera until OcultarPopupEspera or the timeout ends;
		/// OnApplicationPause reads it to decide whether a resume needs the timeout.
		/// </summary>
		private bool procesandoCompra = false;
        /// <summary>
        /// Holds ComprobarComprasSinConsumir at the current pending item until DoForzarCompraGemas
        /// clears it at the end of a successful grant.
        /// </summary>
        private bool procesandoCompraPendiente = false;
        /// <summary>
        /// Product id of the pending purchase being consumed; OnCompraPendienteConsumida reads it
        /// to find the pack index, because the consume callback only receives a bool.
        /// </summary>
        private string skuPendiente = null;

		private void Awake()
		{
            // Only the first component to wake becomes the instance; later ones keep running but
            // are never reachable through Instancia.
            if(instancia == null)
			{
	    		instancia = this;
			}
		}

        public JugadorControlador GetJugador()
        {
           // Returns null when no object named InterfazRecursos exists; the purchase coroutines
           // that check for null then update Usuario directly instead of going through the
           // controller.
           if (null == UnityEngine.GameObject.Find("InterfazRecursos"))
           {
              return null;
           }
            return UnityEngine.GameObject.Find("InterfazRecursos").GetComponent <JugadorControlador>() as JugadorControlador;
        }

		public PopupEspera GetPopupEspera()
		{
            // Looked up by name on every call, so an object named PopupEspera with that component
            // must be loaded; the result is used without a null check.
            return UnityEngine.GameObject.Find("PopupEspera").GetComponent <PopupEspera>() as PopupEspera;
		}

        private void OnEnable()
        {
		    // Only the Management level replays pending purchases, and each enable there reruns
		    // the check.
		    if (UnityEngine.Application.loadedLevelName == "Management")
		    {
                StartCoroutine(this.ComprobarComprasSinConsumir());
            }
        }

        /// <summary>
        /// Called back by IAP.consumeProduct; the valida flag is only logged, and the gems are
        /// granted either way.
        /// </summary>
        private void OnCompraPendienteConsumida(bool valida)
        {
            Debug.Log("OnCompraPendienteConsumida, valida: "+ valida);

            // Maps the stored sku back to a pack index; DoForzarCompraGemas runs without a
            // callback and, once the server accepts, clears procesandoCompraPendiente so the loop
            // moves on.
            int indicePack = InAppsApi.GetInstance().GetIndiceProducto(this.skuPendiente);
            StartCoroutine(this.DoForzarCompraGemas(indicePack));
        }

        //Compruebo compraas pendientes de utilizar para darle al usuario a lo que tiene derecho. Solo lo hago en Management
        private IEnumerator ComprobarComprasSinConsumir()
        {
            Debug.Log("ComprobarComprasSinConsumir");

            Debug.Log("Esperando cargado productos");
            // Product data must be loaded first, since the pack index and the tracked price both
            // come from InAppsApi.
            while(!InAppsApi.GetInstance().IsProductosCargados())
			{
				yield return null;
			}

            Debug.Log("Comprobando compras sin consumir");
            // A null or empty list means nothing to replay, and no popup is shown.
            if (null != IAP.androidPurchasedItems && IAP.androidPurchasedItems.Count > 0)
            {
                PopupEspera popupEspera = this.GetPopupEspera() as PopupEspera;
                popupEspera.ActivarEspera(Language.Get("GS_LOADING", "GESTION"));

                for (int i = 0; i < IAP.androidPurchasedItems.Count; ++i)
                {
                    // The flag is set before consuming so the wait below holds until the grant for
                    // this item finishes; items go strictly one at a time because skuPendiente is
                    // a single shared field.
                    this.procesandoCompraPendiente = true;
                    GooglePurchase compraConsumible = IAP.androidPurchasedItems[i];
                    Debug.Log(compraConsumible.ToString());
                    this.skuPendiente = compraConsumible.productId;

                    IAP.consumeProduct(this.skuPendiente, OnCompraPendienteConsumida);

                    while (this.procesandoCompraPendiente)
                    {
                        yield return null;
                    }
                }
                // The list is cleared only after every item was processed, so the same purchases
                // are not replayed on the next enable.
                popupEspera.Cerrar();
                IAP.androidPurchasedItems.Clear();
            }
        }
        
        private void OnDisable()
        {
            // Unity does not run coroutines on an inactive object, so clearing here stops callers
            // from reaching a disabled component through Instancia.
            instancia = null;
        }

    	private void OnDestroy()
    	{
            instancia = null;
    	}

        //----------COMPRAR CON CALLBACK----------
        public delegate void OnComprar(bool result);

        /// <summary>
        /// Buys the smallest pack that covers the gap between gemasNecesarias and the current
        /// balance; for 150 needed with 40 held, the pack is chosen for 110 gems.
        /// </summary>
        public void ComprarGemasNecesarias(int gemasNecesarias, OnComprar callback)
        {
            int gemasQueFaltan = gemasNecesarias - Usuario.GetInstance().MonedasPremium;
            int indicePack = zaltanix.osiris.almacen.GeneralConfig._GetMenorPackGemasSuficiente(gemasQueFaltan);
            StartCoroutine(PedirComprarGemas(indicePack, callback));
        }

        /// <summary>
        /// Buys a given pack directly; the index goes unchanged to InAppsApi and to the pack table.
        /// </summary>
        public void ComprarGemas(int indicePack, OnComprar callback)
        {
            StartCoroutine(PedirComprarGemas(indicePack, callback));
        }
        //----------OFERTAS----------------
        public void ComprarOferta1(OnComprar callback, int moneda, int piedra)
        {
            // Offers map to fixed packs inside PedirComprarOferta; moneda and piedra travel only
            // in the server request.
            StartCoroutine(PedirComprarOferta(PeticionShopActions.PETICION_SHOP_TIPO_INGAME.OFERTA1, callback, moneda, piedra));
        }

        public void ComprarOferta2(OnComprar callback, int moneda, int piedra)
        {
            StartCoroutine(PedirComprarOferta(PeticionShopActions.PETICION_SHOP_TIPO_INGAME.OFERTA2, callback, moneda, piedra));
        }
        //----------COMPRAR CON CALLBACK----------
        public void ComprarOro(int recursos, string titulo, OnComprar callback)
        {
            // Converts the amount to a gem price; with enough gems it is paid in-game, otherwise
            // the store sells the shortfall and the gold is granted in the same flow.
            int gemasUsadas = zaltanix.osiris.almacen.GeneralConfig.ConvertirRecursosEnGemas(recursos);
            if (gemasUsadas <= Usuario.GetInstance().MonedasPremium)
            {
                StartCoroutine(PedirComprarRecursosConGemasInGame(
                            recursos,
                            gemasUsadas,
                            titulo,
                            PeticionShopActions.PETICION_SHOP_TIPO_INGAME.ORO,
                            callback));
            }else
            {
                // The title is dropped here, so the in-app request is titled after the gem pack
                // bought.
                StartCoroutine(PedirComprarRecursosConGemasInApp(
                            recursos,
                            gemasUsadas,
                            string.Empty,
                            PeticionShopActions.PETICION_SHOP_TIPO_INGAME.ORO,
                            callback));
            }
        }
        //COMPRAR CON CALLBACK-----------
        //----------COMPRAR CON CALLBACK----------
        public void ComprarPiedra(int recursos, string titulo, OnComprar callback)
        {
            // Same split as ComprarOro, with PIEDRA as the request type so stone is granted
            // instead of gold.
            int gemasUsadas = zaltanix.osiris.almacen.GeneralConfig.ConvertirRecursosEnGemas(recursos);
            if (gemasUsadas <= Usuario.GetInstance().MonedasPremium)
            {
                StartCoroutine(PedirComprarRecursosConGemasInGame(
                            recursos, 
                            gemasUsadas, 
                            titulo, 
                            PeticionShopActions.PETICION_SHOP_TIPO_INGAME.PIEDRA,
                            callback));
            }
            else
            {
                StartCoroutine(PedirComprarRecursosConGemasInApp(
                            recursos,
                            gemasUsadas,
                            string.Empty,
                            PeticionShopActions.PETICION_SHOP_TIPO_INGAME.PIEDRA,
                            callback));
            }
        }
        //COMPRAR CON CALLBACK-----------

        //----------COMPRAR CON CALLBACK----------
        public void ComprarVidas(string titulo, OnComprar callback)
        {
            // Lives cost a fixed 20 gems and grant 3; in the in-app path the pack index is forced
            // to 0 regardless of the gap.
            int dineroVida = 20;
            if(dineroVida <= Usuario.GetInstance().MonedasPremium)
            {
                StartCoroutine(PedirComprarRecursosConGemasInGame(
                            3, dineroVida, titulo, 
                            PeticionShopActions.PETICION_SHOP_TIPO_INGAME.VIDAS_GESTION,
                            callback));
            }
            else
            {
                StartCoroutine(PedirComprarRecursosConGemasInApp(
                            3, dineroVida,
                            string.Empty,
                            PeticionShopActions.PETICION_SHOP_TIPO_INGAME.VIDAS_GESTION,
                            callback));
            }
        }

        /// <summary>
        /// Grants 5 lives and passes reiniciaEscenaSiError false, which skips the wait popup in the
        /// in-app path and ignores server failures instead of restarting the scene.
        /// </summary>
        public void ComprarVidasGameplay(string titulo, OnComprar callback)
        {
            int dineroVida = 20;
            if (dineroVida <= Usuario.GetInstance().MonedasPremium)
            {
                StartCoroutine(PedirComprarRecursosConGemasInGame(
                            5, dineroVida, titulo,
                            PeticionShopActions.PETICION_SHOP_TIPO_INGAME.VIDAS_GAMEPLAY,
                            callback, false));
            }
            else
            {
                StartCoroutine(PedirComprarRecursosConGemasInApp(
                            5, dineroVida,
                            string.Empty,
                            PeticionShopActions.PETICION_SHOP_TIPO_INGAME.VIDAS_GAMEPLAY,
                            callback, false));
            }
        }
        //COMPRAR CON CALLBACK-----------

        //----------COMPRAR CON CALLBACK----------
        // Los dineros estan mal hardcodeados lo cual es un asco pero es lo que hay :(
        public void ComprarBuffoIsis(OnComprar callback)
        {
            // Each buff costs a fixed 100 gems and carries zero resources; the fixed title is
            // passed to both paths, so the in-app request keeps "Buffo 1" instead of the pack
            // name.
            int dinero = 100;
            if (dinero <= Usuario.GetInstance().MonedasPremium)
            {
                StartCoroutine(PedirComprarRecursosConGemasInGame(0, dinero, "Buffo 1",
                            PeticionShopActions.PETICION_SHOP_TIPO_INGAME.BUFFO1,
                            callback));
            }
            else
            {
                StartCoroutine(PedirComprarRecursosConGemasInApp(0, dinero, "Buffo 1",
                            PeticionShopActions.PETICION_SHOP_TIPO_INGAME.BUFFO1,
                            callback));
            }
        }
        /// <summary>
        /// Same as ComprarBuffoIsis with BUFFO2 and its own title.
        /// </summary>
        public void ComprarBuffoBastet(OnComprar callback)
        {
            int dinero = 100;
            if (dinero <= Usuario.GetInstance().MonedasPremium)
            {
                StartCoroutine(PedirComprarRecursosConGemasInGame(0, dinero, "Buffo 2",
                            PeticionShopActions.PETICION_SHOP_TIPO_INGAME.BUFFO2,
                            callback));
            }
            else
            {
                StartCoroutine(PedirComprarRecursosConGemasInApp(0, dinero, "Buffo 2",
                            PeticionShopActions.PETICION_SHOP_TIPO_INGAME.BUFFO2,
                            callback));
            }
        }
        /// <summary>
        /// Same as ComprarBuffoIsis with BUFFO3 and its own title.
        /// </summary>
        public void ComprarBuffoPtah(OnComprar callback)
        {
            int dinero = 100;
            if (dinero <= Usuario.GetInstance().MonedasPremium)
            {
                StartCoroutine(PedirComprarRecursosConGemasInGame(0, dinero, "Buffo 3",
                            PeticionShopActions.PETICION_SHOP_TIPO_INGAME.BUFFO3,
                            callback));
            }
            else
            {
                StartCoroutine(PedirComprarRecursosConGemasInApp(0, dinero, "Buffo 3",
                            PeticionShopActions.PETICION_SHOP_TIPO_INGAME.BUFFO3,
                            callback));
            }
        }
        //COMPRAR CON CALLBACK-----------

        private void OnApplicationPause(bool paused)
        {
            // On resume during a purchase a 5 second timeout starts; it is started by name so
            // OcultarPopupEspera can stop it with StopCoroutine(string), which only affects
            // coroutines started by name.
            if (this.procesandoCompra && !paused)
            {
                StartCoroutine("EsperaConTimeout");
            }
        }
        
        private IEnumerator EsperaConTimeout()
        {
            Debug.Log("EsperaConTimeout");
            // If OcultarPopupEspera has not stopped this within 5 seconds of resuming, the
            // purchase is abandoned.
            yield return new UnityEngine.WaitForSeconds(5.0f);

            Debug.Log("EsperaConTimeout acabado");
            // Tells InAppsApi to end the pending purchase and shows an error asking to restart the
            // app; OcultarPopupEspera leaves that popup open because it checks EsError.
            InAppsApi.GetInstance().FinalizarCompra();

            PopupEspera popupEspera = this.GetPopupEspera() as PopupEspera;
            popupEspera.ActivarError(Language.Get("GS_ERROR_PURCHASE_RESTART_APP_TEXT", "GESTION"), true);

            this.procesandoCompra = false;
        }

        private void MostrarPopupEspera()
        {
            // Marks a purchase in progress so a resume during the store flow can start
            // EsperaConTimeout.
            this.procesandoCompra = true;
			PopupEspera popupEspera = this.GetPopupEspera();
			popupEspera.ActivarEspera(Language.Get("GS_PROCESSING_PURCHASE", "GESTION"));
        }

        private void OcultarPopupEspera()
        {
            Debug.Log("OcultarPopupEspera");
			PopupEspera popupEspera = this.GetPopupEspera();
			// An error already on screen, such as the timeout message, stays visible; only the
			// plain wait popup is closed.
			if (!popupEspera.EsError)
			{
				popupEspera.Cerrar();
			}
            // The store result arrived, so the pending timeout is cancelled and the flag cleared.
            StopCoroutine("EsperaConTimeout");

            this.procesandoCompra = false;
        }

        private IEnumerator PedirComprarGemas(int indicePack, OnComprar callback)
        {
            Debug.Log("PedirComprarGemas");

            MostrarPopupEspera();

            // Sets noReiniciarAlVolver on the scene initializer before the store flow starts; the
            // null check skips this when GetInstance returns null.
            InicializacionGestion inicializacionGestion = InicializacionGestion.GetInstance();
            if (null != inicializacionGestion)
            {
                inicializacionGestion.noReiniciarAlVolver = true;
            }

            string idPack = InAppsApi.GetInstance().GetIdentificadorProducto(indicePack);
            InAppsApi.GetInstance().ComprarItem(idPack);
            // Waits until InAppsApi reports the store result; IsCompraOk is read only after this
            // wait.
            yield return StartCoroutine(InAppsApi.GetInstance().WaitComprar());
        
            OcultarPopupEspera();

			if (!InAppsApi.GetInstance().IsCompraOk())
			{
				Debug.Log("FALLO COMPRA");
				// A failure is reported to the caller, and nothing is granted or sent to the
				// server.
				callback(false);
				yield break;
			}

            // Granting and the server call live in DoForzarCompraGemas, which ForzarCompraGemas
            // and the pending-purchase replay also use.
            StartCoroutine(this.DoForzarCompraGemas(indicePack, callback));
        }

        /// <summary>
        /// Grants a pack's gems and sends the in-app request without opening the store.
        /// </summary>
        public void ForzarCompraGemas(int indicePack, OnComprar callback)
        {
            this.StartCoroutine(this.DoForzarCompraGemas(indicePack, callback));
        }

        private IEnumerator DoForzarCompraGemas(int indicePack, OnComprar callback = null)
        {
            // Gems and money come from the pack table; for a 500-gem pack the title reads "Pack de
            // Diamantes 500".
            int gemasCompradas = zaltanix.osiris.almacen.GeneralConfig._GetGemasPorPack(indicePack);
            int dineroPagado = zaltanix.osiris.almacen.GeneralConfig._GetDineroPorPack(indicePack);

            string idPack = InAppsApi.GetInstance().GetIdentificadorProducto(indicePack);
            string tituloPeticion = "Pack de Diamantes " + gemasCompradas;
            string precio = dineroPagado.ToString();

            // The UNDEFINED type and zero amounts leave only the pack index, title and price in
            // the request.
            PeticionShopActions peticion = new PeticionShopActions (
                PeticionShopActions.PETICION_SHOP_ACCION.SHOP_INAPP, indicePack.ToString(), tituloPeticion,
                precio, PeticionShopActions.PETICION_SHOP_TIPO_INGAME.UNDEFINED
                , 0, 0, 0, 0
                );

            // jugador is used without a null check, so InterfazRecursos must exist when this runs.
            JugadorControlador jugador = GetJugador();
            // Gems are granted and the callback called before the server answers; a later server
            // failure restarts the scene rather than taking the gems back here.
            jugador.SumarMonedasPremium(gemasCompradas);
            zaltanix.osiris.almacen.GeneralConfig.FechaUltimaCompraInApp = GameConfig.GetFechaActual();

			if (null != callback)
			{
				callback(true);
			}

            // The scene restart on either failure ends the flow before tracking and before
            // procesandoCompraPendiente is cleared.
            yield return StartCoroutine(peticion.WaitEjecucion());

			// A failed request and a failed logical result both lead to the same error sound and
			// scene restart.
			if (!peticion.resultadoOk)
			{
				Debug.Log("NO FUE BIEN, NI REEINTENTANDOLO");
				AudioCollection._instance.Play("gui_error");
				InicializacionGestion.GetInstance().ReiniciarEscena();
				yield break;
			}

			if (!peticion.resultadoLogicoOk)
			{
				AudioCollection._instance.Play("gui_error");
				InicializacionGestion.GetInstance().ReiniciarEscena();
				yield break;
			}

            InAppProduct producto = InAppsApi.GetInstance().GetProducto(idPack);
            this.TrackCompraInApp(tituloPeticion, idPack, producto);

            // Releases ComprobarComprasSinConsumir to consume the next pending purchase; for
            // direct purchases the flag is already false and this changes nothing.
            this.procesandoCompraPendiente = false;
        }

		private IEnumerator PedirComprarRecursosConGemasInApp(int recursos, int gemasUsadas, string nuevoTitulo, 
				PeticionShopActions.PETICION_SHOP_TIPO_INGAME tipoPeticion, OnComprar callback, bool reiniciaEscenaSiError = true)
		{
            // With reiniciaEscenaSiError false the popup is neither shown nor hidden, so
            // procesandoCompra stays false and no resume timeout can start.
            if (reiniciaEscenaSiError)
            {
				MostrarPopupEspera();
            }

			// Only the shortfall is bought: for 50 gems needed with 20 held, gemasQueFaltan is 30
			// and the smallest pack covering 30 is chosen.
			int gemasQueFaltan = gemasUsadas - Usuario.GetInstance().MonedasPremium;
			int indicePack = zaltanix.osiris.almacen.GeneralConfig._GetMenorPackGemasSuficiente(gemasQueFaltan);
            if (tipoPeticion == PeticionShopActions.PETICION_SHOP_TIPO_INGAME.VIDAS_GAMEPLAY ||
                tipoPeticion == PeticionShopActions.PETICION_SHOP_TIPO_INGAME.VIDAS_GESTION)
            {
                // Lives always use pack 0, whatever the shortfall.
                indicePack = 0;
            }
			int gemasCompradas = zaltanix.osiris.almacen.GeneralConfig._GetGemasPorPack(indicePack);
			// Gems left after paying for the goods: a 100-gem pack against a shortfall of 30
			// leaves 70.
			int gemasCompradasSobrantes = gemasCompradas - gemasQueFaltan;
			int dineroPagado = zaltanix.osiris.almacen.GeneralConfig._GetDineroPorPack(indicePack);

			InicializacionGestion inicializacionGestion = InicializacionGestion.GetInstance();
			if (null != inicializacionGestion)
			{
				inicializacionGestion.noReiniciarAlVolver = true;
			}

            string idPack = InAppsApi.GetInstance().GetIdentificadorProducto(indicePack);
			InAppsApi.GetInstance().ComprarItem(idPack);
			yield return StartCoroutine(InAppsApi.GetInstance().WaitComprar());
			
			if (reiniciaEscenaSiError)
            {
                OcultarPopupEspera();
            }

			if (!InAppsApi.GetInstance().IsCompraOk())
			{
				Debug.Log("FALLO COMPRA");
				callback(false);
				yield break;
			}

            string tituloPeticion = "Pack de Diamantes " + gemasCompradas;
            // A caller title replaces the pack name; ComprarOro, ComprarPiedra and the lives
            // purchases pass empty, the buffs pass their own.
            if (!string.IsNullOrEmpty(nuevoTitulo))
            {
                tituloPeticion = nuevoTitulo;
            }
			string precio = dineroPagado.ToString();

            PeticionShopActions peticion = null;

            // Requests for gold, stone and buffs carry the amount and the leftover gem balance;
            // every other type sends zeros.
            if (tipoPeticion == PeticionShopActions.PETICION_SHOP_TIPO_INGAME.ORO ||
				tipoPeticion == PeticionShopActions.PETICION_SHOP_TIPO_INGAME.PIEDRA ||
                tipoPeticion == PeticionShopActions.PETICION_SHOP_TIPO_INGAME.BUFFO1 ||
                tipoPeticion == PeticionShopActions.PETICION_SHOP_TIPO_INGAME.BUFFO2 ||
                tipoPeticion == PeticionShopActions.PETICION_SHOP_TIPO_INGAME.BUFFO3
                )
			{
				peticion = new PeticionShopActions (
					PeticionShopActions.PETICION_SHOP_ACCION.SHOP_INAPP, indicePack.ToString(), tituloPeticion,
					precio, tipoPeticion, recursos, gemasCompradasSobrantes, 0, 0
				);
			}
			else
			{
				peticion = new PeticionShopActions (
					PeticionShopActions.PETICION_SHOP_ACCION.SHOP_INAPP, indicePack.ToString(), tituloPeticion,
					precio, tipoPeticion, 0, 0, 0, 0
				);
			}

			JugadorControlador jugador = GetJugador();

            if (null != jugador)
            {
                // Only gold, stone and management lives change locally; gameplay lives and buffs
                // fall to default and get no local grant here.
                switch (tipoPeticion)
				{
					case PeticionShopActions.PETICION_SHOP_TIPO_INGAME.ORO:
						jugador.SumarMonedas(recursos);
                    break;
					case PeticionShopActions.PETICION_SHOP_TIPO_INGAME.PIEDRA:
						jugador.SumarPiedras(recursos);
                    break;
					case PeticionShopActions.PETICION_SHOP_TIPO_INGAME.VIDAS_GESTION:
						jugador.SumarVidas(recursos);
                    break;
                    default:
                    break;
                }
            }

            if (null == jugador)
            {
                // Adding the leftover minus the balance sets the balance to
                // gemasCompradasSobrantes: with 20 held, 50 owed and a 100-gem pack, 70 - 20 = 50
                // is added, leaving 70, which equals 20 + 100 - 50.
                Usuario.GetInstance().MonedasPremium += gemasCompradasSobrantes - Usuario.GetInstance().MonedasPremium;
            }else
            {
			    // The same adjustment goes through the controller when it exists.
			    jugador.SumarMonedasPremium(gemasCompradasSobrantes - Usuario.GetInstance().MonedasPremium);
            }
            zaltanix.osiris.almacen.GeneralConfig.FechaUltimaCompraInApp = GameConfig.GetFechaActual();

			if (null != callback)
			{
				callback(true);
			}

            yield return StartCoroutine(peticion.WaitEjecucion());

			// Without reiniciaEscenaSiError a failed request is ignored, and the flow goes on to
			// tracking.
			if (!peticion.resultadoOk && reiniciaEscenaSiError)
			{
				Debug.Log("NO FUE BIEN, NI REEINTENTANDOLO");
				AudioCollection._instance.Play("gui_error");
				InicializacionGestion.GetInstance().ReiniciarEscena();
				yield break;
			}

			if (!peticion.resultadoLogicoOk && reiniciaEscenaSiError)
			{
				AudioCollection._instance.Play("gui_error");
				InicializacionGestion.GetInstance().ReiniciarEscena();
				yield break;
			}

            // Buff purchases log a numbered event with the player's level, only after the request
            // passed both checks or the checks were skipped.
            switch (tipoPeticion)
            {
                case PeticionShopActions.PETICION_SHOP_TIPO_INGAME.BUFFO1:
                    AnalyticsApi.GetInstance().EventoTrackCompraBuffo(1, Usuario.GetInstance().Nivel);
                    break;
                case PeticionShopActions.PETICION_SHOP_TIPO_INGAME.BUFFO2:
                    AnalyticsApi.GetInstance().EventoTrackCompraBuffo(2, Usuario.GetInstance().Nivel);
                    break;
                case PeticionShopActions.PETICION_SHOP_TIPO_INGAME.BUFFO3:
                    AnalyticsApi.GetInstance().EventoTrackCompraBuffo(3, Usuario.GetInstance().Nivel);
                    break;
            }

            InAppProduct producto = InAppsApi.GetInstance().GetProducto(idPack);
            // Revenue tracking uses the store product's price and currency, not dineroPagado from
            // the pack table.
            this.TrackCompraInApp(tituloPeticion, idPack, producto);
		}

		private IEnumerator PedirComprarRecursosConGemasInGame(int recursos, int gemasUsadas, string titulo, 
				PeticionShopActions.PETICION_SHOP_TIPO_INGAME tipoPeticion, OnComprar callback, bool reiniciaEscenaSiError = true)
		{
			// The new balance after paying is sent with resource-type requests; the local balance
			// drops by the same gemasUsadas below.
			int gemasFinales = Usuario.GetInstance().MonedasPremium - gemasUsadas;
			string precio = gemasUsadas.ToString();
			
			PeticionShopActions  peticion = null;
			
			if(tipoPeticion == PeticionShopActions.PETICION_SHOP_TIPO_INGAME.ORO ||
													tipoPeticion == PeticionShopActions.PETICION_SHOP_TIPO_INGAME.PIEDRA ||
                                                    tipoPeticion == PeticionShopActions.PETICION_SHOP_TIPO_INGAME.BUFFO1 ||
                                                    tipoPeticion == PeticionShopActions.PETICION_SHOP_TIPO_INGAME.BUFFO2 ||
                                                    tipoPeticion == PeticionShopActions.PETICION_SHOP_TIPO_INGAME.BUFFO3)
			{
				peticion = new PeticionShopActions (
					PeticionShopActions.PETICION_SHOP_ACCION.SHOP_INGAME, string.Empty, titulo,
					precio, tipoPeticion, recursos, gemasFinales, 0, 0
				);
				
			}else
			{
				peticion = new PeticionShopActions (
					PeticionShopActions.PETICION_SHOP_ACCION.SHOP_INGAME, string.Empty, titulo,
					precio, tipoPeticion, 0, 0, 0, 0
				);
			}

            JugadorControlador jugador = GetJugador();
            if (null != jugador)
            {
				switch (tipoPeticion)
				{
					case PeticionShopActions.PETICION_SHOP_TIPO_INGAME.ORO:
						jugador.SumarMonedas(recursos);
					break;
					case PeticionShopActions.PETICION_SHOP_TIPO_INGAME.PIEDRA:
						jugador.SumarPiedras(recursos);
					break;
					case PeticionShopActions.PETICION_SHOP_TIPO_INGAME.VIDAS_GESTION:
						jugador.SumarVidas(recursos);
					break;
					default:
					break;
				}
            }

			if(null == jugador)
			{
				// Without the controller the balance in Usuario is reduced directly; otherwise the
				// controller applies the negative amount.
				Usuario.GetInstance().MonedasPremium -= gemasUsadas;
			}else
			{
				jugador.SumarMonedasPremium( - gemasUsadas);
			}

			if (null != callback)
			{
				// The callback runs before the server answers, so callers see success even if the
				// request later fails and the scene restarts.
				callback(true);
			}

            yield return StartCoroutine(peticion.WaitEjecucion());

			if (!peticion.resultadoOk && reiniciaEscenaSiError)
			{
				Debug.Log("NO FUE BIEN, NI REEINTENTANDOLO");
				AudioCollection._instance.Play("gui_error");
				InicializacionGestion.GetInstance().ReiniciarEscena();
				yield break;
			}

			if (!peticion.resultadoLogicoOk && reiniciaEscenaSiError)
			{
				AudioCollection._instance.Play("gui_error");
				InicializacionGestion.GetInstance().ReiniciarEscena();
				yield break;
			}

            switch (tipoPeticion)
            {
                case PeticionShopActions.PETICION_SHOP_TIPO_INGAME.BUFFO1:
                    AnalyticsApi.GetInstance().EventoTrackCompraBuffo(1, Usuario.GetInstance().Nivel);
                    break;
                case PeticionShopActions.PETICION_SHOP_TIPO_INGAME.BUFFO2:
                    AnalyticsApi.GetInstance().EventoTrackCompraBuffo(2, Usuario.GetInstance().Nivel);
                    break;
                case PeticionShopActions.PETICION_SHOP_TIPO_INGAME.BUFFO3:
                    AnalyticsApi.GetInstance().EventoTrackCompraBuffo(3, Usuario.GetInstance().Nivel);
                    break;
            }

            // In-game purchases log the title and gem price as an in-game event, never the in-app
            // revenue event.
            AnalyticsApi.GetInstance().EventoTrackInGame(titulo, precio);
		}

        private IEnumerator PedirComprarOferta(PeticionShopActions.PETICION_SHOP_TIPO_INGAME tipoPeticion, 
            OnComprar callback, int moneda, int piedra)
        {
            Debug.Log("PedirComprarOferta");

            MostrarPopupEspera();

            // Offer 1 uses pack 1 and offer 2 uses pack 2; an unknown type asserts and falls back
            // to pack 1.
            int indicePack = 1;
            switch (tipoPeticion)
            {
			    case PeticionShopActions.PETICION_SHOP_TIPO_INGAME.OFERTA1:
                    indicePack = 1;
			    break;
			    case PeticionShopActions.PETICION_SHOP_TIPO_INGAME.OFERTA2:
                    indicePack = 2;
			    break;
                default:
				DebugExtra.ASSERT(false, "PedirComprarOferta en GestionPeticionesCompra no esta configura para el tipo de peticion " + tipoPeticion);
                break;
            }

			int dineroPagado = zaltanix.osiris.almacen.GeneralConfig._GetDineroPorPack(indicePack);

			InicializacionGestion inicializacionGestion = InicializacionGestion.GetInstance();
			if (null != inicializacionGestion)
			{
				inicializacionGestion.noReiniciarAlVolver = true;
			}

            string idPack = InAppsApi.GetInstance().GetIdentificadorProducto(indicePack);
			InAppsApi.GetInstance().ComprarItem(idPack);
			yield return StartCoroutine(InAppsApi.GetInstance().WaitComprar());

            OcultarPopupEspera();

			if (!InAppsApi.GetInstance().IsCompraOk())
			{
				Debug.Log("FALLO COMPRA");
				callback(false);
				yield break;
			}

			// The title is set per offer; an unknown type asserts and leaves it empty.
			string tituloPeticion = string.Empty;

            switch (tipoPeticion)
            {
			    case PeticionShopActions.PETICION_SHOP_TIPO_INGAME.OFERTA1:
                    tituloPeticion = "Oferta 1";
			    break;
			    case PeticionShopActions.PETICION_SHOP_TIPO_INGAME.OFERTA2:
                    tituloPeticion = "Oferta 2";
			    break;
                default:
				DebugExtra.ASSERT(false, "PedirComprarOferta en GestionPeticionesCompra no esta configura para el tipo de peticion " + tipoPeticion);
                break;
            }
			
			string precio = dineroPagado.ToString();

            // moneda and piedra travel only in the request; locally the offer grants just gems.
            PeticionShopActions peticion = new PeticionShopActions(
                PeticionShopActions.PETICION_SHOP_ACCION.SHOP_INAPP,
                indicePack.ToString(), tituloPeticion, precio,
                tipoPeticion, 0, 0, moneda, piedra
            );
            
            JugadorControlador jugador = GetJugador();
			
			// Fixed gem grants, 200 for offer 1 and 480 for offer 2; jugador is used without a
			// null check, so InterfazRecursos must exist.
			switch (tipoPeticion)
			{
			    case PeticionShopActions.PETICION_SHOP_TIPO_INGAME.OFERTA1:
				    jugador.SumarMonedasPremium(200);
			    break;
			    case PeticionShopActions.PETICION_SHOP_TIPO_INGAME.OFERTA2:
				    jugador.SumarMonedasPremium(480);
			    break;
                default:
				DebugExtra.ASSERT(false, "PedirComprarOferta en GestionPeticionesCompra no esta configura para el tipo de peticion " + tipoPeticion);
                break;
			}
            zaltanix.osiris.almacen.GeneralConfig.FechaUltimaCompraInApp = GameConfig.GetFechaActual();

			if (null != callback)
			{
				callback(true);
			}

            yield return StartCoroutine(peticion.WaitEjecucion());
			
			if (!peticion.resultadoOk)
			{
				Debug.Log("NO FUE BIEN, NI REEINTENTANDOLO");
				AudioCollection._instance.Play("gui_error");
				InicializacionGestion.GetInstance().ReiniciarEscena();
				yield break;
			}

			if (!peticion.resultadoLogicoOk)
			{
				AudioCollection._instance.Play("gui_error");
				InicializacionGestion.GetInstance().ReiniciarEscena();
				yield break;
			}


            InAppProduct producto = InAppsApi.GetInstance().GetProducto(idPack);
            this.TrackCompraInApp(tituloPeticion, idPack, producto);

			// The offer event is logged after revenue tracking, numbered like the offer.
			switch (tipoPeticion)
			{
			    case PeticionShopActions.PETICION_SHOP_TIPO_INGAME.OFERTA1:
                    AnalyticsApi.GetInstance().EventoTrackCompraOferta(1);
			    break;
			    case PeticionShopActions.PETICION_SHOP_TIPO_INGAME.OFERTA2:
                    AnalyticsApi.GetInstance().EventoTrackCompraOferta(2);
			    break;
                default:
				DebugExtra.ASSERT(false, "PedirComprarOferta en GestionPeticionesCompra no esta configura para el tipo de peticion " + tipoPeticion);
                break;
			}
        }

        public void TrackCompraInApp(string tituloPeticion, string idPack, InAppProduct producto)
        {
           // Commas become dots, and the string is then parsed with float.TryParse under the
           // current culture; Replace keeps the length, so producto.price.Length below still
           // matches.
           string inputFormated = producto.price.Replace(',', '.');
           float result = 0.0f;
           bool parseado = float.TryParse(inputFormated, out result);
           // Fallback for prices with a currency sign: a leading non-digit drops the first
           // character, otherwise the last two are dropped, so "$0.99" gives "0.99" and "1,99 €"
           // gives "1.99".
           if (!parseado)
           {
              if(!Char.IsNumber(inputFormated[0]))
              {
                inputFormated = inputFormated.Substring(1, producto.price.Length - 1);
              }
              else
              {
                inputFormated = inputFormated.Substring(0, producto.price.Length - 2);
              }

              // float.Parse throws if the trimmed string is still not a number.
              result = float.Parse(inputFormated);
           }
           
           AnalyticsApi.GetInstance().EventoTrackInApp(tituloPeticion, idPack, result, producto.currencyCode);

           ArrayList inapps = GameConfig.GetUsuarioLocalData().GetInapps();
           // The first-purchase event fires only when the local in-app list is null or empty and
           // nothing was tracked this session; the flag set below limits it to once per session.
           if ((null == inapps ||inapps.Count == 0) &&
                !zaltanix.osiris.almacen.GeneralConfig.haCompradoEstaSesion)
           {
               AnalyticsApi.GetInstance().EventoTrackInAppPrimera(tituloPeticion, idPack, result, producto.currencyCode);
           }
           zaltanix.osiris.almacen.GeneralConfig.haCompradoEstaSesion = true;
        }
        
        /// <summary>
        /// Cost is unit price times quantity, for example 15 × 3 = 45 gems; with at least 45 gems
        /// the item is paid in-game, otherwise a gem pack is bought first.
        /// </summary>
        public void ComprarConsumible(ConsumibleModelo _consumible, int _cantidad, OnComprar _callback, bool _reiniciaEscenaSiError = true)
        {
            int gemasUsadas = _consumible.precio * _cantidad;

            if (gemasUsadas <= Usuario.GetInstance().MonedasPremium)
            {
                StartCoroutine(this.PedirComprarConsumibleInGame(
                    _consumible, _cantidad,
                    _callback, _reiniciaEscenaSiError));
            }
            else
            {
                StartCoroutine(this.PedirComprarConsumibleInApp(
                    _consumible, _cantidad,
                    _callback, _reiniciaEscenaSiError));
            }
        }

        private IEnumerator PedirComprarConsumibleInGame(ConsumibleModelo _consumible, int _cantidad, OnComprar _callback, bool _reiniciaEscenaSiError = true)
        {
            int gemasUsadas = _consumible.precio * _cantidad;
            int gemasFinales = Usuario.GetInstance().MonedasPremium - gemasUsadas;
            string precio = gemasUsadas.ToString();
            string tituloPeticion = "item_" + _consumible.id;

            // The inventory grows before the request is built, so the request carries the new
            // total count for this item.
            Usuario.GetInstance().InventariConsumibles[_consumible.id] += _cantidad;

            PeticionShopActions peticion = new PeticionShopActions(
                PeticionShopActions.PETICION_SHOP_ACCION.SHOP_INGAME,
                string.Empty, tituloPeticion, precio,
                PeticionShopActions.PETICION_SHOP_TIPO_INGAME.ITEMS, 0, 0,
                _consumible.id, Usuario.GetInstance().InventariConsumibles[_consumible.id]);

            JugadorControlador jugador = GetJugador();

            if (null == jugador)
            {
                Usuario.GetInstance().MonedasPremium -= gemasUsadas;
            }
            else
            {
                jugador.SumarMonedasPremium(-gemasUsadas);
            }

            if (null != _callback)
            {
                _callback(true);
            }

            yield return StartCoroutine(peticion.WaitEjecucion());

            if (!peticion.resultadoOk && _reiniciaEscenaSiError)
            {
                Debug.Log("NO FUE BIEN, NI REEINTENTANDOLO");
                AudioCollection._instance.Play("gui_error");
                InicializacionGestion.GetInstance().ReiniciarEscena();
                yield break;
            }

            if (!peticion.resultadoLogicoOk && _reiniciaEscenaSiError)
            {
                AudioCollection._instance.Play("gui_error");
                InicializacionGestion.GetInstance().ReiniciarEscena();
                yield break;
            }

            AnalyticsApi.GetInstance().EventoTrackInGame(tituloPeticion, precio);
        }

        private IEnumerator PedirComprarConsumibleInApp(ConsumibleModelo _consumible, int _cantidad, OnComprar _callback, bool _reiniciaEscenaSiError = true)
        {
            if (_reiniciaEscenaSiError)
            {
                MostrarPopupEspera();
            }

            int gemasUsadas = _consumible.precio * _cantidad;
            int gemasQueFaltan = gemasUsadas - Usuario.GetInstance().MonedasPremium;

            // The in-app path always buys pack 0, whatever the shortfall.
            int indicePack = 0;
            int gemasCompradas = zaltanix.osiris.almacen.GeneralConfig._GetGemasPorPack(indicePack);
            // Leftover gems after covering the item, used below to set the final balance as in
            // PedirComprarRecursosConGemasInApp.
            int gemasCompradasSobrantes = gemasCompradas - gemasQueFaltan;
            int dineroPagado = zaltanix.osiris.almacen.GeneralConfig._GetDineroPorPack(indicePack);

            InicializacionGestion inicializacionGestion = InicializacionGestion.GetInstance();
            if (null != inicializacionGestion)
            {
                inicializacionGestion.noReiniciarAlVolver = true;
            }

            string idPack = InAppsApi.GetInstance().GetIdentificadorProducto(indicePack);
            InAppsApi.GetInstance().ComprarItem(idPack);
            yield return StartCoroutine(InAppsApi.GetInstance().WaitComprar());

            if (_reiniciaEscenaSiError)
            {
                OcultarPopupEspera();
            }

            if (!InAppsApi.GetInstance().IsCompraOk())
            {
                Debug.Log("FALLO COMPRA");
                _callback(false);
                yield break;
            }

            string tituloPeticion = "Pack de Diamantes " + gemasCompradas;
            string precio = dineroPagado.ToString();

            // Unlike the in-game path, this request carries the quantity bought rather than the
            // new total, and the inventory is increased only after it is built.
            PeticionShopActions peticion = new PeticionShopActions(
                PeticionShopActions.PETICION_SHOP_ACCION.SHOP_INAPP, indicePack.ToString(), tituloPeticion,
                precio, PeticionShopActions.PETICION_SHOP_TIPO_INGAME.ITEMS, 
                0, 0,
                _consumible.id, _cantidad);

            Usuario.GetInstance().InventariConsumibles[_consumible.id] += _cantidad;

            JugadorControlador jugador = GetJugador();

            if (null == jugador)
            {
                // Sets the balance to gemasCompradasSobrantes by adding the difference, as in the
                // resource purchase.
                Usuario.GetInstance().MonedasPremium += gemasCompradasSobrantes - Usuario.GetInstance().MonedasPremium;
            }
            else
            {
                jugador.SumarMonedasPremium(gemasCompradasSobrantes - Usuario.GetInstance().MonedasPremium);
            }
            zaltanix.osiris.almacen.GeneralConfig.FechaUltimaCompraInApp = GameConfig.GetFechaActual();

            if (null != _callback)
            {
                _callback(true);
            }

            yield return StartCoroutine(peticion.WaitEjecucion());

            if (!peticion.resultadoOk && _reiniciaEscenaSiError)
            {
                Debug.Log("NO FUE BIEN, NI REEINTENTANDOLO");
                AudioCollection._instance.Play("gui_error");
                InicializacionGestion.GetInstance().ReiniciarEscena();
                yield break;
            }

            if (!peticion.resultadoLogicoOk && _reiniciaEscenaSiError)
            {
                AudioCollection._instance.Play("gui_error");
                InicializacionGestion.GetInstance().ReiniciarEscena();
                yield break;
            }

            InAppProduct producto = InAppsApi.GetInstance().GetProducto(idPack);
            // Tracked only after the request passed both checks or the checks were skipped, using
            // the store's price for pack 0.
            this.TrackCompraInApp(tituloPeticion, idPack, producto);
        }
    }
}
