using zaltanix.osiris.gestion;

namespace zaltanix.osiris.almacen
{
	/// <summary>
	/// Catálogo de consumibles de la tienda. El id es también su posición en
	/// Usuario.InventariConsumibles, y UIItems.OnClick decide el efecto por id usando parametro:
	/// 0 ralentiza al rival (segundos), 1 da vidas, 2 lanza meteoritos, 3 da oro.
	/// </summary>
	public class AlmacenConsumibles
	{
		public static ConsumibleModelo[] consumibles = new ConsumibleModelo[]
		{
			//id, sprite, sprite mini activo, sprite mini desactivado, precio en gemas, vidas extra, parametro
			new ConsumibleModelo(0, "consumible_ralentizar", "consumible_ralentizar_mini", "consumible_ralentizar_mini_gris", 10, 0, 10),
			new ConsumibleModelo(1, "consumible_vidas", "consumible_vidas_mini", "consumible_vidas_mini_gris", 15, 5, 5),
			new ConsumibleModelo(2, "consumible_meteoritos", "consumible_meteoritos_mini", "consumible_meteoritos_mini_gris", 20, 0, 0),
			new ConsumibleModelo(3, "consumible_oro", "consumible_oro_mini", "consumible_oro_mini_gris", 10, 0, 200),
		};

		/// <summary>
		/// null si no hay ningún consumible con ese id.
		/// </summary>
		public static ConsumibleModelo _GetModelo(int id)
		{
			foreach (ConsumibleModelo consumible in consumibles)
			{
				if (consumible.id == id) return consumible;
			}
			return null;
		}
	}
}
