/*
 * Draws one achievement slot in the achievements grid and plays its collect animation. Activar
 * binds a Logro and shows one of three states: collected, completed but not yet collected (collect
 * button), or in progress (progress bar and greyed frame). Cobrar asks Logros to collect the
 * reward. On failure it shakes and tints the collect button with an error sound. On success it
 * refreshes the tier buttons through the static popupLogros, then starts two coroutines.
 * AnimarCobroLogro turns six embers row by row from fixed starting angles to the prefab's own
 * angles and ends in the collected pose. AnimarEfectoMagia fires a screen flash after a delay.
 */
using System;
using UnityEngine;
using zaltanix.util;
using zaltanix.osiris.estadisticas;

namespace zaltanix.osiris.gestion
{
	public class WidgetLogro : zaltanix.util.MonoBehaviour
	{
		
		/// <summary>
		/// These are the embers' angles in the pending pose. Each left/right pair sums to 360
		/// (200/160, 215/145, 230/130), so the left ember mirrors the right one and one speed per
		/// row serves both.
		/// </summary>
		private const float ANGULO_INICIAL_ASCUA_ARRIBA_IZQUIERDA = 200f;
		private const float ANGULO_INICIAL_ASCUA_ARRIBA_DERECHA = 160f;
		private const float ANGULO_INICIAL_ASCUA_CENTRO_IZQUIERDA = 215f;
		private const float ANGULO_INICIAL_ASCUA_CENTRO_DERECHA = 145f;
		private const float ANGULO_INICIAL_ASCUA_ABAJO_IZQUIERDA = 230f;
		private const float ANGULO_INICIAL_ASCUA_ABAJO_DERECHA = 130f;
				
		/// <summary>
		/// Seconds each ember row spends rotating during the collect animation.
		/// </summary>
		public float segundosRotacionAscua;
		/// <summary>
		/// Delay between the start of one ember row and the next.
		/// </summary>
		public float segundosRetardoEntreAscuas;
		/// <summary>
		/// Delay from a successful collect to the screen flash.
		/// </summary>
		public float segundosHastaEfectoMagia;

		public TweenPosition tweenPositionBotonCobrar;
		public TweenColor tweenColorMarcoBotonCobrar;
		public TweenColor tweenColorTextoBotonCobrar;
		public TweenColor tweenColorIconoBotonCobrar;
		
		public Transform ascuaArribaIzquierda;
		public Transform ascuaArribaDerecha;
		public Transform ascuaCentroIzquierda;
		public Transform ascuaCentroDerecha;
		public Transform ascuaAbajoIzquierda;
		public Transform ascuaAbajoDerecha;
		public TweenScale tweenChapa;		

		public TweenPosition tweenPositionEstandarte;

		public TweenScale tweenScaleEstandarte;


		public GameObject oEfectoBloqueado;
		public GameObject oIndicadorRecompensa;
		
		public UILabel textoRecompensaIndicadorRecompensa;
		public UISprite iconoRecompensaIndicadorRecompensa;
		
		public TweenScale tweenScaleBotonCobrar;
		public UILabel textoRecompensaBotonCobrar;
		public UISprite iconoRecompensaBotonCobrar;
		
		public UISprite iconoLogro;
		public UISprite marcoChapa;
		public UISlider barraProgreso;
		public UILabel textoNombre;
		
		
		/// <summary>
		/// These final angles are read from the prefab's pose on the first Activar.
		/// MostrarComoCobrado snaps to them, and AnimarCobroLogro steers towards them.
		/// </summary>
		private float anguloFinalAscuaArribaIzquierda;
		private float anguloFinalAscuaArribaDerecha;
		private float anguloFinalAscuaCentroIzquierda;
		private float anguloFinalAscuaCentroDerecha;
		private float anguloFinalAscuaAbajoIzquierda;
		private float anguloFinalAscuaAbajoDerecha;
		
		private TweenAlpha tweenAlphaFlash;
		
		private Logro logro;
		
		/// <summary>
		/// One reference shared by every widget. PopupLogros sets it in Activar and clears it in
		/// OnDestroy, so it is null outside that window.
		/// </summary>
		public static PopupLogros popupLogros;
		
		private bool inicializado = false;
		
		
		
		
		/// <summary>
		/// The pending pose puts embers at the starting angles and the banner and badge at their
		/// tween start values, rewinds the error tweens, and hides the embers.
		/// </summary>
		private void MostrarComoPendiente()
		{
			ascuaArribaIzquierda.localRotation = Quaternion.Euler(0,0,ANGULO_INICIAL_ASCUA_ARRIBA_IZQUIERDA);
			ascuaArribaDerecha.localRotation = Quaternion.Euler(0,0,ANGULO_INICIAL_ASCUA_ARRIBA_DERECHA);
			ascuaCentroIzquierda.localRotation = Quaternion.Euler(0,0,ANGULO_INICIAL_ASCUA_CENTRO_IZQUIERDA);
			ascuaCentroDerecha.localRotation = Quaternion.Euler(0,0,ANGULO_INICIAL_ASCUA_CENTRO_DERECHA);
			ascuaAbajoIzquierda.localRotation = Quaternion.Euler(0,0,ANGULO_INICIAL_ASCUA_ABAJO_IZQUIERDA);
			ascuaAbajoDerecha.localRotation = Quaternion.Euler(0,0,ANGULO_INICIAL_ASCUA_ABAJO_DERECHA);
			
			tweenPositionEstandarte.Stop();
			tweenPositionEstandarte.cachedTransform.localPosition = tweenPositionEstandarte.from;
			
			tweenChapa.Stop();
			tweenChapa.cachedTransform.localScale = tweenChapa.from;
			
			
			// ResetToBeginning followed by Stop leaves each error tween at its start value instead
			// of frozen mid-animation.
			tweenPositionBotonCobrar.ResetToBeginning();
			tweenPositionBotonCobrar.Stop();
			
			tweenColorIconoBotonCobrar.ResetToBeginning();
			tweenColorIconoBotonCobrar.Stop();
			
			tweenColorMarcoBotonCobrar.ResetToBeginning();
			tweenColorMarcoBotonCobrar.Stop();
			
			tweenColorTextoBotonCobrar.ResetToBeginning();
			tweenColorTextoBotonCobrar.Stop();
			
			ToggleAscuas(false);
		}
		
		/// <summary>
		/// The collected pose puts embers at the captured final angles, the banner at its tween end
		/// position and the badge at its start scale, and shows the embers.
		/// </summary>
		private void MostrarComoCobrado()
		{
			ascuaArribaIzquierda.localRotation = Quaternion.Euler(0,0,anguloFinalAscuaArribaIzquierda);
			ascuaArribaDerecha.localRotation = Quaternion.Euler(0,0,anguloFinalAscuaArribaDerecha);
			ascuaCentroIzquierda.localRotation = Quaternion.Euler(0,0,anguloFinalAscuaCentroIzquierda);
			ascuaCentroDerecha.localRotation = Quaternion.Euler(0,0,anguloFinalAscuaCentroDerecha);
			ascuaAbajoIzquierda.localRotation = Quaternion.Euler(0,0,anguloFinalAscuaAbajoIzquierda);
			ascuaAbajoDerecha.localRotation = Quaternion.Euler(0,0,anguloFinalAscuaAbajoDerecha);
			
			
			tweenPositionEstandarte.Stop();
			tweenPositionEstandarte.cachedTransform.localPosition = tweenPositionEstandarte.to;
			
			tweenChapa.Stop();
			// The badge uses from in both poses, so its scale tween ends back at its starting
			// size.
			tweenChapa.cachedTransform.localScale = tweenChapa.from;
			
			
			ToggleAscuas(true);
		}
		
		private void ToggleAscuas(bool enable)
		{
			ascuaArribaIzquierda.gameObject.SetActive(enable);
			ascuaArribaDerecha.gameObject.SetActive(enable);
			ascuaCentroIzquierda.gameObject.SetActive(enable);
			ascuaCentroDerecha.gameObject.SetActive(enable);
			ascuaAbajoIzquierda.gameObject.SetActive(enable);
			ascuaAbajoDerecha.gameObject.SetActive(enable);
		}
		
		
		public void MostrarInfo()
		{
			Debug.Log("MostrarInfo");
			
			// Mostramos los detalles del logro
			popupLogros.SeleccionarLogro(this, logro);
		}
		
		public void Cobrar()
		{
			Debug.Log("Cobrar");
			
			// Comprobamos que el logro está completado y que todavía no ha sido cobrado antes de proceder, por si acaso
			if(logro.completado == true && logro.cobrado == false)
			{
				// Otherwise Cobrar does nothing.
				CobrarLogro();
			}
		}
		
		private void CobrarLogro()
		{
			// A false result plays the error effect and sound and leaves the widget's state
			// untouched.
			bool logroCobrado = Logros.GetInstance().CobrarLogro(logro);
			
			if(logroCobrado == false){
				// Si no se ha podido cobrar el logro, mostramos un pequeño efecto de error
				
				tweenPositionBotonCobrar.ResetToBeginning();
				tweenPositionBotonCobrar.PlayForward();
				
				tweenColorIconoBotonCobrar.ResetToBeginning();
				tweenColorIconoBotonCobrar.PlayForward();
				
				tweenColorMarcoBotonCobrar.ResetToBeginning();
				tweenColorMarcoBotonCobrar.PlayForward();
				
				tweenColorTextoBotonCobrar.ResetToBeginning();
				tweenColorTextoBotonCobrar.PlayForward();
				
				
				AudioCollection._instance.Play("gui_error");
				return;
			}
			
			
			// Refrescamos los indicadores de los potenciales tiers en la pantalla de logros
			AudioCollection._instance.Play("gold_get");
			// This runs only after a successful collect, so the tier buttons' notifications
			// reflect the new state.
			popupLogros.RefrescarBotonesTiers();
			
			
			// Both coroutines are started by name. The StopCoroutine call in Activar can cancel
			// AnimarCobroLogro, while the flash coroutine runs on its own.
			StartCoroutine("AnimarCobroLogro");
			StartCoroutine("AnimarEfectoMagia");
		}
		
		private System.Collections.IEnumerator AnimarEfectoMagia()
		{
			yield return new WaitForSeconds(segundosHastaEfectoMagia);
			
			// Hacemos un pequeño flash llamativo en la pantalla para detonar el efecto de magia			
			tweenAlphaFlash.ResetToBeginning();
			tweenAlphaFlash.PlayForward();
		}
		
		
		private System.Collections.IEnumerator AnimarCobroLogro()
		{
			// MostrarComoPendiente hides the embers, so ToggleAscuas(true) shows them again at
			// their starting angles.
			MostrarComoPendiente();
			ToggleAscuas(true);
			
			tweenScaleBotonCobrar.ResetToBeginning();
			tweenScaleBotonCobrar.PlayForward();
			
			tweenPositionEstandarte.ResetToBeginning();
			tweenPositionEstandarte.PlayForward();
			
			tweenScaleEstandarte.ResetToBeginning();
			tweenScaleEstandarte.PlayForward();
			
			tweenChapa.ResetToBeginning();
			tweenChapa.PlayForward();
			
			
			float tiempoTranscurrido = 0;
			// For example, with a delay of 0.2 and a rotation of 1.0, the total is 1.4. The top
			// row turns from 0 to 1.0, the centre from 0.2 to 1.2 and the bottom from 0.4 to 1.4.
			float tiempoTotal = segundosRetardoEntreAscuas * 2 + segundosRotacionAscua;
			
			// The top and centre rows go the long way round. If the right top ember's final angle
			// were 40, then |40-160| = 120 and the ember turns 240 degrees forward, from 160 to
			// 400, which is 40.
			float velocidadRotacionAscuaArriba = (360 - Mathf.Abs(anguloFinalAscuaArribaDerecha - ANGULO_INICIAL_ASCUA_ARRIBA_DERECHA)) / segundosRotacionAscua;
			float velocidadRotacionAscuaCentro = (360 - Mathf.Abs(anguloFinalAscuaCentroDerecha - ANGULO_INICIAL_ASCUA_CENTRO_DERECHA)) / segundosRotacionAscua;
			// The bottom row turns only the direct difference between start and final angle.
			float velocidadRotacionAscuaAbajo = Mathf.Abs(anguloFinalAscuaAbajoDerecha - ANGULO_INICIAL_ASCUA_ABAJO_DERECHA) / segundosRotacionAscua;
			
			// Rotation is summed from per-frame deltaTime steps, so the final angle is
			// approximate; MostrarComoCobrado then snaps to the exact values.
			while(tiempoTranscurrido < tiempoTotal){
				
				// Rotaciones parte arriba del estandarte
				if(tiempoTranscurrido < segundosRotacionAscua){
					ascuaArribaIzquierda.Rotate(Vector3.back * velocidadRotacionAscuaArriba * Time.deltaTime);
					ascuaArribaDerecha.Rotate(Vector3.forward * velocidadRotacionAscuaArriba * Time.deltaTime);
				}
				
				
				// Rotaciones parte centro del estandarte
				if(tiempoTranscurrido >= segundosRetardoEntreAscuas &&  tiempoTranscurrido < segundosRetardoEntreAscuas + segundosRotacionAscua){
					ascuaCentroIzquierda.Rotate(Vector3.back * velocidadRotacionAscuaCentro * Time.deltaTime);
					ascuaCentroDerecha.Rotate(Vector3.forward * velocidadRotacionAscuaCentro * Time.deltaTime);
				}
				
				
				// Rotaciones parte abajo del estandarte
				if(tiempoTranscurrido >= segundosRetardoEntreAscuas * 2){
					// The bottom window has no upper bound of its own; it ends with the loop at
					// tiempoTotal, which gives it exactly segundosRotacionAscua seconds.
					ascuaAbajoIzquierda.Rotate(Vector3.back * velocidadRotacionAscuaAbajo * Time.deltaTime);
					ascuaAbajoDerecha.Rotate(Vector3.forward * velocidadRotacionAscuaAbajo * Time.deltaTime);
				}
				
				
				tiempoTranscurrido += Time.deltaTime;
				yield return null;
			}
			
			
			MostrarComoCobrado();
		}
		
		
		public void Activar(Logro nuevoLogro)
		{
			logro = nuevoLogro;
			
			if(inicializado == false)
			{
				inicializado = true;
				
				// The final angles must be captured before MostrarComoPendiente first overwrites
				// the rotations, which is why this block comes before the state is chosen.
				anguloFinalAscuaArribaIzquierda = ascuaArribaIzquierda.localRotation.eulerAngles.z;
				anguloFinalAscuaArribaDerecha = ascuaArribaDerecha.localRotation.eulerAngles.z;
				anguloFinalAscuaCentroIzquierda = ascuaCentroIzquierda.localRotation.eulerAngles.z;
				anguloFinalAscuaCentroDerecha = ascuaCentroDerecha.localRotation.eulerAngles.z;
				anguloFinalAscuaAbajoIzquierda = ascuaAbajoIzquierda.localRotation.eulerAngles.z;
				anguloFinalAscuaAbajoDerecha = ascuaAbajoDerecha.localRotation.eulerAngles.z;
				
				// The flash is looked up by name once per widget and reused on every collect.
				tweenAlphaFlash = GameObject.Find("FlashGeneral").GetComponent<TweenAlpha>();
			}
			
			
			textoRecompensaIndicadorRecompensa.text = textoRecompensaBotonCobrar.text = logro.Recompensa.ToString();			
			iconoRecompensaBotonCobrar.spriteName = iconoRecompensaIndicadorRecompensa.spriteName = logro.IconoRecompensa;
			
			
			textoNombre.text = Language.Get("LOGRO_"+logro.Id+"_TITLE","LOGROS").ToUpper();
			
			
			
			
			// Widgets are rebound as tiers change, so an unfinished collect animation must not
			// finish onto the newly bound achievement.
			StopCoroutine("AnimarCobroLogro");
			
			// Si el logro ya está cobrado, lo mostramos con todo al final de la animación
			if(logro.cobrado == true)
			{
				// A collected achievement gets the final pose with no button, bar or reward
				// indicator.
				MostrarComoCobrado();
				oIndicadorRecompensa.SetActive(false);
				tweenScaleBotonCobrar.gameObject.SetActive(false);
				barraProgreso.gameObject.SetActive(false);
				marcoChapa.spriteName = "marco_logro_oro";
				oEfectoBloqueado.SetActive(false);
			}
			else
			{
				MostrarComoPendiente();
				
				// Completed but not collected: the collect button is shown at its start scale,
				// ready for Cobrar.
				if(logro.completado == true){
					oIndicadorRecompensa.SetActive(false);
					
					tweenScaleBotonCobrar.Stop();
					tweenScaleBotonCobrar.cachedTransform.localScale = tweenScaleBotonCobrar.from;
					tweenScaleBotonCobrar.gameObject.SetActive(true);
					
					barraProgreso.gameObject.SetActive(false);
					marcoChapa.spriteName = "marco_logro_oro";
					oEfectoBloqueado.SetActive(false);
					
				}
				else{				
					// In progress: the reward indicator, the progress bar filled from
					// PorcentajeCompletado, and the grey, locked-looking frame.
					oIndicadorRecompensa.SetActive(true);
					
					tweenScaleBotonCobrar.gameObject.SetActive(false);
					
					barraProgreso.value = logro.PorcentajeCompletado;
					barraProgreso.gameObject.SetActive(true);
					marcoChapa.spriteName = "marco_logro_oro_gris";
					oEfectoBloqueado.SetActive(true);
				}
				
				
			}
			gameObject.SetActive(true);

		}
		
		/// <summary>
		/// PopupLogros.CambiarTier calls this for the slots left over after filling the tier's
		/// achievements.
		/// </summary>
		public void Desactivar()
		{
			gameObject.SetActive(false);
		}
	}
}
