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

        public virtual void OnDownloadComplete()
        {
            atlasGUI.replacement = GetAssetGameObject("_AtlasGUI").GetComponent<UIAtlas>();

            //Descartamos el BundleAssets
            Unload();
            completed = true;
        }

        public virtual void OnDownloadProgress(float progress)
        {
        }

        public virtual void OnDownloadError()
        {
            Debug.Log("ERROR EN LA DESCARGA DEL BUNDLE: " + downloadError);
            completed = true;
        }

        
    }
}
