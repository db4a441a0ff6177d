/*
 * Describes one building: its current tier, its per-tier upgrade costs, times and requirements,
 * and, when it acts as a mine, its per-tier resource rates and caps plus the pending amount and
 * the time of the last collection. Both constructors copy the given tables into fields, then call
 * VerificarModelo to check that the array lengths agree with tiempoSubirTier. The step tables hold
 * one entry per upgrade step, and the per-tier tables hold one more entry than that. The
 * in-development flag is not kept in the object: it is read from and written to PlayerPrefs under
 * a key built from the id.
 */
using UnityEngine;
using System;
using System.Linq;
using zaltanix.util;
using zaltanix.osiris.almacen;

namespace zaltanix.osiris.gestion
{
	public class EdificioModelo
	{
		/// <summary>
		/// Tipo de mina, es el recurso que se da cada cierto tiempo
		/// </summary>
		public enum Mina{
			/// <summary>
			/// NADA is explicitly -1, so by C# enum rules the following members take 0, 1 and 2.
			/// VerificarModelo tests NADA to decide which mine tables may be null.
			/// </summary>
			NADA = -1,
			VIDAS,
			MONEDAS,
			PIEDRAS
		};
		
		private const string KEY_EN_DESARROLLO = "EdificioModelo_EnDesarrollo_"; //Si esta en Desarrollo se guarda en PlayerPrefs. Para no perder el estado si el player sale del juego

		/// <summary>
		/// Building ids and the tier of a building not yet built, as EdificioControlador reads them.
		/// </summary>
		public const int CENTRO_URBANO = AlmacenEdificios.ID_CENTRO_URBANO, ARENA = AlmacenEdificios.ID_ARENA, BIBLIOTECA = AlmacenEdificios.ID_BIBLIOTECA,
			CUARTEL = AlmacenEdificios.ID_CUARTEL, LABORATORIO = AlmacenEdificios.ID_LABORATORIO, TEMPLO = AlmacenEdificios.ID_TEMPLO,
			SAQUEOS = AlmacenEdificios.ID_EDIFICIO_SAQUEOS, CLAN = AlmacenEdificios.ID_EDIFICIO_CLAN, ALTAR = AlmacenEdificios.ID_ALTAR, TIER_NO_CONSTRUIDO = 0;

		/// <summary>
		/// Appended to KEY_EN_DESARROLLO to form the PlayerPrefs key. Two models with the same id
		/// therefore share one in-development flag.
		/// </summary>
		private int id;
		public int tier = 0;//0 es el primer nivel,aquí empieza el array, de los atributos de abajo, si tiene el nivel uno, los atributos que cuentan son los del index = 0
		/// <summary>
		/// The upgrade-cost arrays from here through requisitoNivelCiudad are indexed by the
		/// current tier and describe the step from that tier to the next. With three upgrades they
		/// hold three entries, for tiers 0, 1 and 2.
		/// </summary>
		private int[] monedasSubirTier;
		private int[] piedrasSubirTier;
		private int[] monedasPremiumSubirTier;
		private float[] tiempoSubirTier;
		private int[] nivelSubirTier;//Cuanto aumenta el nivel de la ciudad por pasarse de un tier al siguiente
		private int[] requisitoTierCentroUrbano;
		private int[] requisitoEdificiosTierX;
		private int[] requisitoEdificiosX;
		private int[] requisitoMejorasTierX;
		private int[] requisitoMejorasX;
		private int[] requisitoNivelCiudad;

		//mina
		private Mina tipoMina; //Si es NADA no es una mina que te de recursos periodicamente
		/// <summary>
		/// The mine and cap arrays are checked for one entry more than tiempoSubirTier, so the top
		/// tier also has a value. With three upgrades they hold four entries, for tiers 0 to 3.
		/// </summary>
		private float[] recursosPorTickTier; //monedas cada numero de segundos
		private int[] maximoRecursosPorObtenerTier;
		private int[] maximoMonedaTier; //para que no le pongas un tope de monedas mientras esta en ese tier con ese valores
		private int[] maximoPiedrasTier;
		private int[] maximoVidasTier;
		/// <summary>
		/// Set to DateTime.UtcNow by the short constructor, so stored dates are UTC.
		/// </summary>
		public System.DateTime fechaInicioDesarrollo;

		//almacén
		public int recursosPorObtener;
		public System.DateTime fechaUltimaObtencionRecursos;

		public string[] spriteTier;

		public AlmacenTorres.TIPO_TORRE tipoTorre;

		#region constructores
		/// <summary>
		/// Rebuilds a model with saved state (tier, development start, pending resources and last
		/// collection). The _offsetBaseConstruccion argument is accepted but never stored.
		/// </summary>
		public EdificioModelo(int _id, int[] _monedasSubirTier, int[] _piedrasSubirTier, int[] _monedasPremiumSubirTier, float[] _tiempoSubirTier, int[] _nivelSubirTier, int[] _requisitoTierCentroUrbano, int[] _requisitoEdificiosTierX, int[] _requisitoEdificiosX, int[] _requisitoMejorasTierX, int[] _requisitoMejorasX, int[] _requisitoNivelCiudad
			, Mina _tipoMina, float[] _recursosPorTickTier, int[] _maximoRecursosPorObtenerTier, int[] _maximoMonedaTier, int[] _maximoPiedrasTier, int[] _maximoVidasTier
			, string[] _spriteTier, AlmacenTorres.TIPO_TORRE _tipoTorre, Vector3 _offsetBaseConstruccion, int _tier, DateTime _fechaInicioDesarrollo, int _recursosPorObtener, DateTime _fechaUltimaObtencionRecursos
		){
			id = _id;
			monedasSubirTier			= _monedasSubirTier;
			piedrasSubirTier			= _piedrasSubirTier;
			monedasPremiumSubirTier		= _monedasPremiumSubirTier;
			tiempoSubirTier				= _tiempoSubirTier;
			nivelSubirTier				= _nivelSubirTier;
			requisitoTierCentroUrbano	= _requisitoTierCentroUrbano;
			requisitoEdificiosTierX		= _requisitoEdificiosTierX;
			requisitoEdificiosX			= _requisitoEdificiosX;
			requisitoMejorasTierX		= _requisitoMejorasTierX;
			requisitoMejorasX			= _requisitoMejorasX;
			requisitoNivelCiudad		= _requisitoNivelCiudad;
			tipoMina					= _tipoMina;
			recursosPorTickTier 		= _recursosPorTickTier;
			maximoRecursosPorObtenerTier = _maximoRecursosPorObtenerTier;
			maximoMonedaTier			= _maximoMonedaTier;
			maximoPiedrasTier			= _maximoPiedrasTier;
			maximoVidasTier				= _maximoVidasTier;
			spriteTier					= _spriteTier;
			tipoTorre					= _tipoTorre;
			tier 						= _tier;
			fechaInicioDesarrollo 		= _fechaInicioDesarrollo;
			recursosPorObtener 			= _recursosPorObtener;
			fechaUltimaObtencionRecursos= _fechaUltimaObtencionRecursos;

			// Runs only after every field is assigned, because the checks read all of the tables
			// together.
			VerificarModelo();
		}

		/// <summary>
		/// Creates a fresh model with nothing built yet. It sets tier 0 and zero pending resources,
		/// and stamps both dates with the current UTC time.
		/// </summary>
		public EdificioModelo(int _id, int[] _monedasSubirTier, int[] _piedrasSubirTier, int[] _monedasPremiumSubirTier, float[] _tiempoSubirTier, int[] _nivelSubirTier, int[] _requisitoTierCentroUrbano, int[] _requisitoEdificiosTierX, int[] _requisitoEdificiosX, int[] _requisitoMejorasTierX, int[] _requisitoMejorasX, int[] _requisitoNivelCiudad
			, Mina _tipoMina, float[] _recursosPorTickTier, int[] _maximoRecursosPorObtenerTier, int[] _maximoMonedaTier, int[] _maximoPiedrasTier, int[] _maximoVidasTier
			, string[] _spriteTier, AlmacenTorres.TIPO_TORRE _tipoTorre
		){
			id = _id;
			monedasSubirTier			= _monedasSubirTier;
			piedrasSubirTier			= _piedrasSubirTier;
			monedasPremiumSubirTier		= _monedasPremiumSubirTier;
			tiempoSubirTier				= _tiempoSubirTier;
			nivelSubirTier				= _nivelSubirTier;
			requisitoTierCentroUrbano	= _requisitoTierCentroUrbano;
			requisitoEdificiosTierX		= _requisitoEdificiosTierX;
			requisitoEdificiosX			= _requisitoEdificiosX;
			requisitoMejorasTierX		= _requisitoMejorasTierX;
			requisitoMejorasX			= _requisitoMejorasX;
			requisitoNivelCiudad		= _requisitoNivelCiudad;
			tipoMina					= _tipoMina;
			recursosPorTickTier 		= _recursosPorTickTier;
			maximoRecursosPorObtenerTier = _maximoRecursosPorObtenerTier;
			maximoMonedaTier			= _maximoMonedaTier;
			maximoPiedrasTier			= _maximoPiedrasTier;
			maximoVidasTier				= _maximoVidasTier;
			spriteTier					= _spriteTier;
			tipoTorre					= _tipoTorre;
			tier 						= 0;
			fechaInicioDesarrollo 		= DateTime.UtcNow;
			recursosPorObtener 			= 0;
			fechaUltimaObtencionRecursos= DateTime.UtcNow;

			VerificarModelo();
		}
		#endregion
		
		#region getters
		public int Id{
			get{
				return id;
			}
		}
		/// <summary>
		/// These getters return the stored array itself, not a copy. Writing into the returned
		/// array changes this model.
		/// </summary>
		public int[] MonedasSubirTier {
			get { return monedasSubirTier; }
		}
		public int[] PiedrasSubirTier {
			get { return piedrasSubirTier; }
		}
		public int[] MonedasPremiumSubirTier {
			get { return monedasPremiumSubirTier; }
		}
		public float[] TiempoSubirTier {
			get { return tiempoSubirTier; }
		}
		public int[] NivelSubirTier {
			get { return nivelSubirTier; }
		}
		public int[] RequisitoTierCentroUrbano {
			get { return requisitoTierCentroUrbano; }
		}
		public int[] RequisitoEdificiosTierX {
			get { return requisitoEdificiosTierX; }
		}
		public int[] RequisitoEdificiosX {
			get { return requisitoEdificiosX; }
		}
		public int[] RequisitoMejorasTierX {
			get { return requisitoMejorasTierX; }
		}
		public int[] RequisitoMejorasX {
			get { return requisitoMejorasX; }
		}
		public int[] RequisitoNivelCiudad {
			get { return requisitoNivelCiudad; }
		}
		
		public Mina TipoMina {
			get { return tipoMina; }
		}
		public float[] RecursosPorTickTier {
			get { return recursosPorTickTier; }
		}
		public int[] MaximoRecursosPorObtenerTier {
			get { return maximoRecursosPorObtenerTier; }
		}
		public int[] MaximoMonedaTier {
			get { return maximoMonedaTier; }
		}
		public int[] MaximoPiedrasTier {
			get { return maximoPiedrasTier; }
		}
		public int[] MaximoVidasTier {
			get { return maximoVidasTier; }
		}
		
		/// <summary>
		/// Returns the same value as the public tier field.
		/// </summary>
		public int NivelEdificio{
			get{
				return tier;
			}
		}
		/// <summary>
		/// calcula cuanto nivel se ha subido a la ciudad con este edificio
		/// </summary>
		/// <value>The nivel ciudad obtenido.</value>
		public int NivelCiudadObtenido{
			get{
				// Adds up the city levels granted by every step already passed, and returns 0 when
				// nivelSubirTier is null.
				int nivel = 0;
				if(NivelSubirTier!=null){
					// The loop is capped at the array length, so a tier above the table size
					// cannot index out of range. With {2,3,5}, tier 2 gives 2+3=5, tier 5 gives 10
					// (capped at 3 steps), and tier 0 gives 0.
					for(int i = 0, iMax = Mathf.Min (tier, NivelSubirTier.Length); i < iMax; i++){//todos los subidas de nivel que hemos pasado hasta este punto
						nivel+=nivelSubirTier[i];
					}
				}
				return nivel;
			}
		}
		
		public bool EnDesarrollo{
			get{
				// A key that was never written reads as false. The value lives on the device, not
				// in this object, so new instances with the same id see it.
				return PlayerPrefsX.GetBool(KEY_EN_DESARROLLO+id, false);
			}
			set{
				PlayerPrefsX.SetBool(KEY_EN_DESARROLLO+id, value);
			}
		}
		#endregion
		
		/// <summary>
		/// The checks are only passed to DebugExtra.ASSERT, and nothing is corrected here. When
		/// tiempoSubirTier is null, no check runs at all.
		/// </summary>
		private void VerificarModelo(){
			//si es null no quiere decir que no es correcto
			if(tiempoSubirTier!=null){
				DebugExtra.ASSERT(monedasSubirTier == null || monedasSubirTier.Length == tiempoSubirTier.Length, "edificio "+id+" monedasSubirTier deberia tener el mismo número de elementos que tiempoSubirTier");
				DebugExtra.ASSERT(piedrasSubirTier == null || piedrasSubirTier.Length == tiempoSubirTier.Length, "edificio "+id+" piedrasSubirTier deberia tener el mismo número de elementos que tiempoSubirTier");
				DebugExtra.ASSERT(monedasPremiumSubirTier == null || monedasPremiumSubirTier.Length == tiempoSubirTier.Length, "edificio "+id+" monedasPremiumSubirTier deberia tener el mismo número de elementos que tiempoSubirTier");
				// Unlike the other step tables, nivelSubirTier may not be null whenever
				// tiempoSubirTier is present.
				DebugExtra.ASSERT(nivelSubirTier != null && nivelSubirTier.Length == tiempoSubirTier.Length, "edificio "+id+" nivelSubirTier deberia tener el mismo número de elementos que tiempoSubirTier");
				DebugExtra.ASSERT(requisitoTierCentroUrbano == null || requisitoTierCentroUrbano.Length == tiempoSubirTier.Length, "edificio "+id+" requisitoTierCentroUrbano deberia tener el mismo número de elementos que tiempoSubirTier");
				DebugExtra.ASSERT(requisitoEdificiosTierX == null ||requisitoEdificiosTierX.Length == tiempoSubirTier.Length, "edificio "+id+" requisitoEdificiosTierX deberia tener el mismo número de elementos que tiempoSubirTier");
				DebugExtra.ASSERT(requisitoEdificiosX == null ||requisitoEdificiosX.Length == tiempoSubirTier.Length, "edificio "+id+" requisitoEdificiosX deberia tener el mismo número de elementos que tiempoSubirTier");
				DebugExtra.ASSERT(requisitoMejorasTierX == null ||requisitoMejorasTierX.Length == tiempoSubirTier.Length, "edificio "+id+" requisitoMejorasTierX deberia tener el mismo número de elementos que tiempoSubirTier");
				DebugExtra.ASSERT(requisitoMejorasX == null ||requisitoMejorasX.Length == tiempoSubirTier.Length, "edificio "+id+" requisitoMejorasX deberia tener el mismo número de elementos que tiempoSubirTier");

				// A building that is not a mine must have a null rate table. A mine must have a
				// rate table one entry longer than tiempoSubirTier.
				DebugExtra.ASSERT((tipoMina == Mina.NADA && recursosPorTickTier == null) || tipoMina != Mina.NADA && recursosPorTickTier.Length == tiempoSubirTier.Length+1, "edificio "+id+" RecursosPorTickTier deberia tener un elemento más que tiempoSubirTier");
				// For NADA, the pending-resources cap must be null. For VIDAS it may be either
				// null or the right length. For MONEDAS and PIEDRAS it must be present with length
				// tiempoSubirTier.Length+1.
				DebugExtra.ASSERT(((tipoMina == Mina.NADA || tipoMina == Mina.VIDAS) && maximoRecursosPorObtenerTier == null) || tipoMina != Mina.NADA && maximoRecursosPorObtenerTier != null && maximoRecursosPorObtenerTier.Length == tiempoSubirTier.Length+1, "edificio "+id+" maximoRecursosPorObtenerTier deberia tener un elemento más que tiempoSubirTier");
				
				// These cap tables and spriteTier are optional. When present, the check requires
				// one entry per tier including the last (tiempoSubirTier.Length+1), even though
				// the message text says the same count.
				DebugExtra.ASSERT(maximoMonedaTier == null || maximoMonedaTier.Length == tiempoSubirTier.Length+1, "edificio "+id+" maximoMonedaTier deberia tener el mismo número de elementos que tiempoSubirTier");
				DebugExtra.ASSERT(maximoPiedrasTier == null || maximoPiedrasTier.Length == tiempoSubirTier.Length+1, "edificio "+id+" maximoPiedrasTier deberia tener el mismo número de elementos que tiempoSubirTier");
				DebugExtra.ASSERT(maximoVidasTier == null || maximoVidasTier.Length == tiempoSubirTier.Length+1, "edificio "+id+" maximoVidasTier deberia tener el mismo número de elementos que tiempoSubirTier");
				DebugExtra.ASSERT(spriteTier == null || spriteTier.Length == tiempoSubirTier.Length+1, "edificio "+id+" spriteTier deberia tener el mismo número de elementos que tiempoSubirTier");
			}
		}
	}
}
