/*
 * Holds one static table of MejoraModelo entries of type MAGIA, UNIDAD and TECNOLOGIA, and answers
 * lookups over it: by Id, by type with category and position, and by in-development state. It also
 * builds localisation keys and sprite names for the UI. Every lookup scans the one shared array in
 * order and returns the first match or null. Callers therefore get the same objects, so a change
 * to fields such as EnDesarrollo on a returned entry shows up in later calls. _GetNombreMejora
 * also relies on AlmacenEdificios to learn an upgrade's type.
 */
using UnityEngine;
using zaltanix.osiris.gestion;
using zaltanix.util;

namespace zaltanix.osiris.almacen
{
	public class AlmacenMejoras
	{
		/// <summary>
		/// The three category values run from 0 to 2. Technology entries 20–23, 24–27 and 28–31
		/// pass 0, 1 and 2 as the first integer after their type, and _GetSpriteCategoriaTecnologia
		/// switches on these constants.
		/// </summary>
		public const int LABORATORIO_CATEGORIA_UNIDADES = 0;
		public const int LABORATORIO_CATEGORIA_TORRES = 1;
		public const int LABORATORIO_CATEGORIA_ECONOMIA = 2;
		
		//magia
		public const int ID_ESCARABAJO = 9;
		public const int ID_MOMIA = 19;
		
		//tecnologia
		public const int ID_VELOCIDAD_UNIDADES = 20;
		public const int ID_PRECIO_UNIDADES = 21;
		public const int ID_VIDA_UNIDADES = 22;
		public const int ID_ESCUDO_UNIDADES = 23;
		public const int ID_VELOCIDAD_TORRES = 24;
		public const int ID_PRECIO_TORRES = 25;
		public const int ID_DANYO_TORRES = 26;
		public const int ID_ALCANCE_TORRES = 27;
		
		/// <summary>
		/// The first argument runs 0 to 31 in array order, but lookups compare m.Id rather than
		/// indexing. Entries 0–7 are MAGIA, 8–19 are UNIDAD even though they sit under the magia
		/// header, and 20–31 are TECNOLOGIA. Durations are written as products: 60f * 60f * 2f is
		/// 7200 and 60f * 60f * 24f * 7f is 604800. Most per-level arrays have five elements, while
		/// entries 28–31 use two. Technology entries add a float array one element longer than
		/// their other arrays, starting at 1f. The other entries pass null there.
		/// </summary>
		public static MejoraModelo[] mejoras = 
		{ 
			//magia
			
			//id, nombre, precio, tiempo, nivelRequerido, nivelMaximo, nivelAvanzado
			new MejoraModelo(0, "Paz", 				new int[] {3500, 15000, 60000, 350000, 800000}, 	new int[] {6, 10, 23, 126, 200}, 				new float[] {60f * 60f * 2f, 60f * 60f * 4f, 60f * 60f * 10f, 60f * 60f * 4f * 24f, 60f * 60f * 24f * 7f}, 	new int[] {1, 1, 1, 1, 1}, null, PETICION_MEJORA_TIPO.MAGIA, 0, 0, 2, new int[]{3,4,5,7,8}),
			new MejoraModelo(1, "Congelar", 		new int[] {75000, 150000, 900000, 1200000, 1750000}, 	new int[] {27, 64, 274, 323, 373}, 				new float[] {60f * 60f * 12f, 60f * 60f * 36f, 60f * 60f * 24f * 10f, 60f * 60f * 24f * 12f, 60f * 60f * 24f * 14f}, new int[] {1, 1, 1, 1, 1}, null, PETICION_MEJORA_TIPO.MAGIA, 0, 1, 3, new int[]{5,6,8,9,10}),
			new MejoraModelo(2, "Coste", 			new int[] {500, 4500, 65000, 175000, 500000}, 	new int[] {1, 6, 27, 64, 175}, 				new float[] {60f * 15f, 60f * 60f * 2f, 60f * 60f * 12f, 60f * 60f * 36f, 60f * 60f * 24f * 6f}, 	new int[] {1, 1, 1, 1, 1}, null, PETICION_MEJORA_TIPO.MAGIA, 0, 2, 4, new int[]{1,3,5,6,7}),
			new MejoraModelo(3, "Velocidad", 		new int[] {1500, 5000, 20000, 160000, 1000000}, new int[] {5, 2, 14, 64, 200}, 				new float[] {60f * 60f * 1.5f, 60f * 30f, 60f * 60f * 6f, 60f * 60f * 36f, 60f * 60f * 24f * 7f}, 									new int[] {1, 1, 1, 1, 1}, null, PETICION_MEJORA_TIPO.MAGIA, 0, 3, 5, new int[]{2,3,4,6,8}),
			new MejoraModelo(4, "Meteoritos", 		new int[] {0, 1000, 3000, 40000, 120000},		new int[] {0, 4, 6, 19, 52}, 				new float[] {0, 60f * 60f * 1, 60f * 60f * 2, 60f * 60f * 8, 60f * 60f * 24f}, 											new int[] {0, 1, 1, 1, 1}, null, PETICION_MEJORA_TIPO.MAGIA, 0, 4, 0, new int[]{1,2,3,5,6}),
			new MejoraModelo(5, "Eclipse", 		new int[] {300, 1200, 10000, 55000, 250000}, 	new int[] {1, 4, 10, 19, 101}, 				new float[] {1f * 60f * 5f, 60f * 75f, 60f * 60f * 4, 60f * 60f * 8, 60f * 60f * 24f * 3}, 					new int[] {1, 1, 1, 1, 1}, null, PETICION_MEJORA_TIPO.MAGIA, 0, 5, 1, new int[]{1,2,4,5,7}),
			new MejoraModelo(6, "Tormenta", 		new int[] {25000, 50000, 190000, 650000, 1500000}, new int[] {14, 23, 60, 200, 323}, 				new float[] {60f * 60f * 6f, 60f * 60f * 10f, 60f * 60f * 32, 60f * 60f * 24f * 7f, 60f * 60f * 24f * 12f}, 					new int[] {1, 1, 1, 1, 1}, null, PETICION_MEJORA_TIPO.MAGIA, 0, 6, 6, new int[]{4,5,6,7,9}),
			new MejoraModelo(7, "Armadura", 		new int[] {220000, 700000, 1200000, 1750000, 2000000}, new int[] {64, 200, 274, 323, 373},			new float[] {60f * 60f * 24f * 1.5f, 60f * 60f * 24f * 7f, 60f * 60f * 24f * 10f, 60f * 60f * 24f * 12f, 60f * 60f * 24f * 14f}, 				new int[] {1, 1, 1, 1, 1}, null, PETICION_MEJORA_TIPO.MAGIA, 0, 7, 7, new int[]{6,7,8,9,10}),
			new MejoraModelo(8, "Serpiente",			new int[] {65000, 150000, 400000, 800000, 1900000}, new int[] {27, 77, 175, 200, 323}, 				new float[] {60f * 60f * 12f, 60f * 60f * 48f, 60f * 60f * 24f * 6f, 60f * 60f * 24f * 7f, 60f * 60f * 24f * 12f}, 					new int[] {1, 1, 1, 1, 1}, null, PETICION_MEJORA_TIPO.UNIDAD, 0, 0, 8, new int[]{5,6,7,8,10}),
			new MejoraModelo(9, "Escarabajo", 		new int[] {150, 300, 3500, 8000, 85000}, 		new int[] {1, 1, 7, 10, 52}, 				new float[] {0f, 60f * 15f, 60f * 60f * 2f + 60f * 15f, 60f * 60f * 4f, 60f * 60f * 24f}, 											new int[] {0, 1, 1, 1, 1}, null, PETICION_MEJORA_TIPO.UNIDAD, 0, 1, 0, new int[]{1,1,3,4,6}),
			new MejoraModelo(10, "Sacerdote", 	new int[] {1500, 25000, 45000, 300000, 1100000},new int[] {5, 14, 23, 126, 274}, 					new float[] {60f * 60f * 1.5f, 60f * 60f * 6f, 60f * 60f * 10f, 60f * 60f * 24f * 4f, 60f * 60f * 24f * 10f}, 	new int[] {1, 1, 1, 1, 1}, null, PETICION_MEJORA_TIPO.UNIDAD, 0, 2, 5, new int[]{2,4,5,7,9}),
			new MejoraModelo(11, "Golem", 		new int[] {220000, 600000, 1000000, 1800000, 3000000},new int[] {101, 200, 274, 323, 422}, 				new float[] {60f * 60f * 24f * 3f, 60f * 60f * 24f * 7f, 60f * 60f * 24f * 10f, 60f * 60f * 24f * 12f, 60f * 60f * 24f * 16f}, 				new int[] {1, 1, 1, 1, 1}, null, PETICION_MEJORA_TIPO.UNIDAD, 0, 3, 11, new int[]{6,7,8,9,10}),
			new MejoraModelo(12, "Aguila",		new int[] {200, 400, 1100, 10000, 90000}, 		new int[] {1, 2, 4, 10, 52}, 					new float[] {60f * 1f, 60f * 30f, 60f * 60f * 1f, 60f * 60f * 4f, 60f * 60f * 24f}, 										new int[] {1, 1, 1, 1, 1}, null, PETICION_MEJORA_TIPO.UNIDAD, 0, 4, 1, new int[]{1,1,2,4,6}),
			new MejoraModelo(13, "Djinn", 		new int[] {60000, 135000, 350000, 750000, 1400000},new int[] {27, 77, 151, 200, 274}, 				new float[] {60f * 60f * 12f, 60f * 60f * 48f, 60f * 60f * 24f * 5f, 60f * 60f * 24f * 7f, 60f * 60f * 24f * 10f}, 	new int[] {1, 1, 1, 1, 1}, null, PETICION_MEJORA_TIPO.UNIDAD, 0, 5, 7, new int[]{5,6,7,8,9}),
			new MejoraModelo(14, "Horus", 		new int[] {400, 4000, 35000, 100000, 250000}, 	new int[] {1, 7, 19, 52, 126}, 				new float[] {60f * 1f, 60f * 60f * 2f + 60f * 15f, 60f * 60f * 8f, 60f * 60f * 24f, 60f * 60f * 24f * 4f}, 				new int[] {1, 1, 1, 1, 1}, null, PETICION_MEJORA_TIPO.UNIDAD, 0, 6, 2, new int[]{1,3,5,6,7}),
			new MejoraModelo(15, "Kamikaze", 	new int[] {30000, 50000, 320000, 675000, 1200000},new int[] {16, 23, 151, 200, 274}, 				new float[] {60f * 60f * 6f + 60f * 45f, 60f * 60f * 10f, 60f * 60f * 24f * 5f, 60f * 60f * 24f * 7f, 60f * 60f * 24f * 10f}, 	new int[] {1, 1, 1, 1, 1}, null, PETICION_MEJORA_TIPO.UNIDAD, 0, 7, 6, new int[]{4,5,7,8,9}),
			new MejoraModelo(16, "Fenix", 		new int[] {180000, 500000, 900000, 1600000, 2500000},new int[] {101, 200, 274, 323, 373}, 			new float[] {60f * 60f * 24f * 3f, 60f * 60f * 24f * 7f, 60f * 60f * 24f * 10f, 60f * 60f * 24f * 12f, 60f * 60f * 24f * 14f}, 				new int[] {1, 1, 1, 1, 1}, null, PETICION_MEJORA_TIPO.UNIDAD, 0, 8, 10, new int[]{6,7,8,9,10}),
			new MejoraModelo(17, "Esfinge",	new int[] {160000, 450000, 850000, 1500000, 2000000},new int[] {77, 175, 274, 323, 373}, 				new float[] {60f * 60f * 48f, 60f * 60f * 24f * 6f, 60f * 60f * 24f * 10f, 60f * 60f * 24f * 12f, 60f * 60f * 24f * 14f}, 				new int[] {1, 1, 1, 1, 1}, null, PETICION_MEJORA_TIPO.UNIDAD, 0, 9, 9, new int[]{6,7,8,9,10}),
			new MejoraModelo(18, "Escorpion", 	new int[] {300, 1300, 15000, 40000, 275000}, 	new int[] {1, 4, 10, 19, 126}, 				new float[] {60f, 60f * 75f, 60f * 60f * 4f, 60f * 60f * 8f, 60f * 60f * 24f * 4f}, 										new int[] {1, 1, 1, 1, 1}, null, PETICION_MEJORA_TIPO.UNIDAD, 0, 10, 3, new int[]{1,2,4,5,7}),
			new MejoraModelo(19, "Momia",	 	new int[] {500, 4500, 20000, 120000, 625000}, 	new int[] {1, 7, 10, 52, 200}, 				new float[] {60f, 60f * 60f * 2f + 60f * 30f, 60f * 60f * 4f, 60f * 60f * 24f, 60f * 60f * 24f * 7f}, 	new int[] {1, 1, 1, 1, 1}, null, PETICION_MEJORA_TIPO.UNIDAD, 0, 11, 4, new int[]{1,3,4,6,8}),
						
			//tecnologia
			
			//id, nombre, precio, tiempo, nivelRequerido, nivelMaximo, nivelAvanzado
			
			//Laboratorio - Unidades
//			RUTA VELOCIDAD UNIDADES
			new MejoraModelo(20, "Velocidad (Unidades)", 	new int[] {500, 2000, 100000, 800000, 1000000}, 		new int[] {1, 6, 52, 200, 471}, 				new float[] {60f * 15f, 60f * 60f * 2f, 60f * 60f * 24f, 60f * 60f * 24f * 7f, 60f * 60f * 24f * 18f}, 		new int[] {1, 1, 1, 1, 1}, new float[] {1f, 1.02f, 1.05f, 1.08f, 1.12f, 1.15f}, PETICION_MEJORA_TIPO.TECNOLOGIA, 0, 0, 2, new int[]{1,3,6,8,9}),
//			RUTA PRECIO UNIDADES
			new MejoraModelo(21, "Precio (Unidades)", 		new int[] {65000, 220000, 650000, 1000000, 1750000}, 	new int[] {27, 101, 200, 274, 373}, 				new float[] {60f * 60f * 12, 60f * 60f * 24f * 3f, 60f * 60f * 24f * 7f, 60f * 60f * 24f * 10f, 60f * 60f * 24f * 14f}, 	new int[] {1, 1, 1, 1, 1}, new float[] {1f, 0.98f, 0.95f, 0.92f, 0.88f, 0.85f}, PETICION_MEJORA_TIPO.TECNOLOGIA, 0, 1, 3, new int[]{5,6,7,8,10}),
//			RUTA VIDA UNIDADES
			new MejoraModelo(22, "Vida (Unidades)", 			new int[] {1500, 3000, 10000, 150000, 500000}, 		new int[] {4, 7, 10, 64, 126}, 				new float[] {60f * 75f, 60f * 60f * 2f + 60f * 30f, 60f * 60f * 4f, 60f * 60f * 36f, 60f * 60f * 24f * 4f}, 		new int[] {1, 1, 1, 1, 1}, new float[] {1f, 1.02f, 1.05f, 1.08f, 1.12f, 1.15f}, PETICION_MEJORA_TIPO.TECNOLOGIA, 0, 2, 1, new int[]{2,3,4,6,7}),
//			RUTA ESCUDO UNIDADES
			new MejoraModelo(23, "Escudo (Unidades)", 		new int[] {15000, 45000, 450000, 900000, 1200000}, 	new int[] {14, 23, 101, 274, 323}, 				new float[] {60f * 60f * 6f, 60f * 60f * 10f, 60f * 60f * 24f * 3f, 60f * 60f * 24f * 10f, 60f * 60f * 24f * 12f}, 	new int[] {1, 1, 1, 1, 1}, new float[] {1f, 1.02f, 1.05f, 1.08f, 1.12f, 1.15f}, PETICION_MEJORA_TIPO.TECNOLOGIA, 0, 3, 0, new int[]{4,5,7,8,9}),
						
			//Laboratorio - Torres
//			RUTA DE VELOCIDAD TORRES
			new MejoraModelo(24, "Velocidad (Torres)", 				new int[] {2000, 10000, 50000, 400000, 1200000}, 	new int[] {6, 10, 23, 101, 323}, 				new float[] {60f * 60f * 2f, 60f * 60f * 4f, 60f * 60f * 10f, 60f * 60f * 24f * 3f, 60f * 60f * 24f * 12f}, 				new int[] {1, 1, 1, 1, 1}, new float[] {1f, 1.02f, 1.05f, 1.08f, 1.12f, 1.15f}, PETICION_MEJORA_TIPO.TECNOLOGIA, 1, 0, 2, new int[]{3,4,5,7,9}),
//			RUTA DE PRECIO TORRES
			new MejoraModelo(25, "Precio (Torres)", 				new int[] {20000, 200000, 600000, 950000, 1500000},	new int[] {19, 101, 200, 274, 373}, 				new float[] {60f * 60f * 8f, 3f * 24f * 60f * 60f, 60f * 60f * 24f * 7f, 60f * 60f * 24f * 10f, 60f * 60f * 24f * 14f}, 			new int[] {1, 1, 1, 1, 1}, new float[] {1f, 0.98f, 0.95f, 0.92f, 0.88f, 0.85f}, PETICION_MEJORA_TIPO.TECNOLOGIA, 1, 1, 3, new int[]{4,6,7,8,10}),
//			RUTA DE DAÑO TORRES
			new MejoraModelo(26, "Danyo (Torres)", 					new int[] {500, 4000, 16000, 150000, 750000},		new int[] {1, 7, 14, 64, 200}, 				new float[] {60f * 15f, 60f * 60f * 2f + 60 * 15f, 60f * 60f * 6f, 60f * 60f * 36f, 60f * 60f * 24 * 7f}, 			new int[] {1, 1, 1, 1, 1}, new float[] {1f, 1.02f, 1.05f, 1.08f, 1.12f, 1.15f}, PETICION_MEJORA_TIPO.TECNOLOGIA, 1, 2, 0, new int[]{1,3,4,6,8}),
//			RUTA DE ALCANCE TORRES
			new MejoraModelo(27, "Alcance (Torres)", 				new int[] {1500, 3500, 55000, 500000, 1400000}, 	new int[] {5, 7, 27, 126, 471}, 				new float[] {60f * 60f * 1.5f, 60f * 60f * 2f + 60f * 30f, 60f * 60f * 12f, 60f * 60f * 24f * 4f, 60f * 60f * 24f * 18f}, 					new int[] {1, 1, 1, 1, 1}, new float[] {1f, 1.02f, 1.05f, 1.08f, 1.12f, 1.15f}, PETICION_MEJORA_TIPO.TECNOLOGIA, 1, 3, 1, new int[]{2,3,5,7,9}),		
			
			//Laboratorio - Economia
			new MejoraModelo(28, "Lab economia 1", 		new int[] { 100, 200 }, 	new int[] { 10, 20 }, 				new float[] { 26434f, 3f}, 									new int[] { 1, 1 }, new float[] { 1f, 1.02f, 1.05f }, PETICION_MEJORA_TIPO.TECNOLOGIA, 2, 0, 0, new int[]{0,1}),
			new MejoraModelo(29, "Lab economia 2", 		new int[] { 100, 200 }, 	new int[] { 10, 20 }, 				new float[] { 60f, 3f}, 								new int[] { 1, 1 }, new float[] { 1f, 1.02f, 1.05f }, PETICION_MEJORA_TIPO.TECNOLOGIA, 2, 1, 1, new int[]{0,1}),
			new MejoraModelo(30, "Lab economia 3", 		new int[] { 100, 200 }, 	new int[] { 10, 20 }, 				new float[] { 60f, 3f}, 									new int[] { 1, 1 }, new float[] { 1f, 1.02f, 1.05f }, PETICION_MEJORA_TIPO.TECNOLOGIA, 2, 2, 2, new int[]{0,1}),
			new MejoraModelo(31, "Lab economia 4", 		new int[] { 100, 200 }, 	new int[] { 10, 20 }, 				new float[] { 60f, 3f}, 								new int[] { 1, 1 }, new float[] { 1f, 1.02f, 1.05f }, PETICION_MEJORA_TIPO.TECNOLOGIA, 2, 3, 3, new int[]{0,1}),
		};
		
		/// <summary>
		/// Linear search by the global id, returning the first entry whose Id matches or null. For
		/// example, 25 returns the "Precio (Torres)" entry.
		/// </summary>
		public static MejoraModelo _GetMejora(int id)
		{
			foreach(MejoraModelo m in mejoras)
			{if(m.Id == id){return m;}}
			return null;
		}
		
		/// <summary>
		/// All three of type, Categoria and IdDentroDeCategoria must match. The first match in
		/// table order is returned, or null when none does.
		/// </summary>
		public static MejoraModelo _GetMejora(PETICION_MEJORA_TIPO tipo, int categoria, int id)
		{
			foreach(MejoraModelo m in mejoras)
			{if(m.Tipo == tipo && m.Categoria == categoria && m.IdDentroDeCategoria == id){return m;}}
			return null; 
		}
		
		/// <summary>
		/// Same scan as the previous method, but it compares Orden instead of IdDentroDeCategoria.
		/// This lets a caller fetch entries of one category by their Orden value, and it gets null
		/// for an Orden that no entry has.
		/// </summary>
		public static MejoraModelo _GetMejoraEnOrden(PETICION_MEJORA_TIPO tipo, int categoria, int orden)
		{
			foreach(MejoraModelo m in mejoras)
			{if(m.Tipo == tipo && m.Categoria == categoria && m.Orden == orden){return m;}}
			return null; 
		}
		
		/// <summary>
		/// Counts the entries sharing both type and category, returning 0 for a pair that has none.
		/// </summary>
		public static int _GetNumeroMejoras(PETICION_MEJORA_TIPO tipo, int categoria)
		{
			int cantidad = 0;
			foreach(MejoraModelo m in mejoras)
			{if(m.Tipo == tipo && m.Categoria == categoria){cantidad++;}}
			return cantidad; 
		}
		
		public static PETICION_MEJORA_TIPO _GetPeticionMejoraTipo(int id)
		{
			// The id must exist in the table: for an unknown id _GetMejora returns null, and
			// reading Tipo from it throws a NullReferenceException.
			return _GetMejora(id).Tipo;
		}
				
		/// <summary>
		/// Returns the first entry of the given type whose EnDesarrollo flag is set, or null. If
		/// several are flagged, only the earliest in table order is returned.
		/// </summary>
		public static MejoraModelo _GetMejoraEnProceso(PETICION_MEJORA_TIPO tipo)
		{
			foreach(MejoraModelo m in mejoras)
			{if(m.Tipo == tipo && m.EnDesarrollo){return m;}}
			return null;
		}
		
		/// <summary>
		/// Counts flagged entries across all types together, unlike _GetMejoraEnProceso, which
		/// filters by type.
		/// </summary>
		public static int _GetNumeroMejorasEnDesarrollo()
		{
			int cant = 0;
			for(int i = 0; i < mejoras.Length; i++)
			{
				if(mejoras[i].EnDesarrollo)
				{
					cant++;
				}
			}
			return cant;
		}
		
		public static string _GetNombreMejora(int id)
		{
			// The type does not come from this table. It comes from AlmacenEdificios, via the Id
			// of the building that _GetEdificioConMejora(id) returns, and the result is cast to
			// PETICION_MEJORA_TIPO.
			PETICION_MEJORA_TIPO tipo = (PETICION_MEJORA_TIPO) AlmacenEdificios._GetPeticionMejoraTipo(AlmacenEdificios._GetEdificioConMejora(id).Id);
			switch(tipo)
			{
				case PETICION_MEJORA_TIPO.MAGIA:
					// Spell keys are one-based on the global id, so id 3 gives "GS_SPELL_4_NAME",
					// looked up in the "GESTION" table.
					return Language.Get("GS_SPELL_" + (id+1) + "_NAME", "GESTION");
				case PETICION_MEJORA_TIPO.TECNOLOGIA:
					MejoraModelo mejora = _GetMejora(id);
					// Technology keys use the entry's Categoria and IdDentroDeCategoria, each plus
					// one, rather than the global id. The lookup by id is needed here to read
					// those two fields.
					return Language.Get("GS_TECHNOLOGY_" + (mejora.Categoria+1) + "_" + (mejora.IdDentroDeCategoria+1) + "_NAME", "GESTION");
				case PETICION_MEJORA_TIPO.UNIDAD:
					// Unit keys are also one-based on the global id, not on the position among
					// units, so id 9 gives "GS_UNIT_10_NAME".
					return Language.Get("GS_UNIT_" + (id+1) + "_NAME", "GESTION");
				default:
					// An unhandled type raises the debug assertion, then leaves the switch and
					// returns string.Empty.
					DebugExtra.ASSERT(false, "No se ha configurado _GetNombreMejora para el tipo de mejora " + tipo); 
					break;
			}
			return string.Empty;
		}
		
		/// <summary>
		/// tier is zero-based and becomes a one-based suffix: ID_PRECIO_TORRES with tier 0 gives
		/// "icono_tecnologia_precio_1". The unit and tower versions of speed and price share the
		/// same icon family. Ids outside 20–27 assert and return string.Empty.
		/// </summary>
		public static string _GetSpriteTecnologia(int id, int tier)
		{
			string spriteName = string.Empty;
			switch(id)
			{
				case ID_VELOCIDAD_UNIDADES:
					spriteName = "icono_tecnologia_velocidad_" + (tier+1);
					break;
				case ID_PRECIO_UNIDADES:
					spriteName = "icono_tecnologia_precio_" + (tier+1);
					break;
				case ID_VIDA_UNIDADES:
					spriteName = "icono_tecnologia_vida_" + (tier+1);
					break;
				case ID_ESCUDO_UNIDADES:
					spriteName = "icono_tecnologia_defensa_" + (tier+1);
					break;
				case ID_VELOCIDAD_TORRES:
					spriteName = "icono_tecnologia_velocidad_" + (tier+1);
					break;
				case ID_PRECIO_TORRES:
					spriteName = "icono_tecnologia_precio_" + (tier+1);
					break;
				case ID_DANYO_TORRES:
					spriteName = "icono_tecnologia_ataque_" + (tier+1);
					break;
				case ID_ALCANCE_TORRES:
					spriteName = "icono_tecnologia_alcance_" + (tier+1);
					break;
				default:
					DebugExtra.ASSERT(false, "No se ha configurado _GetSpriteTecnologia para el tipo de tecnologia, id: " + id + ", tier: " + tier); 
					break;
			}
			return spriteName;
		}
		
		/// <summary>
		/// Gives one branch icon per technology, with no tier. As in _GetSpriteTecnologia, the unit
		/// and tower speed ids map to the same name, and so do the two price ids. Any other id
		/// asserts and returns string.Empty.
		/// </summary>
		public static string _GetSpriteRamaTecnologia(int id)
		{
			string spriteName = string.Empty;
			switch(id)
			{
				case ID_VELOCIDAD_UNIDADES:
					spriteName = "icono_velocidad";
					break;
				case ID_PRECIO_UNIDADES:
					spriteName = "icono_moneda";
					break;
				case ID_VIDA_UNIDADES:
					spriteName = "icono_corazon";
					break;
				case ID_ESCUDO_UNIDADES:
					spriteName = "icono_escudo_fisico";
					break;
				case ID_VELOCIDAD_TORRES:
					spriteName = "icono_velocidad";
					break;
				case ID_PRECIO_TORRES:
					spriteName = "icono_moneda";
					break;
				case ID_DANYO_TORRES:
					spriteName = "icono_ataque_fisico";
					break;
				case ID_ALCANCE_TORRES:
					spriteName = "icono_radio";
					break;
				default:
					DebugExtra.ASSERT(false, "No se ha configurado _GetSpriteRamaTecnologia para el tipo de tecnologia, id: " + id); 
					break;
			}
			return spriteName;
		}
		
		/// <summary>
		/// Maps a laboratory category to its button sprite. Values other than the three
		/// LABORATORIO_CATEGORIA constants assert and return string.Empty.
		/// </summary>
		public static string _GetSpriteCategoriaTecnologia(int categoria)
		{
			string spriteName = string.Empty;
			switch(categoria)
			{
				case LABORATORIO_CATEGORIA_UNIDADES:
					spriteName = "boton_tecnologia_unidades";
					break;
				case LABORATORIO_CATEGORIA_TORRES:
					spriteName = "boton_tecnologia_torres";
					break;
				case LABORATORIO_CATEGORIA_ECONOMIA:
					spriteName = "boton_tecnologia_economia";
					break;
				default:
					DebugExtra.ASSERT(false, "No se ha configurado _GetSpriteCategoriaTecnologia para el tipo de tecnologia, categoria: " + categoria); 
					break;
			}
			return spriteName;
		}
	}
}
