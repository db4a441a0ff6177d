/*
 * Shows a downloaded splash texture by fading its panel in over half a second. The first click
 * tells SplashInfo to ignore it, fades the panel out and then deactivates the object.
 */
using UnityEngine;
using zaltanix.util;

namespace zaltanix.osiris.gestion
{
public class SplashImage : zaltanix.util.MonoBehaviour {

	public UITexture widgetTextura;

	private bool cerrando;

	public void Show()
	{
		gameObject.SetActive(true);
		widgetTextura.mainTexture = SplashInfo._instance.downloadedTexture;
		LeanTween.value(gameObject, (v) => {
			GetComponent<UIPanel>().alpha = v;
		}, 0f, 1f, 0.5f).setEase(LeanTweenType.easeInOutQuad);
	}

	public void OnClick()
	{
		if(cerrando)
		{
			return;
		}
		// Set on the first click so that later clicks during the fade do nothing.
		cerrando = true;
		SplashInfo._instance.Ignore();
		LeanTween.value(gameObject, (v) => {
			GetComponent<UIPanel>().alpha = v;
		}, 1f, 0f, 0.5f).setOnComplete(() => {
			gameObject.SetActive(false);
		}).setEase(LeanTweenType.easeInOutQuad);
	}
}
}
