/*
 * Write-only properties that push one ranking row's values into its UI labels and sprites. The
 * avatar number is turned into a sprite name by `Usuario.CalcularSkin`. The highlight flag enables
 * or disables the highlight sprite.
 */
using UnityEngine;


namespace zaltanix.osiris.gameplay
{
	public class ElementoRankingVista : zaltanix.util.MonoBehaviour {
		public UILabel labelPosicion;
		public UILabel labelNivel;
		public UILabel labelNombre;
		public UILabel labelPuntos;
		public UILabel labelTiempo;
		public UISprite spriteAvatar;
		public UISprite spriteResaltado;

		/// <summary>
		/// Integers are shown through string concatenation, so 3 displays as "3".
		/// </summary>
		public int Posicion{set{labelPosicion.text = value+"";}}
		public int Nivel{set{labelNivel.text = value+"";}}
		public string Nombre{set{labelNombre.text = value;}}
		public string Puntos{set{labelPuntos.text = value;}}
		public string Tiempo{set{labelTiempo.text = value;}}

		public int Avatar{set{spriteAvatar.spriteName = Usuario.CalcularSkin(value);}}
		public bool Resaltado{set{spriteResaltado.enabled=value;}}
	}
}
