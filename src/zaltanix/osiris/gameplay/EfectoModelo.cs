/*
 * Serializable description of an effect. clase is a component class name:
 * UnidadControlador.AplicarEfecto adds or finds that component by this string, so it must match an
 * EfectoBase subclass exactly. The remaining fields carry the element type, timings, speed, bounce
 * count and a projectile model id.
 */
namespace zaltanix.osiris.gameplay
{
	[System.Serializable]
	public class EfectoModelo
	{
		public int ID;
		public string clase;
		public enumTipoEfecto tipoEfecto;
		
		public float duracion;
		public float fuerzaGolpe;
		public float tiempoGolpe;
		public float velocidad;
		public int numeroRebotes;
		public int proyectilModelo;
		
		public EfectoModelo(int _ID, string _clase, enumTipoEfecto _tipoEfecto, float _duracion, float _fuerzaGolpe, float _tiempoGolpe,
			float _velocidad, int _numeroRebotes, int _proyectilModelo)
		{
			ID = _ID;
			clase = _clase;
			tipoEfecto = _tipoEfecto;
			duracion = _duracion;
			fuerzaGolpe = _fuerzaGolpe;
			tiempoGolpe = _tiempoGolpe;
			velocidad = _velocidad; 
			numeroRebotes = _numeroRebotes;
			proyectilModelo = _proyectilModelo;
		}
		
		public enum enumTipoEfecto
		{
			Fuego,
			Hielo,
			Rayo
		}
	}
}
