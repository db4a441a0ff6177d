/*
 * Rewarded-video button that allows one view per calendar day, with the count and the last reset
 * date kept in PlayerPrefs. OnEnable resets the count when the day has changed, then hides the
 * button if a video was already watched today. Otherwise it starts Refrescar, which hides the
 * button once the video controller reports its maximum. MostrarVideo starts a watcher that waits
 * for VideoAdControlador's own counter to change, then hides the button and sends analytics.
 * OnVideoMostrado raises the daily count and reports failures.
 */
using System;
using System.Collections;
using zaltanix.osiris.almacen;
using UnityEngine;

namespace zaltanix.osiris.gestion
{
    public class BotonVideo : zaltanix.util.MonoBehaviour
	{	
		private const string KEY_VIDEOS_VISTOS = "BotonVideo_VideosVistos";
		private const string KEY_FECHA_ULTIMO_REINICIO_VIDEOS_VISTOS = "BotonVideo_FechaUltimoReinicioVideosVistos";
	
		public PopupEspera popupEspera;
		
		private int videosVistosPrevio;
		
		/// <summary>
		/// Daily count persisted across sessions; it defaults to 0 when the key is absent.
		/// </summary>
		public int VideosVistos{
			get { return PlayerPrefs.GetInt(KEY_VIDEOS_VISTOS, 0); }
			set { PlayerPrefs.SetInt(KEY_VIDEOS_VISTOS, value); }
		}
		
		/// <summary>
		/// On first read the getter stores the current date, so a fresh install starts its day
		/// counter at once. The stored string is parsed with the same pattern the setter writes,
		/// using the current culture.
		/// </summary>
		private DateTime FechaUltimoReinicioVideosVistos{
			get {
				if(!PlayerPrefs.HasKey(KEY_FECHA_ULTIMO_REINICIO_VIDEOS_VISTOS)){
					FechaUltimoReinicioVideosVistos = GameConfig.GetFechaActual();
				}
				return DateTime.ParseExact(PlayerPrefs.GetString(KEY_FECHA_ULTIMO_REINICIO_VIDEOS_VISTOS), "dd-MM-yyyy H:mm:ss", null);
			}
			
			set {
				PlayerPrefs.SetString(KEY_FECHA_ULTIMO_REINICIO_VIDEOS_VISTOS, value.ToString("dd-MM-yyyy H:mm:ss"));
			}
		}
		
		private void OnEnable()
		{
			AnalyticsApi.GetInstance().TrackVideo();
			
			DateTime fechaActual = GameConfig.GetFechaActual();
			// Comparing both day-of-year and year catches every calendar-day change. For example,
			// 31 Dec and 1 Jan share neither value, while 1 Jan of two different years differ in
			// year only.
			if(FechaUltimoReinicioVideosVistos.DayOfYear != fechaActual.DayOfYear || FechaUltimoReinicioVideosVistos.Year != fechaActual.Year) {
				FechaUltimoReinicioVideosVistos = GameConfig.GetFechaActual();
				VideosVistos = 0;
			}
			
			// Any count above zero hides the button, which limits it to one view per day.
			if (this.VideosVistos > 0){
				this.gameObject.SetActive(false);
				return;
			}
			
			StartCoroutine("Refrescar");
		}
		
        public void Activar(){
            this.gameObject.SetActive(true);
        }

        public void Desactivar(){
            this.gameObject.SetActive(false);
        }
		
		public void MostrarVideo(){
			Debug.Log("BotonVideo::MostrarVideo");
			
			if (TutorialControlador.Instance.EstaMostrandose) {
				return;
			}
			
			// Started before the ad is shown so that the watcher captures the controller's count
			// from before the video.
			StartCoroutine("EsperaYTrackeaVideoVisto");
			VideoAdControlador.GetInstance().SetRecompensaControlador(InicializacionGestion.GetInstance().videoAdRecompensaControlador);
			VideoAdControlador.GetInstance().MostrarVideo(OnVideoMostrado);
			
			// Stopped so that Refrescar cannot hide the button independently while a video is in
			// progress.
			StopCoroutine("Refrescar");
		}
		
		private IEnumerator EsperaYTrackeaVideoVisto(){

			videosVistosPrevio = VideoAdControlador.GetInstance().VideosVistos;			
			// Polls every 0.1 s until the controller's count differs from the value captured at
			// start.
			while(VideoAdControlador.GetInstance().VideosVistos == videosVistosPrevio){					
				yield return new WaitForSeconds(0.1f);
			}
			
			Desactivar();
			AnalyticsApi.GetInstance().TrackVideoVisto("BUILDER");
		}
		
		private IEnumerator Refrescar(){
			while (!VideoAdControlador.GetInstance().IsMaxVideosVistosAlcanzado()){
				yield return new WaitForSeconds(0.1f);
			}
			Desactivar();
		}
		
		private void OnVideoMostrado(bool _exito){
			// The count rises even when _exito is false, so a failed attempt also uses up the
			// day's view.
			VideosVistos++;
			
			if(!_exito){
				this.popupEspera.ActivarError(Language.Get("OT_VIDEO_AD_FAILED_ERROR", "OTROS"), true);
				Desactivar();
			}
		}
	}
}
