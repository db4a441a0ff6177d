/*
 * Controls a single donate option button. Activar shows it at full opacity with its collider on,
 * fills the percentage and amount labels, and stores an index and a callback. Deshabilitar dims it
 * to half alpha and turns the collider off. A click passes the stored index to the callback if one
 * is set.
 */
using zaltanix.util;
using UnityEngine;

namespace zaltanix.osiris.gestion
{
	public class BotonDonar : zaltanix.util.MonoBehaviour
	{
		public UILabel textoPorcentaje;
		public UILabel textoCantidad;

		private OnDonar callbackDonar;
		private int indice;

		public void Activar(int _indice, string _porcentaje, string _cantidad, OnDonar _callbackDonar)
		{
			gameObject.SetActive(true);
			collider.enabled = true;
			GetComponent<UIWidget>().alpha = 1f;
	
			indice = _indice;
			callbackDonar = _callbackDonar;

			textoPorcentaje.text = _porcentaje;
			textoCantidad.text = _cantidad;
		}

		public void Deshabilitar()
		{
			collider.enabled = false;
			GetComponent<UIWidget>().alpha = 0.5f;
		}

		public void OnBotonClick()
		{
			Debug.Log("PopupDonar::OnBotonClick, indice: " + indice);
			if (callbackDonar != null)
				callbackDonar(indice);
		}

		public delegate void OnDonar(int _indice);
	}
}
