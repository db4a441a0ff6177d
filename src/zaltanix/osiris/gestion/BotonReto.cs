/*
 * Shows a countdown label for a challenge that lasts seven days from GameConfig.fechaInicioReto,
 * refreshed once per second and hidden once the end passes. It also lets callers show or hide the
 * new-challenge speech bubble.
 */
using System;
using System.Collections;
using zaltanix.osiris.almacen;
using zaltanix.util;
using UnityEngine;

namespace zaltanix.osiris.gestion
{
    public class BotonReto : zaltanix.util.MonoBehaviour
	{
		public GameObject bocadilloNuevoReto;
		
		public UILabel textoTiempoRestante;
		
		private void Start(){
			StartCoroutine("RefrescarTiempoRestante");
		}
		
		private IEnumerator RefrescarTiempoRestante() {	
            textoTiempoRestante.gameObject.SetActive(true);
            // The start date is read once, so later changes to GameConfig.fechaInicioReto do not
            // move this countdown.
            DateTime fechaInicioReto = GameConfig.fechaInicioReto;
            DateTime fechaFinReto = GameConfig.fechaInicioReto.AddDays(7d);
            // If the challenge has already ended when Start runs, the loop body never executes and
            // the label is hidden in the same frame.
            while(GameConfig.GetFechaActual()<=fechaFinReto){
            	DateTime fechaActual = GameConfig.GetFechaActual();
            	TimeSpan tiempoTranscurrido = fechaActual.Subtract(fechaInicioReto);
    			TimeSpan tiempoRestante = fechaFinReto.Subtract(fechaActual);
    			textoTiempoRestante.text = MiscExtra.CalcularTextoTiempoRestanteMax3Cifras(tiempoRestante);
    			yield return new WaitForSeconds(1f);
            }
			
			// Reached only after the current date passes start plus seven days; the coroutine then
			// ends for good.
			textoTiempoRestante.gameObject.SetActive(false);
	    }
		
		public void MostrarBocadilloNuevoReto(){
			bocadilloNuevoReto.SetActive(true);
		}
		
		public void OcultarBocadilloNuevoReto(){
			bocadilloNuevoReto.SetActive(false);
		}
	}
}
