/*
 * Applies challenge rules taken from a RetosModelo. The constructor copies eight spell tiers from
 * CondicionesPartida's Reto into the shared TierHechizos, while the checks read the model passed
 * in, so both should describe the same challenge. Towers are allowed by the challenge's tower
 * levels, spells when the challenge gives them a value above zero, and units always. Every stat
 * modifier is a fixed 1.0 instead of the player's bonuses.
 */
using UnityEngine;
using zaltanix.osiris.almacen;
using zaltanix.osiris.gameplay;

namespace zaltanix.osiris.gameplay
{
public class LimitadorJugadorReto : iJugadorCondicional
{
    /// <summary>
    /// The challenge that the tower and spell checks read.
    /// </summary>
    private RetosModelo reto;
    public LimitadorJugadorReto(RetosModelo _modelo)
    {
        reto = _modelo;
        // Writes into the shared CondicionesPartida, so any later reader of TierHechizos, such as
        // the local limiter, sees the challenge values for these eight spells.
        CondicionesPartida.GetInstance().TierHechizos[(int)Hechizo.TIPO.TORRENTE_MAGMA] = CondicionesPartida.GetInstance().Reto.hechizos[(int)Hechizo.TIPO.TORRENTE_MAGMA];
        CondicionesPartida.GetInstance().TierHechizos[(int)Hechizo.TIPO.RELAMPAGO] = CondicionesPartida.GetInstance().Reto.hechizos[(int)Hechizo.TIPO.RELAMPAGO];
        CondicionesPartida.GetInstance().TierHechizos[(int)Hechizo.TIPO.TORMENTA_DE_ARENA] = CondicionesPartida.GetInstance().Reto.hechizos[(int)Hechizo.TIPO.TORMENTA_DE_ARENA];
        CondicionesPartida.GetInstance().TierHechizos[(int)Hechizo.TIPO.LLUVIA_DE_METEORITOS] = CondicionesPartida.GetInstance().Reto.hechizos[(int)Hechizo.TIPO.LLUVIA_DE_METEORITOS];
        CondicionesPartida.GetInstance().TierHechizos[(int)Hechizo.TIPO.GRAN_EPIDEMIA] = CondicionesPartida.GetInstance().Reto.hechizos[(int)Hechizo.TIPO.GRAN_EPIDEMIA];
        CondicionesPartida.GetInstance().TierHechizos[(int)Hechizo.TIPO.DESERTIZAR] = CondicionesPartida.GetInstance().Reto.hechizos[(int)Hechizo.TIPO.DESERTIZAR];
        CondicionesPartida.GetInstance().TierHechizos[(int)Hechizo.TIPO.ESCUDOS] = CondicionesPartida.GetInstance().Reto.hechizos[(int)Hechizo.TIPO.ESCUDOS];
        CondicionesPartida.GetInstance().TierHechizos[(int)Hechizo.TIPO.BENDICION_DE_ANEDJD] = CondicionesPartida.GetInstance().Reto.hechizos[(int)Hechizo.TIPO.BENDICION_DE_ANEDJD];
    }
    public bool PuedeConstruirTorre(int torreId)
    {
        TorreModelo modelo = AlmacenTorres._GetModelo(torreId);
        // Looked up by tipoTorre cast to TIPO_TORRE, with none of the -1 offset the local limiter
        // applies.
        if (reto.torres[(AlmacenTorres.TIPO_TORRE)modelo.tipoTorre] >= modelo.nivel)
        {
            return true;
        }
        return false;
    }
    public bool PuedeLanzarMagia(int magiaId)
    {
        // Same above-zero rule the local limiter applies to TierHechizos.
        if (reto.hechizos[magiaId] > 0)
        {
            return true;
        }
        return false;
    }
    public bool PuedeInvocarUnidad(int unidadId)
    {
        return true;
    }
    public int getHechizoId(int tipoHechizo)
    {
        return tipoHechizo;
    }
    /// <summary>
    /// This and the other modifier getters return 1.0 regardless of BeneficiosUnidades or
    /// BeneficiosTorres.
    /// </summary>
    public float getCosteUnidades()
    {
        return 1.0f;
    }
    public float getArmaduraUnidades()
    {
        return 1.0f;
    }
    public float getVidaUnidades()
    {
        return 1.0f;
    }
    public float getVelocidadUnidades()
    {
        return 1.0f;
    }
    public float getAtaqueTorres()
    {
        return 1.0f;
    }
    public float getAlcanceTorres()
    {
        return 1.0f;
    }
    public float getVelocidadDisparo()
    {
        return 1.0f;
    }
    public float getCosteTorres()
    {
        return 1.0f;
    }
}
}
