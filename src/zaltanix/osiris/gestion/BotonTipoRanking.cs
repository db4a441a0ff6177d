/*
 * Ranking type buttons follow the same selection pattern without any color or tween change.
 * Activar stores the type and sets the label from a localization key built from the enum name. The
 * first Seleccionar after a Deseleccionar forwards the type to the PopupRanking found by name.
 */
using zaltanix.util;
using UnityEngine;

namespace zaltanix.osiris.gestion
{
	public class BotonTipoRanking : zaltanix.util.MonoBehaviour 
	{
		public UILabel texto;

		private PopupRanking.TipoRanking tipoRanking;
		private PopupRanking popupRanking;

		private bool seleccionado;

		public void Activar(PopupRanking.TipoRanking _tipoRanking)
		{
			Debug.Log("Activar, _tipoRanking: " + _tipoRanking.ToString());
			tipoRanking = _tipoRanking;
			texto.text = Language.Get("GS_RANKING_TYPE_" + tipoRanking.ToString(), "GESTION");
		}

		public void Seleccionar()
		{
			Debug.Log("BotonTipoRanking tipoRanking " + tipoRanking.ToString() + " Seleccionar");
			if (seleccionado)
				return;
			
			seleccionado = true;
			
			if(popupRanking == null)
			{
				popupRanking = GameObject.Find("PopupRanking").GetComponent<PopupRanking>();
			}
			
			popupRanking.CambiarTipoRanking(tipoRanking);
		}

		public void Deseleccionar()
		{
			if (!seleccionado)
				return;
			
			seleccionado = false;
		}
	}
}
