/*
 * Scripted multiplayer tutorial run as one coroutine, which Init starts. It pans the camera
 * between scene markers, shows avatar lines and arrows, and waits on each line before going on.
 * Favor generation is off for the whole script and comes back on only after the local player is
 * selected, the match has started and the rival is running.
 */
using UnityEngine;
using System.Collections;
using zaltanix.osiris.gameplay;

namespace zaltanix.osiris.gameplay
{
    public class ScriptTutorialMultiplayer : ScriptExtraBase 
    {
        public GameObject posicionInicialCamara;

        public GameObject posicionRivalCamara;

        public GameObject posicionPortalesEnemigo;

        public GameObject posicionPortalesJugador;

        public GameObject posicionEnemigosNeutrales;

        public GameObject puntoLlegadaUnidades;

        public GameObject puntoLlegadaUnidadesRivales;

        public void Init()
        {
            // Starts halfway between the player view and the rival view.
            camara.transform.position = (posicionInicialCamara.transform.position + posicionRivalCamara.transform.position)/2;
            SetZoom();
            StartCoroutine(Tutorial());
        }

        /// <summary>
        /// Texto opens the right-hand avatar with the line, while TextoSinEspera only changes the
        /// text. Both then call EsperarTouchIzquierda and wait for EsperaAccionCompletada to
        /// finish.
        /// </summary>
        private IEnumerator Texto(string clave, int expresion)
        {
            UITutorial._instance.MostrarAvatarDerecha(Language.Get(clave, "GAMEPLAY"), expresion);
            EsperarTouchIzquierda();
            yield return StartCoroutine(EsperaAccionCompletada());
        }

        private IEnumerator TextoSinEspera(string clave, int expresion)
        {
            UITutorial._instance.TextoDerecha(Language.Get(clave, "GAMEPLAY"), expresion);
            EsperarTouchIzquierda();
            yield return StartCoroutine(EsperaAccionCompletada());
        }

        IEnumerator Tutorial()
        {
            GameplayController.GeneraFavorDivino = false;

            UITutorial._instance.BaseExpresionDerecha = "horus_tutorial_expresion_";

            yield return new WaitForSeconds(2.0F);

            yield return StartCoroutine(Texto("GP_TUTORIAL_MULTIPLAYER_1", 1));
            
            // Camera moves are not waited on, so the pan runs while the next line is shown.
            MueveCamaraSinNotificar(posicionInicialCamara.transform.position, 2.0F);

            yield return StartCoroutine(TextoSinEspera("GP_TUTORIAL_MULTIPLAYER_2", 1));

            yield return StartCoroutine(TextoSinEspera("GP_TUTORIAL_MULTIPLAYER_3", 2));

            MueveCamaraSinNotificar(posicionPortalesEnemigo.transform.position, 2.0F);

            yield return StartCoroutine(TextoSinEspera("GP_TUTORIAL_MULTIPLAYER_5", 2));

            MueveCamaraSinNotificar(posicionEnemigosNeutrales.transform.position, 2.0F);

            // Arrow angles differ by target: -90 here, and 0 and 180 for the two arrival points.
            UITutorial._instance.MostrarFlecha(posicionEnemigosNeutrales.transform.position, -90);

            yield return StartCoroutine(TextoSinEspera("GP_TUTORIAL_MULTIPLAYER_6", 1));

            UITutorial._instance.OcultarFlecha();

            yield return StartCoroutine(TextoSinEspera("GP_TUTORIAL_MULTIPLAYER_7", 2));

            MueveCamaraSinNotificar(posicionRivalCamara.transform.position, 2.0F);

            // Text keys are not used in numeric order: 4 follows 7, and 11 to 13 come before 8.
            yield return StartCoroutine(TextoSinEspera("GP_TUTORIAL_MULTIPLAYER_4", 1));

            MueveCamaraSinNotificar(posicionPortalesJugador.transform.position, 2.0F);

            yield return StartCoroutine(TextoSinEspera("GP_TUTORIAL_MULTIPLAYER_11", 2));
            
            yield return StartCoroutine(TextoSinEspera("GP_TUTORIAL_MULTIPLAYER_12", 2));

            yield return StartCoroutine(TextoSinEspera("GP_TUTORIAL_MULTIPLAYER_13", 1));

            // The GUI arrow points at the scene object that GameObject.Find locates by the name
            // "Vidas2".
            UITutorial._instance.MostrarFlechaGUI(GameObject.Find("Vidas2").transform.position, 90);

            yield return StartCoroutine(TextoSinEspera("GP_TUTORIAL_MULTIPLAYER_8", 2));

            MueveCamaraSinNotificar(posicionRivalCamara.transform.position, 2.0F);

            UITutorial._instance.MostrarFlecha(puntoLlegadaUnidades.transform.position, 0);

            yield return StartCoroutine(TextoSinEspera("GP_TUTORIAL_MULTIPLAYER_9", 2));

            // Moves the arrow from the player's arrival point to the rival's without hiding it
            // first.
            UITutorial._instance.MostrarFlecha(puntoLlegadaUnidadesRivales.transform.position, 180);

            MueveCamaraSinNotificar(posicionInicialCamara.transform.position, 3.0F);

            yield return StartCoroutine(TextoSinEspera("GP_TUTORIAL_MULTIPLAYER_10", 1));

            UITutorial._instance.OcultarFlecha();

            // Goes back to the midpoint of the two player positions held by the _Escenario
            // GameplayInfo before play begins.
            MueveCamaraSinNotificar((GameObject.Find("_Escenario").GetComponent<GameplayInfo>().posicionJugador1.transform.position + GameObject.Find("_Escenario").GetComponent<GameplayInfo>().posicionJugador2.transform.position)/2, 1.0F);

            yield return new WaitForSeconds(1.0F);

            yield return StartCoroutine(Texto("GP_TUTORIAL_MULTIPLAYER_14", 1));

            UITutorial._instance.OcultarAvatarDerecha();

            // The local player takes slot 0 with the user's nick, and the rival starts running
            // only after gameplay has begun.
            GameplayController._instance.SeleccionaJugadorLocal(0, Usuario.GetInstance().Nick);
            GameplayController._instance.IniciaGameplay();
            GameplayController._instance.rivalPlayer.Run();

            GameplayController.GeneraFavorDivino = true;
        }
    }
}
