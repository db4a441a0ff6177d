/*
 * Spell data: id, type, two amounts, on and off sprite names, deactivation time, an effect value
 * from AlmacenHechizos and a level. The constructor stores each argument with no validation.
 */
using zaltanix.osiris.almacen;

namespace zaltanix.osiris.gameplay
{
	public class HechizoModelo
	{
		public int ID;
		public int tipo;
		public float cantidad1;
		public float cantidad2;
		public float tiempoDesactivacion; // En los hechizos QOpcion es el tiempo duracion buff
        public string spriteOff;
        public string spriteOn;
		public AlmacenHechizos._efectoHechizo efecto;
		public int nivel;
		
		/// <summary>
		/// spriteOn comes before spriteOff in the parameters, the reverse of the field order, so
		/// callers must pass them in that order.
		/// </summary>
		public HechizoModelo(int _ID, int _tipo, float _cantidad1, float _cantidad2, string _spriteOn, string _spriteOff, 
            float _tiempoDesactivacion, AlmacenHechizos._efectoHechizo _efecto, int _nivel)
		{
			ID = _ID;
			tipo = _tipo;
			cantidad1 = _cantidad1;
			cantidad2 = _cantidad2;
			spriteOn = _spriteOn;
			spriteOff = _spriteOff;
			tiempoDesactivacion = _tiempoDesactivacion;
			efecto = _efecto;
			nivel = _nivel;
		}
		
		/// <summary>
		/// Being private, this copy is only reachable from inside HechizoModelo.
		/// </summary>
		private HechizoModelo Clone()
		{
			return new HechizoModelo(ID, tipo, cantidad1, cantidad2, spriteOn, spriteOff, tiempoDesactivacion, efecto, nivel);
		}
    }
}
