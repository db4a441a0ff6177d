/// <summary>
/// Datos con los que se arma la direccion de los bundles de niveles: la plataforma y la version de
/// los niveles, que va en la direccion para que una version nueva no se tome de la cache.
/// </summary>
public class ConfigBundles
{
	/// <summary>
	/// Version de los bundles de niveles, la misma para todos; se sube al publicar niveles nuevos.
	/// </summary>
	public const int VERSION_NIVELES = 1;

	public static string GetPlatform()
	{
		return Plataforma.GetPlataforma().ToString().ToLower();
	}

	public static int GetLevelVersion(int campaign, int nivel)
	{
		return VERSION_NIVELES;
	}
}
