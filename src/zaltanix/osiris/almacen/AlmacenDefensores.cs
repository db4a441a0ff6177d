using zaltanix.osiris.gameplay;

namespace zaltanix.osiris.almacen
{
	/// <summary>
	/// Soldados que salen de las torres de soldados: TorreModelo.defensoresTipo es el ID, uno por
	/// nivel de torre (0 a 4). Las torres que no tienen soldados también usan el 0.
	/// </summary>
	public class AlmacenDefensores
	{
		public static DefensorModelo[] defensores = new DefensorModelo[]
		{
			//ID, idTextos, animacion, areaVision, vida, vidaInicial, fuerza, tiempoAtaque, tiempoRegeneracion, nivel, regeneracion
			new DefensorModelo(0, 5, "soldado", 2.0f, 60f, 60f, 5f, 0.8f, 10f, 1, 5f),
			new DefensorModelo(1, 5, "soldado", 2.0f, 80f, 80f, 8f, 0.8f, 9f, 2, 6f),
			new DefensorModelo(2, 5, "soldado", 2.25f, 110f, 110f, 11f, 0.75f, 8f, 3, 8f),
			new DefensorModelo(3, 5, "soldado", 2.25f, 150f, 150f, 15f, 0.7f, 7f, 4, 10f),
			new DefensorModelo(4, 5, "soldado", 2.5f, 200f, 200f, 20f, 0.65f, 6f, 5, 12f),
		};

		/// <summary>
		/// Devuelve el modelo compartido; para usarlo en partida hay que clonarlo. null si no existe.
		/// </summary>
		public static DefensorModelo _GetDefensor(int id)
		{
			foreach (DefensorModelo defensor in defensores)
			{
				if (defensor.ID == id) return defensor;
			}
			return null;
		}
	}
}
