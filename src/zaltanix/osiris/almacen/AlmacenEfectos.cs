/*
 * Keeps a fixed static table of effect models and finds one by ID. _GetModelo scans the array in
 * order and returns the first entry whose ID matches.
 */
using zaltanix.osiris.gameplay;

namespace zaltanix.osiris.almacen
{
	/// <summary>
	/// Almacena la lista de efectos
	/// </summary>
	public class AlmacenEfectos 
	{
		
		public static EfectoModelo[] efectos = new EfectoModelo[]{new EfectoModelo(0, "EfectoFuego", EfectoModelo.enumTipoEfecto.Fuego, 4, 5, 0.5f, 0, 0, -1),
																  new EfectoModelo(1, "EfectoFuego", EfectoModelo.enumTipoEfecto.Fuego, 4.5f, 7, 0.5f, 0, 0, -1),
																  new EfectoModelo(2, "EfectoFuego", EfectoModelo.enumTipoEfecto.Fuego, 5, 9, 0.5f, 0, 0, -1),
																  new EfectoModelo(3, "EfectoHielo", EfectoModelo.enumTipoEfecto.Hielo, 4, 3, 1f, 0.7f, 0, -1),
																  new EfectoModelo(4, "EfectoHielo", EfectoModelo.enumTipoEfecto.Hielo, 4.5f, 3, 1f, 0.5f, 0, -1),
																  new EfectoModelo(5, "EfectoHielo", EfectoModelo.enumTipoEfecto.Hielo, 5, 3, 1f, 0.4f, 0, -1),
																  new EfectoModelo(6, "EfectoElectricidad", EfectoModelo.enumTipoEfecto.Rayo, 5, 3, 1f, 0, 0, 17)};

		public static EfectoModelo _GetModelo(int id) 
		{
			foreach (EfectoModelo efecto in efectos) 
			{
				if (efecto.ID == id) 
				{
					return efecto;
				}
			}

			// An unmatched ID never yields null: it returns efectos[0], so ID 9 gives the entry
			// with ID 0.
			return (EfectoModelo)efectos [0];
		}

	}

}
