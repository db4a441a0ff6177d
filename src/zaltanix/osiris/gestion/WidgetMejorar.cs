/*
 * Upgrade button that shows the price and duration of a building upgrade or an improvement, and
 * passes a click on to a callback given at activation. ActivarEdificio and ActivarMejora choose
 * the price, its colour and its icon, and make the object active. Activar then stores the callback
 * and starts a coroutine that rewrites the duration text every second. Desactivar stops that
 * coroutine and hides the widget, and Mejorar applies the tutorial check before calling the
 * callback.
 */
using System;
using System.Collections;

using UnityEngine;

using zaltanix.util;
using zaltanix.osiris.almacen;

namespace zaltanix.osiris.gestion
{
	public class WidgetMejorar : zaltanix.util.MonoBehaviour
	{
		public delegate void OnMejorar();

		public UILabel tituloMejorar;
		public UILabel tituloTiempo;
		public UILabel textoTiempoMejorar;
		public UILabel textoPrecio;
		public UISprite iconoPrecio;
		public UIButton boton;

		private UIButton[] botones;
		private OnMejorar onMejorar;
		private bool estaMostrandoExplicacion;
		private float duracionDesarrollo;

		private void Start()
		{
			tituloTiempo.text		= Language.Get("GS_TIME", "GESTION");
		}

		private void OnDestroy()
		{
			onMejorar 		= null;
		}

		public void ActivarEdificio(EdificioModelo modelo, OnMejorar callback)
		{
			// The time and price arrays are indexed by the model's current tier.
			float tiempo	= modelo.TiempoSubirTier[modelo.tier];
			int[] preciosMejora = modelo.MonedasSubirTier;
			int recursosUsuario = Usuario.GetInstance().Monedas;
			string iconoPrecioMejora = "icono_moneda";
			textoPrecio.color = GeneralConfig.colorOro;

			// Buildings without a coin price array are priced in stones, and the icon, the balance
			// compared against and the colour all switch to match.
			if (preciosMejora == null) {
				preciosMejora = modelo.PiedrasSubirTier;
				recursosUsuario = Usuario.GetInstance().Piedras;
				iconoPrecioMejora = "icono_piedra";
				textoPrecio.color = GeneralConfig.colorPiedra;
			}

			iconoPrecio.spriteName = iconoPrecioMejora;
			int precio		= preciosMejora[modelo.tier];
			// A price above the chosen resource balance overrides the colour with the
			// insufficient-resources colour.
			if (precio > recursosUsuario) {
				textoPrecio.color = GeneralConfig.colorRecursosInsuficientesFondoNegro;
			}

			tituloMejorar.text	= Language.Get("GS_UPGRADE", "GESTION");
			// Activating the object first lets the hierarchy check in Activar pass, so the
			// coroutine can start.
			gameObject.SetActive(true);

			Activar(tiempo, precio, callback);
		}

		public void ActivarMejora(MejoraModelo modelo, OnMejorar callback)
		{
			float tiempo	= modelo.TiempoSubirTier [modelo.tier];
			// Improvements are always priced in coins, and the price colour is set in both
			// branches.
			int precio		= modelo.MonedasSubirTier [modelo.tier];

			if (precio > Usuario.GetInstance().Monedas) {
				textoPrecio.color	= GeneralConfig.colorRecursosInsuficientesFondoNegro;
			} else {
				textoPrecio.color	= GeneralConfig.colorOro;
			}

			tituloMejorar.text	= Language.Get("GS_TRAIN", "GESTION");
			gameObject.SetActive(true);

			Activar(tiempo, precio, callback);
		}

		private void Activar(float tiempo, int precio, OnMejorar callback)
		{
			onMejorar		= callback;
			duracionDesarrollo	= tiempo;
			textoPrecio.text	= MiscExtra.CalcularPrecioConPuntos(precio);
			// StartCoroutine needs the object to be active in the hierarchy; under an inactive
			// parent, the duration text is not updated.
			if (gameObject.activeInHierarchy) {
				StartCoroutine("RefrescarDuracion");
			} else {
				Debug.LogWarning("WidgetMejorar esta intentando hacer StartCoroutine estando desactivado!!!");
			}
		}

		private IEnumerator RefrescarDuracion()
		{
			while (true) {
				// The duration is recomputed every second so that changes to the bonus factor
				// appear; for example, 120 seconds with a factor of 0.5 gives 60 seconds. The cast
				// drops any fractional seconds.
				TimeSpan periodoTiempo = new TimeSpan(0, 0, (int)(duracionDesarrollo * GeneralConfig.GetFactorBonusDuracionMejora()));
				textoTiempoMejorar.text = MiscExtra.CalcularTextoTiempoRestanteSimple(periodoTiempo);

				yield return new WaitForSeconds(1);
			}
		}

		public void Desactivar()
		{
			PararAnimacion();
			// Stopped by name, matching the string form used in StartCoroutine.
			StopCoroutine("RefrescarDuracion");
			gameObject.SetActive(false);
		}

		public void PararAnimacion()
		{
			StopCoroutine("AnimarTextoExplicacion");
			estaMostrandoExplicacion	= false;
		}

		public void Mejorar()
		{
			Debug.Log("Mejorar");
			// During the tutorial, a click counts only if the tutorial has enabled the upgrade
			// button, and the tutorial is advanced before the callback runs.
			if (TutorialControlador.Instance.EstaMostrandose) {
				if (TutorialControlador.Instance.BotonMejorarHabilitado) {
					TutorialControlador.Instance.Continuar();
				} else {
					return;
				}
			}
			if (onMejorar != null) onMejorar();
		}
	}
}
