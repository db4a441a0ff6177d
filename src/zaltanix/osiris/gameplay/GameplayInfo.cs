/*
 * Holds one level's editor-set configuration: portals, waves, spawn positions, camera limits,
 * towers, rival bot scripts, starting values and feature flags. GetScript chooses which bot script
 * the rival runs. In single-player scenarios it picks at random from the array for the current
 * difficulty. In multiplayer or replay scenarios it picks the scriptEnemigo entry whose embedded
 * "citylevel_N_" number is closest to the local player's city level, and it falls back to a random
 * scriptEnemigo entry when nothing was chosen. GetNick returns the rival's display name, and Start
 * runs DoStart only when a "_GameplayController" object exists in the scene.
 */
using UnityEngine;
using System;

using zaltanix.util;
using zaltanix.osiris.almacen;

namespace zaltanix.osiris.gameplay
{
    public class GameplayInfo : zaltanix.util.MonoBehaviour
    {
        public PortalControlador portalOrigen ;
        public PortalControlador sp_PortalOrigenRival;
        public PortalControlador[] portalesNeutrales ;

        public OleadasControlador oleadas;
        public OleadasControlador[] oleadasSurvival;

        public PortalControlador[] portales ;
        public PortalControlador[] sp_PortalesRival;

        public GameObject posicionJugador1;
        public GameObject posicionJugador2;

        public GameObject LimiteCamara1;
        public GameObject LimiteCamara2;
        /// <summary>
        /// Multijugador and Replay send GetScript to the city-level search and GetNick to the
        /// rival's nick; every other value uses the difficulty arrays and the campaign name.
        /// </summary>
        public GameplayController.enumTipoJuego tipoEscenario;

        public TorreControlador[] torresJugador1;
        public TorreControlador[] torresJugador2;

        /// <summary>
        /// Searched by city level in multiplayer and replay, and used by every mode as the random
        /// fallback, so it needs at least one entry whenever the fallback runs.
        /// </summary>
        public string[] scriptEnemigo;
        /// <summary>
        /// A null or empty difficulty array leaves the selection empty, which sends GetScript to
        /// the scriptEnemigo fallback.
        /// </summary>
        public string[] spScriptFacil;
        public string[] spScriptNormal;
        public string[] spScriptDificil;

        public bool MostrarIndicadorRival = true;

        public BoxCollider[] zonaJugador;

        public int dineroInicialJugador ;
        public int vidaInicialJugador;
        public int autoIncoming;

        public bool autoIniciarScript = true;

        public string nombreRival = string.Empty;

        public bool desactivarEsperaInicial = false;

        public bool ocultarMenuUnidades = false;
        
        // Extras

        public FaraonControlador[] faraones;

        public bool autoIniciarNivel = true;

        public bool esSaqueo = false;

        public bool escenarioSimetrico = true;

        public bool mostrarMarcador2 = true;

        public bool generaFavorDivino = true;

        public bool botPuedeLanzarHechizos = true;

        /// <summary>
        /// When no "_GameplayController" object exists in the scene, Start does nothing at all.
        /// </summary>
        void Start()
        {
            if (GameObject.Find("_GameplayController") == null)
            {
            }
            else
            {
                DoStart();
            }
        }

        private void DoStart()
        {
            // Only logs the difficulty read from CondicionesPartida; nothing in the level is
            // changed here.
            Debug.Log ("CAMBIANDO EL NIVEL DE DIFICULTAD DE LAS OLEADAS A " + CondicionesPartida.GetInstance().NivelDificultad.ToString());
        }
        public string GetScript()
        {
            string scriptAux = string.Empty;

            if (tipoEscenario != GameplayController.enumTipoJuego.Multijugador &&
                tipoEscenario != GameplayController.enumTipoJuego.Replay)
            {

                switch (CondicionesPartida.GetInstance().NivelDificultad)
                {
                    case CondicionesPartida.enumNivelDificultad.FACIL:
                        if (spScriptFacil != null && spScriptFacil.Length > 0)
                        {
                            // The integer overload of Random.Range excludes its maximum, so the
                            // index stays within 0..Length-1.
                            scriptAux = spScriptFacil[UnityEngine.Random.Range(0, spScriptFacil.Length)];
                        }
                        break;
                    case CondicionesPartida.enumNivelDificultad.NORMAL:
                        if (spScriptNormal != null && spScriptNormal.Length > 0)
                        {
                            scriptAux = spScriptNormal[UnityEngine.Random.Range(0, spScriptNormal.Length)];
                        }
                        break;
                    // Any difficulty other than FACIL or NORMAL, not just one named value, uses
                    // spScriptDificil.
                    default:
                        if (spScriptDificil != null && spScriptDificil.Length > 0)
                        {
                            scriptAux = spScriptDificil[UnityEngine.Random.Range(0, spScriptDificil.Length)];
                        }
                        break;
                }
            }
            else
            {
                Debug.Log("Buscando nivel en el array del bot");

                // Starts at 999, so an entry is kept only if its distance is below 999.
                int minDifLevels = 999;
                foreach (string tmp in scriptEnemigo)
                {
                    if (tmp.IndexOf("citylevel_") != -1)
                    {
                        int level;
                        // Adding 10 skips the ten characters of "citylevel_", and the next step
                        // cuts at the following underscore. Example: "x_citylevel_12_replay" gives
                        // "12_replay" and then "12", so the entry needs an underscore after the
                        // number.
                        string dataScript = tmp.Substring(tmp.IndexOf("citylevel_") + 10);
                        dataScript = dataScript.Substring(0, dataScript.IndexOf("_"));

                        try
                        {
                            level = int.Parse(dataScript);
                        }
                        catch (System.FormatException)
                        {
                            // A non-numeric level becomes 999, which puts the entry far from any
                            // normal city level.
                            level = 999;
                        }

                        // Distance to the local player's city level. Example: with city level 7,
                        // entries at levels 5 and 10 give distances 2 and 3, so level 5 wins.
                        level = Mathf.Abs(CondicionesPartida.GetInstance().JugadorLocal.NivelCiudad - level);
                        // The comparison is strict, so on a tie the earlier entry in the array is
                        // kept.
                        if (level < minDifLevels)
                        {
                            scriptAux = tmp;
                            minDifLevels = level;
                        }
                    }
                }
            }

            // Reached when no array or match gave a script, or when the chosen entry was itself
            // empty.
            if (scriptAux == string.Empty)
            {
                Debug.Log("No se encuentra un script para ejecutar, cogiendo uno al azar del array de bots");
                scriptAux = scriptEnemigo[UnityEngine.Random.Range(0, scriptEnemigo.Length)];
            }

            Debug.Log("SCRIPT SELECCIONADO -> " + scriptAux);
            return scriptAux;
        }

        /// <summary>
        /// Multiplayer, replay, and both raid match types (PARTIDA_SAQUEO, REPLAY_SAQUEO) show the
        /// rival's nick. Everything else passes nombreRival to Language.Get under "CAMPAIGN".
        /// </summary>
        public string GetNick()
        {
            if (tipoEscenario == GameplayController.enumTipoJuego.Multijugador ||
                tipoEscenario == GameplayController.enumTipoJuego.Replay ||
                 CondicionesPartida.GetInstance().TipoPartida == CondicionesPartida.enumTipoPartida.PARTIDA_SAQUEO ||
                 CondicionesPartida.GetInstance().TipoPartida == CondicionesPartida.enumTipoPartida.REPLAY_SAQUEO)
            {
                // Estamos en multi
                return CondicionesPartida.GetInstance().JugadorRival.Nick;
            }
            else
            {
                return Language.Get(nombreRival, "CAMPAIGN");
            }
        }
    }
}
