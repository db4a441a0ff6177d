namespace zaltanix.osiris.gestion
{
	using UnityEngine;
	using System.Collections;
	using zaltanix.util;
	using zaltanix.osiris.gestion;
	
	/// <summary>
	/// PopupOfertaEspecial.
	/// </summary>
	public class PopupOfertaEspecial : zaltanix.util.MonoBehaviour 
	{
		#region Constantes
		
		/// <summary>
		/// El retardo de animación para mostrar el botón de cerrar en la primera activación de la sesión.
		/// </summary>
		private const float RETARDO_MOSTRAR_BOTON_CERRAR = 1f;
		
		#endregion
		
		#region Campos y propiedades públicos/as
		
		/// <summary>
		/// El contenedor del popup.
		/// </summary>
		public GameObject oContenedor;
		
		/// <summary>
		/// El bloqueo de clicks.
		/// </summary>
		public UIWidget bloqueoClicks;
		
		/// <summary>
		/// El popup.
		/// </summary>
		public UILabel titulo;
		
		/// <summary>
		/// El texto de duplica gemas.
		/// </summary>
		public UILabel textoDuplicaGemas;
		
		/// <summary>
		/// El texto de porcentaje.
		/// </summary>
		public UILabel textoPorcentaje;
		
		/// <summary>
		/// El texto de descuento.
		/// </summary>
		public UILabel textoDescuento;
		
		/// <summary>
		/// El texto de gemas.
		/// </summary>
		public UILabel textoGemas;
		
		/// <summary>
		/// El texto precio.
		/// </summary>
		public UILabel textoPrecio;
		
		/// <summary>
		/// El texto precio antiguo.
		/// </summary>
		public UILabel textoPrecioAntiguo;
		
		/// <summary>
		/// La animación del avatar de la izquierda.
		/// </summary>
		public TweenPosition animacionAvatarIzquierda;

		/// <summary>
		/// La animación del bocadillo de la izquierda.
		/// </summary>
		public TweenAlpha animacionBocadilloIzquierda;
		
		/// <summary>
		/// El texto del bocadillo de la izquierda.
		/// </summary>
		public UILabel textoBocadilloIzquierda;
		
		/// <summary>
		/// El texto de skin exclusiva.
		/// </summary>
		public UILabel textoSkinExclusiva;
		
		/// <summary>
		/// El texto de nombre de skin.
		/// </summary>
		public UILabel textoNombreSkin;
		
		/// <summary>
		/// El texto de y además.
		/// </summary>
		public UILabel textoYAdemas;
		
		/// <summary>
		/// El texto de y además llenar almacenes.
		/// </summary>
		public UILabel textoYAdemasLlenarAlmacenes;
		
		/// <summary>
		/// El texto de y llenar almacenes.
		/// </summary>
		public UILabel textoLlenarAlmacenes;
		
		/// <summary>
		/// La skin.
		/// </summary>
		public UISprite skin;
		
		/// <summary>
		/// El tween del bloqueo de clicks.
		/// </summary>
		public TweenAlpha tweenBloqueoClicks;
		
		/// <summary>
		/// El tween de fin.
		/// </summary>
		public TweenAlpha tweenFin;
		
		/// <summary>
		/// El play tween del widget superior.
		/// </summary>
		public UIPlayTween playTweenWidgetSuperior;

		/// <summary>
		/// El tween del icono.
		/// </summary>
		public TweenScale tweenIcono;
		
		/// <summary>
		/// El tween del botón comprar.
		/// </summary>
		public TweenAlpha tweenBotonComprar;
		
		/// <summary>
		/// El play tween del sello de descuento.
		/// </summary>
		public UIPlayTween playTweenSelloDescuento;
		
		/// <summary>
		/// El tween del botón cerrar.
		/// </summary>
		public TweenAlpha tweenBotonCerrar;
		
		/// <summary>
		/// El tween del sello de descuento permanente.
		/// </summary>
		public TweenScale tweenSelloDescuentoPermanente;
		
		/// <summary>
		/// El efecto del icono.
		/// </summary>
		public GameObject efectoIcono;
		
		/// <summary>
		/// El tween alpha del texto y además.
		/// </summary>
		public TweenAlpha tweenAlphaTextoYAdemas;
		
		/// <summary>
		/// El tween posición del texto y además.
		/// </summary>
		public TweenPosition tweenPositionTextoYAdemas;
		
		/// <summary>
		/// El tween alpha del pergamino.
		/// </summary>
		public TweenAlpha tweenAlphaPergamino;
		
		/// <summary>
		/// El tween rotación del pergamino.
		/// </summary>
		public TweenRotation tweenRotationPergamino;
		
		/// <summary>
		/// El tween alpha del marco del avatar.
		/// </summary>
		public TweenAlpha tweenAlphaMarcoAvatar;

		/// <summary>
		/// El tween rotación del marco del avatar.
		/// </summary>
		public TweenRotation tweenRotationMarcoAvatar;

		/// <summary>
		/// El tween de la skin.
		/// </summary>
		public TweenScale tweenSkin;
		
		/// <summary>
		/// El tween del texto del nombre de skin.
		/// </summary>
		public TweenScale tweenTextoNombreSkin;
		
		/// <summary>
		/// El tween del texto de skin exclusiva.
		/// </summary>
		public TweenScale tweenTextoSkinExclusiva;

		/// <summary>
		/// El tween de escalado del icono de llenar almacenes.
		/// </summary>
		public TweenScale tweenScaleIconoLlenarAlmacenes;

		/// <summary>
		/// El tween de alpha del texto y además de llenar almacenes.
		/// </summary>
		public TweenAlpha tweenAlphaTextoYAdemasLlenarAlmacenes;
		
		/// <summary>
		/// El tween de posición del texto y además de llenar almacenes.
		/// </summary>
		public TweenPosition tweenPositionTextoYAdemasLlenarAlmacenes;
		
		/// <summary>
		/// El tween de escalado del texto de llenar almacenes.
		/// </summary>
		public TweenScale tweenScaleTextoLlenarAlmacenes;

		/// <summary>
		/// Indica la primera vez que se muestra el popup en la sesión.
		/// </summary>
		private static bool primeraActivacionSesion = true;
		
		/// <summary>
		/// Indica si el popup está mostrándose o no.
		/// </summary>
		public bool EstaMostrandose
		{
			get { return estaMostrandose; }
		}
		
		#endregion
		
		#region Campos y propiedades privados/as
		
		/// <summary>
		/// El panel.
		/// </summary>
		private UIPanel panel;
		
		/// <summary>
		/// Indica si el popup está mostrándose o no.
		/// </summary>
		private bool estaMostrandose = false;
		
		/// <summary>
		/// El jugador.
		/// </summary>
		private JugadorControlador jugador;
		
		/// <summary>
		/// La cámara movimiento.
		/// </summary>
		private CamaraMovimiento camaraMovimiento;
		
		/// <summary>
		/// El número de la oferta.
		/// </summary>
		private int numOferta;
		
		#endregion
		
		#region Métodos de MonoBehaviour.
		
		/// <summary>
		/// Al iniciar el objeto.
		/// </summary>
		private void Start() 
		{
			// The panel stays disabled until Activar, so the popup draws nothing before its first
			// use.
			panel = GetComponent<UIPanel>();
			panel.enabled = false;
			oContenedor.SetActive(false);
			efectoIcono.SetActive(false);
		}
		
		#endregion

		#region Métodos de la clase
		
		/// <summary>
		/// Marca el popup como ya activado para que no muestre el botón de cierre.
		/// </summary>
		public void MarcarComoActivado()
		{
			// The flag is static, so it is shared by all instances and lasts as long as the app
			// process.
			primeraActivacionSesion = false;
		}
		
		/// <summary>
		/// Muestra el popup para mostrar la oferta.
		/// </summary>
		public void Activar(int _numOferta)
		{
			estaMostrandose = true;
			panel.enabled = true;
			// The click blocker is anchored to the "RootNGUI" object on the first activation only;
			// later calls keep the same anchors.
			if (bloqueoClicks.bottomAnchor.target == null)
			{
				Transform nguiRoot = GameObject.Find("RootNGUI").transform;
				bloqueoClicks.bottomAnchor.target = nguiRoot;
				bloqueoClicks.topAnchor.target = nguiRoot;
				bloqueoClicks.leftAnchor.target = nguiRoot;
				bloqueoClicks.rightAnchor.target = nguiRoot;
			}
			bloqueoClicks.cachedGameObject.SetActive(true);
			oContenedor.SetActive(true);
			// Pushes Desactivar onto the back-button stack. Cerrar pops it again.
			GestionBotonAtras.Instance.Apilar(Desactivar);
			
			// Both scene lookups run only on the first activation and are cached for later ones.
			if (jugador == null)
			{
				jugador = GameObject.Find("InterfazRecursos").GetComponent<JugadorControlador>();
				camaraMovimiento = GameObject.Find("tk2dCamera").GetComponent<CamaraMovimiento>();
			}
			
			jugador.vista.OnPopupMostrado();
			// Turns off camera movement while the popup is open. OnPopupTweenFinished turns it
			// back on.
			camaraMovimiento.SendMessage("OnDisable");
			
			numOferta = _numOferta;
			
			titulo.text = Language.Get("GS_SPECIAL_OFFER_POPUP_TITLE", "GESTION");
			textoDuplicaGemas.text = Language.Get("GS_SPECIAL_OFFER_POPUP_DOUBLE_GEMS_TEXT", "GESTION");
			textoDescuento.text = Language.Get("GS_SPECIAL_OFFER_POPUP_OFF_TEXT", "GESTION");
			textoBocadilloIzquierda.text = Language.Get("GS_SPECIAL_OFFER_POPUP_HORUS_TEXT", "GESTION");
			textoSkinExclusiva.text = Language.Get("GS_SPECIAL_OFFER_POPUP_EXCLUSIVE_SKIN_TEXT", "GESTION");
			textoYAdemas.text = Language.Get("GS_SPECIAL_OFFER_POPUP_AND_ALSO_TEXT", "GESTION");
			textoYAdemasLlenarAlmacenes.text = Language.Get("GS_SPECIAL_OFFER_POPUP_AND_ALSO_FILL_WAREHOUSES_TEXT", "GESTION");
			textoLlenarAlmacenes.text = Language.Get("GS_SPECIAL_OFFER_POPUP_FILL_WAREHOUSES_TEXT", "GESTION");
			
			// Determinar la skin que le toca a cada oferta
			switch (numOferta)
			{
				case 1: 
					// Skin ids 4 and 5 match the ones OnCompraOferta1 and OnCompraOferta2 give the
					// player.
					skin.spriteName = Usuario.CalcularSkin(4);
					break;
				case 2: 
					skin.spriteName = Usuario.CalcularSkin(5);
					break;
				default: 
					DebugExtra.ASSERT(false, "PopupOfertaEspecial no esta configurado para la oferta " + numOferta);
					break;
			}
			
			// Cargar el nombre singular de la skin
			textoNombreSkin.text = Language.Get("GS_SPECIAL_OFFER_" + numOferta + "_POPUP_SKIN_NAME_TEXT", "GESTION");
			
			// Prices need numOferta, so it is assigned before this call.
			ActualizarPrecio();
			
			// Started by name, as a coroutine, so it can wait between animation steps.
			StartCoroutine("AnimarActivacion");
		}
		/// <summary>
		/// Actualiza los datos del precio del botón comprar (oferta especial) del popup.
		/// </summary>
		private void ActualizarPrecio()
		{
			// Se recuperan los datos fijos de la oferta			
			int gemas = 0;
			int pack = 1;
			
			switch (numOferta)
			{
				case 1: 
					// The gem figure shown in the popup and the store pack index belong to each
					// offer: offer 1 uses pack 1 and offer 2 uses pack 2.
					gemas = 200;
					pack = 1;
					break;
				case 2: 
					gemas = 480;
					pack = 2;
					break;
				default: 
					DebugExtra.ASSERT(false, "PopupOfertaEspecial no esta configurado para la oferta " + numOferta);
					break;
			}

			// The per-pack amounts come from GeneralConfig. Piedras feeds the discount formula
			// below.
			int dinero = zaltanix.osiris.almacen.GeneralConfig._GetDineroPorPack(pack);
			int piedras = zaltanix.osiris.almacen.GeneralConfig._GetGemasPorPack(pack);
			
			// Se busca que haya InAppProduct para el pack especificado
			InAppProduct producto = null;
			
			int numProductos = InAppsApi.GetInstance().GetNumeroProductos();
			// Looks up the store identifier for the pack, then the product with that identifier.
			string idProduct = InAppsApi.GetInstance().GetIdentificadorProducto(pack);
			for (int i = 0; i < numProductos; i++)
			{
				producto = InAppsApi.GetInstance().GetProducto(idProduct);
				
				if (producto != null && producto.productIdentifier == idProduct)
				{
					break;	
				}
				
			}		
			
			// Cálculo del texto del precio	
			textoPrecio.text = producto.price + producto.currencySymbol;
			
			// Cálculo del texto de las gemas
			textoGemas.text = "" + gemas;
			
			// Acondicionar el texto del precio en su versión sólo con números (para hacer la división)
			string productPriceStr = producto.price.Replace(',', '.');
			float productPriceFloat = 0;
			bool parseOk = float.TryParse(productPriceStr, out productPriceFloat);
			// When parsing fails, the code removes a leading currency character, or else the last
			// two characters, and parses again.
			if (!parseOk)
			{
				// Quitar la primera letra por querer ser la moneda
				if (!char.IsNumber(productPriceStr[0]))
				{
					productPriceStr = productPriceStr.Substring(1, producto.price.Length-1);
				}
				else // Si se queda ya dentro de los caracteres numéricos con la cifra que representa la moneda, quitarla
				{
					productPriceStr = productPriceStr.Substring(0, producto.price.Length-2);
				}
				productPriceFloat = float.Parse(productPriceStr);
			}
			
			// Cálculo del texto del porcentaje antiguo
			float fraccionDecimal = 1f - ((float)piedras / (float)gemas);
			int precioAviso = Mathf.CeilToInt(productPriceFloat * (1f / fraccionDecimal));
			string precioAvisoStr = "" + precioAviso + producto.currencySymbol;
			if(producto.price.Contains(","))
				precioAvisoStr.Replace('.', ',');
			
			textoPrecioAntiguo.text = precioAvisoStr;
			
			// Cálculo del texto del porcentaje
			string porcentajeOferta = (fraccionDecimal*100f).ToString("0")+"%";
			textoPorcentaje.text = porcentajeOferta;
			
		}
		
		/// <summary>
		/// Anima la activación visual del popup.
		/// </summary>
		private IEnumerator AnimarActivacion()
		{
			// Every animated element is hidden or rewound, so a reopened popup replays from the
			// start.
			tweenSelloDescuentoPermanente.Stop();
			playTweenWidgetSuperior.gameObject.SetActive(false);
			playTweenSelloDescuento.gameObject.SetActive(false);
			tweenIcono.gameObject.SetActive(false);
			tweenBotonComprar.gameObject.SetActive(false);
			tweenBotonCerrar.gameObject.SetActive(false);
			
			// Volver todas las animaciones a no activadas
			tweenFin.ResetToBeginning();
			tweenBloqueoClicks.ResetToBeginning();
			animacionAvatarIzquierda.ResetToBeginning();
			animacionBocadilloIzquierda.ResetToBeginning();
			tweenAlphaTextoYAdemas.ResetToBeginning();
			tweenPositionTextoYAdemas.ResetToBeginning();
			tweenAlphaPergamino.ResetToBeginning();
			tweenRotationPergamino.ResetToBeginning();
			tweenAlphaMarcoAvatar.ResetToBeginning();
			tweenRotationMarcoAvatar.ResetToBeginning();
			tweenSkin.ResetToBeginning();
			tweenTextoNombreSkin.ResetToBeginning();
			tweenTextoSkinExclusiva.ResetToBeginning();
			tweenScaleIconoLlenarAlmacenes.ResetToBeginning();
			tweenAlphaTextoYAdemasLlenarAlmacenes.ResetToBeginning();
			tweenPositionTextoYAdemasLlenarAlmacenes.ResetToBeginning();
			tweenScaleTextoLlenarAlmacenes.ResetToBeginning();
			
			// Si no es la primera vez que se activa el popup en esta sesión, mostrar el botón de cierre
			if (!primeraActivacionSesion)
			{
				// After the first activation in a session, the close button appears at once.
				tweenBotonCerrar.gameObject.SetActive(true);
				tweenBotonCerrar.ResetToBeginning();
				tweenBotonCerrar.PlayForward();
			}
			else
			{
				// Si es la primera vez que se muestra, esperar cierto tiempo antes de empezar la animación
				yield return new WaitForSeconds(1.5f);
			}
			
			// The click blocker fades in first. The rest waits for its duration.
			tweenBloqueoClicks.PlayForward();
			
			yield return new WaitForSeconds(tweenBloqueoClicks.duration);
			
			// When this play tween finishes, OnPlayTweenWidgetSuperiorFinished starts the chain
			// icon, buy button, fill warehouses, skin, discount stamp, avatar.
			playTweenWidgetSuperior.gameObject.SetActive(true);
			playTweenWidgetSuperior.Play(true);
			
			// SFX
			yield return new WaitForSeconds(0.3f);
			// The sounds start 0.3 s, 0.4 s, 1.3 s and 1.7 s after the top widget begins.
			AudioCollection._instance.Play("arrowlvl1-1");
			
			yield return new WaitForSeconds(0.1f);
			AudioCollection._instance.Play("live_up");
		
			yield return new WaitForSeconds(0.9f);
			AudioCollection._instance.Play("open_headquarters");
			
			yield return new WaitForSeconds(0.4f);
			AudioCollection._instance.Play("horus_aparece_rayo");
		}
		
		/// <summary>
		/// Desactiva el popup.
		/// </summary>
		public void Desactivar()
		{
			// The closing fade runs and the blocker reverses. The popup is hidden in
			// OnPopupTweenFinished once that fade ends.
			tweenFin.PlayForward();
			tweenBloqueoClicks.PlayReverse();
			
			// Any later opening in this session shows the close button straight away.
			MarcarComoActivado();
			
			efectoIcono.SetActive(false);
			
			// Every close of the popup calls IniciarTutorial.
			InicializacionGestion.GetInstance().IniciarTutorial();
		}
		
		/// <summary>
		/// Comprar en IAP la oferta.
		/// </summary>
		public void Comprar()
		{
			// Comprar y terminar en UI.
			Debug.Log("Comprar");
			
			// The room left to the coin and stone caps goes with the request, e.g. a cap of 1000
			// with 700 held gives 300.
			int numMaxPorSumarDinero = Usuario.GetInstance().MaximoMonedas - Usuario.GetInstance().Monedas;
			int numMaxPorSumarPiedras = Usuario.GetInstance().MaximoPiedras - Usuario.GetInstance().Piedras;
			
			// Comprar la oferta que toca
			switch (numOferta)
			{
				case 1: 
					GestionPeticionesComprar.Instancia.ComprarOferta1(OnCompraOferta1, numMaxPorSumarDinero, numMaxPorSumarPiedras);
					break;
				case 2: 
					GestionPeticionesComprar.Instancia.ComprarOferta2(OnCompraOferta2, numMaxPorSumarDinero, numMaxPorSumarPiedras);
					break;
				default: 
					DebugExtra.ASSERT(false, "PopupOfertaEspecial no esta configurado para la oferta " + numOferta);
					break;
			}
		}

		/// <summary>
		/// Se llama cuando se termina de procesar la peticion de comprar la oferta 1.
		/// </summary>
		/// <param name="result">True si la peticion fue correcta.</param>
		private void OnCompraOferta1(bool result)
		{
			if (result)
			{
				// Skin del jugador
				Usuario.GetInstance().Skin = 4;
				// The skin is set before the refresh so the new look shows at once.
				jugador.vista.RefrescaAspecto();
				
				int numGemasPorGastar = 200;
				// Passes -200 premium coins to the view, the same gem figure the popup shows for
				// offer 1.
				jugador.vista.SumarMonedasPremium(-numGemasPorGastar);
				
				// The gap is computed again after the purchase, so coins and stones are filled
				// exactly to their caps.
				int numDinerosPorSumar = Usuario.GetInstance().MaximoMonedas - Usuario.GetInstance().Monedas;
				Debug.Log("sumar sin refresco");
				jugador.SumarMonedasSinRefresco(numDinerosPorSumar);
				int numPiedrasPorSumar = Usuario.GetInstance().MaximoPiedras - Usuario.GetInstance().Piedras;
				jugador.SumarPiedrasSinRefresco(numPiedrasPorSumar);
				
				float escalaInicialIcono = 1;
				
				// Pintar iconos
				GameObject oPopupTiendaGeneral = GameObject.Find("PopupTiendaGeneral");
				if (oPopupTiendaGeneral != null)
				{
					PopupTiendaGeneral popupTiendaGeneral = oPopupTiendaGeneral.GetComponent<PopupTiendaGeneral>();
					popupTiendaGeneral.CrearIconosVoladores(numGemasPorGastar, escalaInicialIcono, EdificioModelo.Mina.NADA, jugador.vista.iconoMonedaPremium.cachedTransform.position, "icono_gema");
					
					// Icon scale is the share of the cap being filled, e.g. 300 of 1000 gives 0.3.
					float porcentajeMonedasPrestadas = (float)numDinerosPorSumar / (float)Usuario.GetInstance().MaximoMonedas;
					popupTiendaGeneral.CrearIconosVoladores(numDinerosPorSumar, porcentajeMonedasPrestadas, EdificioModelo.Mina.MONEDAS, jugador.vista.iconoMoneda.cachedTransform.position, "icono_moneda");
					
					float porcentajePiedrasPrestadas = (float)numPiedrasPorSumar / (float)Usuario.GetInstance().MaximoPiedras;
					popupTiendaGeneral.CrearIconosVoladores(numPiedrasPorSumar, porcentajePiedrasPrestadas, EdificioModelo.Mina.PIEDRAS, jugador.vista.iconoPiedra.cachedTransform.position, "icono_piedra");
				}
				else
				{
					// Without the general store popup no flying icons are shown; the view is only
					// refreshed.
					jugador.vista.RefrescaAspecto();
				}
				
				// Se pone a true ya que se ha pagado
				zaltanix.osiris.almacen.GeneralConfig.oferta1Comprada = true;
				
				// Cerrar popup
				Cerrar();
				
				// Como se ha comprado, ya no hay que mostrar ni igual duración de oferta
				InicializacionGestion.GetInstance().botonOfertaEspecial.Desactivar();
			}
		}
		
		/// <summary>
		/// Se llama cuando se termina de procesar la peticion de comprar la oferta 2.
		/// </summary>
		/// <param name="result">True si la peticion fue correcta.</param>
		private void OnCompraOferta2(bool result)
		{
			if (result)
			{		
				// Skin del jugador
				Usuario.GetInstance().Skin = 5;
				// The skin is set before the refresh so the new look shows at once.
				jugador.vista.RefrescaAspecto();
				
				int numGemasPorGastar = 480;
				// Passes -480 premium coins to the view, the same gem figure the popup shows for
				// offer 2.
				jugador.vista.SumarMonedasPremium(-numGemasPorGastar);
				
				// Same fill-to-cap step as offer 1.
				int numDinerosPorSumar = Usuario.GetInstance().MaximoMonedas - Usuario.GetInstance().Monedas;
				jugador.SumarMonedasSinRefresco(numDinerosPorSumar);
				int numPiedrasPorSumar = Usuario.GetInstance().MaximoPiedras - Usuario.GetInstance().Piedras;
				jugador.SumarPiedrasSinRefresco(numPiedrasPorSumar);
				
				float escalaInicialIcono = 1;
				
				// Pintar iconos
				GameObject oPopupTiendaGeneral = GameObject.Find("PopupTiendaGeneral");
				if (oPopupTiendaGeneral != null)
				{
					PopupTiendaGeneral popupTiendaGeneral = oPopupTiendaGeneral.GetComponent<PopupTiendaGeneral>();
					popupTiendaGeneral.CrearIconosVoladores(numGemasPorGastar, escalaInicialIcono, EdificioModelo.Mina.NADA, jugador.vista.iconoMonedaPremium.cachedTransform.position, "icono_gema");
					
					// Icon scale is the share of the cap being filled.
					float porcentajeMonedasPrestadas = (float)numDinerosPorSumar / (float)Usuario.GetInstance().MaximoMonedas;
					popupTiendaGeneral.CrearIconosVoladores(numDinerosPorSumar, porcentajeMonedasPrestadas, EdificioModelo.Mina.MONEDAS, jugador.vista.iconoMoneda.cachedTransform.position, "icono_moneda");
					
					float porcentajePiedrasPrestadas = (float)numPiedrasPorSumar / (float)Usuario.GetInstance().MaximoPiedras;
					popupTiendaGeneral.CrearIconosVoladores(numPiedrasPorSumar, porcentajePiedrasPrestadas, EdificioModelo.Mina.PIEDRAS, jugador.vista.iconoPiedra.cachedTransform.position, "icono_piedra");
				}
				else
				{
					// Without the general store popup the view is only refreshed.
					jugador.vista.RefrescaAspecto();
				}
				
				// Se pone a true ya que se ha pagado
				zaltanix.osiris.almacen.GeneralConfig.oferta2Comprada = true;
				
				// Cerrar popup
				Cerrar();
				
				// Como se ha comprado, ya no hay que mostrar ni igual duración de oferta
				InicializacionGestion.GetInstance().botonOfertaEspecial.Desactivar();
			}
		}

		/// <summary>
		/// Cerrar el popup.
		/// </summary>
		public void Cerrar()
		{
			// Cerrar y dejar la tienda como estaba.
			Debug.Log("Cerrar");
			// The back-button entry is popped first, so the stack does not keep this popup's
			// handler.
			GestionBotonAtras.Instance.Desapilar();
			Desactivar();
		}
		
		/// <summary>
		/// Se llama al terminar el tween de fin de popup.
		/// </summary>
		public void OnPopupTweenFinished()
		{
			Debug.LogWarning("OnPopupTweenFinished");
			// Si el tween está sobre 1, no es la finalización del tween de fin,
			// suele ser la del de inicio
			if(!Mathf.Approximately(bloqueoClicks.alpha, 1f))
			{
				// Reached at the end of the closing fade, when the blocker alpha is no longer 1.
				// The end of the opening fade is skipped.
				estaMostrandose = false;
				panel.enabled = false;
				oContenedor.SetActive(false);
				bloqueoClicks.cachedGameObject.SetActive(false);
				
				jugador.vista.OnPopupOcultado();
				
				// The camera is enabled again only when no other popup is still showing.
				if (!jugador.vista.MostrandoPopup)
				{
					camaraMovimiento.SendMessage("OnEnable");
				}
			}
		}
		
		/// <summary>
		/// Se llama al finalizar el tween play del widget superior que sacude las 
		/// letras que dicen "PRECIOS REBAJADOS".
		/// </summary>
		public void OnPlayTweenWidgetSuperiorFinished()
		{
			tweenIcono.gameObject.SetActive(true);
			tweenIcono.ResetToBeginning();
			tweenIcono.PlayForward();
			
			tweenBotonComprar.gameObject.SetActive(true);
			tweenBotonComprar.ResetToBeginning();
			tweenBotonComprar.PlayForward();
		}
		
		/// <summary>
		/// Se llama al terminar el tween del botón comprar.
		/// </summary>
		public void OnTweenComprarFinished()
		{
			// The icon effect turns on only after the buy button animation, and Desactivar turns
			// it off.
			efectoIcono.SetActive(true);
			StartCoroutine("DoAnimacionLlenarAlmacenes");
		}
		
		/// <summary>
		/// Hace la animación de llenar almacenes del popup.
		/// </summary>
		private IEnumerator DoAnimacionLlenarAlmacenes()
		{
			tweenAlphaTextoYAdemasLlenarAlmacenes.PlayForward();
			tweenPositionTextoYAdemasLlenarAlmacenes.PlayForward();
		
			// Waits for the text tween so the icon and text of the next step start after it.
			yield return new WaitForSeconds(tweenPositionTextoYAdemasLlenarAlmacenes.duration);

			tweenScaleIconoLlenarAlmacenes.PlayForward();
			tweenScaleTextoLlenarAlmacenes.PlayForward();
			
			yield return new WaitForSeconds(tweenScaleIconoLlenarAlmacenes.duration);
			
			// The skin animation is the next step of the chain.
			StartCoroutine("DoAnimacionSkin");
		}
		
		/// <summary>
		/// Hace la animación de la skin del popup.
		/// </summary>
		private IEnumerator DoAnimacionSkin()
		{
			// Animación del texto y además
			tweenAlphaTextoYAdemas.PlayForward();
			tweenPositionTextoYAdemas.PlayForward();
			
			// The scroll and avatar frame start only after the "and also" text has arrived.
			yield return new WaitForSeconds(tweenPositionTextoYAdemas.duration);

			// Animación del avatar del pergamino y su marco
			tweenAlphaPergamino.PlayForward();
			tweenRotationPergamino.PlayForward();
			tweenAlphaMarcoAvatar.PlayForward();
			tweenRotationMarcoAvatar.PlayForward();
			
			// The skin and its labels wait for the frame rotation.
			yield return new WaitForSeconds(tweenRotationMarcoAvatar.duration);
			tweenSkin.PlayForward();
			tweenTextoNombreSkin.PlayForward();
			tweenTextoSkinExclusiva.PlayForward();
			
			yield return new WaitForSeconds(tweenTextoSkinExclusiva.duration);
			
			playTweenSelloDescuento.gameObject.SetActive(true);
			// When this play tween finishes, OnPlayTweenSelloDescuento runs and continues the
			// chain.
			playTweenSelloDescuento.Play(true);
		}
		
		/// <summary>
		/// Se llama cuando acaba el tween del sello de descuento.
		/// </summary>
		public void OnPlayTweenSelloDescuento()
		{
			tweenSelloDescuentoPermanente.ResetToBeginning();
			// The permanent stamp animation restarts from the beginning each time the stamp play
			// tween ends.
			tweenSelloDescuentoPermanente.PlayForward();

			
			StartCoroutine("DoAnimacionAvatar");
		}
			
		/// <summary>
		/// Hace la animación del avatar del popup.
		/// </summary>
		private IEnumerator DoAnimacionAvatar()
		{
			animacionAvatarIzquierda.PlayForward();
			animacionBocadilloIzquierda.PlayForward();
			
			// Para la animación que muestra el botón de cerrar tras reproducir la animación del avatar
			if (primeraActivacionSesion)
			{
				// The flag is cleared before the wait, so a reopening during the wait already
				// shows the close button at once.
				MarcarComoActivado();
			
				// Avatar tween duration plus one second, e.g. 0.5 s + 1 s = 1.5 s before the close
				// button fades in.
				yield return new WaitForSeconds(animacionAvatarIzquierda.duration + RETARDO_MOSTRAR_BOTON_CERRAR);
				tweenBotonCerrar.gameObject.SetActive(true);
				tweenBotonCerrar.ResetToBeginning();
				tweenBotonCerrar.PlayForward();
			}

		}
		#endregion
	}
}
