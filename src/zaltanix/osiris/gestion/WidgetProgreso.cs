/*
 * Counts down a building's or upgrade's development on a tk2d progress bar. The count starts by
 * ActivarEdificio or ActivarMejora and runs as a coroutine that refreshes bar, text and bar colour
 * every half second. When the end time passes it raises the tier of the building or upgrade,
 * unless InicializacionGestion is restarting, and then hides itself. GetValorBarraProgreso and
 * GetTextoTiempoRestante expose the current bar value and text for other widgets to mirror.
 */
using UnityEngine;
using System.Collections;
using System;
using zaltanix.util;
using zaltanix.osiris;
using zaltanix.osiris.almacen;

namespace zaltanix.osiris.gestion
{
	public class WidgetProgreso : zaltanix.util.MonoBehaviour
	{
		public enum Tipo
		{
			NADA,
			EDIFICIO,
			MEJORA
		};

		public tk2dUIProgressBar barraProgreso;
		public tk2dSlicedSprite backgroundBarraProgreso;
		public tk2dSlicedSprite foregroundBarraProgreso;
		public tk2dTextMesh texto;

		public tk2dSprite marcoBoton;
		public tk2dSprite destelloBoton;
		public tk2dSprite gemaBoton;

		private System.DateTime fechaInicio;
		private float duracionDesarrollo;
		private Tipo tipo;
		private EdificioControlador edificio;
		private int id;

		private double segundosRestantes;
		private double segundosTranscurridos;
		private float tiempoInicioPerdidaFoco;

		private void Start ()
		{
			// HD sprites are drawn at half scale. The background's dimensions are doubled so it
			// keeps the same size on screen.
			if (GeneralConfig.VERSION_HD) {
				backgroundBarraProgreso.SetSprite ("fondo_barra_hd");
				backgroundBarraProgreso.transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
				backgroundBarraProgreso.dimensions = new Vector2 (backgroundBarraProgreso.dimensions.x * 2f, backgroundBarraProgreso.dimensions.y * 2f);

				foregroundBarraProgreso.SetSprite ("barra_verde_hd");

				marcoBoton.SetSprite ("boton_acelerar_hd");
				marcoBoton.scale = new Vector3 (0.5f, 0.5f, 0.5f);
				
				destelloBoton.SetSprite ("destello_premium_hd");
				destelloBoton.transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
				
				gemaBoton.SetSprite ("icono_gema_hd");
				gemaBoton.transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
			}
		}

		public void ActivarEdificio (System.DateTime fechaInicioDesarrollo, float duracion, EdificioControlador controlador)
		{
			fechaInicio = fechaInicioDesarrollo;
			duracionDesarrollo = duracion;
			tipo = Tipo.EDIFICIO;
			edificio = controlador;

			// The object is activated before StartCoroutine because Unity cannot start a coroutine
			// on an inactive GameObject. The coroutine is started by name so Desactivar can stop
			// it by name.
			gameObject.SetActive (true);
			StartCoroutine ("HacerCuentaAtras");
		}

		public void ActivarMejora (System.DateTime fechaInicioDesarrollo, float duracion, MejoraModelo modelo)
		{
			fechaInicio = fechaInicioDesarrollo;
			duracionDesarrollo = duracion;
			tipo = Tipo.MEJORA;
			id = modelo.Id;
			
			gameObject.SetActive (true);
			StartCoroutine ("HacerCuentaAtras");
		}

		private void OnApplicationPause (bool paused)
		{
			if (gameObject.activeInHierarchy) {
				if (!paused) {
					// Resuming adds the real time spent paused, measured from the moment the pause
					// began, to the elapsed and remaining counters.
					float tiempoEnPausa = Time.realtimeSinceStartup - tiempoInicioPerdidaFoco;
					segundosTranscurridos += tiempoEnPausa;
					segundosRestantes -= tiempoEnPausa;
				} else {
					tiempoInicioPerdidaFoco = Time.realtimeSinceStartup;
				}
			}
		}

		public void Desactivar ()
		{
			StopCoroutine ("HacerCuentaAtras");
			gameObject.SetActive (false);
		}

		private IEnumerator HacerCuentaAtras ()
		{
			// The end time is start plus duration times the bonus factor, truncated to whole
			// seconds. Example: 100 s at factor 0.5 ends 50 s after start.
			System.DateTime fechaFin = fechaInicio.AddSeconds ((int)(duracionDesarrollo * GeneralConfig.GetFactorBonusDuracionMejora ()));

			while (GameConfig.GetFechaActual () <= fechaFin) {
				System.DateTime fechaActual = GameConfig.GetFechaActual ();
				System.TimeSpan tiempoTranscurrido = fechaActual.Subtract (fechaInicio);
				System.TimeSpan tiempoRestante = fechaFin.Subtract (fechaActual);
				
				// This equals elapsed over total length. Example: 10 s into a 50 s span gives
				// 10/50 = 0.2.
				barraProgreso.Value = (float)tiempoTranscurrido.Ticks / (float)(tiempoRestante.Ticks + tiempoTranscurrido.Ticks);
				
				string textoTiempoRestante = MiscExtra.CalcularTextoTiempoRestanteCorto (tiempoRestante);
				
				texto.text = textoTiempoRestante;
				
				// A factor of about 1 means no duration bonus and a green bar. Any other factor
				// gives a blue bar.
				if (Mathf.Approximately (GeneralConfig.GetFactorBonusDuracionMejora (), 1f)) {
					if (GeneralConfig.VERSION_HD) {
						foregroundBarraProgreso.SetSprite ("barra_verde_hd");
					} else {
						foregroundBarraProgreso.SetSprite ("barra_verde");
					}
				} else {
					if (GeneralConfig.VERSION_HD) {
						foregroundBarraProgreso.SetSprite ("barra_azul_hd");
					} else {
						foregroundBarraProgreso.SetSprite ("barra_azul");
					}
				}
				
				yield return new WaitForSeconds (0.5f);
				
				// The end time is recomputed each pass, so a bonus factor that changes
				// mid-countdown moves the finish time.
				fechaFin = fechaInicio.AddSeconds ((int)(duracionDesarrollo * GeneralConfig.GetFactorBonusDuracionMejora ()));
			}

			// The loop exits once the current date is past the end time. The tier rises only then,
			// and Desactivar stops this coroutine.
			if (!InicializacionGestion.GetInstance ().Reiniciando)
				SubirTier ();

			Desactivar ();
		}

		public float GetValorBarraProgreso ()
		{
			return barraProgreso.Value;
		}

		public string GetTextoTiempoRestante ()
		{
			return texto.text;
		}

		private void SubirTier ()
		{
			if (tipo == Tipo.EDIFICIO) {
				
				edificio.SubirTier ();
				
			} else if (tipo == Tipo.MEJORA) {
				
				MejoraControlador.SubirTierMejora (id);
				
			}
		}
	}
}
