/*
 * One icon-and-text explanation row that turns itself on whenever it is given content.
 */
using UnityEngine;
using zaltanix.util;
using zaltanix.osiris.almacen;

namespace zaltanix.osiris.gestion
{
	public class WidgetExplicacionEspecializacion : UnityEngine.MonoBehaviour
	{
		public UISprite icono;
		public UILabel texto;

		public void Set (string nuevoIcono, string nuevoTexto)
		{
			gameObject.SetActive (true);
			icono.spriteName = nuevoIcono;
			texto.text = nuevoTexto;
		}

		public void Desactivar ()
		{
			gameObject.SetActive (false);
		}
	}
}
