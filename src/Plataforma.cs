using System;

/// <summary>
/// Plataforma en la que corre el juego y su red social nativa.
/// </summary>
public class Plataforma
{
	public enum PLATAFORMA
	{
		ANDROID,
		IOS,
		WEB,
		STANDALONE
	}

	public enum PLATAFORMA_SOCIAL
	{
		NINGUNA,
		FACEBOOK,
		GAMECENTER,
		GAMECIRCLE,
		GOOGLEPLAY,
		CORREO
	}

	/// <summary>
	/// Se detecta del sistema operativo; fuera de móvil y navegador es STANDALONE.
	/// </summary>
	public static PLATAFORMA GetPlataforma()
	{
		if (OperatingSystem.IsAndroid())
			return PLATAFORMA.ANDROID;
		if (OperatingSystem.IsIOS())
			return PLATAFORMA.IOS;
		if (OperatingSystem.IsBrowser())
			return PLATAFORMA.WEB;
		return PLATAFORMA.STANDALONE;
	}

	/// <summary>
	/// Game Center en iOS, Google Play en Android y ninguna en las demás.
	/// </summary>
	public static PLATAFORMA_SOCIAL GetPlataformaSocialNativa()
	{
		switch (GetPlataforma())
		{
		case PLATAFORMA.IOS:
			return PLATAFORMA_SOCIAL.GAMECENTER;
		case PLATAFORMA.ANDROID:
			return PLATAFORMA_SOCIAL.GOOGLEPLAY;
		default:
			return PLATAFORMA_SOCIAL.NINGUNA;
		}
	}
}
