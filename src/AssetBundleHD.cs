using System.Collections;
using UnityEngine;

/// <summary>
/// Base de los cargadores de arte en alta resolucion: descarga un asset bundle (de cache si ya se
/// bajo), informa del avance y entrega sus recursos a la clase hija por OnDownloadComplete. Pase lo
/// que pase, las hijas acaban poniendo completed a cierto.
/// </summary>
public class AssetBundleHD : zaltanix.util.MonoBehaviour
{
	/// <summary>
	/// Lado mayor de pantalla, en pixeles, a partir del cual se usa el arte HD.
	/// </summary>
	private const int RESOLUCION_MINIMA_HD = 1500;
	private const string KEY_DESCARGADO = "AssetBundleHD_Descargado_";

	public string url;
	public int version = 1;

	[HideInInspector]
	public bool completed;
	[HideInInspector]
	public float downloadProgress;
	[HideInInspector]
	public string downloadError;

	private WWW descarga;
	private AssetBundle bundle;

	public static bool isHD()
	{
		return Mathf.Max(Screen.width, Screen.height) >= RESOLUCION_MINIMA_HD;
	}

	/// <summary>
	/// Starts the download, from the cache when this version was already fetched.
	/// </summary>
	protected bool LoadCache()
	{
		if (string.IsNullOrEmpty(url))
			return false;
		StartCoroutine("Descargar");
		return true;
	}

	/// <summary>
	/// Like LoadCache, but a bundle never fetched before is only downloaded over Wi-Fi.
	/// </summary>
	protected bool LoadCachedOrWifi()
	{
		bool enCache = PlayerPrefs.GetInt(KEY_DESCARGADO + url, 0) == version;
		if (!enCache && Application.internetReachability != NetworkReachability.ReachableViaLocalAreaNetwork)
			return false;
		return LoadCache();
	}

	private IEnumerator Descargar()
	{
		downloadProgress = 0;
		downloadError = null;
		descarga = WWW.LoadFromCacheOrDownload(url, version);
		while (!descarga.isDone)
		{
			downloadProgress = descarga.progress;
			OnDownloadProgress(downloadProgress);
			yield return null;
		}
		downloadProgress = 1;

		if (!string.IsNullOrEmpty(descarga.error) || descarga.assetBundle == null)
		{
			downloadError = descarga.error;
			OnDownloadError();
			yield break;
		}
		bundle = descarga.assetBundle;
		PlayerPrefs.SetInt(KEY_DESCARGADO + url, version);
		OnDownloadComplete();
	}

	protected GameObject GetAssetGameObject(string nombre)
	{
		return bundle.Load(nombre, typeof(GameObject)) as GameObject;
	}

	protected Texture2D GetAssetTexture2D(string nombre)
	{
		return bundle.Load(nombre, typeof(Texture2D)) as Texture2D;
	}

	/// <summary>
	/// Frees the bundle; the assets already taken from it stay loaded.
	/// </summary>
	protected void Unload()
	{
		if (bundle != null)
			bundle.Unload(false);
		bundle = null;
	}

	public virtual void OnDownloadComplete()
	{
		completed = true;
	}

	public virtual void OnDownloadProgress(float progress)
	{
	}

	public virtual void OnDownloadError()
	{
		completed = true;
	}
}
