/*
 * Fills NGUI labels and a sprite with a player's avatar, name, Elo and city level, and shows or
 * hides the panel by playing a scale tween forward or in reverse.
 */
using UnityEngine;
using zaltanix.util;
using zaltanix.osiris.almacen;

namespace zaltanix.osiris.gestion
{
	public class WidgetDatosJugador : zaltanix.util.MonoBehaviour
	{
		public UISprite avatar;
		public UILabel textoNombre;
		public UILabel textoElo;
		public UILabel textoNivelCiudad;
		public TweenScale tween;

		/// <summary>
		/// The scale set in the scene becomes the tween's target, and the widget starts collapsed
		/// at tween.from. Activar then grows it to that designed size, and Desactivar shrinks it
		/// back.
		/// </summary>
		private void Start ()
		{
			tween.to = transform.localScale;
			transform.localScale = tween.from;
		}
		
		public void Activar ()
		{
			tween.PlayForward ();
		}
		
		public void Desactivar ()
		{
			tween.PlayReverse ();
		}

		public void SetAvatar (int nuevoAvatar)
		{
			avatar.spriteName = Usuario.CalcularSkin (nuevoAvatar);
		}

		public void SetNombre (string nuevoNombre)
		{
			textoNombre.text = nuevoNombre;
		}

		public void SetElo (int nuevoElo)
		{
			textoElo.text = nuevoElo.ToString ();
		}

		public void SetNivelCiudad (int nuevoNivel)
		{
			textoNivelCiudad.text = nuevoNivel.ToString ();
		}
	}
}
