// Stand-in for the other hosts that the demo and test scenes call (not available here): the bundles
// host's files (bundles.example, the asset bundles of the HD art and of AssetBundleTest) and the
// developers' tool that deletes a test player (devtools.example, StartTest). The demo logins use the
// status, geo lookup and login of Servidor.cs.
using System.Collections.Generic;

namespace ServidorJuego
{
	public partial class Servidor
	{
		/// <summary>
		/// The bundles host's files, by path: the names of the assets each bundle holds, one a line.
		/// </summary>
		public readonly Dictionary<string, string[]> Bundles = new Dictionary<string, string[]>
		{
			// AssetBundleTest's atlas, and the battle's (AssetBundleGameplay).
			{ "osiristd-android.unity3d", new[] { "_AtlasGUI" } },
			// The HD art: the loading screen and the city in a first pass, the interface and its font in a second (AssetBundleLoading), the city's atlas (AssetBundleManagement).
			{ "osiristd-hd-android.unity3d", new[] { "_AtlasLoading_xhd", "_AtlasTutorial_xhd", "_AtlasGUIGestion_xhd", "muro_piedra", "rosco_loading", "_AtlasGUI_xhd", "fuente_hd" } },
		};

		partial void AccionesOtras()
		{
			foreach (string ruta in Bundles.Keys)
			{
				string fichero = ruta;
				paginas[fichero] = p => string.Join("\n", Bundles[fichero]);
			}
			paginas["DevHerr/del_user.php"] = BorrarUsuario;
		}

		/// <summary>
		/// Deletes the player of that nick; the reply is the text StartTest shows.
		/// </summary>
		private string BorrarUsuario(Dictionary<string, string> p)
		{
			string nick = Valor(p, "nick").ToLowerInvariant();
			int borrados = jugadores.RemoveAll(j => j.Nick.ToLowerInvariant() == nick);
			return borrados > 0 ? "Usuario " + nick + " borrado" : "Usuario " + nick + " no existe";
		}
	}
}
