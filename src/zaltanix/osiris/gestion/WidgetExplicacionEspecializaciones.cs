/*
 * Forwards content or hiding to one explanation row chosen by its index in the array. An index
 * outside the array throws.
 */
using UnityEngine;
using zaltanix.util;
using zaltanix.osiris.almacen;

namespace zaltanix.osiris.gestion
{
	public class WidgetExplicacionEspecializaciones : zaltanix.util.MonoBehaviour
	{
		public WidgetExplicacionEspecializacion[] explicaciones;

		public void SetExplicacion (int indice, string nuevoIcono, string nuevoTexto)
		{
			explicaciones [indice].Set (nuevoIcono, nuevoTexto);
		}
		
		public void DesactivarExplicacion (int indice)
		{
			explicaciones [indice].Desactivar ();
		}
	}
}
