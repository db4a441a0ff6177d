using UnityEngine;

namespace zaltanix.osiris.gameplay
{
	/// <summary>
	/// Popup sencillo de una escena (confirmar, ayuda): Open lo muestra y Close lo oculta; sus botones
	/// llaman desde el inspector a quien corresponda. El boton atras lo cierra.
	/// </summary>
	public class GenericPopUp : zaltanix.util.MonoBehaviour
	{
		public GameObject oContenedor;
		public UITweener tween;
		public GameObject oBloqueoClicks;

		private bool estaMostrandose;

		void Start()
		{
			if (!estaMostrandose)
				oContenedor.SetActive(false);
		}

		public void Open()
		{
			estaMostrandose = true;
			oContenedor.SetActive(true);
			if (oBloqueoClicks != null)
				oBloqueoClicks.SetActive(true);
			if (GestionBotonAtras.Instance != null)
				GestionBotonAtras.Instance.Apilar(Ocultar);
			if (tween != null)
				tween.PlayForward();
		}

		public void Close()
		{
			if (!estaMostrandose)
				return;
			if (GestionBotonAtras.Instance != null)
				GestionBotonAtras.Instance.Desapilar();
			Ocultar();
		}

		private void Ocultar()
		{
			estaMostrandose = false;
			if (oBloqueoClicks != null)
				oBloqueoClicks.SetActive(false);
			if (tween != null)
				tween.PlayReverse();
			else
				oContenedor.SetActive(false);
		}

		/// <summary>
		/// From the tween's callback: after closing, the content is switched off.
		/// </summary>
		public void OnPopupTweenFinished()
		{
			if (!estaMostrandose)
				oContenedor.SetActive(false);
		}
	}
}
