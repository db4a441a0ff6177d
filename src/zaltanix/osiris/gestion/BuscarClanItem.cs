/*
 * Draws one row in a scrolling list of clans found by a search. UpdateItem receives a row index as
 * an object and looks up that clan in the static popupBuscarClan's list. Refrescar shows the
 * clan's name, points, shield sprite and a public or private label. A click opens that popup's
 * clan viewer, passing the popup's change callback.
 */
using zaltanix.osiris.almacen;
using zaltanix.util;
using Debug = UnityEngine.Debug;

namespace zaltanix.osiris.gestion 
{
	public class BuscarClanItem : InfiniteItem
	{
		public UILabel textoNombreClan;
		public UILabel textoCopas;
		public UILabel textoPrivacidad;
		public UISprite iconoClan;
		/// <summary>
		/// All rows share this one reference. It must be assigned before any row runs UpdateItem or
		/// OnButtonClick, because both dereference it.
		/// </summary>
		public static PopupBuscarClan popupBuscarClan;

		private ClanModelo clan;

		public override void UpdateItem(object _data)
		{
			int dataIndex = int.Parse(_data.ToString());
			clan = popupBuscarClan.Clanes[dataIndex];
			Refrescar();
		}

		private void Refrescar()
		{
			textoNombreClan.text = clan.Nombre;
			textoCopas.text = clan.Elo.CalcularPrecioConPuntos();
			iconoClan.spriteName = GeneralConfig.GetEscudoClan(clan.IdEscudo);

			if (clan.EsPublico)
				textoPrivacidad.text = Language.Get("GS_POPUP_EDITAR_CLAN_PRIVACIDAD_OPCION_PUBLICO", "GESTION");
			else
				textoPrivacidad.text = Language.Get("GS_POPUP_EDITAR_CLAN_PRIVACIDAD_OPCION_PRIVADO", "GESTION");
		}

		public void OnButtonClick()
		{
			Debug.Log("BuscarClanItem::OnButtonClick");
			popupBuscarClan.popupVerClan.Activar(clan, popupBuscarClan.OnCambiosRealizados);
		}
	}
}
