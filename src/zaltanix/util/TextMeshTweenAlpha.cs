/*
 * Fades the object's tk2dTextMesh, mapping the tween's factor linearly onto its alpha only.
 */
using UnityEngine;

namespace zaltanix.util
{
	/// <summary>Anima la transparencia del tk2dTextMesh del objeto.</summary>
	public class TextMeshTweenAlpha : SpriteTween
	{
		public float desde = 0f;
		public float hasta = 1f;

		protected override void Aplicar(float factor)
		{
			tk2dTextMesh texto = GetComponent<tk2dTextMesh>();
			Color color = texto.color;
			// Reversed bounds fade out: desde 1, hasta 0 at factor 0.75 give alpha 0.25.
			color.a = desde + (hasta - desde) * factor;
			texto.color = color;
		}
	}
}
