/*
 * Tints the object's tk2dSprite by interpolating every channel, alpha included, from desde to
 * hasta by the tween's factor, so one tween can change hue and fade together.
 */
using UnityEngine;

namespace zaltanix.util
{
	/// <summary>Anima el color (con su transparencia) del tk2dSprite del objeto.</summary>
	public class SpriteTweenColor : SpriteTween
	{
		public Color desde = Color.white;
		public Color hasta = Color.white;

		protected override void Aplicar(float factor)
		{
			// Each channel moves on its own: desde white and hasta (1,0,0,0) at factor 0.5 give
			// (1,0.5,0.5,0.5).
			GetComponent<tk2dSprite>().color = new Color(desde.r + (hasta.r - desde.r) * factor,
			                                             desde.g + (hasta.g - desde.g) * factor,
			                                             desde.b + (hasta.b - desde.b) * factor,
			                                             desde.a + (hasta.a - desde.a) * factor);
		}
	}
}
