/*
 * Loads a cached asset bundle on start and, once the download finishes, points the GUI atlas at
 * the bundle's "_AtlasGUI" atlas before unloading the bundle. completed is set on success, on
 * error and when LoadCache returns false, so it marks loading as over either way.
 */
using UnityEngine;
using System;
using Random = UnityEngine.Random;

namespace zaltanix.osiris.gameplay
{
    public class AssetBundleGameplay : AssetBundleHD
    {
        public UIAtlas atlasGUI;

        void Start()
        {
            if (LoadCache())
            {
                Debug.Log("Downloading!");
            }
            else
            {
                completed = true;
            }
        }

        public override void OnDownloadComplete()
        {
            atlasGUI.replacement = GetAssetGameObject("_AtlasGUI").GetComponent<UIAtlas>();

            //Descartamos el BundleAssets
            Unload();
            completed = true;
        }

        public override void OnDownloadProgress(float progress)
        {
        }

        public override void OnDownloadError()
        {
            Debug.Log("ERROR EN LA DESCARGA DEL BUNDLE: " + downloadError);
            completed = true;
        }

        
    }
}
