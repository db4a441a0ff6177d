/*
 * Shows one consumable in the shop inventory grid: its icon and the quantity the user owns.
 * Activar binds the slot to a consumable id and draws it, and Refrescar redraws the same id with a
 * new quantity.
 */
using UnityEngine;
using zaltanix.osiris.almacen;

namespace zaltanix.osiris.gestion
{
	public class ConsumibleInventario : zaltanix.util.MonoBehaviour {
		public int idConsumible;
		public UISprite iconoConsumible;
		public UILabel textoCantidad;

		/// <summary>
		/// Activar and Refrescar both set this back to false, so a Deshabilitar call lasts only
		/// until the next redraw.
		/// </summary>
		private bool deshabilitado = false; // para consumibles que pueden ser comprados pero no activados, dejarlos no clicables.

		public void Activar(int _idConsumible, int cantidad)
		{
			idConsumible = _idConsumible;
			gameObject.SetActive(true);
			ConsumibleModelo modelo = AlmacenConsumibles._GetModelo(idConsumible);
			// An unknown id is reported to analytics and the slot is left shown but not redrawn.
			if(modelo == null)
			{
				AnalyticsApi.GetInstance().RegistrarError("Intento de añadir un consumible con un id que no existe en la función Activar en ConsumibleInventario");
				return;
			}
			// Any positive amount gets the active mini sprite; zero or a negative amount gets the
			// inactive one, e.g. 0 draws the inactive icon with text "0".
			if(cantidad > 0)
			{
				iconoConsumible.spriteName = modelo.spriteMiniActivo;
			}
			else
			{
				iconoConsumible.spriteName = modelo.spriteMiniDesactivo;
			}

			iconoConsumible.MakePixelPerfect();
			textoCantidad.text = string.Empty + cantidad;
			deshabilitado = false;
		}
		
		public void Deshabilitar()
		{
			deshabilitado = true;
		}
		
		public void Refrescar(int cantidad)
		{
			gameObject.SetActive(true);
			// Uses the id stored by Activar, so Activar must have run first.
			ConsumibleModelo modelo = AlmacenConsumibles._GetModelo(idConsumible);
			if(modelo == null)
			{
				AnalyticsApi.GetInstance().RegistrarError("Intento de añadir un consumible con un id que no existe en la función Activar en ConsumibleInventario");
				return;
			}
			if(cantidad > 0)
			{
				iconoConsumible.spriteName = modelo.spriteMiniActivo;
			}
			else
			{
				iconoConsumible.spriteName = modelo.spriteMiniDesactivo;
			}
			
			iconoConsumible.MakePixelPerfect();
			textoCantidad.text = string.Empty + cantidad;
			deshabilitado = false;
		}
	}
}
