/*
 * Records one player's match actions to a text file as comma-separated lines of time since Init,
 * action name, id and value. Init opens the file and must come before End. Each record method
 * writes only while the file is open. The file name embeds "_citylevel_N_replay_", the same
 * pattern GameplayInfo.GetScript uses to match bot scripts by city level.
 */
using UnityEngine;
using System;
using zaltanix.osiris.gameplay;
using System.IO;

namespace zaltanix.osiris.gameplay
{
public class GameplayRecorder
{
    private StreamWriter fichero;
    private float timeStart;

    /// <summary>
    /// False before Init and after End, so record calls made outside that window are dropped
    /// silently.
    /// </summary>
    protected bool abierto = false;

    public GameplayRecorder()
    {

    }

    public void Init(int numplayer)
    {
        int City;

        // Uses the local player's city level when numplayer matches the local player, and the
        // rival's for any other number.
        if (numplayer == GameplayController._instance.jugadorLocal.modelo.numPlayer)
        {
            City = CondicionesPartida.GetInstance().JugadorLocal.NivelCiudad;
        }
        else
        {
            City = CondicionesPartida.GetInstance().JugadorRival.NivelCiudad;
        }
        // Example: with DatosPartida "D", city level 5 and player 2, the name is
        // "D_citylevel_5_replay_NNNNNN_2". The random part runs from 100000 to 999998.
        fichero = File.CreateText(PhotonNetworkController._instance.DatosPartida+"_citylevel_"+City.ToString()+"_replay_"+UnityEngine.Random.Range(100000,999999)+"_"+numplayer.ToString()) ;
        // realtimeSinceStartup is not affected by Time.timeScale, so recorded times keep running
        // while the game is paused.
        this.timeStart = Time.realtimeSinceStartup;
        abierto = true;
    }

    public void End()
    {
        abierto = false;
        // Needs a prior Init; otherwise fichero is still null.
        fichero.Close();
    }

    public void UpgradeTorre(TorreControlador torre, TorreModelo modelo)
    {
        if (abierto)
        {
            fichero.WriteLine(string.Format("{0}, UPGRADE_TORRE, {1}, {2}", (Time.realtimeSinceStartup - timeStart).ToString(), torre.ID.ToString(), modelo.id));
        }
    }

    public void VenderTorre(TorreControlador torre)
    {
        if (abierto)
        {
            // The trailing 0 keeps four fields per line, matching the lines that carry a model id.
            fichero.WriteLine(string.Format("{0}, VENDER_TORRE, {1}, 0", (Time.realtimeSinceStartup - timeStart).ToString(), torre.ID.ToString()));
        }
    }

    public void LanzarUnidad(int ID)
    {
        if (abierto)
        {
            fichero.WriteLine(string.Format("{0}, CREA_UNIDAD, {1}, 0", (Time.realtimeSinceStartup - timeStart).ToString(), ID.ToString()));
        }
    }

    public void SeleccionaPortal(int id)
    {
        if (abierto)
        {
            fichero.WriteLine(string.Format("{0}, CAMBIA_PORTAL, {1}, 0", (Time.realtimeSinceStartup - timeStart).ToString(), id.ToString()));
        }
    }
}
}
