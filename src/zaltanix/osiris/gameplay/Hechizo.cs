namespace zaltanix.osiris.gameplay
{
	/// <summary>
	/// Tipos de hechizo; el valor es el índice del hechizo en CondicionesPartida.TierHechizos y
	/// en Reto.hechizos, el mismo que las constantes de AlmacenHechizos.
	/// </summary>
	public class Hechizo
	{
		public enum TIPO
		{
			TORRENTE_MAGMA = 0,			// paz
			GRAN_EPIDEMIA = 7,			// armadura de Osiris
			DESERTIZAR = 2,				// regateo
			BENDICION_DE_ANEDJD = 3,	// velocidad
			LLUVIA_DE_METEORITOS = 4,	// meteoros
			RELAMPAGO = 5,				// eclipse
			TORMENTA_DE_ARENA = 1,		// congelar
			ESCUDOS = 6					// tormenta de arena
		}
	}
}
