/*
 * Shows a countdown widget while the player is protected from raids and opens a help popup on
 * request. The protection end is the later of two dates: the stored shield date plus 86400 seconds
 * (24 hours), or the Bastet favor end date. Iniciar decides whether to show the widget. A
 * coroutine then refreshes the label every second and hides the widget when time runs out. The
 * refrescandoTiempo flag stops more than one countdown from running at once.
 */
using System;
using System.Collections;
using UnityEngine;
using zaltanix.osiris.almacen;
using zaltanix.util;

namespace zaltanix.osiris.gestion
{
	public class BotonAyudaEscudoSaqueos : zaltanix.util.MonoBehaviour
	{
		//////////////////////////////
		// Editor
		//////////////////////////////
		
		public GameObject oContenedor;
		public UILabel textoTiempo;
		public PopupEspera popupEspera;
		
		//////////////////////////////
		// Estado vista
		//////////////////////////////
		
		private PopupAyudaEscudoSaqueos popupAyudaEscudoSaqueos;
		bool refrescandoTiempo = false;
		
		public void Iniciar()
		{
			// Miro si la fecha de finalizacion del escudo (proteccion de saqueo) es inferior al tiempo actual para activar o desactivar el widget.
			System.DateTime auxFechaFinEscudo = GameConfig.GetUsuarioLocalData().GetFechaEscudoSaqueo().AddSeconds(86400);
			if(GeneralConfig.GetFechaFinFavorBastet() > auxFechaFinEscudo)
			{
				auxFechaFinEscudo = GeneralConfig.GetFechaFinFavorBastet();
			}
			
			TimeSpan tiempoRestante = auxFechaFinEscudo.Subtract(GameConfig.GetFechaActual());
			if(tiempoRestante.TotalSeconds > 0)
			{
				textoTiempo.text = GetTextoTiempoRestante(tiempoRestante);
				Activar();
			}else{
				Desactivar();
			}
		}
		
		private void Activar()
		{
			oContenedor.SetActive(true);
			if(!refrescandoTiempo)
			{
				StartCoroutine("RefrescarTiempo");
			}
		}
		
		void OnDisable()
		{
			// Deactivating the GameObject stops its coroutines before RefrescarTiempo reaches its
			// end, so the flag is reset here to let the next Activar start a new countdown.
			refrescandoTiempo = false;
		}
		
		private string GetTextoTiempoRestante(TimeSpan tiempoRestante)
		{
			// Rounds the remaining time up before formatting: it adds one hour when at least an
			// hour remains, otherwise one minute. For example, 2h 10m becomes 3h 10m, and 0h 40m
			// becomes 0h 41m.
			if(tiempoRestante.TotalHours >= 1){
				tiempoRestante = tiempoRestante.Add(new TimeSpan (1, 0, 0));
			}else if(tiempoRestante.TotalMinutes >= 0){
				tiempoRestante = tiempoRestante.Add(new TimeSpan (0, 1, 0));
			}
			return MiscExtra.CalcularTextoTiempoRestanteSimple(tiempoRestante);
		}
		
		private IEnumerator RefrescarTiempo()
		{
			refrescandoTiempo = true;
			// The end date is recomputed every second inside the loop, so a shield or Bastet favor
			// extended during the countdown is picked up without restarting it.
			System.DateTime fechaFinEscudo = GameConfig.GetUsuarioLocalData().GetFechaEscudoSaqueo().AddSeconds(86400);
			if(GeneralConfig.GetFechaFinFavorBastet() > fechaFinEscudo)
			{
				fechaFinEscudo = GeneralConfig.GetFechaFinFavorBastet();
			}
			TimeSpan tiempoRestante = fechaFinEscudo.Subtract(GameConfig.GetFechaActual());
			while(tiempoRestante.TotalSeconds > 0)
			{
				textoTiempo.text = GetTextoTiempoRestante(tiempoRestante);
				yield return new WaitForSeconds(1.0f);
				
				fechaFinEscudo = GameConfig.GetUsuarioLocalData().GetFechaEscudoSaqueo().AddSeconds(86400);
				if(GeneralConfig.GetFechaFinFavorBastet() > fechaFinEscudo)
				{
					fechaFinEscudo = GeneralConfig.GetFechaFinFavorBastet();
				}
				tiempoRestante = fechaFinEscudo.Subtract(GameConfig.GetFechaActual());
			}
			refrescandoTiempo = false;
			textoTiempo.text = "0M";
			Desactivar();
		}
		
		private void Desactivar()
		{
			refrescandoTiempo = false;
			// The coroutine was started by name, which is what lets StopCoroutine stop it by name
			// here.
			StopCoroutine("RefrescarTiempo");
			oContenedor.SetActive(false);
		}
		
		public void MostrarAyudaEscudoSaqueos()
		{
			Debug.Log("MostrarAyudaEscudoSaqueos");
			StartCoroutine("DoMostrarAyudaEscudoSaqueos");
		}
		
		private IEnumerator DoMostrarAyudaEscudoSaqueos()
		{
			if(popupAyudaEscudoSaqueos == null)
			{
				// The wait popup appears only if the extra widgets were not yet loaded when the
				// button was pressed. The loop then checks once per frame until they are.
				bool primeraInicializacion = !(InicializacionGestion.GetInstance().WidgetsAdicionalesCargados);
				if(primeraInicializacion)
				{
					popupEspera.ActivarEspera(Language.Get("GS_LOADING_CITY", "GESTION"));
				}
				
				while(!(InicializacionGestion.GetInstance().WidgetsAdicionalesCargados))
				{
					yield return null;
				}
				
				if(primeraInicializacion)
				{
					popupEspera.Cerrar();
				}
				// GameObject.Find only finds active objects, so the popup must be active in the
				// scene once the widgets are loaded. The reference is cached for later clicks.
				popupAyudaEscudoSaqueos = GameObject.Find("PopupAyudaEscudoSaqueos").GetComponent<PopupAyudaEscudoSaqueos>();
			}
			popupAyudaEscudoSaqueos.Mostrar();
		}
	}
}
