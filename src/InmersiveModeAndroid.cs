using UnityEngine;

/// <summary>
/// Modo inmersivo de Android: oculta la barra de estado y la de navegacion, que vuelven un momento
/// al deslizar desde el borde.
/// </summary>
public class InmersiveModeAndroid
{
	// View.SYSTEM_UI_FLAG_* values.
	private const int LAYOUT_STABLE = 0x100;
	private const int LAYOUT_HIDE_NAVIGATION = 0x200;
	private const int LAYOUT_FULLSCREEN = 0x400;
	private const int HIDE_NAVIGATION = 0x2;
	private const int FULLSCREEN = 0x4;
	private const int IMMERSIVE_STICKY = 0x1000;

	public static void InstallInmersiveMode()
	{
		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject actividad = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		// The view flags may only be changed from the UI thread.
		actividad.Call("runOnUiThread", new AndroidJavaRunnable(() =>
		{
			AndroidJavaObject vista = actividad.Call<AndroidJavaObject>("getWindow").Call<AndroidJavaObject>("getDecorView");
			vista.Call("setSystemUiVisibility", LAYOUT_STABLE | LAYOUT_HIDE_NAVIGATION | LAYOUT_FULLSCREEN | HIDE_NAVIGATION | FULLSCREEN | IMMERSIVE_STICKY);
		}));
	}
}
