/*
 * Shows one day of the daily-streak reward strip in one of two styles. ActivarRachaActual shows
 * the glow and the claim button with the reward amount on it, plus an outlined day label.
 * ActivarOtraRacha shows the amount inside a frame and dims unclaimed days. Cobrar forwards a
 * button press to the PopupRachaDiaria found by name in Start.
 */
using zaltanix.util;
using UnityEngine;

namespace zaltanix.osiris.gestion
{
	public class IndicadorRachaDiaria : zaltanix.util.MonoBehaviour 
	{
		/// <summary>
		/// This alpha is used for days the popup marks as not claimed; claimed days keep full
		/// opacity of 1.
		/// </summary>
		private const float ALPHA_NO_COBRADA = 0.75f;

		public GameObject oBrillo;
		public GameObject oBoton;
		public UILabel textoBoton;
		public UISprite marcoCantidad;
		public UILabel textoCantidad;
		public UILabel textoDias;
		public UISprite icono;
		public Color colorOutlineRachaActual;
		public Color colorFillRachaActual;
		public Color colorFillOtrasRachas;

		private PopupRachaDiaria popupRachaDiaria;

	    void Start()
		{
			popupRachaDiaria = GameObject.Find("PopupRachaDiaria").GetComponent<PopupRachaDiaria>();
	    }

		public void ActivarRachaActual(string titulo, int dias, int cantidad)
		{
			oBrillo.SetActive(true);
			oBoton.SetActive(true);
			marcoCantidad.cachedGameObject.SetActive(false);

			textoBoton.text = zaltanix.util.MiscExtra.CalcularPrecioConPuntos(cantidad);
			ActualizarTextoDias(titulo);

			textoDias.color = colorFillRachaActual;
			// The outline is set here and switched back to None in ActivarOtraRacha, because the
			// popup restyles every indicator each time it opens.
			textoDias.effectStyle = UILabel.Effect.Outline;
			textoDias.effectColor = colorOutlineRachaActual;
			textoDias.effectDistance = new Vector2(1.5f, 1.5f);

			ActualizarAlphaTextos(1f);
		}

		public void ActivarOtraRacha(string titulo, int dias, int cantidad, bool cobrada)
		{
			oBrillo.SetActive(false);
			oBoton.SetActive(false);
			marcoCantidad.cachedGameObject.SetActive(true);
			
			textoCantidad.text = zaltanix.util.MiscExtra.CalcularPrecioConPuntos(cantidad);
			ActualizarTextoDias(titulo);

			textoDias.color = colorFillOtrasRachas;
			textoDias.effectStyle = UILabel.Effect.None;

			float alpha = cobrada ? 1 : ALPHA_NO_COBRADA;
			ActualizarAlphaTextos(alpha);
		}

		private void ActualizarAlphaTextos(float alpha)
		{
			marcoCantidad.alpha = alpha;
			textoCantidad.alpha = alpha;
			icono.alpha = alpha;
			textoDias.alpha = alpha;
		}

		public void ActualizarTextoDias(string titulo)
		{
			textoDias.text = string.Format(Language.Get("GS_STREAK_DAYS", "GESTION"), titulo);
		}

		public void Cobrar()
		{
			popupRachaDiaria.Cobrar();
		}
	}
}
