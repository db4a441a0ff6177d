/*
 * Holds the game's balance tables and lookups for units, towers, spells, waves and income.
 * Per-level stat rows live in private static jagged arrays that only the private constructor
 * fills, so each lookup first creates the single instance lazily and then reads row numNivel - 1
 * and column (int)camp. The enums name the types and the row columns, and the public arrays hold
 * damage factors, wave patterns and wave timings.
 */
using UnityEngine;

public class MatrizBalance
{
	public const  int LIMIT_INCOMING = 100;
	/// <summary>
	/// Esto es el tiempo entre unidad y unidad.
	/// </summary>
	public const float UNIT_INCOMING_SECONDS = 1f;
	/// <summary>
	/// Esto esla unidad que sumas en amontonamiento.
	/// </summary>
	public const  int UNIT_INCOMING_ADD = 1;


	/// <summary>
	/// COSTE - VIDA - ARM_FIS - ARM_MAG - VEL_MOV - FUER - VOLADORA, por nivel
	/// </summary>
	private static float[][]   UNIDAD_1   = new float[3][];
	private static float[][]   UNIDAD_2   = new float[3][];
	private static float[][]   UNIDAD_3   = new float[3][];
	private static float[][]   UNIDAD_4   = new float[3][];
	private static float[][]   UNIDAD_5   = new float[3][];


	/// <summary>
	/// Each tower table holds three level rows of nine values, read through CAMPO_TORRE indexes 0
	/// to 8; like the unit tables, the rows stay null until the constructor runs.
	/// </summary>
	private static float[][]   TORRE_1    = new float[3][];
	private static float[][]   TORRE_2    = new float[3][];
	private static float[][]   TORRE_3    = new float[3][];
	private static float[][]   TORRE_4    = new float[3][];

	
	/// <summary>
	///	daños brujin
	/// </summary>
	public static float[]   DAMAGE_ARM  = new float[5]{1f, .75f,.5f, .25f, .2f};
	public static float[] DAMAGE_ARTILLERO = new float[5]{1f, .85f,.7f, .55f, .2f};

	public enum TIPO_TORRE
	{
		ARQUERA = 0,
		MAGICA,
		EXPLOSION,
		TEMPLO
	}

	/// <summary>
	/// ESCARABAJO 0,
	/// AGUILA,
	/// ESCORPION,
	/// HORUS_AVENGER,
	/// MOMIA
	/// </summary>
	public enum TIPO_UNIDAD
	{
		ESCARABAJO 			= 0,
		AGUILA,
		ESCORPION,
		HORUS_AVENGER,
		MOMIA
	}

	/// <summary>
	/// FARM_ORO is set to 1 and so reads the same column as FUER_1; ESPERA restarts the count at 4,
	/// giving VENTA 5, TIPO_DANO 6, AFECTA_TIERRA 7 and AFECTA_AIRE 8, which matches the nine
	/// values in each tower row.
	/// </summary>
	public enum CAMPO_TORRE
	{
		COSTE = 0,
		FUER_1,
		FUER_2,
		VEL,
		FARM_ORO = 1,
		ESPERA = 4,
		VENTA,
		TIPO_DANO,
		AFECTA_TIERRA,
		AFECTA_AIRE
	}

	public enum CAMPO_UNIDAD
	{
		COSTE		=0,
		VIDA,
		ARM_FIS,
		ARM_MAG,
		VEL_MOV,
		FUER,
		VOLADORA
	}

	public enum HECHIZO_ATAQUE
	{
		VELOCIDAD = 0,
		REDUCIR_COSTE
	}
	public enum HECHIZO_DEFENSA
	{
		PAZ = 0,
		CONGELAR
	}
	/// <summary>
	/// Starts at 5 and the constructor sets it to 10, so getTiempoEntreHechizos returns 5 until
	/// GetInstance or a lookup has created the instance.
	/// </summary>
	private static float TIEMPO_ENTRE_HECHIZOS = 5f;
	
	public static float[] TIEMPO_ENTRE_OLEADAS = new float[8]{45,45,45,30,30,30,30,30};	

	/// <summary>
	/// 000 = NO
	/// 111 = IZQ
	/// 222 = DERECHA
	/// 333 = ARRIBA
	/// PLAYERVSCOMPUTER obsoleto
	/// </summary>
	public static string[]  OLEADAS             = new string[8]{"1111", "1112111", "2221122", "111113111111","222232222222","32323211111", "123123123123123", "123123333333333"};
	/// <summary>
	/// Both spell tables have two entries, matching the two values of HECHIZO_ATAQUE and
	/// HECHIZO_DEFENSA, and each three-value entry is only created by the constructor.
	/// </summary>
	public static float[][] VALORES_HECHIZOS_ATAQUE = new float[2][];
	public static float[][]VALORES_HECHIZOS_DEFENSA = new float[2][];

	public static MatrizBalance GetInstance()
	{
		if((instance == null))
		{
			instance = new MatrizBalance();
		}
		return instance;
	}

	public static float getTiempoEntreHechizos()
	{
		return TIEMPO_ENTRE_HECHIZOS;
	}
	
	public static float GetCampoUnidad(int tipo, int numNivel, CAMPO_UNIDAD camp)
	{
		return GetCampoUnidad((TIPO_UNIDAD)tipo,numNivel,camp);
	}
	
	public static float GetCampoUnidad(TIPO_UNIDAD tipo, int numNivel, CAMPO_UNIDAD camp)
	{
		if((instance == null))
		{
			instance = new MatrizBalance();
		}
		
		
		
		// Picks the unit's table and its level row; numNivel is 1-based, so only levels 1 to 3
		// exist and any other level throws an index error. For example AGUILA at level 2 with VIDA
		// reads UNIDAD_2[1][1], which is 270; Player reads the level 1 COSTE, so ESCORPION costs
		// 60 before the CosteUnidades multiplier.
		switch((int)tipo)
		{
		case 0:
			return UNIDAD_1[numNivel - 1][(int)camp];
		case 1:
			return UNIDAD_2[numNivel - 1][(int)camp];
		case 2:
			return UNIDAD_3[numNivel - 1][(int)camp];
		case 3:
			return UNIDAD_4[numNivel - 1][(int)camp];
		case 4:
			return UNIDAD_5[numNivel - 1][(int)camp];
		}
		
		// Returned for a type outside 0 to 4, which can arrive through the int overload.
		return -7;
	}
		

	public static float GetCampoTorre(int tipo, int numNivel, CAMPO_TORRE camp)
	{
		return GetCampoTorre((TIPO_TORRE)tipo,numNivel,camp);
	}
	
	public static float GetCampoTorre(TIPO_TORRE tipo, int numNivel, CAMPO_TORRE camp)
	{
		if((instance == null))
		{
			instance = new MatrizBalance();
		}
		
		
		
		// Same scheme for the four tower tables: EXPLOSION at level 1 with COSTE reads
		// TORRE_3[0][0], which is 150.
		switch((int)tipo)
		{
		case 0:
			return TORRE_1[numNivel - 1][(int)camp];
		case 1:
			return TORRE_2[numNivel - 1][(int)camp];
		case 2:
			return TORRE_3[numNivel - 1][(int)camp];
		case 3:
			return TORRE_4[numNivel - 1][(int)camp];
		}
		
		return -7;
	}
		
	private static MatrizBalance	instance;
	/// <summary>
	/// Private, so instances come only from GetInstance or the lookups; the stat and spell tables
	/// are empty until one of those has run.
	/// </summary>
	private						 	MatrizBalance()
	{
		UNIDAD_1[0] = new float[7]{20,	 55,  0,  0, 4, 0, 0};
		UNIDAD_1[1] = new float[7]{40,	110, 0,  0, 4, 0, 0};
		UNIDAD_1[2] = new float[7]{60,	170, 0,  0, 4, 0, 0};
		UNIDAD_2[0] = new float[7]{50,	120, 0,  1, 3, 0, 1};
		UNIDAD_2[1] = new float[7]{70,	270, 0,  2, 3, 0, 1};
		UNIDAD_2[2] = new float[7]{90,	351, 0,  3, 3, 0, 1};
		UNIDAD_3[0] = new float[7]{60,	250, 1,  0, 2, 0, 0};
		UNIDAD_3[1] = new float[7]{90,	550, 2,  0, 2, 0, 0};
		UNIDAD_3[2] = new float[7]{110,808, 3,  0, 2, 0, 0};
		UNIDAD_4[0] = new float[7]{75,	300, 0,  1, 2, 0, 0};
		UNIDAD_4[1] = new float[7]{120,	650, 0,  2, 2, 0, 0};
		UNIDAD_4[2] = new float[7]{150,	975, 0,  3, 2, 0, 0};
		UNIDAD_5[0] = new float[7]{180,	1300,1,  0, 1, 0, 0};
		UNIDAD_5[1] = new float[7]{230,	2691,2,  0, 1, 0, 0};
		UNIDAD_5[2] = new float[7]{300,	3939,3,  0, 1, 0, 0};

		TORRE_1[0] = new float[9]{50,		8,   12, 4, 0.4f, 25, 0, 1, 1}; 
		TORRE_1[1] = new float[9]{100,		18,  26, 4.5f, 0.2f, 50, 0, 1, 1};
		TORRE_1[2] = new float[9]{200,		27,  39, 5, 0.1f, 100,0, 1, 1};
		TORRE_2[0] = new float[9]{75,		18,  34, 3, 1, 35, 	0, 1, 1};
		TORRE_2[1] = new float[9]{150,		45,  69, 2.5f, 0.2f, 75, 0, 1, 1};
		TORRE_2[2] = new float[9]{300,		69,  101,3, 0.1f, 150,  0, 1, 1};
		TORRE_3[0] = new float[9]{150,		36,   56,3, 1.8f, 75, 	1, 1, 0};
		TORRE_3[1] = new float[9]{200,		36,   56,2, 0.2f, 100, 1, 1, 0};
		TORRE_3[2] = new float[9]{400,		56,   82,2.5f, 0.1f, 200,1, 1, 0};
		TORRE_4[0] = new float[9]{200,		20,   0,5,   0.3f, 100, 0, 1, 1};
		TORRE_4[1] = new float[9]{250,		40,   0,4,	  0.2f, 150, 0, 1, 1};
		TORRE_4[2] = new float[9]{300,		65,   0,4,   0.1f, 200, 0, 1, 1};

		TIEMPO_ENTRE_HECHIZOS = 10f;

		VALORES_HECHIZOS_ATAQUE[0] = new float[3]{.5f,   5f, 10};
		VALORES_HECHIZOS_ATAQUE[1] = new float[3]{.2f,   10f, 10f};
		VALORES_HECHIZOS_DEFENSA[1] = new float[3]{3,   0f, 10};
		VALORES_HECHIZOS_DEFENSA[0] = new float[3]{5,   0f, 10};
	}
}
