using UnityEngine;
using zaltanix.osiris.almacen;
using zaltanix.osiris.gameplay;

namespace zaltanix.osiris.gestion
{
	/// <summary>
	/// Caracteristicas de una torre que se especializa: un panel WidgetCaracteristicaEspecializacion
	/// por especializacion. Con otro nivel por delante, compara el nivel actual con cada
	/// especializacion del siguiente; en el ultimo nivel muestra cada especializacion tal cual.
	/// </summary>
	public class WidgetCaracteristicasEspecializaciones : zaltanix.util.MonoBehaviour
	{
		public WidgetCaracteristicaEspecializacion[] especializaciones;
		public UIGrid grid;

		public void ActivarEdificio(EdificioModelo modelo)
		{
			int tipoTorre = (int)modelo.tipoTorre;
			bool haySiguiente = modelo.TiempoSubirTier.Length > modelo.tier;
			int nivelMostrado = haySiguiente ? modelo.tier + 1 : modelo.tier;
			int numEspecializaciones = AlmacenTorres._GetNumeroEspecializaciones(tipoTorre, nivelMostrado);

			for (int i = 0; i < especializaciones.Length; i++)
			{
				if (i >= numEspecializaciones)
				{
					especializaciones[i].Desactivar();
					continue;
				}
				TorreModelo actual;
				TorreModelo siguiente = null;
				if (haySiguiente)
				{
					siguiente = AlmacenTorres._GetModelo(tipoTorre, nivelMostrado, i);
					actual = modelo.tier > 0 ? AlmacenTorres._GetModelo(tipoTorre, modelo.tier) : null;
					// Nothing built yet: the specialisation is shown on its own.
					if (actual == null)
					{
						actual = siguiente;
						siguiente = null;
					}
				}
				else
				{
					actual = AlmacenTorres._GetModelo(tipoTorre, nivelMostrado, i);
				}
				especializaciones[i].Activar(actual, siguiente, i);
			}

			if (grid != null)
				grid.Reposition();
			gameObject.SetActive(true);
		}

		public void Desactivar()
		{
			gameObject.SetActive(false);
		}
	}
}
