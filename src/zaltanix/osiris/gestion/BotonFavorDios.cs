/*
 * Drives one buy button for a god's favor. Activar fills the labels and shows the button as
 * buyable, with a click callback. Deshabilitar locks it, showing a requirement text and a
 * countdown to an end date. Pulsar forwards clicks to the callback only while the button is not
 * locked.
 */
using System;
using System.Collections;
using UnityEngine;
using zaltanix.util;


namespace zaltanix.osiris.gestion
{
	public class BotonFavorDios : zaltanix.util.MonoBehaviour
	{
		public UILabel textoNombre;
		public UILabel textoPrecio;
		public UILabel textoExplicacion;
		public UISprite iconoPack;
		public GameObject oIndicadorNombre;
		public GameObject oBotonComprar;
		
		// TIMER
		public UILabel textoTiempo;
		public WidgetExplicacionRequisitoMejorar explicacionRequisitoMejorar;
		
		// ESTADO VISTA
		public delegate void OnBotonClick();
		OnBotonClick onBotonClick;
		
		bool deshabilitado = false;
		bool refrescandoTiempo = false;
		
		public void Activar(string nombre, int precio, string explicacion, OnBotonClick callback)
		{
			this.textoNombre.text = nombre;
			this.textoPrecio.text = MiscExtra.CalcularPrecioConPuntos(precio);
			this.textoExplicacion.text = explicacion;
			this.onBotonClick = callback;
			
			deshabilitado = false;
			oBotonComprar.SetActive(true);
			oIndicadorNombre.SetActive(true);
			textoExplicacion.cachedGameObject.SetActive(true);
			explicacionRequisitoMejorar.Desactivar();
			textoTiempo.cachedGameObject.SetActive(false);
		}
		
		void OnDisable()
		{
			// Deactivating the object stops the countdown coroutine, so the flag is cleared to let
			// a later Deshabilitar start it again.
			refrescandoTiempo = false;
		}
		
		void OnDestroy()
		{
			onBotonClick = null;
		}
		
		public void Deshabilitar(string explicacionRequisito, DateTime fechaFin)
		{
			deshabilitado = true;
			oBotonComprar.SetActive(false);
			textoExplicacion.cachedGameObject.SetActive(false);
			explicacionRequisitoMejorar.Activar(explicacionRequisito, 0, "icono_moneda");
			textoTiempo.cachedGameObject.SetActive(true);
			
			// Guarded by refrescandoTiempo, so calling Deshabilitar again while a countdown runs
			// keeps the first end date instead of starting a second loop.
			if(!refrescandoTiempo)
			{
				StartCoroutine("RefrescaTiempoRestante", fechaFin);
			}
		}
		
		IEnumerator RefrescaTiempoRestante(System.DateTime fechaFin)
		{
			refrescandoTiempo = true;
			// Updates the label once per second while the current time is at or before fechaFin.
			// Afterwards it shows the buy button and explanation again, hides the requirement
			// widget and hides the timer.
			while(GameConfig.GetFechaActual() <= fechaFin)
			{
	    		TimeSpan tiempoRestante = fechaFin.Subtract(GameConfig.GetFechaActual());
				textoTiempo.text = MiscExtra.CalcularTextoTiempoRestanteLargo(tiempoRestante);
				yield return new WaitForSeconds(1.0f);
			}
			oBotonComprar.SetActive(true);
			textoExplicacion.cachedGameObject.SetActive(true);
			explicacionRequisitoMejorar.Desactivar();
			textoTiempo.cachedGameObject.SetActive(false);
			refrescandoTiempo = false;
		}
		
		public void Pulsar()
		{
			Debug.Log("BotonFavorDios Pulsar");
			if(deshabilitado)
			{
				return;
			}
			if(onBotonClick != null)
			{
				onBotonClick();
			}
		}
	}
}
