/*
 * Holds the static catalogue of tower models and answers lookups on it: by id, by type and level,
 * or by type, level and position among the matches. Each lookup is a linear scan of the torres
 * array in its written order, so that order settles ties. GetCosteTorre and _GetModeloGameplay
 * apply the player's condition factors. GetCosteTorre also walks the evoluciones links backwards
 * to add up the costs of the earlier towers in a line. The remaining methods turn model values
 * into localized labels, icon names, and table-wide maxima and minima for the management menu.
 */
using UnityEngine;
using zaltanix.osiris.gameplay;
using zaltanix.util;

namespace zaltanix.osiris.almacen
{
	/// <summary>
	/// Every member is static, so nothing here needs an instance.
	/// </summary>
	public class AlmacenTorres
	{
		/// <summary>
		/// Models store this type as an int in tipoTorre, so the numeric values of the entries must
		/// not shift.
		/// </summary>
		public enum TIPO_TORRE
		{
			TORRE_BASE,
			TORRE_FLECHAS,
			TORRE_MAGICA,
			TORRE_BOMBAS,
			TORRE_FARMEO,
			TORRE_SOLDADOS,

			/// <summary>
			/// NUMERO_TORRES is 6, the count of the entries above it. TORRE_FLECHAS_RIVAL is
			/// declared after it, so it takes 7 and leaves that count unchanged.
			/// </summary>
			NUMERO_TORRES, //Muestra el numero de tipo de torres

			//Nuevos tipos
			TORRE_FLECHAS_RIVAL,
		}

		/// <summary>
		/// Sprite names for the tower menu buttons: sell, confirm, and move units.
		/// </summary>
		public const string SPRITE_VENDER = "boton_vender_torre";
		public const string SPRITE_DOUBLE_CHECK = "boton_torre_confirmar";
		public const string SPRITE_MOVER_UNIDADES = "boton_bandera_soldados";

		/// <summary>
		/// Kept in the numeric order of TIPO_TORRE: slot 6 lines up with NUMERO_TORRES and slot 7
		/// with TORRE_FLECHAS_RIVAL. A new tower type therefore needs a slot at its own numeric
		/// value.
		/// </summary>
		public static string[] iconosTorres = new string[]
		{
			"", //torre_base
			"arquera", //torre_arquera
			"magia", //torre_magia
			"artilleria", //torre_artilleria
			"rezo", //torre_rezo
			"cuartel", //torre_cuartel
			"",
			"arquera",
		};

		//Niveles ========================================================================================
		public static float[] rangoAlcance = new float[]{8f, 8.5f, 9f, 9.5f, 10f};
		/// <summary>
		/// These thresholds fall as the index rises, unlike rangoAlcance above, which rises. Each
		/// array has five entries, one per label in the matching _GetTexto method.
		/// </summary>
		public static float[] rangoLanzamientoProyectiles = new float[]{3f,1.5f,0.5f,0f,-0.5f}; //Aqui aumenta la velocidad

		/// <summary>
		/// Lookups match on the id field, not on array position, so ids may skip; the ice line ends
		/// in 90, for example. The evoluciones field lists the ids a model can upgrade into, and
		/// null ends a line. Type-and-level lookups return matches in this written order, so moving
		/// an entry changes which model they return. Ids of 100 and above are left out of
		/// _GetNumeroEspecializaciones.
		/// </summary>
		public static TorreModelo[] torres = new TorreModelo[]
		{
			new TorreModelo(
				0, //id
				(int)TIPO_TORRE.TORRE_BASE, //tipoTorre
				0,
				"base_torre_sin_cartel", //efectoMenu
				"", //efectoConstruccion
				"base_torre_sin_cartel", //efectoBase
				0,
				"", //sprite
				2.5f,
				7.5f,
				new int[] {1}, //evoluciones
				-1, //tipoProyectil
				"", //prefab
				0,
				0,
				0,
				0,
				0,
				0f,
				0f,
				0,
				true //inicial
			),
			new TorreModelo(
				1,
				(int)TIPO_TORRE.TORRE_BASE,
				0,
				"base_torre",
				"",
				"base_torre",
				1,
				"",
				2.5f,
				7.5f,
				new int[] {10,20,30,40,50},
				-1,
				"",
				0, 0, 0, 0, 0, 0f, 0f, 0, true //inicial
			),
			new TorreModelo(
				2,
				(int)TIPO_TORRE.TORRE_BASE,
				0,
				"base_torre_ciudad_rival",
				"",
				"base_torre_ciudad",
				1,
				"",
				2.5f,
				7.5f,
				new int[] {10,20,30,40,50},
				-1,
				"",
				0, 0, 0, 0, 0, 0f, 0f, 0, true
			),
			new TorreModelo(
				10,
				(int)TIPO_TORRE.TORRE_FLECHAS,
				1,
				"boton_torre_flechas",
				"",
				"torre_arquera_1",
				2,
				"",
				0.4f,
				9,
				new int[] {11},
				0,
				"",
				75,
				35,
				0,
				0,
				0,
				0f,
				0f,
				1,
				true //inicial
			),

			new TorreModelo(
				11,
				(int)TIPO_TORRE.TORRE_FLECHAS,
				1,
				"boton_subir_torre",
				"",
				"torre_arquera_2",
				2,
				"",
				0.375f,
				10,
				new int[] {12,16},
				1,
				"",
				100,
				85,
				0,
				0,
				0,
				0f,
				0f,
				2,
				true //inicial
			),

			new TorreModelo(
				12,
				(int)TIPO_TORRE.TORRE_FLECHAS,
				1,
				"boton_torre_flechas_2",
				"",
				"torre_arquera_f_3",
				2,
				"",
				0.35f,
				10.5f,
				new int[] {13},
				2,
				"",
				130,
				150,
				0,
				0,
				0,
				0f,
				0f,
				3,
				true //inicial
			),
			new TorreModelo(
				13,
				(int)TIPO_TORRE.TORRE_FLECHAS,
				1,
				"boton_subir_torre",
				"",
				"torre_arquera_f_4",
				2,
				"",
				0.325f,
				11,
				new int[] {14},
				3,
				"",
				170,
				230,
				0,
				0,
				0,
				0f,
				0f,
				4,
				true //inicial
			),
			new TorreModelo(
				14,
				(int)TIPO_TORRE.TORRE_FLECHAS,
				1,
				"boton_subir_torre",
				"",
				"torre_arquera_f_5",
				2,
				"",
				0.3f,
				11,
				null,
				4,
				"",
				220,
				340,
				0,
				0,
				0,
				0f,
				0f,
				5,
				true  //inicial
			),

			new TorreModelo(
				16,
				(int)TIPO_TORRE.TORRE_FLECHAS,
				12,
				"boton_torre_ballesta",
				"",
				"torre_arquera_b_3",
				1,
				"",
				0.9f,
				10,
				new int[] {17},
				5,
				"",
				150,
				160,
				0,
				0,
				0,
				0f,
				0f,
				3,
				true //inicial
			),
			new TorreModelo(
				17,
				(int)TIPO_TORRE.TORRE_FLECHAS,
				12,
				"boton_subir_torre",
				"",
				"torre_arquera_b_4",
				1,
				"",
				0.8f,
				10.5f,
				new int[] {18},
				6,
				"",
				200,
				260,
				0,
				0,
				0,
				0f,
				0f,
				4,
				true //inicial
			),
			new TorreModelo(
				18,
				(int)TIPO_TORRE.TORRE_FLECHAS,
				12,
				"boton_subir_torre",
				"",
				"torre_arquera_b_5",
				1,
				"",
				0.7f,
				11,
				null,
				7,
				"",
				250,
				385,
				0,
				0,
				0,
				0f,
				0f,
				5,
				true //inicial
			),

			new TorreModelo(
				20,
				(int)TIPO_TORRE.TORRE_MAGICA,
				2,
				"boton_torre_magia",
				"",
				"torre_magia_1",
				1,
				"",
				1f,
				8,
				new int[] {21},
				10,
				"",
				100,
				50,
				0,
				0,
				0,
				0f,
				0f,
				1,
				true //inicial
			),

			new TorreModelo(
				21,
				(int)TIPO_TORRE.TORRE_MAGICA,
				2,
				"boton_subir_torre",
				"",
				"torre_magia_2",
				1,
				"",
				0.95f,
				9,
				new int[] {22,25,28},
				11,
				"",
				130,
				110,
				0,
				0,
				0,
				0f,
				0f,
				2,
				true //inicial
			),

			/// FUEGO
			new TorreModelo(
				25,
				(int)TIPO_TORRE.TORRE_MAGICA,
				22,
				"boton_torre_magia_fuego",
				"",
				"torre_magia_f_3",
				1,
				"",
				0.95f,
				9,
				new int[] {26},
				150,
				"",
				170,
				200,
				0,
				0,
				0,
				0f,
				0f,
				3,
				true //inicial
			),

			new TorreModelo(
				26,
				(int)TIPO_TORRE.TORRE_MAGICA,
				22,
				"boton_subir_torre",
				"",
				"torre_magia_f_4",
				1,
				"",
				0.9f,
				9.5f,
				new int[] {27},
				151,
				"",
				210,
				300,
				0,
				0,
				0,
				0f,
				0f,
				4,
				true //inicial
			),

			new TorreModelo(
				27,
				(int)TIPO_TORRE.TORRE_MAGICA,
				22,
				"boton_subir_torre",
				"",
				"torre_magia_f_5",
				1,
				"",
				0.85f,
				10,
				null,
				152,
				"",
				260,
				430,
				0,
				0,
				0,
				0f,
				0f,
				5,
				true
			),

			/// HIELO
			new TorreModelo(
				28,
				(int)TIPO_TORRE.TORRE_MAGICA,
				23,
				"boton_torre_magia_hielo",
				"",
				"torre_magia_h_3",
				2,
				"",
				0.95f,
				9,
				new int[] {29},
				160,
				"",
				170,
				200,
				0,
				0,
				0,
				0f,
				0f,
				3,
				true //inicial
			),

			new TorreModelo(
				29,
				(int)TIPO_TORRE.TORRE_MAGICA,
				23,
				"boton_subir_torre",
				"",
				"torre_magia_h_4",
				2,
				"",
				0.9f,
				9.5f,
				new int[] {90},
				161,
				"",
				210,
				300,
				0,
				0,
				0,
				0f,
				0f,
				4,
				true //inicial
			),

			new TorreModelo(
				90,
				(int)TIPO_TORRE.TORRE_MAGICA,
				23,
				"boton_subir_torre",
				"",
				"torre_magia_h_5",
				2,
				"",
				0.85f,
				10,
				null,
				162,
				"",
				260,
				430,
				0,
				0,
				0,
				0f,
				0f,
				5,
				true //inicial
			),

			/// RAYO
			new TorreModelo(
				22,
				(int)TIPO_TORRE.TORRE_MAGICA,
				21,
				"boton_torre_magia_rayo",
				"",
				"torre_magia_e_3",
				1,
				"",
				0.95f,
				9,
				new int[] {23},
				170,
				"",
				170,
				200,
				0,
				0,
				0,
				0f,
				0f,
				3,
				true  //inicial
			),

			new TorreModelo(
				23,
				(int)TIPO_TORRE.TORRE_MAGICA,
				21,
				"boton_subir_torre",
				"",
				"torre_magia_e_4",
				1,
				"",
				0.9f,
				9.5f,
				new int[] {24},
				171,
				"",
				210,
				300,
				0,
				0,
				0,
				0f,
				0f,
				4,
				true //inicial
			),

			new TorreModelo(
				24,
				(int)TIPO_TORRE.TORRE_MAGICA,
				21,
				"boton_subir_torre",
				"",
				"torre_magia_e_5",
				1,
				"",
				0.85f,
				10,
				null,
				172,
				"",
				260,
				430,
				0,
				0,
				0,
				0f,
				0f,
				5,
				true  //inicial
			),
						
			//Torre artilleria
			new TorreModelo(
				30,
				(int)TIPO_TORRE.TORRE_BOMBAS,
				3,
				"boton_torre_bombas",
				"",
				"torre_artilleria_1",
				2,
				"",
				2,
				8.5f,
				new int[] {31},
				20,
				"",
				150,
				75,
				0,
				0,
				0,
				0f,
				0f,
				1,
				false  //inicial
			),

			new TorreModelo(
				31,
				(int)TIPO_TORRE.TORRE_BOMBAS,
				3,
				"boton_subir_torre",
				"",
				"torre_artilleria_2",
				2,
				"",
				1.9f,
				9.5f,
				new int[] {32,36},
				21,
				"",
				200,
				175,
				0,
				0,
				0,
				0f,
				0f,
				2,
				false  //inicial
			),

			new TorreModelo(
				32,
				(int)TIPO_TORRE.TORRE_BOMBAS,
				3,
				"boton_torre_bombas_2",
				"",
				"torre_artilleria_e_3",
				2,
				"",
				1.9f,
				10,
				new int[] {33},
				22,
				"",
				260,
				300,
				0,
				0,
				0,
				0f,
				0f,
				3,
				false  //inicial
			),
			new TorreModelo(
				33,
				(int)TIPO_TORRE.TORRE_BOMBAS,
				3,
				"boton_subir_torre",
				"",
				"torre_artilleria_e_4",
				2,
				"",
				1.8f,
				10.5f,
				new int[] {34},
				23,
				"",
				330,
				470,
				0,
				0,
				0,
				0f,
				0f,
				4,
				false  //inicial
			),
			new TorreModelo(
				34,
				(int)TIPO_TORRE.TORRE_BOMBAS,
				3,
				"boton_subir_torre",
				"",
				"torre_artilleria_e_5",
				2,
				"",
				1.8f,
				10.5f,
				null,
				24,
				"",
				410,
				670,
				0,
				0,
				0,
				0f,
				0f,
				5,
				false  //inicial
			),

			new TorreModelo(
				36,
				(int)TIPO_TORRE.TORRE_BOMBAS,
				32,
				"boton_torre_racimo",
				"",
				"torre_artilleria_r_3",
				4,
				"",
				0.9f,
				10,
				new int[] {37},
				25,
				"",
				260,
				300,
				0,
				0,
				0,
				0f,
				0f,
				3,
				false  //inicial
			),
			new TorreModelo(
				37,
				(int)TIPO_TORRE.TORRE_BOMBAS,
				32,
				"boton_subir_torre",
				"",
				"torre_artilleria_r_4",
				5,
				"",
				0.8f,
				10.5f,
				new int[] {38},
				26,
				"",
				330,
				470,
				0,
				0,
				0,
				0f,
				0f,
				4,
				false  //inicial
			),
			new TorreModelo(
				38,
				(int)TIPO_TORRE.TORRE_BOMBAS,
				32,
				"boton_subir_torre",
				"",
				"torre_artilleria_r_5",
				7,
				"",
				0.7f,
				11f,
				null,
				27,
				"",
				410,
				670,
				0,
				0,
				0,
				0f,
				0f,
				5,
				false  //inicial
			),

			//Torre de rezar ===========================================================================
			new TorreModelo(
				40,
				(int)TIPO_TORRE.TORRE_FARMEO,
				4,
				"boton_torre_rezo",
				"",
				"torre_rezo_1",
				1,
				"",
				0,
				9,
				new int[] {41},
				-1,
				"",
				200,
				100,
				0,
				0,
				20,
				9f,
				200f,
				1,
				true  //inicial
			),

			new TorreModelo(
				41,
				(int)TIPO_TORRE.TORRE_FARMEO,
				4,
				"boton_subir_torre",
				"",
				"torre_rezo_2",
				1,
				"",
				0,
				10,
				new int[] {42},
				-1,
				"",
				260,
				230,
				0,
				0,
				45,
				9f,
				450f,
				2,
				true  //inicial
			),

			new TorreModelo(
				42,
				(int)TIPO_TORRE.TORRE_FARMEO,
				4,
				"boton_subir_torre",
				"",
				"torre_rezo_3",
				1,
				"",
				0,
				10,
				new int[] {43},
				-1,
				"",
				330,
				390,
				0,
				0,
				65,
				8.5f,
				650f,
				3,
				true  //inicial
			),

			new TorreModelo(
				43,
				(int)TIPO_TORRE.TORRE_FARMEO,
				4,
				"boton_subir_torre",
				"",
				"torre_rezo_4",
				1,
				"",
				0,
				10,
				new int[] {44},
				-1,
				"",
				410,
				600,
				0,
				0,
				90,
				8.5f,
				900f,
				4,
				true  //inicial
			),

			new TorreModelo(
				44,
				(int)TIPO_TORRE.TORRE_FARMEO,
				4,
				"boton_subir_torre",
				"",
				"torre_rezo_5",
				1,
				"",
				0,
				10,
				null,
				-1,
				"",
				500,
				850,
				0,
				0,
				110,
				8f,
				1100f,
				5,
				true  //inicial
			),

			//Torre de normal ===========================================================================
			new TorreModelo(
				50,
				(int)TIPO_TORRE.TORRE_SOLDADOS,
				5,
				"boton_torre_soldados",
				"",
				"torre_cuartel_1",
				1,
				"",
				0,
				9,
				new int[] {51},
				-1,
				"",
				75,
				35,
				3,
				0,
				0,
				0f,
				0f,
				1,
				true  //inicial
			),

			new TorreModelo(
				51,
				(int)TIPO_TORRE.TORRE_SOLDADOS,
				5,
				"boton_subir_torre",
				"",
				"torre_cuartel_2",
				1,
				"",
				0,
				10,
				new int[] {52},
				-1,
				"",
				100,
				85,
				3,
				1,
				0,
				0f,
				0f,
				2,
				true  //inicial
			),

			new TorreModelo(
				52,
				(int)TIPO_TORRE.TORRE_SOLDADOS,
				5,
				"boton_subir_torre",
				"",
				"torre_cuartel_3",
				1,
				"",
				0,
				10,
				new int[] {53},
				-1,
				"",
				130,
				150,
				3,
				2,
				0,
				0f,
				0f,
				3,
				true  //inicial
			),

			new TorreModelo(
				53,
				(int)TIPO_TORRE.TORRE_SOLDADOS,
				5,
				"boton_subir_torre",
				"",
				"torre_cuartel_4",
				1,
				"",
				0,
				10,
				new int[] {54},
				-1,
				"",
				170,
				230,
				3,
				3,
				0,
				0f,
				0f,
				4,
				true  //inicial
			),

			new TorreModelo(
				54,
				(int)TIPO_TORRE.TORRE_SOLDADOS,
				5,
				"boton_subir_torre",
				"",
				"torre_cuartel_5",
				1,
				"",
				0,
				10,
				null,
				-1,
				"",
				220,
				340,
				3,
				4,
				0,
				0f,
				0f,
				5,
				true  //inicial
			),

			//Nuevas torres
			new TorreModelo(
				100,
				(int)TIPO_TORRE.TORRE_FLECHAS_RIVAL,
				1,
				"boton_torre_flechas",
				"",
				"torre_arquera_enemiga_1",
				2,
				"",
				0.6f,
				9,
				new int[] {101},
				0,
				"",
				75,
				35,
				0,
				0,
				0,
				0f,
				0f,
				1,
				true //inicial
			),
			new TorreModelo(
				101,
				(int)TIPO_TORRE.TORRE_FLECHAS_RIVAL,
				1,
				"boton_subir_torre",
				"",
				"torre_arquera_enemiga_1",
				2,
				"",
				0.5f,
				10,
				new int[] {102},
				1,
				"",
				100,
				85,
				0,
				0,
				0,
				0f,
				0f,
				2,
				true //inicial
			),
			new TorreModelo(
				102,
				(int)TIPO_TORRE.TORRE_FLECHAS_RIVAL,
				1,
				"boton_subir_torre",
				"",
				"torre_arquera_enemiga_1",
				2,
				"",
				0.4f,
				10.5f,
				new int[] {103},
				2,
				"",
				130,
				150,
				0,
				0,
				0,
				0f,
				0f,
				3,
				true //inicial
			),
			new TorreModelo(
				103,
				(int)TIPO_TORRE.TORRE_FLECHAS_RIVAL,
				1,
				"boton_subir_torre",
				"",
				"torre_arquera_enemiga_1",
				2,
				"",
				0.35f,
				11,
				new int[] {104},
				3,
				"",
				170,
				230,
				0,
				0,
				0,
				0f,
				0f,
				4,
				true //inicial
			),
			new TorreModelo(
				104,
				(int)TIPO_TORRE.TORRE_FLECHAS_RIVAL,
				1,
				"boton_subir_torre",
				"",
				"torre_arquera_enemiga_1",
				2,
				"",
				0.3f,
				11,
				null,
				4,
				"",
				220,
				340,
				0,
				0,
				0,
				0f,
				0f,
				5,
				true  //inicial
			),

			new TorreModelo(
				200,
				(int)TIPO_TORRE.TORRE_MAGICA,
				2,
				"boton_torre_magia",
				"",
				"torre_magia_enemiga_1",
				1,
				"",
				1.3f,
				8,
				new int[] {201},
				10,
				"",
				100,
				50,
				0,
				0,
				0,
				0f,
				0f,
				1,
				true //inicial
			),
			new TorreModelo(
				201,
				(int)TIPO_TORRE.TORRE_MAGICA,
				2,
				"boton_subir_torre",
				"",
				"torre_magia_enemiga_1",
				1,
				"",
				1.2f,
				9f,
				new int[] {202},
				11,
				"",
				130,
				110,
				0,
				0,
				0,
				0f,
				0f,
				2,
				true //inicial
			),
			new TorreModelo(
				202,
				(int)TIPO_TORRE.TORRE_MAGICA,
				2,
				"boton_subir_torre",
				"",
				"torre_magia_enemiga_1",
				1,
				"",
				1.1f,
				9.5f,
				new int[] {203},
				12,
				"",
				170,
				200,
				0,
				0,
				0,
				0f,
				0f,
				3,
				true //inicial
			),
			new TorreModelo(
				203,
				(int)TIPO_TORRE.TORRE_MAGICA,
				2,
				"boton_subir_torre",
				"",
				"torre_magia_enemiga_1",
				1,
				"",
				1f,
				10f,
				new int[] {204},
				13,
				"",
				210,
				300,
				0,
				0,
				0,
				0f,
				0f,
				4,
				true //inicial
			),
			new TorreModelo(
				204,
				(int)TIPO_TORRE.TORRE_MAGICA,
				2,
				"boton_subir_torre",
				"",
				"torre_magia_enemiga_1",
				1,
				"",
				0.9f,
				10,
				null,
				14,
				"",
				260,
				430,
				0,
				0,
				0,
				0f,
				0f,
				5,
				true  //inicial
			),
		};
		//=========================================================================================

		public static Color COLOR_ALCANCE_DISPARO = new Color(1f, 1f, 1f, 0.75f);
		/// <summary>
		/// Both range colours are 75% opaque. The shooting range is white, and this one is tinted
		/// blue.
		/// </summary>
		public static Color COLOR_ALCANCE_UNIDADES = new Color(0.5f, 0.5f, 1f, 0.75f);

		/// <summary>
		/// Obtiene el modelo de una torre dado su id
		/// </summary>
		public static TorreModelo _GetModelo (int id){
			// When two entries share an id, the first one in the array is returned.
			foreach(TorreModelo torre in torres){
				if(torre.id == id){
					return torre;
				}
			}
			// Reached only for an id no entry has; the caller receives null after the assertion.
			DebugExtra.ASSERT(false, "No se encontro la torre");
			return null;
		}

		/// <summary>
		/// Obtiene el coste real de una torre teniendo en cuenta que puede ser una evolucion
		/// de una torre inferior.
		/// </summary>
		public static int GetCosteTorre(int idTorre, iJugadorCondicional condiciones){
			// Adds this model's scaled cost to the total of the first model whose evoluciones list
			// contains its id, recursing until it reaches a model that no entry lists. For 12 the
			// chain is 12, 11, 10, then 1 (listed before 2, which also names 10), then 0. Each
			// step truncates on its own. With a factor of 0.9, costs of 75 and 85 give 67 and 76,
			// 143 in total, where truncating 160 × 0.9 once would give 144.
			TorreModelo torre = _GetModelo(idTorre);
			foreach(TorreModelo otraTorre in torres)
			{
				// Final-level models have null evoluciones and are passed over.
				if(otraTorre.evoluciones != null)
				{
					for(int i = 0; i < otraTorre.evoluciones.Length; i++)
					{
						if(otraTorre.evoluciones[i] == torre.id)
						{
							// The evoluciones links must form no cycle, or this recursion never
							// returns.
							return (int)(torre.coste * condiciones.getCosteTorres()) + GetCosteTorre(otraTorre.id,condiciones);
						}
					}
				}
			}
			// No entry lists this id, as with id 0, so only its own scaled cost is returned and
			// the recursion ends.
			return (int)(torre.coste * condiciones.getCosteTorres());
		}

		/// <summary>
		/// Obtiene el modelo de una torre dado el id modificando con los hobbies el coste,
		/// el alcance y la cadencia de disparo.
		/// </summary>
		public static TorreModelo _GetModeloGameplay (int id, iJugadorCondicional condiciones){
			// Works on the object returned by Clone, so the entry in torres keeps its base values
			// for later calls.
			TorreModelo torre = _GetModelo(id).Clone();
			// The range scales by its factor (1 leaves it unchanged); the fire interval is divided
			// by the fire-rate factor, so a faster rate shoots more often.
			torre.alcance *= condiciones.getAlcanceTorres();
			torre.intervaloProyectiles /= condiciones.getVelocidadDisparo();
			// The cast truncates toward zero: a cost of 150 with a factor of 0.85 becomes 127.
			torre.coste = (int)(torre.coste * condiciones.getCosteTorres());
			return torre;
		}

		/// <summary>
		/// Obtiene el modelo de una torre dado su tipo y nivel
		/// </summary>
		public static TorreModelo _GetModelo (int tipoTorre, int nivel)
		{
			foreach(TorreModelo torre in torres)
			{
				// The first entry in array order with this type and level is returned, so a later
				// entry with the same pair is never reached here.
				if(torre.tipoTorre == tipoTorre && torre.nivel == nivel)
				{
					return torre;
				}
			}
			DebugExtra.ASSERT(false, "No se encontro la torre " + tipoTorre + " con nivel " + nivel);
			return null;
		}

		/// <summary>
		/// Obtiene el modelo n-esima torre con tipo y nivel indicados
		/// </summary>
		public static TorreModelo _GetModelo (int tipoTorre, int nivel, int indice)
		{
			// Counts only matching entries, so indice 0 is the first model of this type and level
			// in array order, 1 the second, and so on. An indice at or above the number of matches
			// asserts and returns null.
			int contador = 0;
			foreach(TorreModelo torre in torres)
			{
				if(torre.tipoTorre == tipoTorre && torre.nivel == nivel)
				{
					if(contador == indice)
					{
						return torre;
					}
					contador++;
				}
			}
			DebugExtra.ASSERT(false, "No se encontro la torre");
			return null;
		}

		/// <summary>
		/// Obtiene el numero de especializaciones posibles en un tipo de torre y nivel determinado
		/// </summary>
		public static int _GetNumeroEspecializaciones (int tipoTorre, int nivel)
		{
			int contador = 0;
			foreach(TorreModelo torre in torres)
			{
				// Ids of 100 and above are not counted, so this can be lower than the number of
				// matches the indexed _GetModelo can reach.
				if(torre.tipoTorre == tipoTorre && torre.nivel == nivel && torre.id < 100)
				{
					contador++;
				}
			}
			return contador;
		}

		/// <summary>
		/// Devuelve el rango de alcance que tiene una torre
		/// </summary>
		public static int _GetRangoAlcance (TorreModelo modelo)
		{
			// Returns the first band whose upper bound holds the range: 2.5 gives 0, 8.5 gives 1,
			// and 9.5 gives 3 (9.5 ≤ 9.5). Anything above 10 leaves the loop and is put in the top
			// band, 4, so the result always lies within the array.
			for(int i = 0; i < rangoAlcance.Length; i++){
				if(modelo.alcance <= rangoAlcance[i]){
					return i;
				}
			}
			return rangoAlcance.Length-1;
		}

		/// <summary>
		/// Turns the band from _GetRangoAlcance into a localized label from the GESTION group.
		/// </summary>
		public static string _GetTextoAlcance(TorreModelo torre)
		{
			int rango = _GetRangoAlcance(torre);
			switch(rango)
			{
			case 0:
				return Language.Get("GS_REACH_VERY_LOW", "GESTION");
			case 1:
				return Language.Get("GS_REACH_LOW", "GESTION");
			case 2:
				return Language.Get("GS_REACH_MEDIUM", "GESTION");
			case 3:
				return Language.Get("GS_REACH_HIGH", "GESTION");
			case 4:
				return Language.Get("GS_REACH_VERY_HIGH", "GESTION");
			// A band outside 0–4 can only appear if rangoAlcance gains entries. It then asserts
			// and the method returns an empty string.
			default:
				DebugExtra.ASSERT(false ,"El widget de caracteristica no esta configurado para el rango de alcance " +
					rango);
				break;
			}
			return string.Empty;

		}

		/// <summary>
		/// Devuelve el rango del intervalo de lanzamiento que tiene una torre
		/// </summary>
		public static int _GetRangoLanzamiento (TorreModelo modelo){
			// The first threshold the interval reaches or exceeds wins: 2 gives 1 (below 3, at
			// least 1.5), 1 gives 2, and 0.4 gives 3. Only an interval below -0.5 leaves the loop,
			// logs an error, and is given band 0.
			for(int i = 0; i < rangoLanzamientoProyectiles.Length; i++){
				if(modelo.intervaloProyectiles >= rangoLanzamientoProyectiles[i]){
					return i;
				}
			}
			Debug.Log("ERROR obteniendo el rango");
			return 0;
		}

		/// <summary>
		/// Obtiene el texto de la velocidad de disparo segun un rango determinado
		/// </summary>
		public static string _GetTextoLanzamiento(TorreModelo torre)
		{
			// A long interval between shots lands in a low band, so band 0 maps to the slowest
			// label.
			int rango = _GetRangoLanzamiento(torre);
			switch(rango)
			{
			case 0:
				return Language.Get("GS_SHOOTING_SPEED_VERY_SLOW", "GESTION");
			case 1:
				return Language.Get("GS_SHOOTING_SPEED_SLOW", "GESTION");
			case 2:
				return Language.Get("GS_SHOOTING_SPEED_MEDIUM", "GESTION");
			case 3:
				return Language.Get("GS_SHOOTING_SPEED_FAST", "GESTION");
			case 4:
				return Language.Get("GS_SHOOTING_SPEED_VERY_FAST", "GESTION");
			default:
				DebugExtra.ASSERT(false ,"El widget de caracteristica no esta configurado para el rango de lanzamiento " +
					rango);
				break;
			}
				return string.Empty;
		}

		/// <summary>
		/// Dada un torre obtiene los textos estilizados listos para dar por el fan del menu de gestion
		/// </summary>
		public static void _GetInformacion(TorreModelo torre, ref string[] iconos, ref string[] textos)
		{
			// textos must have room for at least three entries and is cleared first. iconos is not
			// cleared, so slots a case leaves alone keep the caller's values.
			for(int i = 0; i < 3; i++){textos[i] = string.Empty;}
			// Shooting towers fill all three slots, while farm and soldier towers fill two.
			// TORRE_BASE and NUMERO_TORRES match no case and keep only the three empty texts.
			switch(torre.tipoTorre)
			{
			case (int)TIPO_TORRE.TORRE_FLECHAS:
			case (int)TIPO_TORRE.TORRE_MAGICA:
			case (int)TIPO_TORRE.TORRE_BOMBAS:
			case (int)TIPO_TORRE.TORRE_FLECHAS_RIVAL:
				// The projectile's damage type picks the magic or physical attack icon, so
				// tipoProyectil must name an existing projectile here.
				ProyectilModelo modeloProyectil = AlmacenProyectiles._GetProyectil(torre.tipoProyectil);
				if(modeloProyectil.tipoDano == ProyectilModelo.enumTipoDano.MAGICO)
				{
					iconos[0] = "icono_ataque_magico";
				}
				else
				{
					iconos[0] = "icono_ataque_fisico";
				}
				// Slot 0 shows damage, slot 1 the shooting-speed label, and slot 2 the range
				// label.
				textos[0] = AlmacenProyectiles._GetProyectil(torre.tipoProyectil).ataque.ToString();

				//radio
				iconos[2] = "icono_radio";
				textos[2] = _GetTextoAlcance(torre);

				//lanzamiento
				iconos[1] = "icono_tiempo";
				textos[1] = _GetTextoLanzamiento(torre);
				break;
			case (int)TIPO_TORRE.TORRE_FARMEO:
				//generacion
				iconos[0] = "icono_poder_divino";
				textos[0] = torre.generaRecursos.ToString();

				//tiempo de generacion
				iconos[1] = "icono_tiempo";
				// The generation period is shown in seconds with an " s" suffix.
				textos[1] = torre.tiempoRecursos.ToString() + " s";
				break;
			case (int)TIPO_TORRE.TORRE_SOLDADOS:
				//regeneracion
				iconos[0] = "icono_tiempo";
				textos[0] = torre.defensoresTiempoRegeneracion.ToString() + " s";

				//ataque
				iconos[1] = "icono_ataque_fisico";
				// The attack text comes from the defender model named by defensoresTipo, not from
				// the tower itself.
				textos[1] = AlmacenDefensores._GetDefensor(torre.defensoresTipo).fuerza.ToString();
				break;
			}
		}

		//Funciones basicas
		public static float _GetAtaqueMaximo(){
			// Starts at 0, so an empty table gives 0.
			float max = 0f;
			foreach(TorreModelo modelo in torres)
			{
				// Models whose tipoProyectil is below 0, such as the entries holding -1, have no
				// projectile and are skipped.
				if(modelo.tipoProyectil >= 0)
				{
					ProyectilModelo mod = AlmacenProyectiles._GetProyectil(modelo.tipoProyectil);
					max = Mathf.Max(mod.ataque,max);
				}
			}
			return max;
		}

		public static float _GetIntervaloProyectilesMaximo(){
			// Covers every model; starting at 0 means the result is never negative.
			float max = 0f;
			foreach(TorreModelo modelo in torres)
			{
				max = Mathf.Max(modelo.intervaloProyectiles,max);
			}
			return max;
		}

		public static float _GetIntervaloProyectilesMinimo(){
			// Starts at infinity and covers every model, so an empty table would return infinity.
			float min = Mathf.Infinity;
			foreach(TorreModelo modelo in torres)
			{
				min = Mathf.Min(modelo.intervaloProyectiles,min);
			}
			return min;
		}

		public static float _GetAlcanceMinimo(){
			float min = Mathf.Infinity;
			foreach(TorreModelo modelo in torres)
			{
				min = Mathf.Min(modelo.alcance,min);
			}
			return min;
		}

		public static float _GetAlcanceMaximo(){
			// Starts at 0, so only positive ranges can raise the result.
			float max = 0f;
			foreach(TorreModelo modelo in torres)
			{
				max = Mathf.Max(modelo.alcance,max);
			}
			return max;
		}

		/// <summary>
		/// Looks up a defender for every model, including those that are not soldier towers.
		/// defensoresTipo must therefore resolve in AlmacenDefensores for each entry.
		/// </summary>
		public static float _GetFuerzaMaximaDefensor(){
			float max = 0f;
			foreach(TorreModelo torre in torres)
			{
				DefensorModelo defensor = AlmacenDefensores._GetDefensor(torre.defensoresTipo);
				max = Mathf.Max(defensor.fuerza,max);
			}
			return max;
		}

		/// <summary>
		/// Same scan as _GetFuerzaMaximaDefensor, comparing the defender's starting life instead of
		/// its strength.
		/// </summary>
		public static float _GetVidaMaximaDefensor(){
			float max = 0f;
			foreach(TorreModelo torre in torres)
			{
				DefensorModelo defensor = AlmacenDefensores._GetDefensor(torre.defensoresTipo);
				max = Mathf.Max(defensor.vidaInicial,max);
			}
			return max;
		}

		/// <summary>
		/// Works in whole numbers through the int overload of Mathf.Max; models that generate
		/// nothing add 0.
		/// </summary>
		public static int _GetGeneracionRecursosMaxima(){
			int max = 0;
			foreach(TorreModelo modelo in torres)
			{
				max = Mathf.Max(modelo.generaRecursos,max);
			}
			return max;
		}

		public static float _GetTiempoRecursosMinimo(){
			float min = Mathf.Infinity;
			foreach(TorreModelo modelo in torres)
			{
				// Times of zero or less are skipped so they cannot become the minimum. If no model
				// has a positive time, the result stays infinity.
				if(modelo.tiempoRecursos > 0)
				{
					min = Mathf.Min(modelo.tiempoRecursos,min);
				}
			}
			return min;
		}

		public static float _GetTiempoRecursosMaximo(){
			float max = 0f;
			foreach(TorreModelo modelo in torres)
			{
				max = Mathf.Max(modelo.tiempoRecursos,max);
			}
			return max;
		}

		/// <summary>
		/// For magic towers, 0, 1 and 2 mean fire, ice and lightning. That is the order in which
		/// the torres array lists the three lines that 21 upgrades into. Arrow and bomb towers have
		/// two options each, and any other pair asserts and returns an empty string.
		/// </summary>
		public static string _GetSpriteEfectoTorreEspecializacion(int tipoTorre, int especializacion)
		{
			string textureToShow = string.Empty;
			if(tipoTorre == (int)AlmacenTorres.TIPO_TORRE.TORRE_MAGICA)
			{
				switch(especializacion)
				{
				case 0: 
					textureToShow = "icono_efecto_quemar";
					break; //fuego
				case 1: 
					textureToShow = "icono_efecto_congelar";
					break; //hielo
				case 2: 
					textureToShow = "icono_efecto_electrocutar";
					break; //rayo
				default: 					
					DebugExtra.ASSERT(false ,"No esta configurado para el tipo de torre " + tipoTorre + " con especializacion " + especializacion);
					break;
				}
			}
			else if(tipoTorre == (int)AlmacenTorres.TIPO_TORRE.TORRE_FLECHAS)
			{
				switch(especializacion)
				{
				case 0:
					textureToShow = "icono_disparo_rapido";
					break;
				case 1: 
					textureToShow = "icono_disparo_potente";
					break;
				default: 					
					DebugExtra.ASSERT(false ,"No esta configurado para el tipo de torre " + tipoTorre + " con especializacion " + especializacion);
					break;
				}
			}
			else if(tipoTorre == (int)AlmacenTorres.TIPO_TORRE.TORRE_BOMBAS)
			{
				switch(especializacion)
				{
				case 0:
					textureToShow = "icono_bomba";
					break;
				case 1: 
					textureToShow = "icono_racimo";
					break;
				default: 					
					DebugExtra.ASSERT(false ,"No esta configurado para el tipo de torre " + tipoTorre + " con especializacion " + especializacion);
					break;
				}
			}
			else
			{
				DebugExtra.ASSERT(false ,"No esta configurado para el tipo de torre " + tipoTorre);
			}
			return textureToShow;
		}

		/// <summary>
		/// Uses the same index meanings as _GetSpriteEfectoTorreEspecializacion and returns
		/// localized GESTION explanations. Unhandled pairs assert and give an empty string.
		/// </summary>
		public static string _GetTextoEfectoTorreEspecializacion(int tipoTorre, int especializacion)
		{
			string toReturn = string.Empty;
			if(tipoTorre == (int)AlmacenTorres.TIPO_TORRE.TORRE_MAGICA)
			{
				switch(especializacion)
				{
				case 0: 
					toReturn = Language.Get ("GS_MAGIC_TOWER_FIRE_EFFECT_EXPLANATION","GESTION");
					break; //fuego
				case 1: 
					toReturn = Language.Get ("GS_MAGIC_TOWER_ICE_EFFECT_EXPLANATION","GESTION");
					break; //hielo
				case 2: 
					toReturn = Language.Get ("GS_MAGIC_TOWER_ELECTRIC_EFFECT_EXPLANATION","GESTION");
					break; //rayo
				default: 					
					DebugExtra.ASSERT(false ,"No esta configurado para el tipo de torre " + tipoTorre + " con especializacion " + especializacion);
					break;
				}
			}
			else if(tipoTorre == (int)AlmacenTorres.TIPO_TORRE.TORRE_FLECHAS)
			{
				switch(especializacion)
				{
				case 0: 
					toReturn = Language.Get ("GS_ARCHER_TOWER_BOW_EFFECT_EXPLANATION","GESTION");
					break; //arco
				case 1:
					toReturn = Language.Get ("GS_ARCHER_TOWER_CROSSBOW_EFFECT_EXPLANATION","GESTION");
					break; //ballesta
				default: 					
					DebugExtra.ASSERT(false ,"No esta configurado para el tipo de torre " + tipoTorre + " con especializacion " + especializacion);
					break;
				}
			}
			else if(tipoTorre == (int)AlmacenTorres.TIPO_TORRE.TORRE_BOMBAS)
			{
				switch(especializacion)
				{
				case 0: 
					toReturn = Language.Get ("GS_ARTILLERY_TOWER_EXPLOSIVE_EFFECT_EXPLANATION","GESTION");
					break; //bomba normal
				case 1:
					toReturn = Language.Get ("GS_ARTILLERY_TOWER_CLUSTER_EFFECT_EXPLANATION","GESTION");
					break; //racimo
				default: 					
					DebugExtra.ASSERT(false ,"No esta configurado para el tipo de torre " + tipoTorre + " con especializacion " + especializacion);
					break;
				}
			}
			else
			{
				DebugExtra.ASSERT(false ,"No esta configurado para el tipo de torre " + tipoTorre);
			}
			return toReturn;
		}

		/// <summary>
		/// Only magic towers have a specialization icon. Arrow and bomb towers return an empty
		/// string without asserting, so callers must read empty as no icon; other types assert.
		/// </summary>
		public static string _GetSpriteIconoTorreEspecializacion(int tipoTorre, int especializacion)
		{
			string textureToShow = string.Empty;
			if(tipoTorre == (int)AlmacenTorres.TIPO_TORRE.TORRE_MAGICA)
			{
				switch(especializacion)
				{
				case 0: 
					textureToShow = "icono_torre_magia_fuego";
					break; //fuego
				case 1: 
					textureToShow = "icono_torre_magia_hielo";
					break; //hielo
				case 2: 
					textureToShow = "icono_torre_magia_rayo";
					break; //rayo
				default: 					
					DebugExtra.ASSERT(false ,"No esta configurado para el tipo de torre " + tipoTorre + " con especializacion " + especializacion);
					break;
				}
			}
			else if(tipoTorre == (int)AlmacenTorres.TIPO_TORRE.TORRE_FLECHAS)
			{
				//NO TIENE
				textureToShow = string.Empty;
			}
			else if(tipoTorre == (int)AlmacenTorres.TIPO_TORRE.TORRE_BOMBAS)
			{
				//NO TIENE
				textureToShow = string.Empty;
			}
			else
			{
				DebugExtra.ASSERT(false ,"No esta configurado para el tipo de torre " + tipoTorre);
			}
			return textureToShow;
		}
	}
}
