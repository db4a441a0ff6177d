/*
 * Holds a static table of projectile models and two lookups over it. _GetProyectil walks the table
 * for the entry whose ID equals the requested id and returns that stored entry itself.
 * _GetProyectilGameplay calls it, clones the result, and multiplies the clone's ataque and
 * ataqueMax by the tower-attack factor from an iJugadorCondicional. Because only the clone is
 * scaled, the table keeps its base numbers, provided Clone returns a separate instance. All state
 * lives in the one static array, so no setup call is needed before either lookup.
 */
using UnityEngine;

using zaltanix.osiris.gameplay;
using zaltanix.util;

namespace zaltanix.osiris.almacen
{
	/// <summary>
	/// Used only through static members; nothing in it needs an instance, and every lookup reads
	/// the same shared array.
	/// </summary>
	public class AlmacenProyectiles
	{
		/// <summary>
		/// Entries are matched by their ID, not by position, so the array index does not have to
		/// equal the ID. Blocks can sit in any order and leave gaps between their numbers. The
		/// search stops at the first match, so if two entries share an ID the later one can never
		/// be returned. The array is public and static, so writing into an element returned by
		/// _GetProyectil changes it for every later lookup.
		/// </summary>
		public static ProyectilModelo[] proyectiles = new ProyectilModelo[]{
			new ProyectilModelo(0, 12.0f, 1, 10.0f, 10.0f, 0, 0, -1, "proyectil_flecha", "proyectil_flecha_clavada", "proyectil_flecha", ProyectilModelo.enumTipoDano.FISICO, 0, 0.0f, 1.0f, null, -1, true, 0.0f, true, true, string.Empty, 1.0f, "arrowlvl1-", 4, string.Empty, string.Empty),
			new ProyectilModelo(1, 12.5f, 1, 17.0f, 17.0f, 0, 0, -1, "proyectil_flecha", "proyectil_flecha_clavada", "proyectil_flecha", ProyectilModelo.enumTipoDano.FISICO, 0, 0.0f, 1.0f, null, -1, true, 0.0f, true, true, string.Empty, 1.0f, "arrowlvl1-", 4, string.Empty, string.Empty),
			new ProyectilModelo(2, 13.0f, 1, 26.0f, 26.0f, 0, 0, -1, "proyectil_flecha", "proyectil_flecha_clavada", "proyectil_flecha", ProyectilModelo.enumTipoDano.FISICO, 0, 0.0f, 1.0f, null, -1, true, 0.0f, true, true, string.Empty, 1.0f, "arrowlvl1-", 4, string.Empty, string.Empty),
			new ProyectilModelo(3, 13.5f, 1, 36.0f, 36.0f, 0, 0, -1, "proyectil_flecha", "proyectil_flecha_clavada", "proyectil_flecha", ProyectilModelo.enumTipoDano.FISICO, 0, 0.0f, 1.0f, null, -1, true, 0.0f, true, true, string.Empty, 1.0f, "arrowlvl1-", 4, string.Empty, string.Empty),
			new ProyectilModelo(4, 14.0f, 1, 45f, 45f, 0, 0, -1, "proyectil_flecha", "proyectil_flecha_clavada", "proyectil_flecha", ProyectilModelo.enumTipoDano.FISICO, 0, 0.0f, 1.0f, null, -1, true, 0.0f, true, true, string.Empty, 1.0f, "arrowlvl1-", 4, string.Empty, string.Empty),
			new ProyectilModelo(5, 12.0f, 1, 79.0f, 79.0f, 0, 0, -1, "proyectil_virote", "proyectil_virote_clavado", "proyectil_virote", ProyectilModelo.enumTipoDano.FISICO, 0, 0.0f, 1.0f, null, -1, true, 0.0f, true, true, string.Empty, 1.0f, "crossbow", 2, string.Empty, string.Empty),
			new ProyectilModelo(6, 12.0f, 1, 99.0f, 99.0f, 0, 0, -1, "proyectil_virote", "proyectil_virote_clavado", "proyectil_virote", ProyectilModelo.enumTipoDano.FISICO, 0, 0.0f, 1.0f, null, -1, true, 0.0f, true, true, string.Empty, 1.0f, "crossbow", 2, string.Empty, string.Empty),
			new ProyectilModelo(7, 12.0f, 1, 120f, 120f, 0, 0, -1, "proyectil_virote", "proyectil_virote_clavado", "proyectil_virote", ProyectilModelo.enumTipoDano.FISICO, 0, 0.0f, 1.0f, null, -1, true, 0.0f, true, true, string.Empty, 1.0f, "crossbow", 2, string.Empty, string.Empty),
			new ProyectilModelo(10, 22.0f, 0, 30, 30f, 1, 0, -1, "proyectil_magico", "impacto_proyectil_magico", "impacto_proyectil_magico", ProyectilModelo.enumTipoDano.MAGICO, 0, 0.0f, 1.0f, new string[]{"RastroMagico"}, -1, true, 0.0f, false, true, string.Empty, 1.0f, "magiclvl1", 0, string.Empty, string.Empty),
			new ProyectilModelo(11, 22.5f, 0, 51f, 51f, 1, 0, -1, "proyectil_magico", "impacto_proyectil_magico", "impacto_proyectil_magico", ProyectilModelo.enumTipoDano.MAGICO,  0, 0.0f, 1.0f, new string[]{"RastroMagico"}, -1, true, 0.0f, false, true, string.Empty, 1.0f, "magiclvl1", 0, string.Empty, string.Empty),
			new ProyectilModelo(12, 23.0f, 0, 79f, 79f, 1, 0, -1, "proyectil_magico", "impacto_proyectil_magico", "impacto_proyectil_magico", ProyectilModelo.enumTipoDano.MAGICO, 0, 0.0f, 1.0f,  new string[]{"RastroMagico"}, -1, true, 0.0f, false, true, string.Empty, 1.0f, "magiclvl1", 0, string.Empty, string.Empty),
			new ProyectilModelo(13, 23.5f, 0, 110f, 110f, 1, 0, -1, "proyectil_magico", "impacto_proyectil_magico", "impacto_proyectil_magico", ProyectilModelo.enumTipoDano.MAGICO, 0, 0.0f, 1.0f, new string[]{"RastroMagico"}, -1, true, 0.0f, false, true, string.Empty, 1.0f, "magiclvl1", 0, string.Empty, string.Empty),
			new ProyectilModelo(14, 24.0f, 0, 137f, 137f, 1, 0, -1, "proyectil_magico", "impacto_proyectil_magico", "impacto_proyectil_magico", ProyectilModelo.enumTipoDano.MAGICO, 0, 0.0f, 1.0f, new string[]{"RastroMagico"}, -1, true, 0.0f, false, true, string.Empty, 1.0f, "magiclvl1", 0, string.Empty, string.Empty),
			
			new ProyectilModelo(150, 27.0f, 0, 63f, 63f, 1, 0, 0, "torre_magia_fuego_proyectil", "torre_magia_fuego_impacto", "torre_magia_fuego_impacto", ProyectilModelo.enumTipoDano.MAGICO, 0, 0.0f, 0.5f, null, -1, true, 0.0f, false, true, string.Empty, 1.0f, "fire_tower", 0, "fire_impact", "fire_impact"),
		    new ProyectilModelo(151, 27.0f, 0, 85f, 85f, 1, 0, 1, "torre_magia_fuego_proyectil", "torre_magia_fuego_impacto", "torre_magia_fuego_impacto", ProyectilModelo.enumTipoDano.MAGICO, 0, 0.0f, 0.5f, null, -1, true, 0.0f, false, true, string.Empty, 1.0f, "fire_tower", 0, "fire_impact", "fire_impact"),
			new ProyectilModelo(152, 27.0f, 0, 100f, 100f, 1, 0, 2, "torre_magia_fuego_proyectil", "torre_magia_fuego_impacto", "torre_magia_fuego_impacto", ProyectilModelo.enumTipoDano.MAGICO, 0, 0.0f, 0.5f, null, -1, true, 0.0f, false, true, string.Empty, 1.0f, "fire_tower", 0, "fire_impact", "fire_impact"),
		
			new ProyectilModelo(160, 17.0f, 0, 70f, 70f, 1, 0f, 3, "torre_magia_hielo_3_disparo", "torre_magia_hielo_ralentizar", string.Empty, ProyectilModelo.enumTipoDano.MAGICO, 0, 0.0f, 1.0f, new string[]{"RastroHielo"}, -1, true, 0.0f, false, true, string.Empty, 1.0f, "ice_tower", 0, "ice_impact", "ice_impact"),
			new ProyectilModelo(161, 17.0f, 0, 95f, 95f, 1, 0f, 4, "torre_magia_hielo_3_disparo", "torre_magia_hielo_ralentizar", string.Empty, ProyectilModelo.enumTipoDano.MAGICO, 0, 0.0f, 1.0f, new string[]{"RastroHielo"}, -1, true, 0.0f, false, true, string.Empty, 1.0f, "ice_tower", 0, "ice_impact", "ice_impact"),
			new ProyectilModelo(162, 17.0f, 0, 110f, 110f, 1, 0f, 5, "torre_magia_hielo_3_disparo", "torre_magia_hielo_ralentizar", string.Empty, ProyectilModelo.enumTipoDano.MAGICO, 0, 0.0f, 1.0f, new string[]{"RastroHielo"}, -1, true, 0.0f, false, true, string.Empty, 1.0f, "ice_tower", 0, "ice_impact", "ice_impact"),
			
			new ProyectilModelo(170, 20.0f, 0, 55f, 55f, 1, 0f, -1, "torre_magia_rayo_proyectil",  "torr_magia_rayo_proyectil_fin", "torr_magia_rayo_proyectil_fin", ProyectilModelo.enumTipoDano.MAGICO, 2, 4f, 0.5f, null, -1, true, -90, false, true, "Electrocutar", 0.65f, "electric_tower", 0, "electric_impact", "electric_impact"),
			new ProyectilModelo(171, 20.0f, 0, 70f, 70f, 1, 0f, -1, "torre_magia_rayo_proyectil",  "torr_magia_rayo_proyectil_fin", "torr_magia_rayo_proyectil_fin", ProyectilModelo.enumTipoDano.MAGICO, 3, 4f, 0.5f, null, -1, true, -90, false, true, "Electrocutar", 0.65f, "electric_tower", 0, "electric_impact", "electric_impact"),
			new ProyectilModelo(172, 20.0f, 0, 90f, 90f, 1, 0f, -1, "torre_magia_rayo_proyectil",  "torr_magia_rayo_proyectil_fin", "torr_magia_rayo_proyectil_fin", ProyectilModelo.enumTipoDano.MAGICO, 4, 4f, 0.5f, null,-1, true, -90, false, true, "Electrocutar", 0.65f, "electric_tower", 0, "electric_impact", "electric_impact"),
			
			new ProyectilModelo(20, 9.0f, 3, 39f, 39f, 0, 3.0f, -1, "proyectil_artilleria_nivel_1", "explosion_artilleria_1", string.Empty, ProyectilModelo.enumTipoDano.ARTILLERIA, 0, 0.0f, 5.0f, null, -90, false, 360f, false, false, string.Empty, 1.0f, string.Empty, 0, string.Empty, string.Empty),
			new ProyectilModelo(21, 9.2f, 3, 66f, 66f, 0, 3.2f, -1, "proyectil_artilleria_nivel_2", "explosion_artilleria_1", string.Empty, ProyectilModelo.enumTipoDano.ARTILLERIA, 0, 0.0f, 5.0f, null, -90, false, 360f, false, false, string.Empty, 1.0f, string.Empty, 0, string.Empty, string.Empty),
			new ProyectilModelo(22, 9.4f, 3, 102f, 102f, 0, 3.4f, -1, "proyectil_artilleria_nivel_2", "explosion_artilleria_1", string.Empty, ProyectilModelo.enumTipoDano.ARTILLERIA, 0, 0.0f, 5.0f, null, -90, false, 360f, false, false, string.Empty, 1.0f, string.Empty, 0, string.Empty, string.Empty),
			new ProyectilModelo(23, 9.6f, 3, 142f, 142f, 0, 3.7f, -1, "proyectil_artilleria_nivel_2", "explosion_artilleria_1", string.Empty, ProyectilModelo.enumTipoDano.ARTILLERIA, 0, 0.0f, 5.0f, null, -90, false, 360f, false, false, string.Empty, 1.0f, string.Empty, 0, string.Empty, string.Empty),
			new ProyectilModelo(24, 9.8f, 3, 177f, 177f, 0, 4.0f, -1, "proyectil_artilleria_nivel_2", "explosion_artilleria_1", string.Empty, ProyectilModelo.enumTipoDano.ARTILLERIA, 0, 0.0f, 5.0f, null, -90, false, 360f, false, false, string.Empty, 1.0f, string.Empty, 0, string.Empty, string.Empty),
		
			new ProyectilModelo(25, 9.0f, 1, 47f, 47f, 0, 3.4f, -1, "proyectil_racimo", "explosion_racimo", "explosion_racimo", ProyectilModelo.enumTipoDano.ARTILLERIA, 0, 0.0f, 5.0f, new string[]{"HumoCohete"}, -90, false, 360f, false, false, string.Empty, 1.0f, "rocket_shot", 0, string.Empty, "rocket_impact"),
			new ProyectilModelo(26, 9.0f, 1, 67f, 67f, 0, 3.6f, -1, "proyectil_racimo", "explosion_racimo", "explosion_racimo", ProyectilModelo.enumTipoDano.ARTILLERIA, 0, 0.0f, 5.0f, new string[]{"HumoCohete"}, -90, false, 360f, false, false, string.Empty, 1.0f, "rocket_shot", 0, string.Empty, "rocket_impact"),
			new ProyectilModelo(27, 9.0f, 1, 85f, 85f, 0, 3.8f, -1, "proyectil_racimo", "explosion_racimo", "explosion_racimo", ProyectilModelo.enumTipoDano.ARTILLERIA, 0, 0.0f, 5.0f, new string[]{"HumoCohete"}, -90, false, 360f, false, false, string.Empty, 1.0f, "rocket_shot", 0, string.Empty, "rocket_impact"),
		
			new ProyectilModelo(100, 50.0f, 0, 20f, 20f, 0, 4f, -1, "meteorito", "impacto_meteorito", string.Empty, ProyectilModelo.enumTipoDano.NEUTRAL, 0, 0.0f, 3.5f, new string[]{"Humo", "Humo2"}, -90, false, 0, false, true, string.Empty, 1.0f, string.Empty, 0, string.Empty, string.Empty),
			new ProyectilModelo(101, 50.0f, 0, 19f, 19f, 0, 4f, -1, "meteorito", "impacto_meteorito", string.Empty, ProyectilModelo.enumTipoDano.NEUTRAL, 0, 0.0f, 3.5f, new string[]{"Humo", "Humo2"}, -90, false, 0, false, true, string.Empty, 1.0f, string.Empty, 0, string.Empty, string.Empty),
			new ProyectilModelo(102, 50.0f, 0, 23f, 23f, 0, 4f, -1, "meteorito", "impacto_meteorito", string.Empty, ProyectilModelo.enumTipoDano.NEUTRAL, 0, 0.0f, 3.5f, new string[]{"Humo", "Humo2"}, -90, false, 0, false, true, string.Empty, 1.0f, string.Empty, 0, string.Empty, string.Empty),
			new ProyectilModelo(103, 50.0f, 0, 21f, 21f, 0, 4f, -1, "meteorito", "impacto_meteorito", string.Empty, ProyectilModelo.enumTipoDano.NEUTRAL, 0, 0.0f, 3.5f, new string[]{"Humo", "Humo2"}, -90, false, 0, false, true, string.Empty, 1.0f, string.Empty, 0, string.Empty, string.Empty),
			new ProyectilModelo(104, 50.0f, 0, 24f, 24f, 0, 4f, -1, "meteorito", "impacto_meteorito", string.Empty, ProyectilModelo.enumTipoDano.NEUTRAL, 0, 0.0f, 3.5f, new string[]{"Humo", "Humo2"}, -90, false, 0, false, true, string.Empty, 1.0f, string.Empty, 0, string.Empty, string.Empty)
		};

		//un método que te de un proyectil por id
		public static ProyectilModelo _GetProyectil(int id)
		{
			// Linear scan over the whole table. The cost grows with the number of entries, and an
			// id that is missing is only known after every element has been checked.
			foreach (ProyectilModelo pro in proyectiles)
			{
				// Returns the stored reference, not a copy. Callers that change fields on it
				// change the shared table entry itself.
				if(pro.ID == id) return pro;
			}

			// Reached only when no entry matched. The id is included in the message so the failing
			// lookup can be identified.
			DebugExtra.ASSERT(false, "ERROR AL LEER DEL ALMACEN DE PROYECTILES CON EL ID " + id);
			
			// A missing id yields null, so callers must check the result or be certain the id
			// exists in the table.
			return null;
		}

		/// <summary>
		/// Builds the projectile actually used in play. It takes the base model, copies it, and
		/// scales its attack by the player's tower-attack factor. The id must exist in the table,
		/// because the lookup result is dereferenced without a null check. condiciones must also be
		/// non-null, since getAtaqueTorres is called on it directly.
		/// </summary>
		public static ProyectilModelo _GetProyectilGameplay(int id, iJugadorCondicional condiciones)
		{
			//antes de ajustar los detalles del proyectil se saca el clon
			ProyectilModelo proClon = _GetProyectil(id).Clone();
		
			// Scales the minimum attack value of the copy. For example, a stored ataque of 40 with
			// getAtaqueTorres() returning 1.25 becomes 50. With a factor of 1.0 the copy keeps its
			// base value.
			proClon.ataque *= condiciones.getAtaqueTorres();
			// ataqueMax gets the same factor as ataque, so the ratio between the two is kept. If
			// the stored pair is 40 and 60 and the factor is 1.25, the copy holds 50 and 75.
			// getAtaqueTorres is called a second time here, so both fields match only if it
			// returns the same value on both calls.
			proClon.ataqueMax *= condiciones.getAtaqueTorres();
			
			// Each call hands back a freshly scaled copy for the caller to keep. Calling this
			// again later picks up the current getAtaqueTorres value rather than any earlier one,
			// because the scaling always starts from the unscaled table entry.
			return proClon;
		}
	}
}
