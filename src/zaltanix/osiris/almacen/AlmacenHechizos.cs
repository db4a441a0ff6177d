/*
 * Keeps a static catalogue of spell models and finds entries either by type and level or by ID. It
 * also turns a spell's numbers into localized band labels. _GetTextoDuracion calls _GetDuracion,
 * which sorts cantidad1 into an index from 0 to 4 against rangoDuracion, then maps that index to a
 * GESTION language key. _GetTextoTiempoDesactivacion does the same for tiempoDesactivacion against
 * rangoTiempoDesactivacion. The max and min helpers scan every entry in hechizos.
 */
using UnityEngine;
using System;
using zaltanix.osiris.gameplay;
using zaltanix.util;
using zaltanix.osiris.almacen;


namespace zaltanix.osiris.almacen
{
    public class AlmacenHechizos
    {

		/// <summary>
		/// Ascending upper bounds, one per duration label. A value belongs to the first bound it
		/// does not exceed: 3 gives 0, 4 gives 1, and 10 gives 4.
		/// </summary>
		public static float[] rangoDuracion = new float[5]{3,5,7,9,12};
		/// <summary>
		/// Descending lower bounds, one per cooldown label. A value belongs to the first bound it
		/// reaches: 25 gives 1 (it is below 30 but at least 20), and 18 gives 2.
		/// </summary>
		public static float[] rangoTiempoDesactivacion = new float[5]{30, 20, 15, 12, 10};

		public enum _efectoHechizo { PAZ = 0, ECLIPSE, CONGELAR, METEOROS, TORMENTA_ARENA, VELOCIDAD, REGATEO, ARMADURA_OSIRIS }
        /// <summary>
        /// These int constants are a separate numbering from _efectoHechizo and do not share its
        /// values. For example, ECLIPSE is 1 in the enum but 5 here.
        /// </summary>
        public const int PAZ = 0;
        public const int CONGELAR = 1;
        public const int REGATEO = 2;
        public const int VELOCIDAD = 3;
        public const int METEOROS = 4;
        public const int ECLIPSE = 5;
        public const int TORMENTA_ARENA = 6;
        public const int ARMADURA_OSIRIS = 7;
        public const string SPRITE_CANCELAR_HECHIZO = "boton_pause";
		/// <summary>
		/// Lookups scan this array in order and return the first match. Any ID, or any tipo and
		/// nivel pair, that appears twice would hide its later copy.
		/// </summary>
		public static HechizoModelo[] hechizos = new HechizoModelo[]{new HechizoModelo(0,0,10,0,"boton_magia_paz", "boton_magia_paz_gris",25,_efectoHechizo.PAZ,1),
																	 new HechizoModelo(10,0,10.75f,0,"boton_magia_paz", "boton_magia_paz_gris",24.5f,_efectoHechizo.PAZ,2),
																	 new HechizoModelo(20,0,11.5f,0,"boton_magia_paz", "boton_magia_paz_gris",24,_efectoHechizo.PAZ,3),
																	 new HechizoModelo(30,0,12.25f,0,"boton_magia_paz", "boton_magia_paz_gris",23.5f,_efectoHechizo.PAZ,4),
																	 new HechizoModelo(40,0,13,0,"boton_magia_paz", "boton_magia_paz_gris",23,_efectoHechizo.PAZ,5),

																	 new HechizoModelo(1,5,10,0,"boton_magia_eclipse", "boton_magia_eclipse_gris",25,_efectoHechizo.ECLIPSE,1),
																	 new HechizoModelo(11,5,10.75f,0,"boton_magia_eclipse", "boton_magia_eclipse_gris",24.5f,_efectoHechizo.ECLIPSE,2),
																	 new HechizoModelo(21,5,11.5f,0,"boton_magia_eclipse", "boton_magia_eclipse_gris",24,_efectoHechizo.ECLIPSE,3),
																	 new HechizoModelo(31,5,12.25f,0,"boton_magia_eclipse", "boton_magia_eclipse_gris",23.5f,_efectoHechizo.ECLIPSE,4),
																	 new HechizoModelo(41,5,13,0,"boton_magia_eclipse", "boton_magia_eclipse_gris",23,_efectoHechizo.ECLIPSE,5),

																	 new HechizoModelo(2,1,3,0,"boton_magia_congelar", "boton_magia_congelar_gris",18,_efectoHechizo.CONGELAR,1),
																	 new HechizoModelo(12,1,3.5f,0,"boton_magia_congelar", "boton_magia_congelar_gris",17.5f,_efectoHechizo.CONGELAR,2),
																	 new HechizoModelo(22,1,4,0,"boton_magia_congelar", "boton_magia_congelar_gris",17,_efectoHechizo.CONGELAR,3),
																	 new HechizoModelo(32,1,4.5f,0,"boton_magia_congelar", "boton_magia_congelar_gris",16.5f,_efectoHechizo.CONGELAR,4),
																	 new HechizoModelo(42,1,5,0,"boton_magia_congelar", "boton_magia_congelar_gris",16,_efectoHechizo.CONGELAR,5),

																	 new HechizoModelo(3,4,3,100,"boton_torre_candado", "boton_enemigo_escarabajo",25,_efectoHechizo.METEOROS,1),
																	 new HechizoModelo(13,4,4,101,"boton_torre_candado", "boton_enemigo_escarabajo",24.5f,_efectoHechizo.METEOROS,2),
																	 new HechizoModelo(23,4,4,102,"boton_torre_candado", "boton_enemigo_escarabajo",24,_efectoHechizo.METEOROS,3),
																	 new HechizoModelo(33,4,5,103,"boton_torre_candado", "boton_enemigo_escarabajo",23.5f,_efectoHechizo.METEOROS,4),
																	 new HechizoModelo(43,4,5,104,"boton_torre_candado", "boton_enemigo_escarabajo",23,_efectoHechizo.METEOROS,5),

																	 new HechizoModelo(4,6,3,2,"boton_magia_tormenta", "boton_magia_tormenta_gris",20,_efectoHechizo.TORMENTA_ARENA,1),
																	 new HechizoModelo(14,6,3,3,"boton_magia_tormenta", "boton_magia_tormenta_gris",19.5f,_efectoHechizo.TORMENTA_ARENA,2),
																	 new HechizoModelo(24,6,3,4,"boton_magia_tormenta", "boton_magia_tormenta_gris",19,_efectoHechizo.TORMENTA_ARENA,3),
																	 new HechizoModelo(34,6,3,5,"boton_magia_tormenta", "boton_magia_tormenta_gris",18.5f,_efectoHechizo.TORMENTA_ARENA,4),
																	 new HechizoModelo(44,6,3,6,"boton_magia_tormenta", "boton_magia_tormenta_gris",18,_efectoHechizo.TORMENTA_ARENA,5),

																	 new HechizoModelo(5,3,5,1.5f,"boton_magia_velocidad", "boton_magia_velocidad_gris",20,_efectoHechizo.VELOCIDAD,1),
																	 new HechizoModelo(15,3,5.25f,1.55f,"boton_magia_velocidad", "boton_magia_velocidad_gris",19.5f,_efectoHechizo.VELOCIDAD,2),
																	 new HechizoModelo(25,3,5.5f,1.6f,"boton_magia_velocidad", "boton_magia_velocidad_gris",19,_efectoHechizo.VELOCIDAD,3),
																	 new HechizoModelo(35,3,5.75f,1.65f,"boton_magia_velocidad", "boton_magia_velocidad_gris",18.5f,_efectoHechizo.VELOCIDAD,4),
																	 new HechizoModelo(45,3,6,1.7f,"boton_magia_velocidad", "boton_magia_velocidad_gris",18,_efectoHechizo.VELOCIDAD,5),


																	 new HechizoModelo(6,2,10,0.8f,"boton_magia_coste", "boton_magia_coste_gris",25,_efectoHechizo.REGATEO,1),
																	 new HechizoModelo(16,2,10.75f,0.75f,"boton_magia_coste", "boton_magia_coste_gris",24.5f,_efectoHechizo.REGATEO,2),
																	 new HechizoModelo(26,2,11.5f,0.7f,"boton_magia_coste", "boton_magia_coste_gris",24,_efectoHechizo.REGATEO,3),
																	 new HechizoModelo(36,2,12.25f,0.65f,"boton_magia_coste", "boton_magia_coste_gris",23.5f,_efectoHechizo.REGATEO,4),
																	 new HechizoModelo(46,2,13,0.6f,"boton_magia_coste", "boton_magia_coste_gris",23,_efectoHechizo.REGATEO,5),

																	 new HechizoModelo(7,7,5,0.7f,"boton_magia_armadura", "boton_magia_armadura_gris",20,_efectoHechizo.ARMADURA_OSIRIS,1),
																	 new HechizoModelo(17,7,5.25f,0.65f,"boton_magia_armadura", "boton_magia_armadura_gris",19.5f,_efectoHechizo.ARMADURA_OSIRIS,2),
																	 new HechizoModelo(27,7,5.5f,0.6f,"boton_magia_armadura", "boton_magia_armadura_gris",19,_efectoHechizo.ARMADURA_OSIRIS,3),
																	 new HechizoModelo(37,7,5.75f,0.55f,"boton_magia_armadura", "boton_magia_armadura_gris",18.5f,_efectoHechizo.ARMADURA_OSIRIS,4),
																	 new HechizoModelo(47,7,6,0.5f,"boton_magia_armadura", "boton_magia_armadura_gris",18,_efectoHechizo.ARMADURA_OSIRIS,5)
																};

		/// <summary>
		/// Clamps nivel into 1..5 before the scan, so 0 searches level 1 and 9 searches level 5. It
		/// returns the first entry whose tipo and nivel both match. It logs and returns null when
		/// the type has no entry, so callers must check the result.
		/// </summary>
		public static HechizoModelo _GetHechizo(int tipo, int nivel) 
		{
			Debug.Log("Codigendo hechizo tipo " + tipo + " de nivel " + nivel);
			if (nivel < 1)
				nivel = 1;
			if (nivel > 5)
				nivel = 5;
			foreach (HechizoModelo magic in hechizos) 
			{
				if (magic.tipo == tipo && magic.nivel == nivel)
				{
					return magic;
				}
			}

			Debug.Log("ERROR: NO hay ningún hechizo definido con el tipo " + tipo + " y el nivel " + nivel);
			return null;
		}

		/// <summary>
		/// Scans linearly for an exact ID match. It logs and returns null when the ID is absent.
		/// </summary>
		public static HechizoModelo _GetHechizo(int ID) 
		{
			foreach (HechizoModelo magic in hechizos) 
			{
				if (magic.ID == ID)
				{
					return magic;
				}
			}
			Debug.Log("ERROR: NO hay ningún hechizo definido con el ID " + ID);
			return null;
		}

		/// <summary>
		/// Returns the index of the first bound in rangoDuracion that is at least cantidad1. The
		/// result always stays within 0..4 while rangoDuracion has five bounds.
		/// </summary>
		public static int _GetDuracion(HechizoModelo modelo)
		{
			for (int i = 0; i < rangoDuracion.Length; ++i)
			{
				if (modelo.cantidad1 <= rangoDuracion[i])
				{
					return i; 
				}
			}
			// Any value above the last bound (12) lands here. It falls back to the last index, the
			// longest label.
			return rangoDuracion.Length - 1;
		}

		/// <summary>
		/// Each index from _GetDuracion selects one localized key. Because that index is capped at
		/// the last position, the default branch can only run if rangoDuracion holds more than five
		/// bounds.
		/// </summary>
		public static string _GetTextoDuracion(HechizoModelo hechizo)
		{
			int i = _GetDuracion(hechizo);
			switch (i)
            {
                case 0:
                    return Language.Get("GS_DURATION_VERY_SHORT", "GESTION");
                case 1:
                    return Language.Get("GS_DURATION_SHORT", "GESTION");
                case 2:
					return Language.Get("GS_DURATION_MEDIUM", "GESTION");
				case 3:
					return Language.Get("GS_DURATION_LONG", "GESTION");
				case 4:
					return Language.Get("GS_DURATION_VERY_LONG", "GESTION");
                default:
                    DebugExtra.ASSERT(false,"El widget de caracteristica no esta configurado para la duracion " + i );
                    break;
            }
            // Reached only after the default branch fails its assertion. The caller then gets an
            // empty label instead of a localized one.
            return String.Empty;
		}


		/// <summary>
		/// Checks bounds from longest to shortest and returns the first one the cooldown reaches. A
		/// cooldown below the smallest bound (10) finds no band and logs an error.
		/// </summary>
		public static int _GetTiempoDesactivacion(HechizoModelo modelo)
		{
			for (int i = 0; i < rangoTiempoDesactivacion.Length; ++i)
			{
				if (modelo.tiempoDesactivacion >= rangoTiempoDesactivacion[i])
				{
					return i; 
				}
			}
			Debug.Log("ERROR obteniendo el rango");
			// That fallback gives index 0, the same label as the longest cooldowns, so a cooldown
			// of 8 reads as the slowest band.
			return 0;
		}

		/// <summary>
		/// Uses the same index-to-key mapping as the duration text, applied to the cooldown bands
		/// in descending order. Index 0 is the slowest band and 4 the fastest.
		/// </summary>
		public static string _GetTextoTiempoDesactivacion(HechizoModelo hechizo)
		{
			int i = _GetTiempoDesactivacion(hechizo);
			switch (i)
			{
				case 0:
					return Language.Get("GS_COOLDOWN_VERY_SLOW", "GESTION");
				case 1:
					return Language.Get("GS_COOLDOWN_SLOW", "GESTION");
				case 2:
					return Language.Get("GS_COOLDOWN_MEDIUM", "GESTION");
				case 3:
					return Language.Get("GS_COOLDOWN_FAST", "GESTION");
				case 4:
					return Language.Get("GS_COOLDOWN_VERY_FAST", "GESTION");
				default:
					DebugExtra.ASSERT(false,"El widget de caracteristica no esta configurado para el tiempo de desactivacion " + i );
					break;
			}
			return String.Empty;
		}

		/// <summary>
		/// Despite its name, this takes the maximum of tiempoDesactivacion, not of a duration. It
		/// therefore returns the same value as _GetTiempoDesactivacionMaximo.
		/// </summary>
		public static float _GetDuracionMaxima()
		{
			float maximoTiempoDesactivacion = 0;
			foreach (HechizoModelo magic in hechizos)
			{ 
				maximoTiempoDesactivacion = Mathf.Max(magic.tiempoDesactivacion,maximoTiempoDesactivacion);
			}
			return maximoTiempoDesactivacion;
		}
		
		public static float _GetTiempoDesactivacionMaximo()
		{
			// Starting from 0 means an empty table returns 0. It also means any negative cooldowns
			// would never raise the result.
			float minutos = 0;
			foreach (HechizoModelo magic in hechizos)
			{ 
				minutos = Mathf.Max(magic.tiempoDesactivacion,minutos);
			}
			return minutos;
		}

		public static float _GetTiempoDesactivacionMinimo()
		{
			// Starting from Infinity makes the first entry always replace the seed. An empty table
			// would return Infinity.
			float minutos = Mathf.Infinity;
			foreach (HechizoModelo magic in hechizos)
			{ 
				minutos = Mathf.Min(magic.tiempoDesactivacion,minutos);
			}
			return minutos;
		}

    }
}
