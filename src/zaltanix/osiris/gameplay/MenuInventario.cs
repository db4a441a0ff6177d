using UnityEngine;
using zaltanix.osiris.almacen;
using zaltanix.osiris.gestion;

namespace zaltanix.osiris.gameplay
{
	/// <summary>
	/// Botones de los consumibles durante la partida, uno por consumible e indexados por su id. Cada
	/// uno muestra cuantos quedan y solo se puede pulsar (UIItems.OnClick) si queda alguno.
	/// </summary>
	public class MenuInventario : zaltanix.util.MonoBehaviour
	{
		public UISprite[] iconos;
		public UILabel[] textosCantidad;

		void Start()
		{
			Refrescar();
		}

		public void Refrescar()
		{
			for (int id = 0; id < iconos.Length; id++)
			{
				ConsumibleModelo modelo = AlmacenConsumibles._GetModelo(id);
				if (modelo == null)
					continue;
				int cantidad = Usuario.GetInstance().InventariConsumibles[id];
				iconos[id].spriteName = cantidad > 0 ? modelo.spriteMiniActivo : modelo.spriteMiniDesactivo;
				iconos[id].collider.enabled = cantidad > 0;
				textosCantidad[id].text = cantidad.ToString();
			}
		}
	}
}
