/*
 * Tracks the chosen avatar: Start gives each button its index and this selector, and ElegirAvatar
 * stores the id, updates the preview sprite and slides the selection frame to that button. Every
 * enable resets the choice to avatar 0.
 */
using UnityEngine;
using zaltanix.util;
using zaltanix.osiris;

namespace zaltanix.osiris.gestion
{
	public class SelectorAvatar : zaltanix.util.MonoBehaviour
	{
		public BotonAvatar[] botonesAvatar;
		public UISprite spriteAvatarActual;
		public UILabel tituloElegirAvatar;
		public UIGrid grid;
		public TweenPosition tweenMarcoAvatarSeleccionado;

		private int idAvatarActual;

		public int IdAvatarActual
		{
			get
			{
				return idAvatarActual;
			}
		}

		void OnEnable()
		{
			ElegirAvatar(0);
		}

		void Start()
		{
			for(int i = 0; i < botonesAvatar.Length; i++)
			{
				botonesAvatar[i].Inicializar(i, this);
			}

			if(tituloElegirAvatar != null)
				tituloElegirAvatar.text = Language.Get("GS_CHOOSE_AVATAR", "GESTION");
		}

		public void ElegirAvatar(int id)
		{
			idAvatarActual = id;

			if(spriteAvatarActual != null)
				spriteAvatarActual.spriteName = Usuario.CalcularSkin(id);

			tweenMarcoAvatarSeleccionado.from = tweenMarcoAvatarSeleccionado.transform.localPosition;
			// The target is the button's local position offset by the grid's, since the buttons
			// sit inside the grid; id must be a valid index into botonesAvatar.
			tweenMarcoAvatarSeleccionado.to = grid.transform.localPosition + botonesAvatar[id].transform.localPosition;
			tweenMarcoAvatarSeleccionado.ResetToBeginning();
			tweenMarcoAvatarSeleccionado.PlayForward();
		}
	}
}
