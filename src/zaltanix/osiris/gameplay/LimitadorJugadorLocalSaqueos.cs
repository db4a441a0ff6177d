/*
 * Adds raid refusals on top of LimitadorJugadorLocalGameplay. The extra refusals are checked
 * first, and anything not refused here falls through to the base tier checks and match-type bans.
 */
using UnityEngine;

using zaltanix.osiris.almacen ;
using zaltanix.osiris.gameplay;

namespace zaltanix.osiris.gameplay
{
/// <summary>
/// Raid rules: tower type 4 and the four defence spells are refused. Everything else goes through the
/// normal local checks.
/// </summary>
public class LimitadorJugadorLocalSaqueos : LimitadorJugadorLocalGameplay 
{
    /// <summary>
    /// The base constructor runs first, so CondicionesPartida is already refreshed when this logs.
    /// </summary>
    public LimitadorJugadorLocalSaqueos()
    {
        Debug.Log("Actualizando los datos de gestión para el limitador del jugador local en saqueos...");
    }
    public override bool PuedeConstruirTorre(int torreId)
    {
        TorreModelo modelo = AlmacenTorres._GetModelo(torreId);
        // Refused before the base tier check is reached.
        if (modelo.tipoTorre == 4)
        {
            return false;
        }
        return base.PuedeConstruirTorre(torreId);
    }
    public override bool PuedeLanzarMagia(int magiaId)
    {
        // During PARTIDA_SAQUEO the base also refuses ESCUDOS, so five spells are blocked in
        // total.
        if (magiaId == (int)Hechizo.TIPO.TORMENTA_DE_ARENA ||
            magiaId == (int)Hechizo.TIPO.RELAMPAGO ||
            magiaId == (int)Hechizo.TIPO.LLUVIA_DE_METEORITOS  ||
            magiaId == (int)Hechizo.TIPO.TORRENTE_MAGMA)
        {
            return false;
        }
        return base.PuedeLanzarMagia(magiaId);
    }
}
}
