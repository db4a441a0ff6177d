using UnityEngine;
using zaltanix.osiris.almacen;

namespace zaltanix.osiris.gameplay
{
	/* TorreModelo
	 * 
	 * OBJETIVO: Almacenar datos sobre las Torres que se cargan del AlmacenTorres
	 * 
	 * ATRIBUTOS:
	 * 	- id: Identificador en la base de datos
	 * 	- tipoTorre: Grupo al que pertenece (perforantes, anticaballería, etc)
	 * 	- idTextos: Identificador en la tabla de textos para poder mostrarlo en idiomas
	 * 	- spriteBoton: Icono que aparecerá en el selector de torres durante el desarrollo de la partida
	 * 	- totalCapas: Número de sprites que forman la torre
	 * 	- intervaloProyectiles: Cada cuantos segundos lanza proyectiles
	 * 	- alcance: Hasta donde es capas de alcanzar la torre
	 * 	- evoluciones: Listado de torres a las que sirve de base
	 * 	- tipoProyectil: Tipo de proyectil que lanza esta torre
	 * 	- comportamientoEspecial: Comportamiento especial de la torre
	 * 	- coste: Coste de la torre en plata
	 * 	- venta: Cantidad que se obtiene por venderla en plata
	 * 	- defensoresNumero: Número de defensores que pueden estar asignado a la torre (0 = Torre no defensora)
	 * 	- defensoresTipo: Tipo de defensores permitidos (0:ninguno 1:Terrestres 2:Voladores 3:Ambos) (Por si hay problema con las posiciones)
	 * 	- generaRecursos: Cantidad de plata que genera esta torre (0 = Torre no generadora)
	 * 	- tiempoRecursos: Tiempo entre que se aportan plata al jugador propietario de la torre
	 * 	- maximoRecursos: Número de veces máximo a lanzar recursos
	 * 
	 * FUNCIONES:
	 * 	- Clone: Clona el modelo
	 */
	public class TorreModelo
	{
		public int id;
		public int tipoTorre;
		public int idTextos;
		public string spriteBoton;
		public string animacionSalida;
		public string animacionEspera;
		public string animacionDisparo;
		public int totalCapas;
		public float intervaloProyectiles;
		public float alcance;
		public int[] evoluciones;
		public int tipoProyectil;
		public string comportamientoEspecial;
		public int coste;
		public int venta;
		public int defensoresNumero;
		public float defensoresTiempoRegeneracion;
		public int defensoresTipo;
		public int generaRecursos;
		public float tiempoRecursos;
		public float maximoRecursos;
		public int nivel;
		/// <summary>
		/// defensoresDestino and ultimoDestino start at Vector3.zero and are never set by the
		/// constructor.
		/// </summary>
		public Vector3 defensoresDestino = Vector3.zero;
		public bool atacaVoladoras = true;
		public int toquesDesbloqueo;
		public Vector3 ultimoDestino = Vector3.zero;
		public bool generarFarmeo = true;

		/// <summary>
		/// The argument order differs from the field order, with _totalCapas before
		/// _animacionDisparo, so positional callers must follow this signature.
		/// </summary>
		public TorreModelo(int _id, int _tipoTorre, int _idTextos, string _spriteBoton, string _animacionSalida, string _animacionEspera, int _totalCapas,
			string _animacionDisparo, float _intervaloProyectiles, float _alcance, int[] _evoluciones, int _tipoProyectil, string _comportamientoEspecial,
			int _coste, int _venta, int _defensoresNumero, int _defensoresTipo, int _generaRecursos, float _tiempoRecursos, float _maximoRecursos, int _nivel, bool _atacaVoladoras)
		{
			id = _id;
			tipoTorre = _tipoTorre;
			idTextos = _idTextos;
			spriteBoton = _spriteBoton;
			animacionSalida = _animacionSalida;
			totalCapas = _totalCapas;
			animacionEspera = _animacionEspera;
			animacionDisparo = _animacionDisparo;
			intervaloProyectiles = _intervaloProyectiles;
			alcance = _alcance;
			evoluciones = _evoluciones;
			tipoProyectil = _tipoProyectil;
			comportamientoEspecial = _comportamientoEspecial;
			coste = _coste;
			venta = _venta;
			defensoresNumero = _defensoresNumero;
			defensoresTipo = _defensoresTipo;
			generaRecursos = _generaRecursos;
			tiempoRecursos = _tiempoRecursos;
			maximoRecursos = _maximoRecursos;
			nivel = _nivel;
			atacaVoladoras = _atacaVoladoras;
		}

		/// <summary>
		/// Clone reuses the same evoluciones array. defensoresTiempoRegeneracion and toquesDesbloqueo
		/// are copied after construction. defensoresDestino, ultimoDestino and generarFarmeo are not constructor
		/// arguments, so a clone gets their field defaults instead of the source's values.
		/// </summary>
		public TorreModelo Clone()
		{
			TorreModelo copia = new TorreModelo(id, tipoTorre, idTextos, spriteBoton, animacionSalida, animacionEspera, totalCapas,
				animacionDisparo, intervaloProyectiles, alcance, evoluciones, tipoProyectil, comportamientoEspecial,
				coste, venta, defensoresNumero, defensoresTipo, generaRecursos, tiempoRecursos, maximoRecursos, nivel, atacaVoladoras);
			copia.defensoresTiempoRegeneracion = defensoresTiempoRegeneracion;
			copia.toquesDesbloqueo = toquesDesbloqueo;
			return copia;
		}
	}
}
