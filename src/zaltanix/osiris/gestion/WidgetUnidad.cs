/*
 * One unit or spell button in a building's upgrade grid. Activar decides from the upgrade's tier,
 * its coin price, the building's required tier and any upgrade already in progress which frame,
 * icon, price, lock indicators and alpha to show. If this upgrade is the one in progress, a
 * coroutine mirrors the building's own progress widget once a second. Clicking opens the unit
 * popup, gated by the tutorial, or the spell popup, which is flipped according to the button's
 * row.
 */
using System;
using System.Collections;
using UnityEngine;
using zaltanix.util;
using zaltanix.osiris.almacen;
using zaltanix.osiris.gestion;

namespace zaltanix.osiris.gestion
{
	public class WidgetUnidad : zaltanix.util.MonoBehaviour
	{
		// Metodos estaticos

		public static string GetSpriteMarco (int tier)
		{
			// Any tier of 0 or below gets the grey locked frame.
			if (tier > 0) return MARCO_NORMAL;
			return MARCO_BLOQUEADO;
		}

		public static string GetSpriteIcono (int tier, string prefijoIconoUnidad, string nombreUnidad)
		{
			// Example: prefix "portrait_" and name "Archer" at tier 0 give "portrait_archer_gris".
			string spriteIcono = prefijoIconoUnidad + nombreUnidad.ToLower ();
			if (tier == 0) spriteIcono += "_gris";
			return spriteIcono;
		}

		// Atributos de Unity

		private const string MARCO_BLOQUEADO = "cuadro_boton_gris";
		private const string MARCO_NORMAL = "cuadro_boton";

		public UISprite icono;
		public GameObject oIndicadorNivelUnidad;
		public UILabel textoNivel;
		public float alfaDeshabilitado;
		public UIWidget widget;

		public UISlider barraProgreso;
		public UISprite barraProgresoForeground;
		public UILabel textoTiempoRestante;
		public GameObject oPrecio;
		public UILabel textoPrecio;

		public GameObject oIndicadorBloqueado;
		public GameObject oIndicadorNivelRequeridoEdificio;
		public UILabel textoNivelRequeridoEdificio;

		public UISprite marcoBoton;

		// Atributos privados

		private EdificioControlador edificio;
		private MejoraModelo unidad;
		private PopupUnidad popupUnidad;
		private PopupHechizo popupHechizo;

		private void Start ()
		{
			// Both popups are looked up by scene object name, so objects called "PopupUnidad" and
			// "PopupHechizo" must exist before Start.
			popupUnidad = GameObject.Find ("PopupUnidad").GetComponent<PopupUnidad> ();
			popupHechizo = GameObject.Find ("PopupHechizo").GetComponent<PopupHechizo> ();
		}

		public void Activar (EdificioControlador nuevoEdificio, MejoraModelo nuevaUnidad, string prefijoIconoUnidad)
		{
			edificio = nuevoEdificio;
			unidad = nuevaUnidad;

			this.gameObject.SetActive (true);

			if (unidad.tier > 0) {
				textoNivel.text = unidad.tier.ToString ();
				oIndicadorNivelUnidad.SetActive(true);
			} else oIndicadorNivelUnidad.SetActive (false);

			MejoraModelo mejoraEnProceso = AlmacenMejoras._GetMejoraEnProceso (unidad.Tipo);

			// The button is dimmed while the building itself is developing, or while a different
			// upgrade of the same type is in progress.
			bool deshabilitado = (edificio.modelo.EnDesarrollo || (mejoraEnProceso != null && mejoraEnProceso != unidad));

			marcoBoton.spriteName = GetSpriteMarco(unidad.tier);
			icono.spriteName = GetSpriteIcono(unidad.tier, prefijoIconoUnidad, unidad.Nombre);

			icono.MakePixelPerfect ();

			// Price is the cost of the next tier, MonedasSubirTier[tier]. At the last tier there
			// is no entry, so the price is hidden.
			if (unidad.tier < unidad.MonedasSubirTier.Length) {
				int precio = unidad.MonedasSubirTier[unidad.tier];
				textoPrecio.text = MiscExtra.CalcularPrecioConPuntos(precio);
				if (precio > Usuario.GetInstance ().Monedas) {
					textoPrecio.color = GeneralConfig.colorRecursosInsuficientesFondoBlancoFill;
					textoPrecio.effectColor = GeneralConfig.colorRecursosInsuficientesFondoBlancoOutline;
				} else {
					textoPrecio.color = GeneralConfig.colorOro;
					textoPrecio.effectColor = GeneralConfig.colorOroOutline;
				}
				oPrecio.SetActive (true);
			} else oPrecio.SetActive (false);

			// Here the building's tier is below what the next upgrade tier needs. A never-unlocked
			// upgrade at tier 0 shows the lock and the required level and hides its price. Higher
			// tiers hide both indicators and keep the price shown.
			if (unidad.tier < unidad.RequisitoTierEdificio.Length && edificio.modelo.tier < unidad.RequisitoTierEdificio[unidad.tier]) {
				if (unidad.tier == 0) {
					oIndicadorBloqueado.SetActive(true);
					oIndicadorNivelRequeridoEdificio.SetActive(true);
					oPrecio.SetActive(false);
				} else {
					oIndicadorBloqueado.SetActive(false);
					oIndicadorNivelRequeridoEdificio.SetActive(false);
				}
				textoNivelRequeridoEdificio.text = string.Format(Language.Get("GS_LEVEL", "GESTION"), unidad.RequisitoTierEdificio[unidad.tier]);
				
				barraProgreso.gameObject.SetActive (false);
				StopCoroutine ("ActualizarBarraProgreso");
				widget.alpha = (deshabilitado ? alfaDeshabilitado : 1f);
			} else {
				oIndicadorBloqueado.SetActive(false);
				oIndicadorNivelRequeridoEdificio.SetActive(false);
				
				if (deshabilitado) {
					widget.alpha = alfaDeshabilitado;
					barraProgreso.gameObject.SetActive (false);
					StopCoroutine ("ActualizarBarraProgreso");
				} else {
					widget.alpha = 1f;
					
					// Only the upgrade actually in progress shows a bar, and its price is hidden.
					// The coroutine is started only if the button is active in the hierarchy,
					// since a parent may still be inactive.
					if (mejoraEnProceso == unidad) {
						barraProgreso.gameObject.SetActive (true);
						oPrecio.SetActive(false);
						
						if (gameObject.activeInHierarchy) {
							StartCoroutine ("ActualizarBarraProgreso");
						}
					} else {
						barraProgreso.gameObject.SetActive (false);
						StopCoroutine ("ActualizarBarraProgreso");
					}
				}
			}
		}

		private IEnumerator ActualizarBarraProgreso ()
		{
			// Waits one frame before the first read, then copies value and text from
			// edificio.progreso every second. It stops once that object is no longer activeSelf.
			yield return null;
			
			while (edificio.progreso.gameObject.activeSelf) {
				barraProgreso.value = edificio.progreso.GetValorBarraProgreso ();
				textoTiempoRestante.text = edificio.progreso.GetTextoTiempoRestante ();
				
				// The colour choice matches WidgetProgreso, but with the "_normal" NGUI sprites.
				if (Mathf.Approximately (GeneralConfig.GetFactorBonusDuracionMejora (), 1)) {
					barraProgresoForeground.spriteName = "barra_verde_normal";
				} else {
					barraProgresoForeground.spriteName = "barra_azul_normal";
				}
				
				yield return new WaitForSeconds (1f);
			}
		}

		public void Desactivar ()
		{
			StopCoroutine ("ActualizarBarraProgreso");
			this.gameObject.SetActive (false);
		}

		
		// Listeners

		private void OnClick ()
		{
			Debug.Log ("WidgetUnidad OnClick");
			if (unidad.Tipo == PETICION_MEJORA_TIPO.UNIDAD) {
				
				// While the tutorial is showing, only the button for its tutorial unit reacts,
				// advancing the tutorial. Every other unit button ignores the click.
				if (TutorialControlador.Instance.EstaMostrandose) {
					if (TutorialControlador.Instance.IdUnidadTutorial == unidad.Id)
						TutorialControlador.Instance.Continuar ();
					else
						return;
				}
				
				popupUnidad.Activar (edificio, unidad);
				
			} else if (unidad.Tipo == PETICION_MEJORA_TIPO.MAGIA) {
				
				// The object name must start with the button's number followed by 'W'. Example:
				// "3W…" gives index 3.
				string nombreObjeto = this.gameObject.name.Substring(0, this.gameObject.name.IndexOf('W'));
				int indice = Convert.ToInt32(nombreObjeto);
				// The row is (index - 1) divided by half the spell count. Example: with 8 spells,
				// index 3 gives row 0 and index 5 gives row 1. Only row 0 opens the popup
				// inverted.
				int fila = (indice - 1) / (AlmacenMejoras._GetNumeroMejoras(unidad.Tipo, 0) / 2);
				Debug.Log("indice: " + indice + ", AlmacenHechizos.hechizos.Length: " + AlmacenHechizos.hechizos.Length + ", fila: " + fila);
				bool invertida = fila < 1;
				popupHechizo.Activar (edificio, unidad, this.transform, invertida);
				
			}
		}
	}
}
