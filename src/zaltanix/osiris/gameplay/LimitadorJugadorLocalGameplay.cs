/*
 * Applies the local player's limits using the tiers held in CondicionesPartida. A tower is allowed
 * when the tier for its type is at least the model's level. A spell is refused by match-type bans
 * and otherwise allowed when its tier is above zero. A unit is refused for id -1, always allowed
 * for id 0, and otherwise needs a tier of at least its current level. The constructor refreshes
 * CondicionesPartida first, and the tower and spell checks are virtual so the raid limiter can
 * override them.
 */
using UnityEngine;

using zaltanix.osiris.almacen ;

using zaltanix.osiris.gameplay;

namespace zaltanix.osiris.gameplay
{
public class LimitadorJugadorLocalGameplay : iJugadorCondicional
{
    public LimitadorJugadorLocalGameplay()
    {
        Debug.Log("Actualizando los datos de gestión para el limitador del jugador local...");
        // Refreshes the shared tiers before any check can read them.
        CondicionesPartida.GetInstance().Actualizar();
    }
    public virtual bool PuedeConstruirTorre(int torreId)
    {
        TorreModelo modelo = AlmacenTorres._GetModelo(torreId);
        // tipoTorre is 1-based here: type 1 reads TierTorres[0]. Example: a type-2 level-3 tower
        // is allowed when TierTorres[1] is 3 or more.
        if (CondicionesPartida.GetInstance().TierTorres[modelo.tipoTorre - 1] >= modelo.nivel)
        {
            return true;
        }
        return false;
    }
    public virtual bool PuedeLanzarMagia(int magiaId)
    {
		//ya de serie no podemos lanzar estos hechizos en npcs ni en npcs saqueos
        if (CondicionesPartida.GetInstance().TipoPartida == CondicionesPartida.enumTipoPartida.CAMPAIGN)
        {
            // In CAMPAIGN these three spells are refused whatever their tier.
            if (magiaId == (int)Hechizo.TIPO.RELAMPAGO || magiaId == (int)Hechizo.TIPO.TORRENTE_MAGMA || magiaId == (int)Hechizo.TIPO.ESCUDOS)
            {
                return false;
            }
        }
        if (CondicionesPartida.GetInstance().TipoPartida == CondicionesPartida.enumTipoPartida.PARTIDA_SAQUEO)
        {
            // PARTIDA_SAQUEO refuses the same three spells plus LLUVIA_DE_METEORITOS.
            if (magiaId == (int)Hechizo.TIPO.RELAMPAGO || magiaId == (int)Hechizo.TIPO.TORRENTE_MAGMA || magiaId == (int)Hechizo.TIPO.ESCUDOS || magiaId == (int)Hechizo.TIPO.LLUVIA_DE_METEORITOS)
            {
                return false;
            }
        }

        Debug.Log("Se puede lanzar magia " + magiaId + "? Nivel " + CondicionesPartida.GetInstance().TierHechizos[magiaId]);
        // TierHechizos is indexed by the spell id directly; a tier of 0 means refused.
        if (CondicionesPartida.GetInstance().TierHechizos[magiaId] > 0)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Not virtual, so the raid subclass cannot change unit rules.
    /// </summary>
    public bool PuedeInvocarUnidad(int unidadId)
    {
          // Id -1 is refused before any lookup, and id 0 is allowed without one.
          if (unidadId == -1)
          {
              return false;
          }
          if (unidadId == 0)	{
              return true;
          }
        UnidadModelo modelo = AlmacenUnidades._GetUnidad(unidadId);
        Debug.Log("Puede invocar unidad " + unidadId + " con nivel " + modelo.nivelActual);
        // Unlike towers, TierUnidades is indexed by tipoUnidad with no -1 offset.
        if (CondicionesPartida.GetInstance().TierUnidades[modelo.tipoUnidad] >= modelo.nivelActual)
        {
            return true;
        }
        return false;
    }
	public int getHechizoId(int tipoHechizo){
		return tipoHechizo;
	}
	public float getCosteUnidades(){
		return CondicionesPartida.GetInstance().JugadorLocal.BeneficiosUnidades[1];
	}
	public float getArmaduraUnidades(){
		return CondicionesPartida.GetInstance().JugadorLocal.BeneficiosUnidades[3];
	}
	public float getVidaUnidades(){
		return CondicionesPartida.GetInstance().JugadorLocal.BeneficiosUnidades[2];
	}
	public float getVelocidadUnidades(){
		return CondicionesPartida.GetInstance().JugadorLocal.BeneficiosUnidades[0];
	}
	public float getAtaqueTorres(){
		return CondicionesPartida.GetInstance().JugadorLocal.BeneficiosTorres[2];
	}
	public float getAlcanceTorres(){
		return CondicionesPartida.GetInstance().JugadorLocal.BeneficiosTorres[3];
	}
	public float getVelocidadDisparo(){
		return CondicionesPartida.GetInstance().JugadorLocal.BeneficiosTorres[0];
	}
	public float getCosteTorres(){
		// Unlike the debug limiter, tower cost comes from BeneficiosTorres[1].
		return CondicionesPartida.GetInstance().JugadorLocal.BeneficiosTorres[1];
	}
}
}
