/*
 * One building-unlock entry, shown in one of two modes: an unlocked tier with its number and
 * next-tier icon, or a newly available building with the "new" label instead.
 */
using UnityEngine;
using zaltanix.util;
using zaltanix.osiris.almacen;

namespace zaltanix.osiris.gestion
{
	public class WidgetDesbloqueo : zaltanix.util.MonoBehaviour
	{
		public UISprite torre;
		public GameObject oIconoSiguienteTier;
		public UILabel textoTier;
		public UILabel textoNuevo;

		void Start ()
		{
			// The "new" caption is localized once at start. Both activation modes only toggle
			// whether it shows.
			textoNuevo.text = Language.Get ("GS_NEW_UNLOCKED_BUILDING", "GESTION");
		}

		public void Activar (string spriteTorre, int tier)
		{
			torre.spriteName = spriteTorre;
			textoTier.text = tier.ToString ();
			// Tier mode hides the "new" label and shows the next-tier icon. ActivarNuevo does the
			// exact opposite.
			textoNuevo.cachedGameObject.SetActive (false);
			oIconoSiguienteTier.SetActive (true);
			gameObject.SetActive (true);
		}
		
		public void ActivarNuevo (string spriteTorre)
		{
			torre.spriteName = spriteTorre;
			textoNuevo.cachedGameObject.SetActive (true);
			oIconoSiguienteTier.SetActive (false);
			gameObject.SetActive (true);
		}

		public void Desactivar ()
		{
			gameObject.SetActive (false);
		}
	}
}
