/*
 * Drives one ranking category button. SetCategoria stores the category and fills the label with
 * localized text. Seleccionar recolors the label, plays the tween forward and asks the
 * PopupRanking object to switch category. Deseleccionar restores the normal color and reverses the
 * tween. The seleccionado flag turns repeated Seleccionar or Deseleccionar calls into no-ops.
 */
using zaltanix.util;
using UnityEngine;

namespace zaltanix.osiris.gestion
{
	public class BotonCategoriaRanking : zaltanix.util.MonoBehaviour 
	{
		public UILabel texto;
		public Color colorBotonNormal;
		public Color colorBotonSeleccionado;
		public TweenPosition tween;

		private PopupRanking.CategoriaRanking categoriaRanking;
		private PopupRanking popupRanking;

		private bool seleccionado;
		
		public void Activar()
		{
			gameObject.SetActive(true);
		}
		
		public void Desactivar()
		{
			gameObject.SetActive(false);
		}

		public void SetCategoria(PopupRanking.CategoriaRanking _categoriaRanking)
		{
			Debug.Log("Activar, categoriaRanking: " + _categoriaRanking.ToString());
			categoriaRanking = _categoriaRanking;

			texto.text = Language.Get("GS_RANKING_CATEGORY_" + categoriaRanking.ToString(), "GESTION");

			texto.color = colorBotonNormal;
		}

		public void Seleccionar()
		{
			Debug.Log("BotonCategoriaRanking categoriaRanking " + categoriaRanking.ToString() + " Seleccionar");
			if (seleccionado)
				return;

			seleccionado = true;

			texto.color = colorBotonSeleccionado;
			tween.PlayForward();

			// The popup is looked up by scene object name on the first selection and then cached
			// for later selections.
			if(popupRanking == null)
			{
				popupRanking = GameObject.Find("PopupRanking").GetComponent<PopupRanking>();
			}

			popupRanking.CambiarCategoriaRanking(categoriaRanking);
		}

		public void Deseleccionar()
		{
			if (!seleccionado)
				return;
			
			seleccionado = false;

			texto.color = colorBotonNormal;
			tween.PlayReverse();
		}
	}
}
