/*
 * Loads a level scene from a downloaded asset bundle and adds it to the current scene, retrying
 * until an object named "_Escenario" appears. It then takes that object's GameplayInfo into
 * levelInfo and sets loaded. The Photon message queue is paused while each attempt runs and
 * resumed after it. IniciaExtras is valid only after loading has finished, and OnDisable releases
 * the bundle when it came from the web.
 */
using UnityEngine;
using System;
using System.Collections;
using zaltanix.util;

using zaltanix.osiris.gameplay;
using zaltanix.osiris.almacen;

namespace zaltanix.osiris.gameplay
{
    public class GameplayLevelLoader : zaltanix.util.MonoBehaviour
    {

        /// <summary>
        /// Set to true only after levelInfo has been assigned, so a caller can wait on this flag
        /// before reading levelInfo.
        /// </summary>
        public bool loaded = false;

        protected GameObject Escenario;

        public GameplayInfo levelInfo;

        private WWW webLevel;
        protected bool loadedFromURL = false;

        public void LoadLevel(string levelName)
        {
            Debug.Log("GameplayLevelLoader::LoadLevel(" + levelName + ")");
            // StartCoroutine runs the coroutine up to its first yield, so the coroutine sets this
            // flag back to true before LoadLevel returns.
            loadedFromURL = false;
            StartCoroutine(LoadLevelAsync(levelName));
        }

        public void OnDisable()
        {
            if (loadedFromURL)
            {
                if (webLevel != null && webLevel.assetBundle != null)
                {
                    // Unload(true) also destroys the objects that were loaded from the bundle.
                    webLevel.assetBundle.Unload(true);
                }
                webLevel = null;
            }
        }


        IEnumerator LoadLevelAsync(string level)
        {
            Debug.Log("COMENZANDO LA CARGA DEL NIVEL..." + level);
            Escenario = null;

            // Keeps retrying with no limit: after a download error, and again when the scene loads
            // but contains no "_Escenario".
            while (Escenario == null)
            {
                PhotonNetwork.isMessageQueueRunning = false;

                loadedFromURL = true;

                // Spaces in the level name become %20, and the platform and level version come
                // from ConfigBundles.
                string url = "https://levels.example/osiris-level-"+ConfigBundles.GetPlatform()+"-"+level.Replace(" ", "%20")+"-"+ConfigBundles.GetLevelVersion(0,0)+".unity3d" ;
                // With cache version 1, a bundle already cached for the same URL and version is
                // reused instead of downloaded again.
                webLevel = WWW.LoadFromCacheOrDownload(url, 1);

                Debug.Log(url);

                yield return webLevel;

                if (webLevel.error != null || webLevel.assetBundle == null)
                {
                    Debug.Log("Error cargando el nivel: " + webLevel.error);
                    // The queue is resumed before waiting a frame, so network messages still flow
                    // between retries.
                    PhotonNetwork.isMessageQueueRunning = true;
                    yield return null;
                    continue;
                }

                webLevel.assetBundle.LoadAll();

                // Loading additively keeps the objects of the scene that is already open.
                AsyncOperation asyncLoad = Application.LoadLevelAdditiveAsync(level);
                yield return asyncLoad;
                if (webLevel != null)
                {
                    // Unload(false) frees the bundle's data but keeps the scene objects loaded
                    // from it.
                    webLevel.assetBundle.Unload(false);
                }

                PhotonNetwork.isMessageQueueRunning = true;

                Escenario = GameObject.Find("_Escenario");
            }

            DebugExtra.ASSERT(Escenario != null, "El GameObject _Escenario no se encuentra.");

            levelInfo = Escenario.GetComponent<GameplayInfo>();

            DebugExtra.ASSERT(levelInfo != null, "ERROR: GameplayInfo no existe"); ;
            loaded = true;
            yield return new WaitForSeconds(0.1f);
        }


        public void IniciaExtras()
        {
            Debug.Log("Iniciando los extras del nivel");
            // DontRequireReceiver avoids an error when no component on Escenario has an Init
            // method. Escenario is null until a load has completed.
            Escenario.SendMessage("Init", SendMessageOptions.DontRequireReceiver);
        }
    }
}
