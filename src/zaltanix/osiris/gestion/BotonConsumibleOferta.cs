using UnityEngine;
using zaltanix.osiris.almacen;
using zaltanix.osiris.gameplay;

namespace zaltanix.osiris.gestion
{
	/// <summary>
	/// Oferta de un consumible en la tienda: icono, precio en gemas y, si da vidas, cuantas. Compra
	/// uno con el callback que le da la tienda. Comprado en la partida tras morir (muerto), el
	/// consumible se usa al momento y la partida sigue (UIGeneral.ComprarOferta).
	/// </summary>
	public class BotonConsumibleOferta : zaltanix.util.MonoBehaviour
	{
		public UISprite icono;
		public UILabel textoPrecio;
		public UILabel textoVidasExtra;

		private int idConsumible;
		private bool muerto;
		private PopupTiendaConsumibles.OnCompraConsumible compraConsumible;

		public void Activar(int nuevoIdConsumible, PopupTiendaConsumibles.OnCompraConsumible callback)
		{
			idConsumible = nuevoIdConsumible;
			gameObject.SetActive(true);
			ConsumibleModelo modelo = AlmacenConsumibles._GetModelo(idConsumible);
			icono.spriteName = modelo.spriteNormal;
			icono.MakePixelPerfect();
			textoPrecio.text = modelo.precio.ToString();
			if (textoVidasExtra != null)
			{
				textoVidasExtra.cachedGameObject.SetActive(modelo.vidasExtra > 0);
				textoVidasExtra.text = "+" + modelo.vidasExtra;
			}
			Refrescar(false, callback);
		}

		public void Refrescar(bool nuevoMuerto, PopupTiendaConsumibles.OnCompraConsumible callback)
		{
			muerto = nuevoMuerto;
			compraConsumible = callback;
		}

		public void Comprar()
		{
			if (compraConsumible == null)
				return;
			// In a match a failed purchase must not reload the scene.
			compraConsumible(AlmacenConsumibles._GetModelo(idConsumible), 1, OnComprado, GameplayController._instance == null);
		}

		private void OnComprado(bool exito)
		{
			if (!exito)
				return;
			if (muerto)
			{
				UIGeneral._instance.ComprarOferta(idConsumible);
				return;
			}
			if (UIItems._instance != null)
				UIItems._instance.inventario.Refrescar();
			Transform padre = transform.parent;
			while (padre != null && padre.GetComponent<PopupTiendaConsumibles>() == null)
				padre = padre.parent;
			if (padre != null)
				padre.GetComponent<PopupTiendaConsumibles>().Refrescar(false);
		}
	}
}
