/*
 * Swaps UI atlases, a font and textures from standard to HD versions in two download rounds built
 * on the AssetBundleHD base. ApplyHD starts the first round with loadingGestion set.
 * OnDownloadComplete then replaces the loading, tutorial and management atlases and the wall and
 * spinner textures, clears the flag and asks for a second round. That second round's completion
 * replaces the main GUI atlas and font and sets GeneralConfig.VERSION_HD. completed becomes true
 * once nothing more will load: when a round cannot start, after the second round, or on a download
 * error.
 */
using UnityEngine;
using zaltanix.osiris;
using zaltanix.osiris.almacen;

public class AssetBundleLoading : AssetBundleHD
{
	
	public static AssetBundleLoading _instance = null;
	
	public void ApplyHD(){
		this.loadingGestion = true;
		this.completed = false;
		
		// When LoadCachedOrWifi returns false no round runs, so completed is set at once.
		if (LoadCachedOrWifi ()) {
			Debug.Log("Descarga iniciada...");
		} else {
			this.completed = true;
		}
	}
	
	public override void OnDownloadComplete()
	{
		if (this.loadingGestion) {
			Debug.Log("Poniendo AtlasLoading en HD");
			this.atlasLoading.replacement = GetAssetGameObject ("_AtlasLoading_xhd").GetComponent<UIAtlas>();
			this.atlasLoadingSd = null;

			Debug.Log("Poniendo atlasTutorial en HD");
			this.atlasTutorial.replacement = GetAssetGameObject ("_AtlasTutorial_xhd").GetComponent<UIAtlas>();
			this.atlasTutorialSd = null;

			Debug.Log("Poniendo atlasGUIGestion en HD");
			this.atlasGUIGestion.replacement = GetAssetGameObject ("_AtlasGUIGestion_xhd").GetComponent<UIAtlas>();
			this.atlasGUIGestionSd = null;

			foreach(UITexture textura in this.texturasMuro){
				textura.mainTexture = GetAssetTexture2D("muro_piedra");
			}
			
			this.rosco.mainTexture = GetAssetTexture2D ("rosco_loading");

			// Unload is called only after every asset of this round has been read from the bundle.
			Unload();

			// The flag must be cleared before the next LoadCachedOrWifi call so that its
			// completion takes the else branch.
			this.loadingGestion = false;

			if (!LoadCachedOrWifi()) {
				this.completed = true;
			}
		} else {
			Debug.Log("Poniendo atlasGUI en HD");
			
			this.atlasGUI.replacement = GetAssetGameObject ("_AtlasGUI_xhd").GetComponent<UIAtlas>();
			this.atlasGUISd = null;
			this.fuente.replacement = GetAssetGameObject ("fuente_hd").GetComponent<UIFont>();
			this.fuenteSd = null;
			this.completed = true;
			GeneralConfig.VERSION_HD=true;
		}
	}
	
	public override void OnDownloadProgress(float progress)
	{
	}
	public override void OnDownloadError()
	{
		Debug.Log ("ERROR EN LA DESCARGA DEL BUNDLE: " + downloadError);
		AnalyticsApi.GetInstance ().EventoTrackErrorDescargandoAtlasHD (7 + "");
		this.completed = true;
	}

	public UIAtlas atlasLoading;
	public UIAtlas atlasLoadingSd;
	
	public UIAtlas atlasTutorial;
	public UIAtlas atlasTutorialSd;
	
	public UIAtlas atlasGUIGestion;
	public UIAtlas atlasGUIGestionSd;
	
	public UIAtlas atlasGUI;
	public UIAtlas atlasGUISd;
	
	public UIFont fuente;
	public UIFont fuenteSd;
	
	public UITexture[] texturasMuro;
	public UITexture rosco;
	
	public bool loadingGestion = true;
}
