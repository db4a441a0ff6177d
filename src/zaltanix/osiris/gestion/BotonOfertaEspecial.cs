namespace zaltanix.osiris.gestion
{
	using UnityEngine;
	using System;
	using System.Collections;
	
	/// <summary>
	/// BotonOfertaEspecial.
	/// </summary>
	public class BotonOfertaEspecial : zaltanix.util.MonoBehaviour 
	{
		#region Constantes
		
		/// <summary>
		/// Clave para guardar si fue o no una segunda sesión en el primer inicio.
		/// </summary>
		private const string KEY_SEGUNDA_SESION = "BotonOfertaEspecial_SegundaSesion2";
		
		/// <summary>
		/// Clave para guardar la fecha en la que se realizó por primera vez el inicio de sesión en el usuario.
		/// </summary>
		private const string KEY_FECHA_PRIMER_INICIO = "BotonOfertaEspecial_FechaPrimerInicio";
		
		/// <summary>
		/// Clave para guardar la fecha en la que la próxima vez se mostraría la oferta especial.
		/// </summary>
		private const string KEY_FECHA_ULTIMA_OFERTA_ESPECIAL = "FechaUltimaOfertaEspecial";
		
		#endregion
		
		#region Campos y propiedades públicos/as
		
		/// <summary>
		/// El contenedor.
		/// </summary>
		public GameObject oContenedor;
		
		/// <summary>
		/// El texto de oferta.
		/// </summary>
		public UILabel textoOferta;
		
		/// <summary>
		/// El texto del tiempo restante.
		/// </summary>
		public UILabel textoTiempoRestante;
		
		/// <summary>
		/// El popup de la oferta especial.
		/// </summary>
		public PopupOfertaEspecial popupOfertaEspecial;
		
		/// <summary>
		/// El marco.
		/// </summary>
		public UISprite marco;
		
		/// <summary>
		/// Obtiene o establece el valor de si es la segunda sesión en el primer inicio.
		/// </summary>
		/// <value>El valor de si es la segunda sesión en el primer inicio.</value>
		public static bool SegundaSesion
		{
			// Stored through PlayerPrefsX, so it survives restarts; reads false while the key has
			// never been written.
			get { return PlayerPrefsX.GetBool(KEY_SEGUNDA_SESION, false); }
			set { PlayerPrefsX.SetBool(KEY_SEGUNDA_SESION, value); }
		}
		
		/// <summary>
		/// Indica si el botón está mostrándose o no.
		/// </summary>
		public bool EstaMostrandose
		{
			get { return estaMostrandose; }
		}
		
		/// <summary>
		/// Obtiene o establece la fecha del primer inicio de sesión del usuario.
		/// </summary>
		/// <value>La fecha del primer inicio de sesión del usuario.</value>
		public static DateTime FechaPrimerInicio
		{
			// Parses the string the setter wrote with DateTime.ToString(), so reading and writing
			// must use the same culture. Start writes this key on first run, before Activar can
			// read it.
			get { return DateTime.Parse(PlayerPrefs.GetString(KEY_FECHA_PRIMER_INICIO)); }
			set { PlayerPrefs.SetString(KEY_FECHA_PRIMER_INICIO, value.ToString()); }
		}
		
		/// <summary>
		/// Establece la fecha en la que la próxima vez se mostraría la oferta especial.
		/// </summary>
		/// <param name="valor">Valor.</param>
		/// <param name="numOferta">El número de la oferta a guardar.</param>
		public static void SetFechaUltimaOfertaEspecial(DateTime valor, int numOferta)
		{
			string key = KEY_FECHA_ULTIMA_OFERTA_ESPECIAL;
			// Offer 1 keeps the bare key and offers 2 and above get a suffix, e.g. offer 2 uses
			// "FechaUltimaOfertaEspecial_2", so each offer has its own window.
			if (numOferta > 1) key += "_" + numOferta;
			PlayerPrefs.SetString(key, valor.ToString());
		}
		
		/// <summary>
		/// Obtiene la fecha en la que la próxima vez se mostraría la oferta especial.
		/// </summary>
		/// <returns>La fecha en la que la próxima vez se mostraría la oferta especial.</returns>
		/// <param name="numOferta">El número de la oferta a guardar.</param>
		public static DateTime GetFechaUltimaOfertaEspecial(int numOferta)
		{
			string key = KEY_FECHA_ULTIMA_OFERTA_ESPECIAL;
			if (numOferta > 1) key += "_" + numOferta;
			
			// Si no hay fecha, devuelve una fecha inicial asegurando que se mostraría la oferta en el primer inicio.
			if (!PlayerPrefs.HasKey(key))
			{
				// Fifteen days before the server reference date, so the day count in Activar
				// starts at about 15, well over the one-day threshold.
				return GameConfig.fechaReferenciaServidor.Subtract(new TimeSpan(15, 0, 0, 0));
			}
			
			return DateTime.Parse(PlayerPrefs.GetString(key));
		}
		
		#endregion
		
		#region Campos y propiedades privados/as
		
		/// <summary>
		/// Indica si el botón está mostrándose o no.
		/// </summary>
		private bool estaMostrandose = false;
		
		/// <summary>
		/// El número de la oferta que toca.
		/// </summary>
		private int numOferta;
		
		#endregion
		
		#region Métodos de MonoBehaviour.
		
		/// <summary>
		/// Al iniciar el objeto.
		/// </summary>
		private void Start() 
		{
			textoOferta.text = Language.Get("GS_SPECIAL_OFFER_BUTTON_TEXT", "GESTION");
			// Stays hidden until Activar decides an offer applies.
			gameObject.SetActive(false);
			oContenedor.SetActive(false);
			
			if (!PlayerPrefs.HasKey(KEY_FECHA_PRIMER_INICIO))
			{
				// Only the first run on this device records the date; later starts keep it.
				FechaPrimerInicio = GameConfig.GetFechaActual();
			}
		}
		
		#endregion

		#region Métodos de la clase
		
		/// <summary>
		/// Activa la visualización del botón de la oferta especial.
		/// </summary>
		public void Activar()
		{
			// Si ya se está mostrando, no hacer nada.
			// Si el tutorial principal no ha finalizado, tampoco hacer nada.
			if (estaMostrandose || !TutorialControlador.TutorialAcabado) return;
			
			// Determinar si le toca el botón de la oferta 1 o 2
			System.Collections.ArrayList ingames = GameConfig.GetUsuarioLocalData().GetIngames();
			
			// Si no ha comprado IAP previamente y no tiene el ingame de la oferta 1 y no ha comprado la oferta 1, oferta 1
			// Si ya compró IAP previamente y no tiene el ingame de la oferta 2 y no ha comprado la oferta 2, oferta 2
			// Si no cumple ninguna de las condiciones para una oferta, no hace nada
			if (!GameConfig.GetUsuarioLocalData().HaCompradoInAppPreviamente()
			    && !ingames.Contains(((int)InAppsCatalog.ProductId.OFERTA1).ToString()) 
			    && !zaltanix.osiris.almacen.GeneralConfig.oferta1Comprada)
			{
				// Offer 1 is for players with no earlier in-app purchase who have neither the
				// offer 1 ingame nor the purchased flag.
				numOferta = 1;
			}
			else if (GameConfig.GetUsuarioLocalData().HaCompradoInAppPreviamente()
			    && !ingames.Contains(((int)InAppsCatalog.ProductId.OFERTA2).ToString()) 
			    && !zaltanix.osiris.almacen.GeneralConfig.oferta2Comprada)
			{
				// Esperar 24h desde la ultima compra para poder mostrar esta oferta
				if (GameConfig.GetFechaActual().Subtract(zaltanix.osiris.almacen.GeneralConfig.FechaUltimaCompraInApp).TotalDays < 1d)
				{
					Debug.Log("HACE MENOS DE 1 DIA DE LA ULTIMA COMPRA");
					return;
				}
				// Offer 2 needs an earlier purchase, no offer 2 ingame or flag, and at least a
				// full day since that purchase.
				numOferta = 2;
			}
			else
			{
				Debug.Log("NO LE CORRESPONDE NINGUNA OFERTA");
				return;
			}

			// The frame sprite is set before the product check, so it matches the chosen offer
			// even when Activar returns early.
			ActualizarAspectoBoton();
			
			// Without loaded store prices the popup could not fill in its price, so nothing is
			// shown yet.
			if (!InAppsApi.GetInstance().IsProductosCargados())
			{
				Debug.Log("NO SE HAN OBTENIDO LOS PRECIOS DE LOS PRODUCTOS");
				return;
			}
			
			// Esperar a que se hayan cargado todos los datos de verificación del login
			if (zaltanix.osiris.almacen.GeneralConfig.loginCompletado)
			{
				// The cast drops the fraction, e.g. 1.9 days gives 1 and 0.99 days gives 0.
				int diasPasados = (int)GameConfig.GetFechaActual().Subtract(GetFechaUltimaOfertaEspecial(numOferta)).TotalDays;
				Debug.Log("FechaPrimerInicio: " + FechaPrimerInicio + ", GameConfig.GetFechaActual(): " + GameConfig.GetFechaActual());
				
				// Si ya ha pasado un día desde el primer inicio y estamos en la segunda sesión
				// O si ya ha pasado un día desde la última vez que se mostró el popup y estamos en la segunda sesión
				if (diasPasados >= 1 && SegundaSesion)
				{
					SegundaSesion = true;
					FechaPrimerInicio = GameConfig.GetFechaActual();
					// Stores now as the start of a new window, so the countdown runs a full day
					// from this moment.
					SetFechaUltimaOfertaEspecial(GameConfig.GetFechaActual(), numOferta);
					ActivarAhora();
					// A new window opens the popup at once, with the delayed close button of a
					// first activation.
					popupOfertaEspecial.Activar(numOferta);
				}
				else if (diasPasados < 1)
				{
					// Inside a running window only the button comes back. If a day or more has
					// passed and SegundaSesion is false, neither branch runs and the button stays
					// hidden.
					ActivarAhora();
					// The popup was already seen in this window, so reopening it shows the close
					// button without delay.
					popupOfertaEspecial.MarcarComoActivado();
				}
			}
		}
		
		/// <summary>
		/// Actualiza el aspecto visual del botón.
		/// </summary>
		private void ActualizarAspectoBoton()
		{
			// Sprite names follow the offer number, e.g. "boton_oferta_2"; the atlas needs one
			// sprite per offer.
			marco.spriteName = "boton_oferta_" + numOferta;
		}
		
		/// <summary>
		/// Activa visualmente el botón ahora
		/// </summary>
		private void ActivarAhora()
		{
			estaMostrandose = true;
			gameObject.SetActive(true);
			oContenedor.SetActive(true);
			// Started by name so that Desactivar can stop it with StopCoroutine(string).
			StartCoroutine("RefrescarTiempoRestante");
		}
		
		/// <summary>
		/// Refresca el tiempo restante que queda para que se acabe la oferta,
		/// usando un formato con días.
		/// </summary>
		/// <returns>El tiempo restante.</returns>
		private IEnumerator RefrescarTiempoRestante()
		{
			// The window start is read once. Each frame compares the current time against it.
			DateTime fechaUltimaOfertaEspecial = GetFechaUltimaOfertaEspecial(numOferta);
			TimeSpan tiempoTranscurrido = GameConfig.GetFechaActual().Subtract(fechaUltimaOfertaEspecial);
			
			// El tiempo durante el cual estará activo el botón en total
			TimeSpan tiempoDia = new TimeSpan(1, 0, 0, 0);
			
			// El tiempo restante para que se oculte el botón
			TimeSpan tiempoRestante = tiempoDia - tiempoTranscurrido;
			
			// Runs once per frame until the one-day window from the stored date has passed.
			while (tiempoRestante.TotalSeconds > 0)
			{
				// Sumar para redondear al alza en horas y en minutos, se hace así en vez
				// de con MathfX.CeilToInt() porque así el redondeo es para arriba si falta algo y para abajo
				// cuando tiene que subir, así es más exacto.
				if (tiempoRestante.TotalHours > 1 && tiempoRestante.TotalHours <= 23)
				{
					// From just over 1 hour up to 23 hours, one hour is added for display only.
					// The value is recomputed after the yield, so the additions never build up.
					tiempoRestante = tiempoRestante.Add(new TimeSpan(1, 0, 0));
				}
				else if (tiempoRestante.TotalMinutes >= 0) // El componente de los segundos es despreciable para redondear cuando queda poco tiempo
				{
					// Below that range, one minute is added so the last seconds still show a whole
					// minute.
					tiempoRestante = tiempoRestante.Add(new TimeSpan(0, 1, 0));
				}
			
				textoTiempoRestante.text = zaltanix.util.MiscExtra.CalcularTextoTiempoRestanteSimpleSinDias(tiempoRestante);
				
				yield return null;
				
				tiempoTranscurrido = GameConfig.GetFechaActual().Subtract(fechaUltimaOfertaEspecial);
				tiempoRestante = tiempoDia - tiempoTranscurrido;
			}
			
			// The loop ends once the time is up, so the label is set to zero before the button
			// hides.
			textoTiempoRestante.text = "0M";
			
			// The button hides itself when the day runs out. A new window starts only through
			// Activar.
			Desactivar();
		}
		
		/// <summary>
		/// Desactiva visualmente el botón.
		/// </summary>
		public void Desactivar()
		{
			estaMostrandose = false;
			gameObject.SetActive(false);
			oContenedor.SetActive(false);
			// Stops the countdown by the name it was started with, so a hidden button never keeps
			// updating the label.
			StopCoroutine("RefrescarTiempoRestante");
		}
		
		/// <summary>
		/// Muestra el popup de la oferta si es que está activo.
		/// </summary>
		public void Mostrar()
		{
			Debug.Log("Mostrar");
			// Si está mostrándose el tutorial o no se está mostrando la oferta, no hacer nada.
			if (TutorialControlador.Instance.EstaMostrandose || !estaMostrandose) return;
			
			popupOfertaEspecial.Activar(numOferta);
		}
		
		#endregion
	}
}
