/*
 * Holds a static catalogue of building models keyed by integer ids, plus static helpers that
 * answer questions about a building id: its model, upgrade category, name key, sounds and sprite
 * names. Most helpers turn an id into a model through _GetEdificio, which scans the edificios
 * table, so every lookup depends on each entry carrying the right id. The table entries also hold
 * state that the helpers read, such as EnDesarrollo and tier. The fill-level sprite methods
 * combine a model with either the Usuario singleton's current totals or a passed-in amount, and
 * with the shared thresholds in porcentajesCapacidadLlena.
 */
using zaltanix.osiris.gestion;
using zaltanix.util;

namespace zaltanix.osiris.almacen 
{
	/// <summary>
	/// Every member is static and nothing here creates an instance, so the building table, and any
	/// state held on its models, is shared by every caller.
	/// </summary>
	public class AlmacenEdificios 
		{
			#region IDS_EDIFICIOS	

			/// <summary>
			/// The first three table entries pass the literals 0, 1 and 2 as their ids instead of
			/// these constants, so changing a value here does not change those entries. Every
			/// lookup compares against EdificioModelo.Id, so each constant and its entry must stay
			/// equal.
			/// </summary>
			public const int ID_CENTRO_URBANO = 0;
			public const int ID_ARENA = 1;
			/// <summary>
			/// The entry with id 2 has every numeric array null and a single sprite name,
			/// laboratorio_1, so no tier cost, experience or time exists for it.
			/// </summary>
			public const int ID_BIBLIOTECA = 2;
			
			/// <summary>
			/// The two gold mine entries share their tables except at tier index 0. The first has
			/// cost 150, 1 experience point, development time 30 and tier maximo 0. The second has
			/// cost -100, 100 points, time 0 and tier maximo 1 in every slot.
			/// </summary>
			public const int ID_MINA_ORO_1 = 3;
			public const int ID_MINA_ORO_2 = 4;
			/// <summary>
			/// The fountain entry is the short one. Its cost, experience, time, tier maximo and RC
			/// arrays have two entries, while its recursos por obtener and maximo vidas arrays have
			/// three, with maximo vidas {0, 3, 5}. Its three sprite names do not start with the
			/// construction base sprite, so any code indexing these arrays by tier must stay within
			/// these lengths.
			/// </summary>
			public const int ID_FUENTE_VIDAS = 5;
			/// <summary>
			/// The two gold storage entries differ only at tier index 0, in development time (5
			/// against 900) and tier maximo (0 against 1). Both leave maximo piedras null and fill
			/// maximo monedas with an 11-entry array starting at 0.
			/// </summary>
			public const int ID_ALMACEN_ORO_1 = 6;
			public const int ID_ALMACEN_ORO_2 = 7;
			/// <summary>
			/// Cuartel, laboratorio and templo are the only ids that _GetPeticionMejoraTipo,
			/// _GetEdificioConMejora and _TieneMejoras treat as upgrade buildings. Adding another
			/// upgrade building means changing all three methods together.
			/// </summary>
			public const int ID_CUARTEL = 8;
			public const int ID_LABORATORIO = 9;
			public const int ID_TEMPLO = 10;
			/// <summary>
			/// The five tower entries use five-tier arrays instead of ten and six sprite names: the
			/// base sprite plus one per tier. They are the only entries whose last argument is a
			/// tower type other than TORRE_BASE. Their tier maximo starts at 0, except for the
			/// bombs tower, which has 1 in every slot.
			/// </summary>
			public const int ID_TORRE_FLECHAS = 11;
			public const int ID_TORRE_MAGICA = 12;
			public const int ID_TORRE_BOMBAS = 13;
			/// <summary>
			/// This tower's tier 0 cost, experience and development time are all 0, like the centro
			/// urbano entry, while the other towers start at a cost of 150 or more.
			/// </summary>
			public const int ID_TORRE_FARMEO = 14;
			public const int ID_TORRE_SOLDADOS = 15;
			
			/// <summary>
			/// The stone mine entries put their cost table in the second constructor slot,
			/// commented as coste, and leave costeMonedasTier null, the reverse of the gold mines.
			/// Apart from that and the mine type PIEDRAS, their tables match the gold mines, with
			/// the same tier 0 split between first and second entry. One exception: the first stone
			/// mine's tier 0 time is 5 rather than 30.
			/// </summary>
			public const int ID_MINA_PIEDRA_1 = 16;
			public const int ID_MINA_PIEDRA_2 = 17;
			
			/// <summary>
			/// The stone storage entries also use the second slot for cost and fill maximo piedras
			/// instead of maximo monedas. In the table they reuse the gold storage sprite
			/// almacen_oro_1_capa_1 for every tier, while _GetSpriteAlmacenLleno and
			/// _GetSpriteEdificioNGUI build almacen_piedra names for them.
			/// </summary>
			public const int ID_ALMACEN_PIEDRA_1 = 18;
			public const int ID_ALMACEN_PIEDRA_2 = 19;
			
			/// <summary>
			/// The saqueos and clan entries have identical numeric tables. They are the only
			/// entries with a tier centro array, set to 10 for every tier.
			/// </summary>
			public const int ID_EDIFICIO_SAQUEOS = 20;
			/// <summary>
			/// ID_ALTAR is 22 and ID_EDIFICIO_CLAN is 21, so declaration order does not follow the
			/// numbers; the table lists clan before altar. _GetEdificio matches on Id rather than
			/// position, so array order need not follow the ids. The altar entry has null numeric
			/// arrays and only two sprite names.
			/// </summary>
			public const int ID_ALTAR = 22;
			/// <summary>
			/// The clan entry's table sprite name is Edificio Clanes, with a space and capitals,
			/// unlike every other entry. _GetSpriteEdificioNGUI returns edificio_clanes_1 for this
			/// id instead.
			/// </summary>
			public const int ID_EDIFICIO_CLAN = 21;

			/// <summary>
			/// Most entries put this name at index 0 of their sprite array, before one name per
			/// tier. Their sprite array is therefore one longer than the tier arrays of the same
			/// entry: 11 against 10, or 6 against 5 for towers. The arena, id 2 and fountain
			/// entries leave it out.
			/// </summary>
			public const string SPRITE_BASE_CONSTRUCCION = "base_construccion_gestion";

				/// <summary>
				/// Each entry passes, in order: id; the second slot (null except for stone
				/// buildings); cost, experience, development time and tier maximo arrays indexed by
				/// tier; RC, RF, RM, RA and one unnamed slot; tier centro; mine type; recursos por
				/// obtener; costes minas; maximo monedas, piedras and vidas; sprite names; and
				/// tower type. Of RC, RF, RM, RA and the unnamed slot, only RC is ever filled. Mine
				/// and storage resource arrays hold one more entry than the cost arrays and start
				/// at 0.
				/// </summary>
				public static EdificioModelo[] edificios = 
						new EdificioModelo[]
						{
								new EdificioModelo(	0, //id
														null,//mochilas
												new int[] {0, 1000, 4000, 25000, 150000, 500000, 1200000, 2000000, 3000000, 4000000} , //costeMonedasTier
														new int[] {0, 1, 8, 52, 77, 126, 175, 225, 274, 372} , //ptsExperienciaTier
														new float[] { 0, 300, 10800, 86400, 172800, 345600, 518400, 691200, 864000, 1209600 } , //tiempoDesarrolloTier
														new int[] {1, 1, 1, 1, 1, 1, 1, 1, 1, 1} , //tier maximo
														
														null,//RC
														null,//RF
														null,//RM
														null,//RA
														null,
														null, //tier centro
														
														EdificioModelo.Mina.NADA ,//mina
														null,//recursos por obtener
														null,//costes minas
														null,//maximo monedas
														null,//maximo piedras
														null,//maximo vidas
														
														
														new string[] {AlmacenEdificios.SPRITE_BASE_CONSTRUCCION,  "centro_urbano_1", "centro_urbano_1","centro_urbano_3","centro_urbano_3","centro_urbano_5","centro_urbano_5","centro_urbano_7","centro_urbano_7", "centro_urbano_9","centro_urbano_9",} ,
														AlmacenTorres.TIPO_TORRE.TORRE_BASE //tipo torre
								),
									
								new EdificioModelo(1, //id
															null,//mochilas
													null , //costeMonedasTier
															null , //ptsExperienciaTier
															null , //tiempoDesarrolloTier
															null , //tier maximo
															
															null,//RC
															null,//RF
															null,//RM
															null,//RA
															null,
															null, //tier centro
															
															EdificioModelo.Mina.NADA ,//mina
															null,//recursos por obtener
															null,//costes minas
															null,//maximo monedas
															null,//maximo piedras
															null,//maximo vidas
															
															new string[] {"arena"} ,//sprites
															AlmacenTorres.TIPO_TORRE.TORRE_BASE //tipo torre
								),
									
								new EdificioModelo(2,
															null,//mochilas
															null,//costeMonedasTier
															null,//ptsExperienciaTier
															null,//tiempoDesarrolloTier
															null , //tier maximo
															
															null,//RC
															null,//RF
															null,//RM
															null,//RA
															null,
															null, //tier centro
															
															EdificioModelo.Mina.NADA ,//mina
															null,//recursos por obtener
															null,//costes minas
															null,//maximo monedas
															null,//maximo piedras
															null,//maximo vidas
															
															new string[] {"laboratorio_1"},//sprites
															AlmacenTorres.TIPO_TORRE.TORRE_BASE //tipo torre
								),
									
									
								new EdificioModelo(ID_MINA_ORO_1,
															null,//mochilas
														new int[] {150, 350, 700, 1400, 3000, 7000, 14000, 28000, 56000, 84000} , //costeMonedasTier
															new int[] {1, 2, 5, 10, 20, 30, 40, 70, 120, 250} , //ptsExperienciaTier
															new float[] { 30, 300, 900, 3600, 7200, 21600, 43200, 86400, 172800, 259200 } , //tiempoDesarrolloTier
															new int[] { 0, 1, 1, 1, 1, 1, 1, 1, 1, 1 } , //tier maximo
															
															new int[] { 1, 1, 2, 2, 3, 3, 4, 4, 5, 7},//RC
															null,//RF
															null,//RM
															null,//RA
															null,
															null, //tier centro

															EdificioModelo.Mina.MONEDAS ,//mina
														new float[] { 0, 0.055556f, 0.111112f, 0.222223f, 0.277778f, 0.333334f, 0.444445f, 0.527778f, 0.694445f, 0.833334f, 0.944445f} ,			//recursos por obtener
															new int[] { 0, 500, 1000, 2000, 3000, 6000, 14400, 22800, 40000, 60000,85000 } ,//costes minas
															null,//maximo monedas
															null,//maximo piedras
															null,//maximo vidas
															
																														
															new string[] {AlmacenEdificios.SPRITE_BASE_CONSTRUCCION, "mina_oro_izq_1_capa_1","mina_oro_izq_1_capa_1","mina_oro_izq_1_capa_1", "mina_oro_4", "mina_oro_4","mina_oro_4","mina_oro_4","mina_oro_4","mina_oro_4","mina_oro_4"} ,
															AlmacenTorres.TIPO_TORRE.TORRE_BASE //tipo torre
								),
									
									
								new EdificioModelo(ID_MINA_ORO_2, 
															null,//mochilas
															new int[] {-100, 350, 700, 1400, 3000, 7000, 14000, 28000, 56000, 84000} , //costeMonedasTier -100 coste costruir
															new int[] {100, 2, 5, 10, 20, 30, 40, 70, 120, 250} , //ptsExperienciaTier
															new float[] { 0, 300, 900, 3600, 7200, 21600, 43200, 86400, 172800, 259200 } , //tiempoDesarrolloTier
															new int[] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 } , //tier maximo

															new int[] { 1, 1, 2, 2, 3, 3, 4, 4, 5, 7 },//RC
															null,//RF
															null,//RM
															null,//RA
															null,
															null, //tier centro

															EdificioModelo.Mina.MONEDAS ,//mina
															new float[] { 0, 0.055556f, 0.111112f, 0.222223f, 0.277778f, 0.333334f, 0.444445f, 0.527778f, 0.694445f, 0.833334f, 0.944445f} ,			//recursos por obtener
															new int[] { 0, 500, 1000, 2000, 3000, 6000, 14400, 22800, 40000, 60000,85000 } ,//costes minas
															null,//maximo monedas
															null,//maximo piedras
															null,//maximo vidas

															new string[] {AlmacenEdificios.SPRITE_BASE_CONSTRUCCION, "mina_oro_izq_1_capa_1","mina_oro_izq_1_capa_1","mina_oro_izq_1_capa_1", "mina_oro_4", "mina_oro_4","mina_oro_4","mina_oro_4","mina_oro_4","mina_oro_4","mina_oro_4"} ,
															AlmacenTorres.TIPO_TORRE.TORRE_BASE //tipo torre
								),
									
									
								new EdificioModelo(ID_FUENTE_VIDAS,
															null,//mochilas
															new int[] {0, -100} , //costeMonedasTier
															new int[] {0, 100} , //ptsExperienciaTier
															new float[] { 0, 0 } , //tiempoDesarrolloTier
															new int[] { 0, 1 } , //tier maximo

															new int[] { 0, 0 },//RC
															null,//RF
															null,//RM
															null,//RA
															null,
															null, //tier centro

															EdificioModelo.Mina.VIDAS ,//mina
															new float[] { 0, 0.0002778f, 0.0005556f} ,			//recursos por obtener
															null,//costes minas
															null,//maximo monedas
															null,//maximo piedras
															new int[] { 0, 3,  5} ,		//maximo vidas


															new string[] { "fuente_vida_1_capa_1","fuente_vida_1_capa_1","fuente_vida_2_capa_1"} ,
															AlmacenTorres.TIPO_TORRE.TORRE_BASE //tipo torre
								),

									
									
									
									
								new EdificioModelo(ID_ALMACEN_ORO_1,
															null,//mochilas
														new int[] {300, 750, 1500, 3000, 6000, 12000, 25000, 50000, 100000, 250000} , //costeMonedasTier
															new int[] {1, 2, 4, 6, 8, 10, 14, 19, 27, 52} , //ptsExperienciaTier
															new float[] { 5, 1800, 3600 , 7200 , 10800, 14400, 21600 , 28800, 43200 , 86400} , //tiempoDesarrolloTier
															new int[] { 0, 1, 1, 1, 1, 1, 1, 1, 1, 1 } , //tier maximo
															
															new int[] {1, 2, 2, 3, 3, 3, 4, 4, 5, 6},//RC
															null,//RF
															null,//RM
															null,//RA
															null,
															null, //tier centro
															
															EdificioModelo.Mina.NADA ,//mina
															null,//recursos por obtener
															null,//costes minas
															new int[] { 0, 2000, 4000, 10000, 20000, 42000, 85000, 170000, 525000, 1000000, 2100000 } ,				//maximo monedas
															null,//maximo piedras
															null,//maximo vidas
															
															new string[] {AlmacenEdificios.SPRITE_BASE_CONSTRUCCION, "almacen_oro_1_capa_1",
																"almacen_oro_1_capa_1",
																"almacen_oro_1_capa_1",
																"almacen_oro_1_capa_1",
																"almacen_oro_1_capa_1",
																"almacen_oro_1_capa_1",
																"almacen_oro_1_capa_1",
																"almacen_oro_1_capa_1",
																"almacen_oro_1_capa_1",
																"almacen_oro_1_capa_1",} ,
															AlmacenTorres.TIPO_TORRE.TORRE_BASE //tipo torre
								),
								
									
									
								new EdificioModelo(ID_ALMACEN_ORO_2,
															null,//mochilas
														new int[] {300, 750, 1500, 3000, 6000, 12000, 25000, 50000, 100000, 250000} , //costeMonedasTier
															new int[] {1, 2, 4, 6, 8, 10, 14, 19, 27, 52} , //ptsExperienciaTier
															new float[] { 900, 1800, 3600 , 7200 , 10800, 14400, 21600 , 28800, 43200 , 86400} , //tiempoDesarrolloTier
															new int[] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 } , //tier maximo
															
															new int[] {1, 2, 2, 3, 3, 3, 4, 4, 5, 6},//RC
															null,//RF
															null,//RM
															null,//RA
															null,
															null, //tier centro
															
															EdificioModelo.Mina.NADA ,//mina
															null,//recursos por obtener
															null,//costes minas
															new int[] { 0, 2000, 4000, 10000, 20000, 42000, 85000, 170000, 525000, 1000000, 2100000 } ,				//maximo monedas
															null,//maximo piedras
															null,//maximo vidas
															
															new string[] {AlmacenEdificios.SPRITE_BASE_CONSTRUCCION, "almacen_oro_1_capa_1",
																"almacen_oro_1_capa_1",
																"almacen_oro_1_capa_1",
																"almacen_oro_1_capa_1",
																"almacen_oro_1_capa_1",
																"almacen_oro_1_capa_1",
																"almacen_oro_1_capa_1",
																"almacen_oro_1_capa_1",
																"almacen_oro_1_capa_1",
																"almacen_oro_1_capa_1",} ,
															AlmacenTorres.TIPO_TORRE.TORRE_BASE //tipo torre
								),
									
									
								new EdificioModelo(ID_CUARTEL,
															null,//mochilas
														new int[] {150, 1000, 5000, 20000, 40000, 80000, 240000, 700000, 1500000, 2000000} , //costeMonedasTier
															new int[] {1, 1, 6, 10, 23, 35, 52, 77, 126, 175} , //ptsExperienciaTier
															new float[] { 5, 900 , 7200, 14400, 36000, 57600, 86400 , 172800, 345600 , 518400 } , //tiempoDesarrolloTier
															new int[] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 } , //tier maximo
															
															new int[] {1, 1, 2, 3, 4,  5, 6, 7, 8, 10},//RC
															null,//RF
															null,//RM
															null,//RA
															null,
															null, //tier centro
															
															EdificioModelo.Mina.NADA ,//mina
															null,//recursos por obtener
															null,//costes minas
															null,//maximo monedas
															null,//maximo piedras
															null,//maximo vidas
															
															new string[] {AlmacenEdificios.SPRITE_BASE_CONSTRUCCION, "cuartel_1_capa_1", "cuartel_1_capa_1", "cuartel_3_capa_1", "cuartel_3_capa_1", "cuartel_3_capa_1" , "cuartel_6", "cuartel_6", "cuartel_6", "cuartel_6", "cuartel_6" } ,
															AlmacenTorres.TIPO_TORRE.TORRE_BASE //tipo torre
								),
									
									
								new EdificioModelo(ID_LABORATORIO,
															null,//mochilas
														new int[] {5000, 15000, 50000,90000, 200000, 500000, 750000, 1000000, 1500000, 2000000} , //costeMonedasTier
															new int[] {2, 8, 27, 52, 77, 126,151, 175, 200, 274} , //ptsExperienciaTier
															new float[] { 1800, 10800, 43200 , 86400 , 172800, 345600, 432000, 518400, 604800 , 864000} , //tiempoDesarrolloTier
															new int[] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 } , //tier maximo
															
															new int[] {3, 3, 4,  5, 6, 7, 8, 9, 10, 10},//RC
															null,//RF
															null,//RM
															null,//RA
															null,
															null, //tier centro
															
															EdificioModelo.Mina.NADA ,//mina
															null,//recursos por obtener
															null,//costes minas
															null,//maximo monedas
															null,//maximo piedras
															null,//maximo vidas
															
															new string[] {AlmacenEdificios.SPRITE_BASE_CONSTRUCCION, "laboratorio_1", "laboratorio_1", "laboratorio_3", "laboratorio_3", "laboratorio_3", "laboratorio_3", "laboratorio_3" , "laboratorio_3", "laboratorio_3", "laboratorio_3" } ,
															AlmacenTorres.TIPO_TORRE.TORRE_BASE //tipo torre
								),
									
									
								new EdificioModelo(ID_TEMPLO,
															null,//mochilas
														new int[] {200, 1000, 2500,5000, 10000, 80000, 240000, 700000, 1500000, 2000000} , //costeMonedasTier
															new int[] {1, 5, 6, 10, 23, 35, 52, 77, 126, 175} , //ptsExperienciaTier
															new float[] { 60, 900 , 7200 , 14400, 36000, 57600, 86400 , 172800, 345600 , 518400 } , //tiempoDesarrolloTier
															new int[] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 } , //tier maximo
															
															new int[] {1, 1, 2, 3, 4,  5, 6, 7, 8, 10},//RC
															null,//RF
															null,//RM
															null,//RA
															null,
															null, //tier centro
															
															EdificioModelo.Mina.NADA ,//mina
															null,//recursos por obtener
															null,//costes minas
															null,//maximo monedas
															null,//maximo piedras
															null,//maximo vidas
															
															new string[] {AlmacenEdificios.SPRITE_BASE_CONSTRUCCION, "templo_magia_1", "templo_magia_1", "templo_magia_1" , "templo_magia_1", "templo_magia_1", "templo_magia_1", "templo_magia_1", "templo_magia_1", "templo_magia_1", "templo_magia_1" } ,
															AlmacenTorres.TIPO_TORRE.TORRE_BASE //tipo torre	
								),
									
								new EdificioModelo(ID_TORRE_FLECHAS,
															null,//mochilas
														new int[] { 150, 750, 15000, 85000, 450000} , //costeMonedasTier
															new int[] { 1, 1, 14, 52, 101 } , //ptsExperienciaTier
															new float[] { 5, 900 , 21600 , 86400 , 259200} , //tiempoDesarrolloTier
															new int[] { 0, 1, 1, 1, 1} , //tier maximo

															new int[] { 1, 1, 4, 5, 7} ,//RC
															null,//RF
															null, //RM
															null,//RA,
															null,
															null, //tier centro
															
															EdificioModelo.Mina.NADA ,//mina
															null,//recursos por obtener
															null,//costes minas
															null,//maximo monedas
															null,//maximo piedras
															null,//maximo vidas
															
															new string[] {AlmacenEdificios.SPRITE_BASE_CONSTRUCCION, "torre_arquera_1_capa_1","torre_arquera_1_capa_1", "torre_arquera_3_capa_1", "torre_arquera_3_capa_1", "torre_arquera_5"} ,
															AlmacenTorres.TIPO_TORRE.TORRE_FLECHAS //tipo torre
								),
									
								new EdificioModelo(ID_TORRE_MAGICA ,
															null,//mochilas
													new int[] {150, 750, 20000,250000,800000} , //costeMonedasTier
															new int[] {1, 1, 19, 77, 151} , //ptsExperienciaTier
															new float[] { 5, 900, 28800, 172800, 432000} , //tiempoDesarrolloTier
															new int[] { 0, 1, 1, 1, 1} , //tier maximo
															
															new int[] {1, 1, 4,  6, 8},//RC
															null,//RF
															null, //RM
															null,//RA,
															null,
															null, //tier centro
															
															EdificioModelo.Mina.NADA ,//mina
															null,//recursos por obtener
															null,//costes minas
															null,//maximo monedas
															null,//maximo piedras
															null,//maximo vidas
															
															new string[] {AlmacenEdificios.SPRITE_BASE_CONSTRUCCION, "torre_magia_1","torre_magia_1", "torre_magia_3", "torre_magia_3", "torre_magia_5"} ,
															AlmacenTorres.TIPO_TORRE.TORRE_MAGICA //tipo torre
								),
									
								new EdificioModelo(ID_TORRE_BOMBAS,
						null,//mochilas
															new int[] {2000, 25000 , 350000, 900000, 1500000} , //costeMonedasTier
															new int[] {4, 23, 77, 175, 274} , //ptsExperienciaTier
															new float[] { 3600 , 36000, 172800 , 518400, 864000 } , //tiempoDesarrolloTier
															new int[] { 1, 1, 1, 1, 1} , //tier maximo
															
															new int[] {2, 4, 6, 8, 10} ,//RC
															null,//RF
															null, //RM
															null,//RA,
															null,
															null, //tier centro
															
															EdificioModelo.Mina.NADA ,//mina
															null,//recursos por obtener
															null,//costes minas
															null,//maximo monedas
															null,//maximo piedras
															null,//maximo vidas
															
															new string[] {AlmacenEdificios.SPRITE_BASE_CONSTRUCCION, "torre_artillera_1","torre_artillera_1", "torre_artillera_3", "torre_artillera_3", "torre_artillera_5"} ,
															AlmacenTorres.TIPO_TORRE.TORRE_BOMBAS //tipo torre
								),
									
								new EdificioModelo(ID_TORRE_FARMEO,
															null,//mochilas
															new int[] {0, 3000 , 100000, 500000, 1750000} , //costeMonedasTier
															new int[] {0, 10, 64, 97, 175 } , //ptsExperienciaTier
															new float[] { 0, 14400 , 129600 , 245600, 518400 } , //tiempoDesarrolloTier
															new int[] { 0, 1, 1, 1, 1} , //tier maximo
															
															new int[] {1, 3, 5, 7, 10} ,//RC
															null,//RF
															null, //RM
															null,//RA,
															null,
															null, //tier centro
															
															EdificioModelo.Mina.NADA ,//mina
															null,//recursos por obtener
															null,//costes minas
															null,//maximo monedas
															null,//maximo piedras
															null,//maximo vidas
															
															new string[] {AlmacenEdificios.SPRITE_BASE_CONSTRUCCION, "torre_rezo_1","torre_rezo_1", "torre_rezo_3", "torre_rezo_4", "torre_rezo_5"} ,
															AlmacenTorres.TIPO_TORRE.TORRE_FARMEO //tipo torre
								),
									
								new EdificioModelo(ID_TORRE_SOLDADOS,
															null,//mochilas
															new int[] {150, 5000 , 75000, 650000, 1200000 } , //costeMonedasTier
															new int[] {1, 8, 52, 101, 200 } , //ptsExperienciaTier
															new float[] { 5, 10800 , 86400 , 259200, 604800 } , //tiempoDesarrolloTier
															new int[] { 0, 1, 1, 1, 1} , //tier maximo
															
															new int[] {1, 3, 5, 7, 9} ,//RC
															null,//RF
															null, //RM
															null,//RA,
															null,
															null, //tier centro
															
															EdificioModelo.Mina.NADA ,//mina
															null,//recursos por obtener
															null,//costes minas
															null,//maximo monedas
															null,//maximo piedras
															null,//maximo vidas
															
															new string[] {AlmacenEdificios.SPRITE_BASE_CONSTRUCCION, "torre_cuartel_1","torre_cuartel_1", "torre_cuartel_3", "torre_cuartel_3", "torre_cuartel_5"} ,
															AlmacenTorres.TIPO_TORRE.TORRE_SOLDADOS //tipo torre
								),
									
								new EdificioModelo(ID_MINA_PIEDRA_1,
														new int[] {150, 350, 700, 1400, 3000, 7000, 14000, 28000, 56000, 84000}, //coste
															null, //costeMonedasTier
															new int[] {1, 2, 5, 10, 20, 30, 40, 70, 120, 250}, //ptsExperienciaTier
															new float[] {5, 300, 900, 3600, 7200, 21600, 43200, 86400, 172800, 259200}, //tiempoDesarrolloTier
															new int[] {0, 1, 1, 1, 1, 1, 1, 1, 1, 1}, //tier maximo
															
															new int[] {1, 1, 2, 2, 3, 3, 4, 4, 5, 7}, //RC
															null, //RF
															null, //RM
															null, //RA
															null,
															null, //tier centro
															
															EdificioModelo.Mina.PIEDRAS, //mina
															new float[] {0f, 0.055556f, 0.111112f, 0.222223f, 0.277778f, 0.333334f, 0.444445f, 0.527778f, 0.694445f, 0.833334f, 0.944445f}, //recursos por obtener
															new int[] {0, 500, 1000, 2000, 3000, 6000, 14400, 22800, 40000, 60000, 85000}, //costes minas
															null, //maximo monedas
															null, //maximo piedras
															null, //maximo vidas
															
															new string[] {AlmacenEdificios.SPRITE_BASE_CONSTRUCCION, "mina_piedra_izq_1_capa_1","mina_piedra_izq_1_capa_1","mina_piedra_izq_1_capa_1", "mina_piedra_4", "mina_piedra_4","mina_piedra_4","mina_piedra_4","mina_piedra_4","mina_piedra_4","mina_piedra_4"} ,
															AlmacenTorres.TIPO_TORRE.TORRE_BASE //tipo torre
								),
									
								new EdificioModelo(ID_MINA_PIEDRA_2,
														new int[] {-100, 350, 700, 1400, 3000, 7000, 14000, 28000, 56000, 84000} , //coste -100 coste costruir
															null,//costeMonedasTier
															new int[] {100, 2, 5, 10, 20, 30, 40, 70, 120, 250} , //ptsExperienciaTier
															new float[] { 0, 300, 900, 3600, 7200, 21600, 43200, 86400, 172800, 259200 } , //tiempoDesarrolloTier
															new int[] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 } , //tier maximo
															
															new int[] {1, 1, 2, 2, 3, 3, 4, 4, 5, 7},//RC
															null,//RF
															null,//RM
															null,//RA
															null,
															null, //tier centro

															EdificioModelo.Mina.PIEDRAS ,//mina
														new float[] { 0, 0.055556f, 0.111112f, 0.222223f, 0.277778f, 0.333334f, 0.444445f, 0.527778f, 0.694445f, 0.833334f, 0.944445f} ,			//recursos por obtener
															new int[] { 0, 500, 1000, 2000, 3000, 6000, 14400, 22800, 40000, 60000,85000 } ,//costes minas
															null,//maximo monedas
															null,//maximo piedras
															null,//maximo vidas

															new string[] {AlmacenEdificios.SPRITE_BASE_CONSTRUCCION, "mina_piedra_izq_1_capa_1","mina_piedra_izq_1_capa_1","mina_piedra_izq_1_capa_1", "mina_piedra_4", "mina_piedra_4","mina_piedra_4","mina_piedra_4","mina_piedra_4","mina_piedra_4","mina_piedra_4"} ,
															AlmacenTorres.TIPO_TORRE.TORRE_BASE //tipo torre
								),
									
									
								new EdificioModelo(ID_ALMACEN_PIEDRA_1,
														new int[] {300, 750, 1500, 3000, 6000, 12000, 25000, 50000, 100000, 250000} , //coste
															null,//costeMonedasTier
															new int[] {1, 2, 4, 6, 8, 10, 14, 19, 27, 52} , //ptsExperienciaTier
															new float[] { 5, 1800 , 3600 , 7200 , 10800, 14400, 21600 , 28800, 43200 , 86400} , //tiempoDesarrolloTier
															new int[] { 0, 1, 1, 1, 1, 1, 1, 1, 1, 1 } , //tier maximo
															
															new int[] {1, 2, 2, 3, 3, 3, 4, 4, 5, 6},//RC
															null,//RF
															null,//RM
															null,//RA
															null,
															null, //tier centro
															
															EdificioModelo.Mina.NADA ,//mina
															null,//recursos por obtener
															null,//costes minas
															null,//maximo monedas
															new int[] { 0, 2000, 4000, 10000, 20000, 42000, 85000, 170000, 525000, 1000000, 2100000 } ,				//maximo piedras
															null,//maximo vidas
															
															new string[] {AlmacenEdificios.SPRITE_BASE_CONSTRUCCION, "almacen_oro_1_capa_1",
																"almacen_oro_1_capa_1",
																"almacen_oro_1_capa_1",
																"almacen_oro_1_capa_1",
																"almacen_oro_1_capa_1",
																"almacen_oro_1_capa_1",
																"almacen_oro_1_capa_1",
																"almacen_oro_1_capa_1",
																"almacen_oro_1_capa_1",
																"almacen_oro_1_capa_1",} ,
															AlmacenTorres.TIPO_TORRE.TORRE_BASE //tipo torre
								),
									
								new EdificioModelo(ID_ALMACEN_PIEDRA_2,
														new int[] {300, 750, 1500, 3000, 6000, 12000, 25000, 50000, 100000, 250000} , //coste
															null,//costeMonedasTier
															new int[] {1, 2, 4, 6, 8, 10, 14, 19, 27, 52} , //ptsExperienciaTier
															new float[] { 900, 1800 , 3600 , 7200 , 10800, 14400, 21600 , 28800, 43200 , 86400} , //tiempoDesarrolloTier
															new int[] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 } , //tier maximo
															
															new int[] {1, 2, 2, 3, 3, 3, 4, 4, 5, 6},//RC
															null,//RF
															null,//RM
															null,//RA
															null,
															null, //tier centro
															
															EdificioModelo.Mina.NADA ,//mina
															null,//recursos por obtener
															null,//costes minas
															null,//maximo monedas
															new int[] { 0, 2000, 4000, 10000, 20000, 42000, 85000, 170000, 525000, 1000000, 2100000 } ,				//maximo piedras
															null,//maximo vidas
															
															new string[] {AlmacenEdificios.SPRITE_BASE_CONSTRUCCION, "almacen_oro_1_capa_1",
																"almacen_oro_1_capa_1",
																"almacen_oro_1_capa_1",
																"almacen_oro_1_capa_1",
																"almacen_oro_1_capa_1",
																"almacen_oro_1_capa_1",
																"almacen_oro_1_capa_1",
																"almacen_oro_1_capa_1",
																"almacen_oro_1_capa_1",
																"almacen_oro_1_capa_1",} ,
															AlmacenTorres.TIPO_TORRE.TORRE_BASE //tipo torre
								),
									
									
								new EdificioModelo(ID_EDIFICIO_SAQUEOS,
															null,//mochilas
															new int[] {0, 1000, 5000, 20000, 40000, 80000, 240000, 500000, 1000000, 1500000} , //costeMonedasTier
															new int[] {1, 5, 6, 10, 23, 35, 52, 77, 126, 175} , //ptsExperienciaTier
															new float[] { 5, 900 , 7200, 14400, 36000, 57600, 86400 , 172800, 345600 , 518400 } , //tiempoDesarrolloTier
															new int[] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 } , //tier maximo
															
															new int[] {1, 1, 2, 3, 4,  5, 6, 7, 8, 10},//RC
															null,//RF
															null,//RM
															null,//RA
															null,
															new int[] {10, 10, 10, 10, 10, 10, 10, 10, 10, 10}, //tier centro
															
															EdificioModelo.Mina.NADA ,//mina
															null,//recursos por obtener
															null,//costes minas
															null,//maximo monedas
															null,//maximo piedras
															null,//maximo vidas
															
															new string[] {AlmacenEdificios.SPRITE_BASE_CONSTRUCCION, "edificio_saqueos", "edificio_saqueos", "edificio_saqueos" , "edificio_saqueos", "edificio_saqueos", "edificio_saqueos", "edificio_saqueos", "edificio_saqueos", "edificio_saqueos", "edificio_saqueos" } ,
															AlmacenTorres.TIPO_TORRE.TORRE_BASE //tipo torre	
								),
								new EdificioModelo(ID_EDIFICIO_CLAN,
															null,//mochilas
															new int[] {0, 1000, 5000, 20000, 40000, 80000, 240000, 500000, 1000000, 1500000} , //costeMonedasTier
															new int[] {1, 5, 6, 10, 23, 35, 52, 77, 126, 175} , //ptsExperienciaTier
															new float[] { 5, 900 , 7200, 14400, 36000, 57600, 86400 , 172800, 345600 , 518400 } , //tiempoDesarrolloTier
															new int[] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 } , //tier maximo
															
															new int[] {1, 1, 2, 3, 4,  5, 6, 7, 8, 10},//RC
															null,//RF
															null,//RM
															null,//RA
															null,
															new int[] {10, 10, 10, 10, 10, 10, 10, 10, 10, 10}, //tier centro
															
															EdificioModelo.Mina.NADA ,//mina
															null,//recursos por obtener
															null,//costes minas
															null,//maximo monedas
															null,//maximo piedras
															null,//maximo vidas
															
															new string[] {AlmacenEdificios.SPRITE_BASE_CONSTRUCCION, "Edificio Clanes", "Edificio Clanes", "Edificio Clanes" , "Edificio Clanes", "Edificio Clanes", "Edificio Clanes", "Edificio Clanes", "Edificio Clanes", "Edificio Clanes", "Edificio Clanes" } ,
															AlmacenTorres.TIPO_TORRE.TORRE_BASE //tipo torre	
								),
									
									

								new EdificioModelo(ID_ALTAR,
															null,//mochilas
															null,//costeMonedasTier
															null,//ptsExperienciaTier
															null,//tiempoDesarrolloTier
															null , //tier maximo

															null,//RC
															null,//RF
															null,//RM
															null,//RA
															null,
															null, //tier centro

															EdificioModelo.Mina.NADA ,//mina
															null,//recursos por obtener
															null,//costes minas
															null,//maximo monedas
															null,//maximo piedras
															null,//maximo vidas


															new string[] {AlmacenEdificios.SPRITE_BASE_CONSTRUCCION, "Altar" } ,//sprites
															AlmacenTorres.TIPO_TORRE.TORRE_BASE //tipo torre
								)

						};
		#endregion //IDS_EDIFICIOS

		/// <summary>
		/// Linear scan that returns the first entry whose Id equals id, or null when none matches,
		/// so callers must handle null for unknown ids. If two entries shared an id, only the
		/// earlier one could be found. The result is a reference to the shared table model, so
		/// changes made through it are seen by every later lookup.
		/// </summary>
		public static EdificioModelo _GetEdificio(int id)
		{	
				foreach (EdificioModelo modelo in edificios)
				{
					if (modelo.Id == id)
					{
							return modelo;
					}
				}
			
				return null;
		}

		/// <summary>
		/// Maps an upgrade id, not a building id, to the building that hosts it. The Tipo that
		/// AlmacenMejoras reports for the upgrade selects cuartel for UNIDAD, laboratorio for
		/// TECNOLOGIA and templo for MAGIA, and the model then comes from _GetEdificio. This is the
		/// reverse mapping of _GetPeticionMejoraTipo.
		/// </summary>
		public static EdificioModelo _GetEdificioConMejora(int id)
		{
				switch (AlmacenMejoras._GetMejora(id).Tipo)
				{
				    case PETICION_MEJORA_TIPO.UNIDAD:
					return _GetEdificio(ID_CUARTEL);
				    
				    case PETICION_MEJORA_TIPO.TECNOLOGIA:
					return _GetEdificio(ID_LABORATORIO);
				    
				    case PETICION_MEJORA_TIPO.MAGIA:
					return _GetEdificio(ID_TEMPLO);

				    // Any other upgrade type raises the assert. If the assert call returns, the
				    // switch exits and the method returns null.
				    default:
						DebugExtra.ASSERT(false, "La mejora con id " + id + " esta asignada a un edificio desconocido");
					    break;
				}

				return null;
		}

		/// <summary>
		/// Takes a building id and returns its upgrade category as an int cast of
		/// PETICION_MEJORA_TIPO, or -1 for any building without upgrades. For example,
		/// ID_LABORATORIO (9) gives (int)TECNOLOGIA and ID_ARENA (1) gives -1, so a caller must
		/// test for -1 before casting the value back to the enum.
		/// </summary>
		public static int _GetPeticionMejoraTipo(int id)
		{
			switch (id)
			{
				case ID_CUARTEL:
					return (int)PETICION_MEJORA_TIPO.UNIDAD;

				case ID_LABORATORIO:
					return (int)PETICION_MEJORA_TIPO.TECNOLOGIA;

				case ID_TEMPLO:
					return (int)PETICION_MEJORA_TIPO.MAGIA;

				default:
					return -1;
			}
		}

		/// <summary>
		/// Returns true only for the same three ids that _GetPeticionMejoraTipo maps. A null modelo
		/// throws NullReferenceException when its Id is read.
		/// </summary>
		public static bool _TieneMejoras(EdificioModelo modelo)
		{
			if( modelo.Id == ID_CUARTEL ||
			 modelo.Id == ID_LABORATORIO ||
			 modelo.Id == ID_TEMPLO )
			{
				return true;
			}
			
			return false;
		}

			/// <summary>
			/// Fixed at 1 and exposed only through a getter, so nothing in this class changes it.
			/// </summary>
			private static int minutosEntreObtencionRecursos = 1;
			public static int MinutosEntreObtencionRecursos
			{
				get { return minutosEntreObtencionRecursos; }
			}

			/// <summary>
			/// Ascending fill thresholds shared by _GetSpriteAlmacenLleno and _GetSpriteMinaLleno,
			/// where each threshold reached moves to the next fill layer sprite. The values must
			/// stay ascending because both loops keep the last threshold passed. A fourth value
			/// would produce capa_5 names.
			/// </summary>
			private static float[] porcentajesCapacidadLlena = new float[]
			{
				0.25f, 0.5f, 0.8f,
			};

			/// <summary>
			/// Counts the table models whose EnDesarrollo is true. It counts models, not placed
			/// buildings, so the result is at most 23, the number of entries in the table.
			/// </summary>
			public static int _GetNumeroEdificiosEnDesarrollo()
			{
				int numero = 0;

				foreach (EdificioModelo modelo in edificios)
				{
						if (modelo.EnDesarrollo)
							numero ++;
				}

				return numero;
			}
			
			/// <summary>
			/// Builds a localization key in the GESTION group from the id plus one, so key
			/// numbering starts at 1. ID_CENTRO_URBANO (0) asks for GS_BUILDING_1_NAME and ID_ALTAR
			/// (22) for GS_BUILDING_23_NAME.
			/// </summary>
			public static string _GetNombreEdificio(int id)
			{
				return Language.Get("GS_BUILDING_" + (id + 1) + "_NAME", "GESTION"); 
			}

			/// <summary>
			/// Returns true for the five tower ids, 11 to 15, which are also the only entries with
			/// a tower type other than TORRE_BASE. Every other id, including unknown ones, gives
			/// false.
			/// </summary>
			public static bool _EsEdificioTorre(int id)
			{
				switch (id)
				{
					case ID_TORRE_BOMBAS:
					case ID_TORRE_FARMEO:
					case ID_TORRE_FLECHAS:
					case ID_TORRE_MAGICA:
					case ID_TORRE_SOLDADOS:
						return true;
				}

				return false;
			}

			/// <summary>
			/// Names the build sound for the gold and stone mines and storages, laboratorio, templo
			/// and the five towers, which all share tower_build. Any other id, such as centro
			/// urbano, cuartel or the fountain, gets an empty string, which marks that no sound is
			/// named.
			/// </summary>
			public static string _GetSonidoConstruccion(int id)
			{
				string sonido = string.Empty;

				switch (id)
				{
					case AlmacenEdificios.ID_MINA_ORO_1:
					case AlmacenEdificios.ID_MINA_ORO_2:
					case AlmacenEdificios.ID_ALMACEN_ORO_1:
					case AlmacenEdificios.ID_ALMACEN_ORO_2:
						sonido = "gold_guild";
						break;

					case AlmacenEdificios.ID_MINA_PIEDRA_1:
					case AlmacenEdificios.ID_MINA_PIEDRA_2:
					case AlmacenEdificios.ID_ALMACEN_PIEDRA_1:
					case AlmacenEdificios.ID_ALMACEN_PIEDRA_2:
						sonido = "rock_build";
						break;

					case AlmacenEdificios.ID_LABORATORIO:
						sonido = "lab_build";
						break;

					case AlmacenEdificios.ID_TEMPLO:
						sonido = "temple_build";
						break;

					case AlmacenEdificios.ID_TORRE_FLECHAS:
					case AlmacenEdificios.ID_TORRE_MAGICA:
					case AlmacenEdificios.ID_TORRE_BOMBAS:
					case AlmacenEdificios.ID_TORRE_FARMEO:
					case AlmacenEdificios.ID_TORRE_SOLDADOS:
						sonido = "tower_build";
						break;
				}

				return sonido;
			}

			/// <summary>
			/// Names the sound for selecting a building, covering more ids than
			/// _GetSonidoConstruccion: it adds centro urbano, cuartel and the fountain and gives
			/// each tower its own name. Saqueos, clan, altar, arena and id 2 still fall through to
			/// the empty string.
			/// </summary>
			public static string _GetSonidoPulsado(int id)
			{
				string sonido = string.Empty;

				switch (id)
				{
					case AlmacenEdificios.ID_MINA_ORO_1:
					case AlmacenEdificios.ID_MINA_ORO_2:
					case AlmacenEdificios.ID_ALMACEN_ORO_1:
					case AlmacenEdificios.ID_ALMACEN_ORO_2:
						sonido = "open_gold";
						break;

					case AlmacenEdificios.ID_MINA_PIEDRA_1:
					case AlmacenEdificios.ID_MINA_PIEDRA_2:
					case AlmacenEdificios.ID_ALMACEN_PIEDRA_1:
					case AlmacenEdificios.ID_ALMACEN_PIEDRA_2:
						sonido = "open_stone";
						break;

					case AlmacenEdificios.ID_LABORATORIO:
						sonido = "open_lab";
						break;

					case AlmacenEdificios.ID_TEMPLO:
						sonido = "open_magictemple";
						break;

					case AlmacenEdificios.ID_TORRE_BOMBAS:
						sonido = "open_cannon";
						break;

					case AlmacenEdificios.ID_TORRE_FARMEO:
						sonido = "open_pray";
						break;

					case AlmacenEdificios.ID_TORRE_FLECHAS:
						sonido = "open_archer";
						break;

					case AlmacenEdificios.ID_TORRE_MAGICA:
						sonido = "open_magic";
						break;

					case AlmacenEdificios.ID_TORRE_SOLDADOS:
						sonido = "open_quarters";
						break;

					case AlmacenEdificios.ID_CENTRO_URBANO:
						sonido = "open_townhall";
						break;

					case AlmacenEdificios.ID_CUARTEL:
						sonido = "open_headquarters";
						break;

					case AlmacenEdificios.ID_FUENTE_VIDAS:
						sonido = "open_fountain";
						break;
				}

				return sonido;
			}
			
			/// <summary>
			/// Builds the NGUI sprite name from a base name per building, then "_" and the tier,
			/// with tiers of 0 or below raised to 1. For example, ID_TORRE_MAGICA at tier 3 gives
			/// torre_magia_3, and at tier 0 gives torre_magia_1. Paired ids, such as both gold
			/// mines or both stone storages, share a base name and so share sprites.
			/// </summary>
			public static string _GetSpriteEdificioNGUI(int id, int tier)
			{
				string sprite = string.Empty;

				switch (id)
				{
					case AlmacenEdificios.ID_CENTRO_URBANO:
						sprite = "centro_urbano";
						break;

					case AlmacenEdificios.ID_MINA_ORO_1:
					case AlmacenEdificios.ID_MINA_ORO_2:
						sprite = "mina_oro";
						break;

					case AlmacenEdificios.ID_FUENTE_VIDAS:
						sprite = "fuente_vidas";
						break;

					case AlmacenEdificios.ID_ALMACEN_ORO_1:
					case AlmacenEdificios.ID_ALMACEN_ORO_2:
						sprite = "almacen_oro";
						break;

					case AlmacenEdificios.ID_CUARTEL:
						sprite = "cuartel";
						break;

					case AlmacenEdificios.ID_LABORATORIO:
						sprite = "laboratorio";
						break;

					case AlmacenEdificios.ID_TEMPLO:
						sprite = "templo_magia";
						break;

					case AlmacenEdificios.ID_TORRE_FLECHAS:
						sprite = "torre_arquera";
						break;

					case AlmacenEdificios.ID_TORRE_MAGICA:
						sprite = "torre_magia";
						break;

					case AlmacenEdificios.ID_TORRE_BOMBAS:
						sprite = "torre_artillera";
						break;

					case AlmacenEdificios.ID_TORRE_FARMEO:
						sprite = "torre_rezo";
						break;

					case AlmacenEdificios.ID_TORRE_SOLDADOS:
						sprite = "torre_cuartel";
						break;

					case AlmacenEdificios.ID_MINA_PIEDRA_1:
					case AlmacenEdificios.ID_MINA_PIEDRA_2:
						sprite = "mina_piedra";
						break;

					case AlmacenEdificios.ID_ALMACEN_PIEDRA_1:
					case AlmacenEdificios.ID_ALMACEN_PIEDRA_2:
						sprite = "almacen_piedra";
						break;

					case AlmacenEdificios.ID_EDIFICIO_SAQUEOS:
						sprite = "edificio_saqueos";
						break;
					// The clan building returns here before the tier suffix is added, so it gets
					// edificio_clanes_1 whatever tier is passed.
					case AlmacenEdificios.ID_EDIFICIO_CLAN:
						sprite = "edificio_clanes_1";
						return sprite;

					// Ids with no base name here, such as arena, id 2 and altar, raise the assert.
					// If the assert returns, the name is built from an empty base, giving "_" plus
					// the tier, for example "_1".
					default:
						DebugExtra.ASSERT(false, "No está configurado el sprite de NGUI del edificio de gestion con id " + id + " y tier " + tier);
						break;
				}

				// Only the lower end is adjusted. Every id except clan reaches this line, and the
				// tier is appended unchanged when it is 1 or more.
				int tierFinal =  (tier <= 0) ? (1) : (tier);
				sprite += "_" + tierFinal;

				return sprite;	
			}

			/// <summary>
			/// Picks the fill-level sprite of a storage building from the player's totals. The
			/// model counts as gold storage if its MaximoMonedaTier is set, otherwise as stone
			/// storage if MaximoPiedrasTier is set. The matching maximum and current amount come
			/// from the Usuario singleton, and their ratio goes through porcentajesCapacidadLlena.
			/// The building's own tier is not used.
			/// </summary>
			public static string _GetSpriteAlmacenLleno(int id)
			{
				// An unknown id yields a null model, and reading MaximoMonedaTier from it throws
				// NullReferenceException.
				EdificioModelo modelo = _GetEdificio(id);

				float maximo = 0f;
				float actual = 0f;
				
				// The gold check comes first, so a model with both maximum arrays set would be
				// handled as gold storage.
				if (modelo.MaximoMonedaTier != null)
				{
						maximo = Usuario.GetInstance().MaximoMonedas;
						actual = Usuario.GetInstance().Monedas;
				}
				else if (modelo.MaximoPiedrasTier != null)
				{
						maximo = Usuario.GetInstance().MaximoPiedras;
						actual = Usuario.GetInstance().Piedras;
				}
				else
				{
						// Models with neither array, such as mines or towers, assert and return an
						// empty string. That is the same value as the below-threshold case, so a
						// caller cannot tell the two apart.
						DebugExtra.ASSERT(false, "El edificio con id " + id + " no es un almacen");
						return string.Empty;
				}

				// This is float division. With a maximum of 0, the ratio is NaN if the amount is
				// also 0, which passes no threshold and gives an empty string; otherwise it is
				// positive infinity, which passes all three.
				float porcentajeLleno = actual/maximo;
				
				int pos = -1;

				// The loop does not stop at the first match; since the thresholds ascend, pos ends
				// at the highest one reached. A ratio of 0.6 passes 0.25 and 0.5, leaving pos at
				// 1, while any ratio of 0.8 or more gives 2.
				for (int i = 0; i < porcentajesCapacidadLlena.Length; i ++)
				{
					if (porcentajeLleno >= porcentajesCapacidadLlena[i])
					{
						pos = i;
					}
				}

				if (pos < 0)
					return string.Empty;

				string sprite = string.Empty;
					switch (modelo.Id)
					{
						case AlmacenEdificios.ID_ALMACEN_ORO_1:
						case AlmacenEdificios.ID_ALMACEN_ORO_2:
							// Layer numbers start at 2 because the table already uses capa_1 as
							// the base building sprite, so pos 0, 1 and 2 give capa_2, capa_3 and
							// capa_4. For example, 30000 gold against a 40000 maximum is 0.75,
							// which is pos 1 and gives almacen_oro_1_capa_3.
							sprite = "almacen_oro_1_capa_" + (pos + 2);
							break;
						case AlmacenEdificios.ID_ALMACEN_PIEDRA_1:
						case AlmacenEdificios.ID_ALMACEN_PIEDRA_2:
							sprite = "almacen_piedra_1_capa_" + (pos + 2);
							break;
						// Reached only by a model that has one of the maximum arrays set but is
						// not one of the four storage ids; it asserts and returns the empty
						// string.
						default:
							DebugExtra.ASSERT(false, "El edificio con id " + id + " no es un almacen");
							break;
					}

				return sprite;
			}


			/// <summary>
			/// Picks the fill-level sprite of a mine from the amount it currently holds. recursos
			/// is divided by the model's MaximoRecursosPorObtenerTier entry at the model's own
			/// tier, and the ratio goes through the same thresholds as the storage sprites. Unlike
			/// _GetSpriteAlmacenLleno, it uses the amount passed in rather than the player's
			/// totals.
			/// </summary>
			public static string _GetSpriteMinaLleno(int id, int recursos)
			{
			    // An unknown id gives a null model, and reading RecursosPorTickTier from it throws
			    // NullReferenceException.
			    EdificioModelo modelo = _GetEdificio(id);

				// This check only asserts. If the assert returns, execution continues and the
				// array access below still runs for a model that is not a mine.
				if (modelo.RecursosPorTickTier == null || modelo.TipoMina == EdificioModelo.Mina.NADA)
				{
					DebugExtra.ASSERT(false, "El edificio con id " + id + " no es una mina");
				}
			
				// The tier comes from the shared table model's tier field, not from a parameter.
				// The result therefore depends on whatever tier is currently stored on that model.
				float maximoRecursos = modelo.MaximoRecursosPorObtenerTier [modelo.tier];

				// maximoRecursos is a float, so the int recursos is promoted and the division
				// keeps fractions. For example, 1500 against 2000 gives 0.75, which is pos 1 and
				// gives mina_oro_izq_1_capa_3 for a gold mine. A maximum of 0 behaves as in
				// _GetSpriteAlmacenLleno.
				float porcentajeLleno = recursos / maximoRecursos;

				int pos = -1;

				for (int i = 0; i < porcentajesCapacidadLlena.Length; i++)
				{
					if (porcentajeLleno >= porcentajesCapacidadLlena[i])
					{
						pos = i;
					}
				}

				if (pos < 0)
					return string.Empty;

				string sprite = string.Empty;

				switch (modelo.Id)
				{
					case AlmacenEdificios.ID_MINA_ORO_1:
					case AlmacenEdificios.ID_MINA_ORO_2:
						// The same offset of 2 applies as for storage, since mina_oro_izq_1_capa_1
						// is the table sprite for the early gold mine tiers.
						sprite = "mina_oro_izq_1_capa_" + (pos +2);
						break;
					case AlmacenEdificios.ID_MINA_PIEDRA_1:
					case AlmacenEdificios.ID_MINA_PIEDRA_2:
						sprite = "mina_piedra_izq_1_capa_" + (pos + 2);
						break;
					// Reached by a model that passed the mine check above but is not one of the
					// four mine ids; it asserts and returns the empty string.
					default:
						DebugExtra.ASSERT(false, "El edificio con id " + id + " no es una mina");
						break;
				}

				return sprite;
			}

	}
}
