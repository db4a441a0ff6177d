using zaltanix.osiris;
using zaltanix.osiris.almacen;
using zaltanix.util;
using Debug = UnityEngine.Debug;

/// <summary>
/// Swaps the interface atlas for its high-resolution version when the bundle loads; completed is
/// set on every outcome so waiters never hang.
/// </summary>
public class AssetBundleManagement : AssetBundleHD 
{
	public UIAtlas atlasGUIGestion;
	public UIAtlas atlasGUIGestionSd;
	
	void Start()
	{
		if (LoadCache()) {
			Debug.Log("Descarga iniciada...");
		} else {
			// Nothing to download; marks completion immediately.
			completed = true;
		}
	}

    // Se llama cuando la descarga del bundle se completa
    public override void OnDownloadComplete() 
	{
        Debug.Log("Poniendo AtlasGUIGestion en HD");
        atlasGUIGestion.replacement = GetAssetGameObject("_AtlasGUIGestion_xhd").GetComponent<UIAtlas>();
		// Unloaded after the replacement atlas is taken from it.
		Unload();
		completed = true;
		GeneralConfig.VERSION_HD = true;
    }

	public override void OnDownloadProgress(float progress)
	{
	}

	// Se llama cuando hay un error en la descarga (genérico, archivo no existe o fallo de la WWW lib)
	public override void OnDownloadError() 
	{
		Debug.Log("ERROR EN LA DESCARGA DEL BUNDLE: "+downloadError);
		// On error the standard atlas stays in use but loading still counts as finished.
		completed = true;
    }
}
