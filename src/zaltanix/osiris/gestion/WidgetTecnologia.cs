using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using zaltanix.util;
using zaltanix.osiris.almacen;

/// <summary>
/// Widget de tecnología
/// </summary>
namespace zaltanix.osiris.gestion {
	
	/// <summary>
	/// One tile of the technology tree: shows a single tier of one upgrade and, when that tier is
	/// the one being researched, its live progress bar.
	/// </summary>
	public class WidgetTecnologia : zaltanix.util.MonoBehaviour {

		// Estados de la tecnología
		const string MARCO_BLOQUEADO = "cuadro_tecnologia_1_gris";
		const string MARCO_COMPRABLE = "cuadro_tecnologia_1";
		const string MARCO_COMPRADO = "cuadro_tecnologia_2";
		
		const string PERGAMINO_BLOQUEADO = "icon_pergamino_tecnologia_gris";
		const string PERGAMINO_NORMAL = "icon_pergamino_tecnologia";
		
		const string BARRA_COMPRADO = "barra_tecnologia_llena";
		const string BARRA_NORMAL = "barra_tecnologia_vacia";
		
		public UISprite icono;
		public UISprite pergamino;
		public UISprite marco;
		public UISprite barra;
		
		// Para la mejora en proceso
		public UISprite barraProgresoForeground;
		public UISlider barraProgreso;
		public UILabel textoTiempoRestante;
		
		public float alphaOtroEnDesarrollo;	//En el caso de que otra tecnología esté subiendo de nivel

		public static WidgetTecnologias tecnologias;
		
		private MejoraModelo mejora;
		private EdificioControlador edificio;
		private int tier;
		
		/// <summary>
		/// Obtiene el sprite del marco de la tecnología
		/// </summary>
		/// <returns>The sprite marco.</returns>
		/// <param name="tierTecnologia">Tier tecnologia.</param>
		/// <param name="tierActual">Tier actual.</param>
		/// <param name="cumpleRequisitoEdificio">If set to <c>true</c> cumple requisito edificio.</param>
		public static string GetSpriteMarco(int tierTecnologia, int tierActual, bool cumpleRequisitoEdificio) {
			// A tier counts as bought once the upgrade's current tier is past it; e.g. current
			// tier 3 marks tiers 0 to 2 bought, tier 3 buyable if the building allows it, tier 4
			// locked.
			if(tierActual - 1 >= tierTecnologia) {
				return MARCO_COMPRADO;
			} else if(tierActual == tierTecnologia && cumpleRequisitoEdificio) {
				return MARCO_COMPRABLE;
			} else {
				return MARCO_BLOQUEADO;
			}
		}
		
		/// <summary>
		/// Obtiene el pergamino de la tecnología
		/// </summary>
		/// <returns>The sprite pergamino.</returns>
		/// <param name="tierTecnologia">Tier tecnologia.</param>
		/// <param name="tierActual">Tier actual.</param>
		/// <param name="cumpleRequisitoEdificio">If set to <c>true</c> cumple requisito edificio.</param>
		public static string GetSpritePergamino(int tierTecnologia, int tierActual, bool cumpleRequisitoEdificio) {
			// Bought and buyable tiers share the normal scroll; only locked tiers get the grey
			// one.
			if(tierActual - 1 >= tierTecnologia) {
				return PERGAMINO_NORMAL;
			} else if(tierActual == tierTecnologia && cumpleRequisitoEdificio) {
				return PERGAMINO_NORMAL;
			} else {
				return PERGAMINO_BLOQUEADO;
			}
		}
		
		/// <summary>
		/// Obtiene el icono de la tecnología
		/// </summary>
		/// <returns>The sprite icono.</returns>
		/// <param name="tierTecnologia">Tier tecnologia.</param>
		/// <param name="tierActual">Tier actual.</param>
		/// <param name="cumpleRequisitoEdificio">If set to <c>true</c> cumple requisito edificio.</param>
		/// <param name="id">Identifier.</param>
		public static string GetSpriteIcono(int tierTecnologia, int tierActual, bool cumpleRequisitoEdificio, int id) {
			// Same rule as the frame and scroll: locked tiers use the grey variant of the icon,
			// named by appending "_gris" to the sprite name.
			if(tierActual - 1 >= tierTecnologia || (tierActual == tierTecnologia && cumpleRequisitoEdificio)) {
				return AlmacenMejoras._GetSpriteTecnologia(id, tierTecnologia);
			} else {
				return AlmacenMejoras._GetSpriteTecnologia(id, tierTecnologia) + "_gris";
			}
		}
		
		/// <summary>
		/// Rebuilds the tile for one tier; tierMejora must be a valid index into
		/// RequisitoTierEdificio or the requirement check throws.
		/// </summary>
		public void Activar(EdificioControlador edificioControlador, MejoraModelo mejoraModelo, int tierMejora) {
			edificio = edificioControlador;
			mejora = mejoraModelo;
			tier = tierMejora;
			
			gameObject.SetActive(true);
			
			// ¿Se cumple el requisito del edificio?
			bool siCumpleRequisito = (edificio.modelo.tier >= mejora.RequisitoTierEdificio[tier]);
			
			// Cambiar el marco
			marco.spriteName = GetSpriteMarco(tier, mejoraModelo.tier, siCumpleRequisito);
			
			// Cambiar el pergamino
			pergamino.spriteName = GetSpritePergamino(tier, mejoraModelo.tier, siCumpleRequisito);
			
			// Cambiar el icono
			icono.spriteName = GetSpriteIcono(tier, mejoraModelo.tier, siCumpleRequisito, mejoraModelo.Id);
			
			// The icon sprite changes per state, so the widget is resized to the new sprite's
			// native size.
			icono.MakePixelPerfect();
			
			// Comprobar si una tecnología ya ha sido comprada hasta ese tier
			if(mejoraModelo.tier - 1 >= tier || mejoraModelo.tier == tier) {
				// The bar is already full for the next tier to research as well, not just for
				// bought ones.
				barra.spriteName = BARRA_COMPRADO;
			} else {
				barra.spriteName = BARRA_NORMAL;
			}

			// Comprobar si es la proxima mejora en ejecución			
			MejoraModelo mejoraEnProceso = AlmacenMejoras._GetMejoraEnProceso(mejora.Tipo);
			// Tiles stay fully opaque when nothing is researching, or for the single tile that is
			// the in-progress tier; every other tile is dimmed to alphaOtroEnDesarrollo.
			if(mejoraEnProceso == null || (mejoraEnProceso == mejora && mejoraModelo.tier == tier)) {
				// Restaurar el alpha en caso de que se haya comprimido
				marco.alpha = barra.alpha = icono.alpha = pergamino.alpha = 1;			
			} else {
				// Comprimir el alpha ya que otra tecnología está en proceso
				marco.alpha = barra.alpha = icono.alpha = pergamino.alpha = alphaOtroEnDesarrollo;
			}
			
			// Comprobar si esta tecnología es la próxima a subir de nivel
			if(mejoraModelo.tier == tier) {
				// Comprobar si es la tecnologia en progreso
				if(mejoraEnProceso == mejora) {				
					barraProgreso.gameObject.SetActive(true);
					// Started by name so the StopCoroutine calls by name can cancel it when the
					// tile is reused or hidden.
					StartCoroutine("ActualizarBarraProgreso");
				} else {
					barraProgreso.gameObject.SetActive(false);
					StopCoroutine("ActualizarBarraProgreso");
				}
			} else {
				barraProgreso.gameObject.SetActive(false);
				StopCoroutine("ActualizarBarraProgreso");
			}
		}
		
		/// <summary>
		/// Refreshes once per second for as long as the building's own progress bar is active, then
		/// ends on its own.
		/// </summary>
		private IEnumerator ActualizarBarraProgreso() {
			// Waits one frame before the first read of the building's progress.
			yield return null;
			
			while(edificio.progreso.gameObject.activeSelf) {
				// Actualizar la barra de progreso
				barraProgreso.value = edificio.progreso.GetValorBarraProgreso();
				textoTiempoRestante.text = edificio.progreso.GetTextoTiempoRestante();
				
				// Cambiar el ForegroundSprite en función de si ha jugado muchos días o no
				if(Mathf.Approximately(GeneralConfig.GetFactorBonusDuracionMejora(), 1.0f)) {
					barraProgresoForeground.spriteName = "barra_verde_normal";
				} else {
					barraProgresoForeground.spriteName = "barra_azul_normal";
				}
				
				yield return new WaitForSeconds(1.0f);
			}		
		}
						
		/// <summary>
		/// Stops the refresh before hiding the tile.
		/// </summary>
		public void Desactivar() {
			StopCoroutine("ActualizarBarraProgreso");
			gameObject.SetActive(false);			
		}
		
		public void OnClick() {			
			Debug.Log("WidgetTecnologia MostrarInfo");
			// Needs WidgetTecnologias.Activar to have run first, since that is what sets the
			// shared static reference.
			tecnologias.SeleccionarTecnologia(this, mejora, tier);
		}
	}
}
