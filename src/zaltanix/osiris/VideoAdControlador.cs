/*
 * Runs the rewarded-video flow on a single scene instance: it caps videos per calendar day using
 * counters kept in PlayerPrefs, preloads and shows a fullscreen ad through FlurryApi, and answers
 * Flurry's events through two stored callbacks. The caller must hand over a reward controller with
 * SetRecompensaControlador before each video. When a video finishes, that controller's two
 * coroutines run: DarRecompensaVideo grants or animates the reward in the client, and
 * PedirRecompensaVideo reports it to the server. If the report fails, a retry alert is shown.
 * Three reward controllers are defined: cups, premium gems, and gold plus stone.
 */
using System;
using System.Collections;

using UnityEngine;
using zaltanix.util;

namespace zaltanix.osiris
{
	public class VideoAdControlador : zaltanix.util.MonoBehaviour
	{
		#region Constantes
		private const string AD_SPACE_IOS = "EoS - iOS Ad Space (CSR)";
		private const string AD_SPACE_ANDROID = "EoS - Android Ad Space (CSR)";
		/// <summary>
		/// Daily cap. IsMaxVideosVistosAlcanzado reports the limit once VideosVistos reaches this
		/// value, so the tenth finished video is the last one allowed that day.
		/// </summary>
		private const int MAX_VIDEOS_VISTOS = 10;

		private const string KEY_VIDEOS_VISTOS = "VideoAdControlador_VideosVistos";
		private const string KEY_FECHA_ULTIMO_REINICIO_VIDEOS_VISTOS = "VideoAdControlador_FechaUltimoReinicioVideosVistos";
		#endregion

		#region Variables de clase
		private static VideoAdControlador instance;
		#endregion

		#region Variables publicas
		/// <summary>
		/// Kept in PlayerPrefs rather than a field, so the daily count survives restarts. It is
		/// reset only by IsMaxVideosVistosAlcanzado when the day changes.
		/// </summary>
		public int VideosVistos
		{
			get { return PlayerPrefs.GetInt(KEY_VIDEOS_VISTOS, 0); }
			set { PlayerPrefs.SetInt(KEY_VIDEOS_VISTOS, value); }
		}
		#endregion

		#region Variables privadas
		private bool flurryAdsInicializado;

		private VideoAdRecompensaControlador recompensaControlador;
		private OnAnuncioRecibido callbackAnuncioRecibido;
		private OnAnuncioRecibido callbackAnuncioMostrado;

		private bool mostrandoVideo;
		private bool videoPrecargado;
		#endregion

		#region Propiedades
		/// <summary>
		/// Stored as text in the fixed pattern day-month-year hour:minutes:seconds. Reading it when
		/// no value is saved first writes the current game date, so the getter never parses a
		/// missing key. Setter and getter must keep the same pattern string, or ParseExact throws.
		/// </summary>
		private DateTime FechaUltimoReinicioVideosVistos
		{
			get
			{
				if (!PlayerPrefs.HasKey(KEY_FECHA_ULTIMO_REINICIO_VIDEOS_VISTOS))
				{
					FechaUltimoReinicioVideosVistos = GameConfig.GetFechaActual();
				}
				return DateTime.ParseExact(PlayerPrefs.GetString(KEY_FECHA_ULTIMO_REINICIO_VIDEOS_VISTOS), "dd-MM-yyyy H:mm:ss", null);
			}
			set { PlayerPrefs.SetString(KEY_FECHA_ULTIMO_REINICIO_VIDEOS_VISTOS, value.ToString("dd-MM-yyyy H:mm:ss")); }
		}
		#endregion

		#region Metodos de clase
		public static VideoAdControlador GetInstance()
		{
			return instance;
		}
		#endregion

		#region Metodos
		/// <summary>
		/// Only the first instance to wake registers as the singleton. Later ones are ignored by
		/// GetInstance.
		/// </summary>
		private void Awake()
		{
			if (instance == null)
			{
				instance = this;
			}
		}

		private void Destroy()
		{
			if (instance == this)
			{
				instance = null;
			}
		}

		/// <summary>
		/// Compares both day-of-year and year, so the same day number in a different year still
		/// counts as a new day. For example, with 10 videos stored from an earlier day, the counter
		/// drops to 0 and this returns false. With 10 videos already today, it returns true and
		/// logs the analytics event.
		/// </summary>
		public bool IsMaxVideosVistosAlcanzado()
		{
			DateTime now = GameConfig.GetFechaActual();

			if (FechaUltimoReinicioVideosVistos.DayOfYear != now.DayOfYear || FechaUltimoReinicioVideosVistos.Year != now.Year)
			{
				FechaUltimoReinicioVideosVistos = GameConfig.GetFechaActual();
				VideosVistos = 0;
			}

			bool max = VideosVistos >= MAX_VIDEOS_VISTOS;
			if (max)
			{
				AnalyticsApi.GetInstance().TrackVideoImposibleMaximo();
			}
			return max;
		}

		public void SetRecompensaControlador(VideoAdRecompensaControlador _recompensaControlador)
		{
			recompensaControlador = _recompensaControlador;
		}

		private void InicializarFlurry()
		{
			FlurryApi.GetInstance().spaceDidReceiveAdEvent += spaceDidReceiveAdEvent;
			FlurryApi.GetInstance().spaceDidFailToReceiveAdEvent += spaceDidFailToReceiveAdEvent;
			FlurryApi.GetInstance().videoDidFinishEvent += videoDidFinishEvent;
			FlurryApi.GetInstance().spaceDidDismissEvent += spaceDidDismissAdEvent;
			FlurryApi.GetInstance().spaceDidFailToRenderEvent += spaceDidFailToRenderEvent;
		}

		/// <summary>
		/// Subscribes to the Flurry events only on the first call, so handlers are not added twice.
		/// At the daily limit it reports failure to the callback synchronously and fetches nothing.
		/// Otherwise the outcome arrives later through spaceDidReceiveAdEvent or
		/// spaceDidFailToReceiveAdEvent.
		/// </summary>
		public void PrecargarVideo(OnAnuncioRecibido _callbackAnuncioRecibido)
		{
			Debug.Log("VideoAdControlador::SolicitarVideo");
			if (!flurryAdsInicializado)
			{
				flurryAdsInicializado = true;
				InicializarFlurry();
			}

			callbackAnuncioRecibido = _callbackAnuncioRecibido;

			if (IsMaxVideosVistosAlcanzado())
			{
				if (callbackAnuncioRecibido != null)
				{
					callbackAnuncioRecibido.Invoke(false);
				}
				return;
			}

			FlurryApi.GetInstance().fetchAdForSpace(AD_SPACE_ANDROID, FlurryApi.FlurryApiAdSize.Fullscreen);
		}

		/// <summary>
		/// Ignores calls while a show is pending. If an ad is already loaded it displays at once.
		/// Otherwise it preloads with DoMostrarVideo as the receive callback, so the ad is
		/// displayed as soon as it arrives. If the limit is hit, DoMostrarVideo(false) forwards the
		/// failure to the show callback.
		/// </summary>
		public void MostrarVideo(OnAnuncioRecibido _callbackAnuncioMostrado = null)
		{
			Debug.Log("VideoAdControlador::MostrarVideo");
			if (mostrandoVideo)
				return;

			callbackAnuncioMostrado = _callbackAnuncioMostrado;
			mostrandoVideo = true;

			if (videoPrecargado)
			{
				DoMostrarVideo(true);
			}
			else
			{
				PrecargarVideo(DoMostrarVideo);
			}
		}

		/// <summary>
		/// Clears mostrandoVideo before invoking the callback. Delegate inequality holds whenever
		/// the stored callback is not this instance's DoMostrarVideo, so the pop-up analytics event
		/// is tracked only for plain preloads, not for a preload started by MostrarVideo.
		/// </summary>
		private void spaceDidReceiveAdEvent(string space)
		{
			Debug.Log("VideoAdControlador::spaceDidReceiveAdEvent: " + space);
			mostrandoVideo = false;
			videoPrecargado = true;

			if (callbackAnuncioRecibido != null)
			{
				if (callbackAnuncioRecibido != new OnAnuncioRecibido(DoMostrarVideo))
				{
					AnalyticsApi.GetInstance().TrackVideoPosiblePopUp();
				}
				callbackAnuncioRecibido.Invoke(true);
			}
		}

		/// <summary>
		/// Marks the preloaded ad as consumed before asking Flurry to display it. It also flags
		/// InicializacionGestion, when that instance exists, so that leaving for the ad does not
		/// restart the scene on return.
		/// </summary>
		private void DoMostrarVideo(bool _exito)
		{
			mostrandoVideo = false;
			if (!_exito)
			{
				if (callbackAnuncioMostrado != null)
				{
					callbackAnuncioMostrado.Invoke(false);
				}
				return;
			}

			videoPrecargado = false;

			if (osiris.gestion.InicializacionGestion.GetInstance() != null)
			{
				osiris.gestion.InicializacionGestion.GetInstance().noReiniciarAlVolver = true;
			}
			FlurryApi.GetInstance().displayAdForSpace(AD_SPACE_ANDROID, FlurryApi.FlurryApiAdSize.Fullscreen);
		}

		/// <summary>
		/// Chooses which callback learns of the failure. A pending MostrarVideo gets it through
		/// callbackAnuncioMostrado, and a plain preload gets it through callbackAnuncioRecibido.
		/// </summary>
		private void spaceDidFailToReceiveAdEvent(string space)
		{
			Debug.Log("VideoAdControlador::spaceDidFailToReceiveAdEvent: " + space);
			videoPrecargado = false;

			AnalyticsApi.GetInstance().TrackVideoImposibleNoHay();

			if (mostrandoVideo)
			{
				mostrandoVideo = false;
				if (callbackAnuncioMostrado != null)
				{
					callbackAnuncioMostrado.Invoke(false);
				}
			}
			else
			{
				if (callbackAnuncioRecibido != null)
				{
					callbackAnuncioRecibido.Invoke(false);
				}
			}
		}

		//  Fired after the video has been completely viewed.
		private void videoDidFinishEvent(string space)
		{
			Debug.Log("VideoAdControlador::videoDidFinishEvent: " + space);

			VideosVistos++;

			StartCoroutine(recompensaControlador.DarRecompensaVideo());
			StartCoroutine(recompensaControlador.PedirRecompensaVideo());
			recompensaControlador = null;

			if (callbackAnuncioMostrado != null)
			{
				callbackAnuncioMostrado.Invoke(true);
			}
		}

		//  Fired when the ad is closed.
		private void spaceDidDismissAdEvent(string space)
		{
			Debug.Log("VideoAdControlador::spaceDidDismissAdEvent: " + space);
			videoPrecargado = false;
		}

		// fired when the ad fails to render
		private void spaceDidFailToRenderEvent(string space)
		{
			Debug.Log("VideoAdControlador::spaceDidFailToRenderEvent: " + space);
			if (callbackAnuncioMostrado != null)
			{
				callbackAnuncioMostrado.Invoke(false);
			}
		}
		#endregion

		#region Subclases y delegados
		/// <summary>
		/// Shared signature for the receive and show callbacks. The flag is true on success.
		/// </summary>
		public delegate void OnAnuncioRecibido(bool _exito);
		#endregion
	}


	/// <summary>
	/// Base for reward handlers. Subclasses grant the reward locally and then request it from the
	/// server, and a failed request can be retried through the native alert.
	/// </summary>
	public abstract class VideoAdRecompensaControlador : zaltanix.util.MonoBehaviour
	{
		public abstract IEnumerator DarRecompensaVideo();

		public abstract IEnumerator PedirRecompensaVideo();

		private void AgregarCallbackAlerta()
		{
			EtceteraAndroidManager.alertButtonClickedEvent += OnAlertaDesconexionPulsada;
		}

		/// <summary>
		/// Subscribes to the alert's button event before showing the alert, so the click is caught.
		/// The alert has only the retry button.
		/// </summary>
		protected void MostrarAlertaDesconexion()
		{
			AgregarCallbackAlerta();
			string title = Language.Get("OT_DESCONNECTION_ALERT_TITLE", "OTROS");
			string message = Language.Get("OT_DESCONNECTION_ALERT_MESSAGE", "OTROS");
			string retryButton = Language.Get("OT_DESCONNECTION_ALERT_RETRY_BUTTON", "OTROS");
			EtceteraAndroid.showAlert(title, message, retryButton);
		}

		private void LimpiarCallbackAlerta()
		{
			EtceteraAndroidManager.alertButtonClickedEvent -= OnAlertaDesconexionPulsada;
		}

		/// <summary>
		/// Unsubscribes first, so repeated alerts do not stack handlers. It then restarts the
		/// overridden PedirRecompensaVideo by name on this component.
		/// </summary>
		private void OnAlertaDesconexionPulsada(string texto)
		{
			LimpiarCallbackAlerta();
			StartCoroutine("PedirRecompensaVideo");
		}
	}


	public class VideoAdRecompensaControladorCopas : VideoAdRecompensaControlador
	{
		#region Variables de prefab
		private osiris.gestion.PopupTiendaGeneral popupTiendaGeneral;
		#endregion

		#region Variables privadas
		public int copas;
		#endregion

		#region Metodos
		/// <summary>
		/// Cups get no client-side grant. Only the server request below delivers them.
		/// </summary>
		public override IEnumerator DarRecompensaVideo()
		{
			yield break;
		}

		/// <summary>
		/// Sends the cup count as text. A transport failure (resultadoOk) and a logic failure
		/// (resultadoLogicoOk) are handled the same way: an error sound and the retry alert.
		/// </summary>
		public override IEnumerator PedirRecompensaVideo()
		{
			PeticionGeneral peticion = new PeticionGeneral(PeticionGeneral.PETICION_GENERAL_ACCION.VIDEO_RECUPERA_COPAS, copas.ToString());
			yield return StartCoroutine(peticion.WaitEjecucion());
			if (!peticion.resultadoOk)
			{
				Debug.Log("Fallo en el envio de la peticion para recibir la recompensa del video");
				AudioCollection._instance.Play("gui_error");
				MostrarAlertaDesconexion();
				yield break;
			}
			if (!peticion.resultadoLogicoOk)
			{
				Debug.Log("Fallo en el envio de la peticion para recibir la recompensa del video");
				AudioCollection._instance.Play("gui_error");
				MostrarAlertaDesconexion();
				yield break;
			}
		}
		#endregion
	}


	public class VideoAdRecompensaControladorGemas : VideoAdRecompensaControlador
	{
		#region Variables de prefab
		private osiris.gestion.PopupTiendaGeneral popupTiendaGeneral;
		#endregion

		#region Metodos
		/// <summary>
		/// Inside the management scene, it finds the shop popup on first use. It waits frame by
		/// frame until the extra widgets are loaded, and shows a wait popup only if they were not
		/// yet loaded. After a short delay it flies one gem icon from the premium-currency icon.
		/// The extra premium coin is added in both branches.
		/// </summary>
		public override IEnumerator DarRecompensaVideo()
		{
			if (osiris.gestion.InicializacionGestion.GetInstance() != null)
			{
				if (popupTiendaGeneral == null)
				{
					osiris.gestion.PopupEspera popupEspera = GameObject.Find("PopupEspera").GetComponent<osiris.gestion.PopupEspera>();
					bool primeraInicializacion = !osiris.gestion.InicializacionGestion.GetInstance().WidgetsAdicionalesCargados;
					if (primeraInicializacion)
					{
						popupEspera.ActivarEspera(Language.Get("GS_LOADING_CITY", "GESTION"));
					}
					while (!osiris.gestion.InicializacionGestion.GetInstance().WidgetsAdicionalesCargados)
					{
						yield return null;
					}
					if (primeraInicializacion)
					{
						popupEspera.Cerrar();
					}
					popupTiendaGeneral = GameObject.Find("PopupTiendaGeneral").GetComponent<osiris.gestion.PopupTiendaGeneral>();
				}
				yield return new WaitForSeconds(0.1f);
				Vector3 posicionOrigenIconos = osiris.gestion.InicializacionGestion.GetInstance().jugador.vista.iconoMonedaPremium.cachedTransform.position;
				popupTiendaGeneral.CrearIconosVoladoresSinLimite(1, osiris.gestion.EdificioModelo.Mina.NADA, posicionOrigenIconos, "icono_gema");
			}
			Usuario.GetInstance().MonedasPremium += 1;
		}

		public override IEnumerator PedirRecompensaVideo()
		{
			PeticionGeneral peticion = new PeticionGeneral(PeticionGeneral.PETICION_GENERAL_ACCION.VIDEO_RACHA_DIARIA, 1.ToString());
			yield return StartCoroutine(peticion.WaitEjecucion());
			if (!peticion.resultadoOk)
			{
				Debug.Log("Fallo en el envio de la peticion para recibir la recompensa del video");
				AudioCollection._instance.Play("gui_error");
				MostrarAlertaDesconexion();
				yield break;
			}
			if (!peticion.resultadoLogicoOk)
			{
				Debug.Log("Fallo en el envio de la peticion para recibir la recompensa del video");
				AudioCollection._instance.Play("gui_error");
				MostrarAlertaDesconexion();
				yield break;
			}
		}
		#endregion
	}


	public class VideoAdRecompensaControladorRecursos : VideoAdRecompensaControlador
	{
		#region Variables de prefab
		private osiris.gestion.PopupTiendaGeneral popupTiendaGeneral;
		#endregion

		#region Metodos
		public int recursosOro;
		public int recursosPiedra;

		/// <summary>
		/// The management-scene branch only spawns flying coin and stone icons, in the amounts
		/// given. Outside that scene, the gold and stone are added directly to the user.
		/// </summary>
		public override IEnumerator DarRecompensaVideo()
		{
			if (osiris.gestion.InicializacionGestion.GetInstance() != null)
			{
				if (popupTiendaGeneral == null)
				{
					osiris.gestion.PopupEspera popupEspera = GameObject.Find("PopupEspera").GetComponent<osiris.gestion.PopupEspera>();
					bool primeraInicializacion = !osiris.gestion.InicializacionGestion.GetInstance().WidgetsAdicionalesCargados;
					if (primeraInicializacion)
					{
						popupEspera.ActivarEspera(Language.Get("GS_LOADING_CITY", "GESTION"));
					}
					while (!osiris.gestion.InicializacionGestion.GetInstance().WidgetsAdicionalesCargados)
					{
						yield return null;
					}
					if (primeraInicializacion)
					{
						popupEspera.Cerrar();
					}
					popupTiendaGeneral = GameObject.Find("PopupTiendaGeneral").GetComponent<osiris.gestion.PopupTiendaGeneral>();
				}
				yield return new WaitForSeconds(0.1f);
				Vector3 posicionOrigenIconos = osiris.gestion.InicializacionGestion.GetInstance().jugador.vista.iconoMonedaPremium.cachedTransform.position;
				popupTiendaGeneral.CrearIconosVoladoresSinLimite(recursosOro, osiris.gestion.EdificioModelo.Mina.NADA, posicionOrigenIconos, "icono_moneda");
				popupTiendaGeneral.CrearIconosVoladoresSinLimite(recursosPiedra, osiris.gestion.EdificioModelo.Mina.NADA, posicionOrigenIconos, "icono_piedra");
			}
			else
			{
				Usuario.GetInstance().Monedas += recursosOro;
				Usuario.GetInstance().Piedras += recursosPiedra;
			}
		}

		/// <summary>
		/// Sends the gold and stone amounts as strings inside the loot request, with the same
		/// failure handling and retry alert as the other reward handlers.
		/// </summary>
		public override IEnumerator PedirRecompensaVideo()
		{
			PeticionSaqueos peticion = new PeticionSaqueos(PeticionSaqueos.PETICION_SAQUEOS_ACCION.VIDEO_EXTRA_SAQUEOS, string.Empty, string.Empty, string.Empty, string.Empty, recursosOro.ToString(), recursosPiedra.ToString(), string.Empty, string.Empty, "0", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, 1.ToString(), string.Empty);
			yield return StartCoroutine(peticion.WaitEjecucion());
			if (!peticion.resultadoOk)
			{
				Debug.Log("Fallo en el envio de la peticion para recibir la recompensa del video");
				AudioCollection._instance.Play("gui_error");
				MostrarAlertaDesconexion();
				yield break;
			}
			if (!peticion.resultadoLogicoOk)
			{
				Debug.Log("Fallo en el envio de la peticion para recibir la recompensa del video");
				AudioCollection._instance.Play("gui_error");
				MostrarAlertaDesconexion();
				yield break;
			}
		}
		#endregion
	}
}
