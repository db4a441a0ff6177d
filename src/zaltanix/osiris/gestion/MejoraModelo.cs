using UnityEngine;
using System;
using zaltanix.util;
using zaltanix.osiris.gestion;

namespace zaltanix.osiris.gestion
{
	/// <summary>
	/// Model of one upgrade (mejora): per-tier cost, time, city-level and benefit tables, plus its
	/// current tier.
	/// </summary>
	public class MejoraModelo
	{
		/// <summary>
		/// Uses a prefix separate from EdificioModelo, so a building and an upgrade with the same
		/// id never share a flag.
		/// </summary>
		private const string KEY_EN_DESARROLLO = "MejoraModelo_EnDesarrollo_"; //Si esta en Desarrollo se guarda en PlayerPrefs. Para no perder el estado si el player sale del juego

		private int id;
		public int tier = 0; //0 es el primer tier, aquí empieza el array, de los atributos de abajo, si tiene el tier uno, los atributos que cuentan son los del index = 0
		private string nombre;
		private int[] monedasSubirTier;
		private int[] monedasPremiumSubirTier;
		private float[] tiempoSubirTier;
		private int[] nivelSubirTier;//Cuanto aumenta el nivel de la ciudad por pasarse de un tier al siguiente
		private float[] beneficioSubirTier;
		private PETICION_MEJORA_TIPO tipo;
		private int categoria;
		private int idDentroDeCategoria;
		/// <summary>
		/// Relative position among upgrades with the same tipo and categoria.
		/// </summary>
		private int orden; //El orden en el que se debe estar mejorando, el orden relativo con respecto a las demas del mismo tipo y categoria
		private int[] requisitoTierEdificio;
		/// <summary>
		/// Assigned DateTime.UtcNow when none is passed in, so a stored value should also be in
		/// UTC.
		/// </summary>
		public System.DateTime fechaInicioDesarrollo;

		#region constructores
		/// <summary>
		/// Restores an upgrade from saved state with the given tier and start date.
		/// </summary>
		public MejoraModelo(int _id, string _nombre, int[] _monedasSubirTier, int[] _monedasPremiumSubirTier, float[] _tiempoSubirTier, int[] _nivelSubirTier, float[] _beneficioSubirTier, 
		                    PETICION_MEJORA_TIPO _tipo, int _categoria, int _idDentroDeCategoria, int _orden, int[] _requisitoTierEdificio, int _tier, DateTime _fechaInicioDesarrollo
		){
			id = _id;
			nombre = _nombre;
			monedasSubirTier 			= _monedasSubirTier;
			monedasPremiumSubirTier 	= _monedasPremiumSubirTier;
			tiempoSubirTier 			= _tiempoSubirTier;
			nivelSubirTier 				= _nivelSubirTier;
			beneficioSubirTier 			= _beneficioSubirTier;
			tipo 						= _tipo;
			categoria 					= _categoria;
			idDentroDeCategoria 		= _idDentroDeCategoria;
			orden 						= _orden;
			requisitoTierEdificio 		= _requisitoTierEdificio;
			tier 						= _tier;
			fechaInicioDesarrollo 		= _fechaInicioDesarrollo;
			
			VerificarModelo();
		}

		/// <summary>
		/// Builds a new upgrade at tier 0 with its start date set to the current UTC time.
		/// </summary>
		public MejoraModelo(int _id, string _nombre, int[] _monedasSubirTier, int[] _monedasPremiumSubirTier, float[] _tiempoSubirTier, int[] _nivelSubirTier, float[] _beneficioSubirTier, 
			PETICION_MEJORA_TIPO _tipo, int _categoria, int _idDentroDeCategoria, int _orden, int[] _requisitoTierEdificio
		){
			id = _id;
			nombre = _nombre;
			monedasSubirTier 			= _monedasSubirTier;
			monedasPremiumSubirTier 	= _monedasPremiumSubirTier;
			tiempoSubirTier 			= _tiempoSubirTier;
			nivelSubirTier 				= _nivelSubirTier;
			beneficioSubirTier 			= _beneficioSubirTier;
			tipo 						= _tipo;
			categoria 					= _categoria;
			idDentroDeCategoria 		= _idDentroDeCategoria;
			orden 						= _orden;
			requisitoTierEdificio 		= _requisitoTierEdificio;
			tier						= 0;
			fechaInicioDesarrollo 		= DateTime.UtcNow;
			
			VerificarModelo();
		}
		#endregion
		
		#region getters
		public int Id{
			get{
				return id;
			}
		}
		public string Nombre{
			get{
				return nombre;
			}
		}
		public int[] MonedasSubirTier {
			get { return monedasSubirTier; }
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
		public float[] BeneficioSubirTier {
			get { return beneficioSubirTier; }
		}
		public PETICION_MEJORA_TIPO Tipo {
			get { return tipo; }
		}
		public int Categoria {
			get { return categoria; }
		}
		public int IdDentroDeCategoria {
			get { return idDentroDeCategoria; }
		}
		public int Orden {
			get { return orden; }
		}
		public int[] RequisitoTierEdificio {
			get { return requisitoTierEdificio; }
		}
		
		public int NivelMejora{
			get{
				return tier;
			}
		}
		/// <summary>
		/// calcula cuanto nivel se ha subido a la ciudad con esta mejora
		/// </summary>
		/// <value>The nivel ciudad obtenido.</value>
		public int NivelCiudadObtenido{
			get{
				// Sums the city-level gains of the steps already taken. With tier 1 and
				// nivelSubirTier {2,4}, the result is 2. A null table gives 0.
				int nivel = 0;
				if(NivelSubirTier!=null){
					for(int i = 0, iMax = Mathf.Min (tier, NivelSubirTier.Length); i < iMax; i++){//todos los subidas de nivel que hemos pasado hasta este punto
						nivel+=nivelSubirTier[i];
					}
				}
				return nivel;
			}
		}

		/// <summary>
		/// Stored in PlayerPrefs under the prefix plus id, so the flag persists across sessions and
		/// defaults to false.
		/// </summary>
		public bool EnDesarrollo{
			get{
				return PlayerPrefsX.GetBool(KEY_EN_DESARROLLO+id, false);
			}
			set{
				PlayerPrefsX.SetBool(KEY_EN_DESARROLLO+id, value);
			}
		}
		#endregion
		
		private void VerificarModelo(){
			//si es null no quiere decir que no es correcto
			if(tiempoSubirTier!=null){
				DebugExtra.ASSERT(monedasSubirTier == null || monedasSubirTier.Length == tiempoSubirTier.Length, "mejora "+id+" monedasSubirTier deberia tener el mismo número de elementos que tiempoSubirTier");
				DebugExtra.ASSERT(monedasPremiumSubirTier == null || monedasPremiumSubirTier.Length == tiempoSubirTier.Length, "mejora "+id+" monedasPremiumSubirTier deberia tener el mismo número de elementos que tiempoSubirTier");
				// nivelSubirTier must exist whenever a time table exists.
				DebugExtra.ASSERT(nivelSubirTier != null && nivelSubirTier.Length == tiempoSubirTier.Length, "mejora "+id+" nivelSubirTier deberia tener el mismo número de elementos que tiempoSubirTier");
				// The benefit table is indexed per tier, so it needs one entry more than
				// tiempoSubirTier.
				DebugExtra.ASSERT(beneficioSubirTier == null || beneficioSubirTier.Length == tiempoSubirTier.Length+1, "mejora "+id+" monedasPremiumSubirTier deberia tener el mismo número de elementos que tiempoSubirTier");
			}
		}
	}
}
