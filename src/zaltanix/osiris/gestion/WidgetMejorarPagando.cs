/*
 * Upgrade button paid in premium currency. Both Activar variants read the premium price at the
 * model's current tier, store the callback, show the formatted price and make the object active.
 * MejorarPagando applies the same tutorial check as WidgetMejorar and then calls the stored
 * callback.
 */
using UnityEngine;

using zaltanix.util;
using zaltanix.osiris.almacen;

namespace zaltanix.osiris.gestion
{
	public class WidgetMejorarPagando : zaltanix.util.MonoBehaviour
	{
		public delegate void OnMejorarPagando();

		public UILabel tituloMejorar;
		public UILabel textoPrecio;

		private OnMejorarPagando onMejorarPagando;

		private void Start()
		{
			tituloMejorar.text	= Language.Get("GS_UPGRADE", "GESTION");
		}

		private void OnDestroy()
		{
			// Clears the callback so that the destroyed widget no longer references the callback's
			// target.
			onMejorarPagando	= null;
		}

		public void ActivarEdificio(EdificioModelo modelo, OnMejorarPagando callback)
		{
			int precio		= modelo.MonedasPremiumSubirTier[modelo.tier];

			Activar(precio, callback);
		}

		public void ActivarMejora(MejoraModelo modelo, OnMejorarPagando callback)
		{
			int precio		= modelo.MonedasPremiumSubirTier [modelo.tier];

			Activar(precio, callback);
		}

		private void Activar(int precio, OnMejorarPagando callback)
		{
			onMejorarPagando	= callback;
			textoPrecio.text	= MiscExtra.CalcularPrecioConPuntos(precio);
			gameObject.SetActive(true);
		}

		public void Desactivar()
		{
			gameObject.SetActive(false);
		}

		private void MejorarPagando()
		{
			Debug.Log("MejorarPagando");
			// During the tutorial, the click is ignored unless the tutorial has enabled the
			// upgrade button; in that case the tutorial is advanced first.
			if (TutorialControlador.Instance.EstaMostrandose) {
				if (TutorialControlador.Instance.BotonMejorarHabilitado) {
					TutorialControlador.Instance.Continuar();
				} else {
					return;
				}
			}
			if (onMejorarPagando != null) onMejorarPagando();
		}
	}
}
