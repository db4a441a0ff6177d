/*
 * Draws one row in a clan's member list. UpdateItem takes a row index, reads the clan from the
 * static popupVerClan and takes the member at that index. It shows position, avatar, city level,
 * league icon, name, rank, points, and combined gold and stone donated and received. The local
 * player's row gets a distinct frame. Clicking any other member's row opens the popup's member
 * detail view.
 */
using zaltanix.osiris.almacen;
using zaltanix.util;
using UnityEngine;

namespace zaltanix.osiris.gestion 
{
	public class MiembroClanItem : InfiniteItem
	{
		private const string SPRITE_MARCO_JUGADOR_LOCAL = "boton_premium";
		private const string SPRITE_MARCO_OTRO_JUGADOR = "boton_normal";

		public UILabel textoPosicion;
		public UISprite avatar;
		public UILabel textoNivelCiudad;
		public UISprite iconoLiga;
		public UILabel textoNombre;
		public UILabel textoRango;
		public UILabel tituloDonado;
		public UILabel textoDonado;
		public UILabel tituloRecibido;
		public UILabel textoRecibido;
		public UILabel textoCopas;

		public UISprite marco;

		public static PopupVerClan popupVerClan;

		private ClanModelo clan;
		private ClanModelo.MiembroClan miembro;
		private int indice;

		public override void UpdateItem(object _data)
		{
			indice = int.Parse(_data.ToString());
			clan = popupVerClan.Clan;
			miembro = clan.MiembrosClan[indice];

			tituloDonado.text = Language.Get("MENSAJE_DONAR_TITULO_DONADO", "GESTION");
			tituloRecibido.text = Language.Get("GS_POPUP_EDIFICIO_CLAN_YA_PEDIDO_RECIBIDOS", "GESTION");

			Refrescar();
		}

		private void Refrescar()
		{
			textoNombre.text = miembro.Nick;
			textoRango.text = miembro.NombreRango;
			// Gold and stone are summed into one figure. For example, 300 gold and 200 stone
			// donated show as 500.
			textoDonado.text = (miembro.OroDonado + miembro.PiedraDonada).CalcularPrecioConPuntos();
			textoRecibido.text = (miembro.OroRecibido + miembro.PiedraRecibida).CalcularPrecioConPuntos();
			textoCopas.text = miembro.Elo.CalcularPrecioConPuntos();
			// Position is one-based, so index 0 shows 1.
			textoPosicion.text = (indice + 1).CalcularPrecioConPuntos();
			avatar.spriteName = Usuario.CalcularSkin(miembro.Skin);
			textoNivelCiudad.text = miembro.Nivel.CalcularPrecioConPuntos();
			iconoLiga.spriteName = BalanceoGeneral.CalcularSpriteMiniaturaTierBatallaEpica(miembro.Elo);

			if (miembro.Id == Usuario.GetInstance().Id)
			{
				marco.spriteName = SPRITE_MARCO_JUGADOR_LOCAL;
			}
			else
			{
				marco.spriteName = SPRITE_MARCO_OTRO_JUGADOR;
			}

			transform.localScale = Vector3.one;
		}

		public void OnButtonClick()
		{
			Debug.Log("MiembroClanItem::OnButtonClick");

			// The local player's own row does nothing when clicked.
			if (miembro.Id != Usuario.GetInstance().Id)
			{
				popupVerClan.popupMiembroClan.Activar(clan, miembro, popupVerClan.OnCambiosRealizados, transform, false);
			}
		}
	}
}
