/*
 * Fades the object's tk2dSprite by mapping the tween's factor linearly onto its alpha, keeping its
 * RGB.
 */
using UnityEngine;

namespace zaltanix.util
{
	/// <summary>Anima la transparencia del tk2dSprite del objeto.</summary>
	public class SpriteTweenAlpha : SpriteTween
	{
		public float desde = 0f;
		public float hasta = 1f;

		protected override void Aplicar(float factor)
		{
			tk2dSprite sprite = GetComponent<tk2dSprite>();
			Color color = sprite.color;
			color.a = desde + (hasta - desde) * factor;
			// Color is a struct, so the edited copy must be written back.
			sprite.color = color;
		}
	}
}
