using zaltanix.util;
using zaltanix.osiris.gestion;
using zaltanix.osiris.gameplay;
using zaltanix.osiris.almacen;

namespace zaltanix.osiris
{
	/// <summary>
	/// Settings for the next match, shared through GetInstance. Fields are set one by one and are
	/// never reset as a whole, so any value a Prepara method does not set keeps what the previous
	/// match left in it.
	/// </summary>
	public class CondicionesPartida
	{
		private static CondicionesPartida _instance;

		public enum enumTipoPartida
		{
			ESCARAMUZA,
			EPICA,
			AMIGOS,
			CAMPAIGN,
			EDITOR_SAQUEO,
			PARTIDA_SAQUEO,
			REPLAY_SAQUEO,
			RETO
		};

		public enum enumNivelDificultad
		{
			FACIL,
			NORMAL,
			DIFICIL,
			SUPERDIFICIL
		};

		/// <summary>
		/// The player number that JugadorMuerto receives: GANADOR is player 0, the local one.
		/// </summary>
		public enum enumResultadoPartida { GANADOR, PERDEDOR };

		/// <summary>
		/// Indica si es un partida forzada del bot.
		/// </summary>
		protected bool botForzado = false;

		/// <summary>
		/// Indica el nombre de la escena a cargar.
		/// </summary>
		protected string escenaNivel = string.Empty;

		/// <summary>
		/// Indica el tipo de partida que se va a jugar
		/// </summary>
		protected enumTipoPartida tipoPartida = CondicionesPartida.enumTipoPartida.CAMPAIGN;

		/// <summary>
		/// Indica el tamaño de la partida que se va a jugar
		/// </summary>
		protected int tier;

		/// <summary>
		/// Indica el id del rival si en una partida PVP
		/// </summary>
		protected string idRival;

		/// <summary>
		/// Indica la dificultad de la partida que se va a jugar
		/// </summary>
		protected enumNivelDificultad nivelDificultad = CondicionesPartida.enumNivelDificultad.NORMAL;

		/// <summary>
		/// Indica la campaign de la partida que se va a jugar
		/// </summary>
		protected int campaign = 1;
		/// <summary>
		/// Indica la noivel de la campaign
		/// </summary>
		protected int campaignLevel = 1;
		/// <summary>
		/// Indica el replay a copiar
		/// </summary>
		private string replaySaqueo = null;
		/// <summary>
		/// Indica el oro saqueado en el replay
		/// </summary>
		public int replayOroSaqueado = 0;
		/// <summary>
		/// Indica la piedra saqueada en el replay
		/// </summary>
		public int replayPiedraSaqueada = 0;
		/// <summary>
		/// Indica el proncetaje de saqueo
		/// </summary>
		public int replayPorcentajeSaqueado = 0;

		/// <summary>
		/// Indica el presupuesto para el ataque de unidades
		/// </summary>
		private int presupuestoAtaque = 0;
		/// <summary>
		/// Indica el presupuesto para la defensa de torres
		/// </summary>
		private int presupuestoDefensa = 0;
		/// <summary>
		/// Indica el modelo del reto
		/// </summary>
		private RetosModelo reto;

		/// <summary>
		/// Both player objects are created once in the constructor and never replaced, so callers
		/// can keep references to them.
		/// </summary>
		private CondicionesJugadorPartida jugadorLocal;
		private CondicionesJugadorPartida jugadorRival;
		/// <summary>
		/// Tier per tower, unit and spell. They start at 5 and are overwritten with the player's
		/// real tiers by Actualizar.
		/// </summary>
		private int[] tierTorres;
		private int[] tierUnidades;
		private int[] tierHechizos;

		/// <summary>
		/// Constructora privada
		/// </summary>
		private CondicionesPartida()
		{
			jugadorLocal = new CondicionesJugadorPartida();
			jugadorRival = new CondicionesJugadorPartida();

			// tiers por defecto
			int size = 5;
			// Length 5 matches the five buildings, ids 11 to 15, that Actualizar reads. Changing
			// one without the other throws or leaves slots at the default.
			tierTorres = new int[size];
			for (int i = 0; i < tierTorres.Length; i++)
			{
				tierTorres[i] = 5;
			}
			// Unit and spell array lengths are fixed here from AlmacenMejoras when the instance is
			// built. If the upgrade count changes later, Actualizar still only fills this many
			// slots, so AlmacenMejoras must be loaded before the first GetInstance call.
			size = AlmacenMejoras._GetNumeroMejoras(PETICION_MEJORA_TIPO.UNIDAD, 0);
			tierUnidades = new int[size];
			for (int i = 0; i < tierUnidades.Length; i++)
			{
				tierUnidades[i] = 5;
			}
			size = AlmacenMejoras._GetNumeroMejoras(PETICION_MEJORA_TIPO.MAGIA, 0);
			tierHechizos = new int[size];
			for (int i = 0; i < tierHechizos.Length; i++)
			{
				tierHechizos[i] = 5;
			}
		}
	
		/****************************************************
		 * Geters and Seters
		 ***************************************************/
		/// <summary>
		/// Gets the escena nivel.
		/// </summary>
		/// <value>The escena nivel.</value>
		public string EscenaNivel
		{
			get
			{
				return escenaNivel;
			}
			set
			{
				escenaNivel = value;
			}
		}

		/// <summary>
		/// Indica si es un partida forzada del bot
		/// </summary>
		public bool BotForzado
		{
			get
			{
				return botForzado;
			}
			set
			{
				botForzado = value;
			}
		}

		/// <summary>
		/// Asigna y devuelve el tipo de la partida
		/// </summary>
		public enumTipoPartida TipoPartida
		{
			get
			{
				return tipoPartida;
			}
			set
			{
				tipoPartida = value;
			}
		}

		/// <summary>
		/// Asigan y devuelve el tier de partida
		/// </summary>
		public int Tier
		{
			get
			{
				return tier;
			}
			set
			{
				tier = value;
			}
		}

		/// <summary>
		/// Asigna y devuelve el id del rival
		/// </summary>
		public string IdRival
		{
			get
			{
				return idRival;
			}
			set
			{
				idRival = value;
			}
		}

		/// <summary>
		/// Asigna y devuelve el nivel de dificultad de la partida
		/// </summary>
		public enumNivelDificultad NivelDificultad
		{
			get
			{
				return nivelDificultad;
			}
			set
			{
				nivelDificultad = value;
			}
		}

		/// <summary>
		/// Asigna y devuelve la campaign de la partida
		/// </summary>
		public int Campaign
		{
			get
			{
				return campaign;
			}
			set
			{
				campaign = value;
			}
		}

		/// <summary>
		/// Asigna y devuelve el nivel de la campaing de la partida
		/// </summary>
		public int CampaignLevel
		{
			get
			{
				return campaignLevel;
			}
			set
			{
				campaignLevel = value;
			}
		}

		/// <summary>
		/// Asigna y devuelve el replay de saqueo
		/// </summary>
		public string ReplaySaqueo
		{
			get
			{
				return replaySaqueo;
			}
			set
			{
				replaySaqueo = value;
			}
		}

		/// <summary>
		/// Asigna y devuelve el oro saqueado en el replay
		/// </summary>
		public int ReplayOroSaqueado
		{
			get
			{
				return replayOroSaqueado;
			}
			set
			{
				replayOroSaqueado = value;
			}
		}

		/// <summary>
		/// Asigna y devuelve la piedra saqueado replay
		/// </summary>
		public int ReplayPiedraSaqueada
		{
			get
			{
				return replayPiedraSaqueada;
			}
			set
			{
				replayPiedraSaqueada = value;
			}
		}

		/// <summary>
		/// Asigna y devuelve el porcentaje de saqueado
		/// </summary>
		public int ReplayPorcentajeSaqueado
		{
			get
			{
				return replayPorcentajeSaqueado;
			}
			set
			{
				replayPorcentajeSaqueado = value;
			}
		}

		/// <summary>
		/// Asigna y devuelve el presupuesto de ataque
		/// </summary>
		public int PresupuestoAtaque
		{
			get
			{
				return presupuestoAtaque;
			}
			set
			{
				presupuestoAtaque = value;
			}
		}
	
		/// <summary>
		/// Asigna y devuelve el presupuesto de defensa
		/// </summary>
		public int PresupuestoDefensa
		{
			get
			{
				return presupuestoDefensa;
			}
			set
			{
				presupuestoDefensa = value;
			}
		}

		/// <summary>
		/// Asigna y devuelve el modelo del reto
		/// </summary>
		public RetosModelo Reto
		{
			get
			{
				return reto;
			}
			set
			{
				reto = value;
			}
		}
		/// <summary>
		/// Prepara los datos de saqueo
		/// </summary>
		public void PreparaDatosSaqueo()
		{
			// Building 20's tier sets both raid budgets. Only the tier goes into the local player;
			// the budgets live here.
			EdificioModelo edificio = AlmacenEdificios._GetEdificio(20);

			PresupuestoAtaque = BalanceoGeneral.GetPresupuestoAtaque(edificio.tier);
			PresupuestoDefensa = BalanceoGeneral.GetPresupuestoDefensa(edificio.tier);

			// en el otro bando guardamos sólo el tier
			jugadorLocal.TierEdificioSaqueo = edificio.tier;
		}

		/// <summary>
		/// Prepara el escenario con sus datos
		/// </summary>
		/// <param name="nombreNivel">nombre del nivel.</param>
		/// <param name="forzarBot">booleano para indicar si se va a forzar el bot o no.</param>
		public void PrepararEscenario(string nombreNivel, bool forzarBot, enumTipoPartida _tipoPartida, string _idRival, enumNivelDificultad dificultad, int _campaign, int _nivel)
		{
			// Clears the tutorial flag on every call. The tutorial methods set it back to true
			// afterwards, so that order must stay.
			EscenaNivel = nombreNivel;
			BotForzado = forzarBot;
			TipoPartida = _tipoPartida;
			IdRival = _idRival;
			NivelDificultad = dificultad;
			Campaign = _campaign;
			campaignLevel = _nivel;
			GeneralConfig.enTutorialCampaign = false;
		}

		/// <summary>
		/// Prepara los datos y escenario del tutotial de gameplay 0
		/// </summary>
		public void PreparaEscenarioTutorialGameplay0()
		{
			// Flag is set after PrepararEscenario because that call resets it to false.
			PrepararEscenario(GeneralConfig.NIVELES_CAMPAIGN[0][0], false, CondicionesPartida.enumTipoPartida.CAMPAIGN, string.Empty, CondicionesPartida.enumNivelDificultad.NORMAL, 1, 1);
			GeneralConfig.enTutorialCampaign = true;
		}

		/// <summary>
		/// Prepara los datos y escenario del tutorial de gameplay 1
		/// </summary>
		public void PreparaEscenarioTutorialGameplay1()
		{
			PrepararEscenario(GeneralConfig.NIVELES_CAMPAIGN[0][1], false, CondicionesPartida.enumTipoPartida.CAMPAIGN, string.Empty, CondicionesPartida.enumNivelDificultad.FACIL, 1, 2);
			GeneralConfig.enTutorialCampaign = true;
		}
		/// <summary>
		/// Prepara los datos y escenario de la edicion de un saqueo
		/// </summary>
		public void PreparaEscenarioEditorSaqueos()
		{
			// The raid modes all share the "saqueos" scene. Campaign 1, level 1 and NORMAL are
			// only filler values for these modes.
			PrepararEscenario("saqueos", false, CondicionesPartida.enumTipoPartida.EDITOR_SAQUEO, string.Empty, CondicionesPartida.enumNivelDificultad.NORMAL, 1, 1);
	    }
		/// <summary>
		/// Prepara los datos y escenario de una partida de saqueo
		/// </summary>
		public void PreparaEscenarioPartidaSaqueos()
		{
			PrepararEscenario("saqueos", false, CondicionesPartida.enumTipoPartida.PARTIDA_SAQUEO, string.Empty, CondicionesPartida.enumNivelDificultad.NORMAL, 1, 1);
		}
		/// <summary>
		/// Prepara los datos y escenario de un replay de saqueo
		/// </summary>
		public void PreparaEscenarioReplaySaqueos()
		{
			PrepararEscenario("saqueos", false, CondicionesPartida.enumTipoPartida.REPLAY_SAQUEO, string.Empty, CondicionesPartida.enumNivelDificultad.NORMAL, 1, 1);
		}

		// -------------------------------------------
		//	Singleton
		// -------------------------------------------
		public static CondicionesPartida GetInstance()
		{
			// Lazily created on first use. The constructor queries AlmacenMejoras, so the first
			// call decides the unit and spell array sizes.
			if (_instance == null)
			{
				_instance = new CondicionesPartida();
			}
			return _instance;
		}


		/// <summary>
		/// Gets the jugador local.
		/// </summary>
		/// <value>The jugador local.</value>
		public CondicionesJugadorPartida JugadorLocal
		{
			get {
				return jugadorLocal;
			}
		}

		/// <summary>
		/// Gets the jugador rival.
		/// </summary>
		/// <value>The jugador rival.</value>
		public CondicionesJugadorPartida JugadorRival
		{
			get {
				return jugadorRival;
			}
		}

		/// <summary>
		/// Gets or sets the tier torres.
		/// </summary>
		/// <value>The tier torres.</value>
		public int[] TierTorres
		{
			// A replaced array must have at least 5 entries, because Actualizar writes indexes 0
			// to 4 directly.
			get {
				return tierTorres;
			}
			set {
				tierTorres = value;
			}
		}

		/// <summary>
		/// Gets or sets the tier unidades.
		/// </summary>
		/// <value>The tier unidades.</value>
		public int[] TierUnidades
		{
			get {
				return tierUnidades;
			}
			set {
				tierUnidades = value;
			}
		}

		/// <summary>
		/// Gets or sets the tier hechizos.
		/// </summary>
		/// <value>The tier hechizos.</value>
		public int[] TierHechizos
		{
			get {
				return tierHechizos;
			}
			set {
				tierHechizos = value;
			}
		}

		/// <summary>
		/// Actualizar este instance.
		/// </summary>
		public void Actualizar()
		{
			// Datos del jugador local
			jugadorLocal.Id = Usuario.GetInstance().Id;
			// Copies the current Usuario data into the local player. Call this before starting a
			// match so the bot and the match see up-to-date values.
			jugadorLocal.Nick = Usuario.GetInstance().Nick;
			jugadorLocal.Elo = Usuario.GetInstance().Elo;
			jugadorLocal.NivelCiudad = Usuario.GetInstance().Nivel;
			jugadorLocal.Skin = Usuario.GetInstance().Skin;
			

			// Guardamos los tier de todos los edificios para luego generar las construccines del bot.
			tierTorres[0] = AlmacenEdificios._GetEdificio(11).tier;
			tierTorres[1] = AlmacenEdificios._GetEdificio(12).tier;
			tierTorres[2] = AlmacenEdificios._GetEdificio(13).tier;
			tierTorres[3] = AlmacenEdificios._GetEdificio(14).tier;
			tierTorres[4] = AlmacenEdificios._GetEdificio(15).tier;

			// Iterates over the array lengths fixed at construction, not the current upgrade
			// count.
			for (int i = 0; i < tierUnidades.Length; i++)
			{
				MejoraModelo mejora = AlmacenMejoras._GetMejora(PETICION_MEJORA_TIPO.UNIDAD, 0, i);
				tierUnidades[i] = mejora.tier;
			}

			for (int i = 0; i < tierHechizos.Length; i++)
			{
				MejoraModelo mejora = AlmacenMejoras._GetMejora(PETICION_MEJORA_TIPO.MAGIA, 0, i);
				tierHechizos[i] = mejora.tier;
			}

			// Guardamos los datos del jugador local
			for (int i = 0; i < jugadorLocal.BeneficiosUnidades.Length; i++)
			{
				MejoraModelo info = AlmacenMejoras._GetMejora(PETICION_MEJORA_TIPO.TECNOLOGIA, 0, i);
				// BeneficioSubirTier is indexed by the current tier, so it needs at least tier + 1
				// entries. The loop length comes from the player's array, not from the number of
				// upgrades.
				jugadorLocal.BeneficiosUnidades[i] = info.BeneficioSubirTier[info.tier];
			}

			for (int i = 0; i < jugadorLocal.BeneficiosTorres.Length; i++)
			{
				MejoraModelo info = AlmacenMejoras._GetMejora(PETICION_MEJORA_TIPO.TECNOLOGIA, 1, i);
				jugadorLocal.BeneficiosTorres[i] = info.BeneficioSubirTier[info.tier];
			}
		}
	}
}
