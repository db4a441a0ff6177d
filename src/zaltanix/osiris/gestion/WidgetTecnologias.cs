/*
 * Technology tree panel for a building. Activar registers this instance as the shared target that
 * each WidgetTecnologia reports clicks to, then redraws the current category. Redrawing highlights
 * the category tabs, hides every branch and technology widget, and lays out each upgrade of the
 * category as one branch with one widget per tier. A click opens the technology popup beside the
 * clicked widget.
 */
using UnityEngine;

using zaltanix.util;
using zaltanix.osiris.almacen;

/// <summary>
/// Widget tecnologias.
/// </summary>
namespace zaltanix.osiris.gestion {
	public class WidgetTecnologias : zaltanix.util.MonoBehaviour {
			
		public UIGrid gridTecnologias;
		
		public WidgetTecnologia[] tecnologias;
		public CategoriaTecnologia[] categorias;
		public WidgetRamaTecnologia[] ramasTecnologia;					//Las ramas hacia las tecnologias
		
		private PopupTecnologia popupTecnologia;
		
		private int categoriaActual;
		private EdificioControlador edificio;

		private void Start() {
			popupTecnologia = GameObject.Find("PopupTecnologia").GetComponent<PopupTecnologia>();
		}
				
		public void Activar(EdificioControlador controlador) {
			edificio = controlador;
			// This static reference is cleared again in OnDestroy.
			WidgetTecnologia.tecnologias = this;
			CambiarCategoria(categoriaActual);
			
			gameObject.SetActive(true);
		}
		
		private void OnDestroy() {
			WidgetTecnologia.tecnologias = null;
		}
		
		public void CambiarCategoria(int categoria) {
			categoriaActual = categoria;
			for(int i = 0; i < categorias.Length; i++) {
				if(i == categoriaActual) {
					categorias[i].Seleccionar();
				} else {
					categorias[i].Deseleccionar();
				}
			}
			
			// Desactivar las ramas
			for(int i = 0; i < ramasTecnologia.Length; i++) {
				ramasTecnologia[i].Desactivar();
			}
			
			// Desactivar las tecnologias
			for(int i = 0; i < tecnologias.Length; i++) {
				tecnologias[i].Desactivar();
			}			
			
			// Obtener la mejora
			int contador = 0;
			MejoraModelo mejoraModelo = AlmacenMejoras._GetMejoraEnOrden(PETICION_MEJORA_TIPO.TECNOLOGIA, categoriaActual, contador);
			while(mejoraModelo != null) {
				// Widgets are indexed by tier first: tier i of upgrade contador uses widget
				// contador + i × branch count. For example, with 4 branches, upgrade 1 at tier 2
				// uses widget 9. The outer loop ends when _GetMejoraEnOrden returns null.
				for(int i = 0; i < mejoraModelo.TiempoSubirTier.Length; i++) {
					tecnologias[contador + i * ramasTecnologia.Length].Activar(edificio, mejoraModelo, i);
				}
				ramasTecnologia[contador].Activar(mejoraModelo);
				contador++;
				mejoraModelo = AlmacenMejoras._GetMejoraEnOrden(PETICION_MEJORA_TIPO.TECNOLOGIA, categoriaActual, contador);
			}
			
			
			
		}
		
		/// <summary>
		/// Only resets the category; it takes effect the next time Activar redraws.
		/// </summary>
		public void MarcarParaReinicio() {
			categoriaActual = 0;
		}
		
		public void Desactivar() {
			gameObject.SetActive(false);
		}
		
		public void SeleccionarTecnologia(WidgetTecnologia tecnologia, MejoraModelo mejora, int tier) {
			// The widget number is taken from its GameObject name, as the digits before the first
			// 'T', so a name starting "7T" gives 7.
			string numeroTecnologia = tecnologia.gameObject.name.Substring(0, tecnologia.gameObject.name.IndexOf('T'));
			int numero = System.Convert.ToInt32(numeroTecnologia);

			// Column within the grid, for example (7 - 1) % 4 = 2 with 4 per line. Only column 0
			// sets izquierda to true.
			int indiceFila = (numero - 1) % gridTecnologias.maxPerLine;
			bool izquierda = indiceFila < 1;
			
			popupTecnologia.Activar(edificio, mejora, this, tecnologia.transform, tier, izquierda);
		}
		

	}

}
