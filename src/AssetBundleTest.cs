/*
 * Downloads an asset bundle from url and puts an atlas from it on a sprite, driven by the estado
 * value that OnGUI reads each frame. In Esperando, two buttons start the Descargar coroutine, with
 * or without the cache, and switch to Descargando. Descargar polls the WWW object each frame and
 * shows its progress in estadoDescarga. When the download is done it sets Aplicar, whose button
 * loads "_AtlasGUI" from the bundle and assigns its UIAtlas to the sprite. Aplicado has no case,
 * so it draws nothing.
 */
using UnityEngine;

public class AssetBundleTest : MonoBehaviour
{
	// Sprite al que aplicamos el atlas del asset bundle
	public UISprite sprite;

	// Objeto para descargar desde la web
	private WWW www;

	// Paquete para descargar resoluciones
	public string url = "http://bundles.example/osiristd-android.unity3d";

	// Test sobre el estado de la comunicación
	private enum testEstado
	{
		Esperando,
		Descargando,
		Aplicar,
		Aplicado
	}

	private AssetBundleTest.testEstado estado;

	private string estadoDescarga = "...";

	private void OnGUI()
	{
		switch (this.estado)
		{
		case AssetBundleTest.testEstado.Esperando:
			GUILayout.BeginVertical(new GUILayoutOption[0]);
			if (GUILayout.Button("Descargar con caché", new GUILayoutOption[0]))
			{
				base.StartCoroutine(this.Descargar(true));
				this.estado = AssetBundleTest.testEstado.Descargando;
			}
			if (GUILayout.Button("Descargar sin caché", new GUILayoutOption[0]))
			{
				base.StartCoroutine(this.Descargar(false));
				this.estado = AssetBundleTest.testEstado.Descargando;
			}
			GUILayout.EndVertical();
			break;
		case AssetBundleTest.testEstado.Descargando:
			GUILayout.Label("Descargando " + this.estadoDescarga, new GUILayoutOption[0]);
			break;
		case AssetBundleTest.testEstado.Aplicar:
			GUILayout.BeginVertical(new GUILayoutOption[0]);
			if (GUILayout.Button("APLICAR NUEVO ATLAS", new GUILayoutOption[0]))
			{
				this.sprite.atlas = (this.www.assetBundle.Load("_AtlasGUI", typeof(GameObject)) as GameObject).GetComponent<UIAtlas>();
			}
			GUILayout.EndVertical();
			break;
		}
	}

	// Descarga del paquete de resolución
	private System.Collections.IEnumerator Descargar(bool usarCache = true)
	{
		if (usarCache)
		{
			// Uses Unity's cache with version 1, so a copy already cached under this url and
			// version is reused instead of downloaded again.
			this.www = WWW.LoadFromCacheOrDownload(this.url, 1);
		}
		else
		{
			this.www = new WWW(this.url);
		}
		this.estadoDescarga = "Iniciando...";
		while (!this.www.isDone)
		{
			this.estadoDescarga = this.www.progress.ToString();
			yield return null;
			// On an error the coroutine stops, but estado stays Descargando, so the label goes on
			// showing the error text.
			if (this.www.error != null)
			{
				this.estadoDescarga = "ERROR: " + this.www.error;
				yield break;
			}
		}
		this.estadoDescarga = "Completo";
		this.estado = AssetBundleTest.testEstado.Aplicar;
	}
}
