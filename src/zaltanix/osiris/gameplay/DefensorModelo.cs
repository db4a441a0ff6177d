/*
 * Holds one defender's stats as public fields: identifiers, animation name, vision range, current
 * and initial life, strength, attack and regeneration timings, level and regeneration amount. The
 * constructor copies each argument straight into the field of the same meaning, with no checks.
 */
using zaltanix.osiris.almacen;

namespace zaltanix.osiris.gameplay
{
	public class DefensorModelo
	{
		public int ID;
		public int idTextos;
		public string animacion;
		public float areaVision;
		public float vida;
		public float vidaInicial;
		public float fuerza;
		public float tiempoAtaque;
		public float tiempoRegeneracion;
		public int nivel;
        public float regeneracion;
		
		public DefensorModelo(int _ID, int _idTextos, string _animacion, float _areaVision, float _vida, float _vidaInicial, float _fuerza,
								float _tiempoAtaque, float _tiempoRegeneracion, int _nivel, float _regeneracion)
		{
			ID = _ID;
			idTextos = _idTextos;
			animacion = _animacion;
			areaVision = _areaVision;
			vida = _vida;
			vidaInicial = _vidaInicial;
			fuerza = _fuerza;
			tiempoAtaque = _tiempoAtaque;
			tiempoRegeneracion = _tiempoRegeneracion;
			nivel = _nivel;
            regeneracion = _regeneracion;
		}
		
		/// <summary>
		/// Every field is a value type or a string, so the copy shares no mutable state: lowering
		/// vida on the clone leaves this instance unchanged.
		/// </summary>
		public DefensorModelo Clone()
		{
			return new DefensorModelo(ID, idTextos, animacion, areaVision, vida, vidaInicial, fuerza, tiempoAtaque, tiempoRegeneracion, nivel, regeneracion);
		}
	}
}
