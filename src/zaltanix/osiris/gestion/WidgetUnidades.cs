/*
 * Fills a building's grid of WidgetUnidad buttons with its unit or spell upgrades in store order.
 * It hides any buttons left over, or the whole grid when the building has no upgrades.
 */
using UnityEngine;
using zaltanix.util;
using zaltanix.osiris.almacen;

namespace zaltanix.osiris.gestion
{
	public class WidgetUnidades : zaltanix.util.MonoBehaviour
	{
		public static string GetPrefijoIconoUnidad (PETICION_MEJORA_TIPO mejoraTipo)
		{
			string prefijoIconoUnidad = string.Empty;
			switch (mejoraTipo) {
			// Unit and spell icons use different sprite prefixes. Any other upgrade type fails the
			// assert and returns an empty prefix.
			case PETICION_MEJORA_TIPO.UNIDAD:
				prefijoIconoUnidad = "portrait_boton_";
				break;
			case PETICION_MEJORA_TIPO.MAGIA:
				prefijoIconoUnidad = "portrait_";
				break;
			default:
				DebugExtra.ASSERT (false, "WidgetUnidades no está configurado para las mejoras de ese edificio");
				break;
			}
			return prefijoIconoUnidad;
		}

		public UIGrid gridUnidades;
		public WidgetUnidad[] unidades;

		private EdificioControlador edificio;

		public void Activar (EdificioControlador nuevoEdificio, PETICION_MEJORA_TIPO mejoraTipo)
		{
			edificio = nuevoEdificio;

			// Buildings without upgrades leave the widget inactive.
			if (!AlmacenEdificios._TieneMejoras (edificio.modelo)) {
				Desactivar ();
				return;
			}
			this.gameObject.SetActive (true);

			string prefijoIconoUnidad = GetPrefijoIconoUnidad (mejoraTipo);

			int totalUnidadesActivadas = 0;
			// Upgrades are fetched by position, with 0 as the second argument, until null comes
			// back. The unidades array needs at least as many slots as there are upgrades.
			MejoraModelo unidad = AlmacenMejoras._GetMejoraEnOrden(mejoraTipo, 0, totalUnidadesActivadas);
			while (unidad != null) {
				unidades [totalUnidadesActivadas].Activar (edificio, unidad, prefijoIconoUnidad);
				totalUnidadesActivadas++;
				unidad = AlmacenMejoras._GetMejoraEnOrden(mejoraTipo, 0, totalUnidadesActivadas);
			}

			// Slots past the last upgrade are hidden, so a grid reused for a building with fewer
			// upgrades leaves no stale buttons.
			for (int i = totalUnidadesActivadas; i < unidades.Length; i++)
				unidades [i].Desactivar ();
		}

		public void Desactivar ()
		{
			gameObject.SetActive (false);
		}
	}
}
