using UnityEngine;
using zaltanix.osiris.almacen;

namespace zaltanix.osiris.gameplay
{
	/* ProyectilModelo
	 * 
	 * OBJETIVO: Almacenar datos sobre los Proyectiles que se cargan del AlmacenProyectiles
	 * 
	 * ATRIBUTOS:
	 * 	- id: Identificador en la base de datos
	 * 	- velocidad: Velocidad del proyectil
	 * 	- ataque: Fuerza de ataque. Se aplica a la unidad afectada.
	 * 	- ataqueMax: Fuerza máxima de ataque. En caso de que el ataque sea mayor a la vida de la unidad, se corrige al atributo
	 * 	- area: Para cuando la torre lanza varios proyectiles que caen en un área (Por ejemplo, la bomba)
	 * 	- efecto (0:ninguno 1:congela 2:ralentiza): Tipo de efecto que produce aplicado a la unidad víctima
	 * 	- animacionProyectil: Descripción de la animación del misil
	 * 	- animacionLlegada: Descripción de la animación del proyectil al llegar al destino
	 * 	- tipoDano: Físico/Mágico/Artillería/Neutral
	 * 	- numeroSaltos: Número de saltos que da el proyectil. (0:ninguno)
	 * 	- tiempoEnDestino: Tiempo que está en el destino antes de que se "elimine" (para que carguen los sonidos por ejemplo)
	 * 	- particulas: Partículas que lanza al desaparecer
	 * 
	 * FUNCIONES:
	 * 	- Clone: Clona el modelo
	 */
	public class ProyectilModelo
	{
		/// <summary>
		/// The underlying values run from 0 to 3 in declaration order, so reordering the members
		/// changes any stored integer that maps onto them.
		/// </summary>
		public enum enumTipoDano
		{
			FISICO,
			MAGICO,
			ARTILLERIA,
			NEUTRAL,
		}

		public int ID;
		public GameObject objetivo;
		public float velocidad;
		public int tipoTrayectoria;
		public float ataque;
		public float ataqueMax;
		public int tipoArmadura;
		public float area;
		public int efecto;
		public string animacionProyectil;
		public string animacionLlegada;
		public string animacionGolpea;
		public enumTipoDano tipoDano;
		public int numeroSaltos;
		public float alcanceSalto;
		public string[] particulas;
		public float tiempoEnDestino;
		public bool seguirObjetivo;
		public float rotacionAdicional;
		public bool saltarSangre;
		public bool afectaVoladoras;

		/// <summary>
		/// A value of -1 is the default when no angle is supplied; the constructor always
		/// overwrites it with the argument it receives.
		/// </summary>
		public float anguloAnimacionDestino = -1;

		public string mensaje = string.Empty;

		public float escalado = 1f;

		/// <summary>
		/// The audio clip names default to empty strings, so callers that pass no clip get an empty
		/// name, not null.
		/// </summary>
		public string clipAudioLanzamiento = string.Empty;
		public int clipAudioLanzamientoVariantes = 0;

		public string clipAudioImpactoEnemigo = string.Empty;
		public string clipAudioImpactoSuelo = string.Empty;

		// Proyectiles de habilidades como objetos
		public bool activo = false;

		/// <summary>
		/// Every field is set here except objetivo and activo, so a new instance starts with no
		/// target and activo false.
		/// </summary>
		public ProyectilModelo(int _id, float _velocidad, int _tipoTrayectoria, float _ataque, float _ataqueMax, int _tipoArmadura, 
			float _area, int _efecto, string _animacionProyectil, string _animacionLlegada, string _animacionGolpea, enumTipoDano _tipoDano,
			int _numeroSaltos, float _alcanceSalto, float _tiempoEnDestino, string[] _particulas, float _anguloAnimacionDestino,
			bool _seguirObjetivo, float _rotacionAdicional, bool _saltarSangre, bool _afectaVoladoras, string _mensaje, float _escalado = 1f, 
			string _clipAudioLanzamiento = "", int _clipAudioLanzamientoVariantes = 0, string _clipAudioImpactoEnemigo = "", string _clipAudioImpactoSuelo = "")
		{
			ID = _id;
			velocidad = _velocidad;
			tipoTrayectoria = _tipoTrayectoria;
			ataque = _ataque;
			ataqueMax = _ataqueMax;
			tipoArmadura = _tipoArmadura;
			area = _area;
			efecto = _efecto;
			animacionProyectil = _animacionProyectil;
			animacionLlegada = _animacionLlegada;
			animacionGolpea = _animacionGolpea;
			tipoDano = _tipoDano;
			numeroSaltos = _numeroSaltos;
			alcanceSalto = _alcanceSalto;
			tiempoEnDestino = _tiempoEnDestino;
			particulas = _particulas;
			anguloAnimacionDestino = _anguloAnimacionDestino;
			seguirObjetivo = _seguirObjetivo;
			rotacionAdicional = _rotacionAdicional;
			saltarSangre = _saltarSangre;
			afectaVoladoras = _afectaVoladoras;

			mensaje = _mensaje;
			escalado = _escalado;

			clipAudioLanzamiento = _clipAudioLanzamiento;
			clipAudioLanzamientoVariantes = _clipAudioLanzamientoVariantes;
			clipAudioImpactoEnemigo = _clipAudioImpactoEnemigo;
			clipAudioImpactoSuelo = _clipAudioImpactoSuelo;
		}

		public ProyectilModelo Clone()
		{
			// Clone builds a new object but passes the same particulas array reference, so editing
			// the elements of a clone's array also changes the source model's array.
			return new ProyectilModelo(ID, velocidad, tipoTrayectoria, ataque, ataqueMax, tipoArmadura, area,
				efecto, animacionProyectil, animacionLlegada, animacionGolpea, tipoDano, numeroSaltos, alcanceSalto,
				tiempoEnDestino, particulas, anguloAnimacionDestino, seguirObjetivo, rotacionAdicional, saltarSangre, afectaVoladoras,
				mensaje, escalado, clipAudioLanzamiento, clipAudioLanzamientoVariantes, clipAudioImpactoEnemigo, clipAudioImpactoSuelo);
		}
	}
}
