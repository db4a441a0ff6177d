using UnityEngine;
using zaltanix.osiris.almacen;
using zaltanix.util;

namespace zaltanix.osiris
{
	/*
	 * PLAN DE PRUEBAS PHOTON REGION
	 * 
	 * 1. Redirigido a Asia en el caso de Sudáfrica
	 * 2. Redirigido a Europa en el caso de Guinea
	 * 3. Redirigido a Europa en el caso de Israel
	 * 4. Redirigido a Japón en el caso de China
	 * 5. Redirigido a Japón en el caso de Taiwan
	 * 6. Redirigido a Japón en el caso de Corea del Norte
	 * 7. Redirigido a Japón en el caso de Corea del Sur
	 * 8. Redirigido a Japón en el caso de Japón
	 * 9. Redirigido a Asia en el caso de Kuwait    
	 * 10. Redirigido a Estados Unido en el caso de Honduras
	 * 11. Redirigido a Estados Unido en el caso de Guyana
	 * 12. Redirigido a Asia en el caso de Guam 
	 * 13. Redirigido a Estados Unido en el caso de Antárdida
	 */
	public class TestPhotonRegion : zaltanix.util.MonoBehaviour
	{
		/// <summary>
		/// Each case passes a continent code and an ISO country code and checks the Photon host
		/// chosen. This covers exceptions where the country overrides its continent's default.
		/// </summary>
		void Start ()
		{
			Debug.Log("TestPhotonRegion");
			// South Africa goes to the Asia host, even though it is listed under AF alongside
			// Guinea.
			DebugExtra.ASSERT (GeneralConfig.ObtenerUrlPhoton ("AF", "ZA") == "app-asia.exitgamescloud.com", "Sudafrica no se ha redirigido a Photon Asia");
			// Guinea, in the same continent as South Africa, expects the Europe host instead.
			DebugExtra.ASSERT (GeneralConfig.ObtenerUrlPhoton ("AF", "GN") == "app-eu.exitgamescloud.com", "Guinea no se ha redirigido a Photon Europa");
			// Israel is an AS-continent case that expects Europe rather than an Asian host.
			DebugExtra.ASSERT (GeneralConfig.ObtenerUrlPhoton ("AS", "IL") == "app-eu.exitgamescloud.com", "Israel no se ha redirigido a Photon Europa");
			// East Asian countries, China through Japan, all expect the Japan host.
			DebugExtra.ASSERT (GeneralConfig.ObtenerUrlPhoton ("AS", "CN") == "app-jp.exitgamescloud.com", "China no se ha redirigido a Photon Japon");
			DebugExtra.ASSERT (GeneralConfig.ObtenerUrlPhoton ("AS", "TW") == "app-jp.exitgamescloud.com", "Taiwan no se ha redirigido a Photon Japon");
			DebugExtra.ASSERT (GeneralConfig.ObtenerUrlPhoton ("AS", "KP") == "app-jp.exitgamescloud.com", "Corea del Norte no se ha redirigido a Photon Japon");
			DebugExtra.ASSERT (GeneralConfig.ObtenerUrlPhoton ("AS", "KR") == "app-jp.exitgamescloud.com", "Corea del Sur no se ha redirigido a Photon Japon");
			DebugExtra.ASSERT (GeneralConfig.ObtenerUrlPhoton ("AS", "JP") == "app-jp.exitgamescloud.com", "Japon no se ha redirigido a Photon Japon");
			// Kuwait, also under AS, expects the general Asia host rather than Japan.
			DebugExtra.ASSERT (GeneralConfig.ObtenerUrlPhoton ("AS", "KW") == "app-asia.exitgamescloud.com", "Kuwait no se ha redirigido a Photon Asia");
			// North American and South American countries, here Honduras and Guyana, both expect
			// the US host.
			DebugExtra.ASSERT (GeneralConfig.ObtenerUrlPhoton ("NA", "HN") == "app-us.exitgamescloud.com", "Honduras no se ha redirigido a Photon Estados Unidos");
			DebugExtra.ASSERT (GeneralConfig.ObtenerUrlPhoton ("SA", "GY") == "app-us.exitgamescloud.com", "Guyana no se ha redirigido a Photon Estados Unidos");
			// Guam, under OC, expects the Asia host.
			DebugExtra.ASSERT (GeneralConfig.ObtenerUrlPhoton ("OC", "GU") == "app-asia.exitgamescloud.com", "Guam no se ha redirigido a Photon Asia");
			// Antarctica, AN/AQ, expects the US host.
			DebugExtra.ASSERT (GeneralConfig.ObtenerUrlPhoton ("AN", "AQ") == "app-us.exitgamescloud.com", "Antartica no se ha redirigido a Photon Estados Unidos");
		}
	}
}
