/*
 * Shows one avatar as a sprite and passes its id to the owning SelectorAvatar when it is clicked.
 */
using zaltanix.osiris.almacen;
using zaltanix.util;
using UnityEngine;
using MiniJSON;

namespace zaltanix.osiris.gestion
{
	public class BotonAvatar : zaltanix.util.MonoBehaviour
	{

		#region Instancias

		public UISprite spriteAvatar;

		#endregion

		#region Atributos

		private int id;
		private SelectorAvatar selector;

		#endregion

		#region Métodos Públicos

		/// <summary>
		/// Inicializar must run before any click, because OnClick calls the stored selector.
		/// </summary>
		public void Inicializar (int idAvatar, SelectorAvatar selectorAvatar)
		{
			id = idAvatar;
			selector = selectorAvatar;
			spriteAvatar.spriteName = Usuario.CalcularSkin (id);
		}

		#endregion

		#region Eventos del sistema

		private void OnClick ()
		{
			Debug.Log("BotonAvatar OnClick");
			selector.ElegirAvatar (id);
		}

		#endregion
	}
}
