using UnityEngine;

namespace zaltanix.util
{
	/// <summary>Anima la escala local del objeto del sprite.</summary>
	public class SpriteTweenScale : SpriteTween
	{
		public Vector3 desde = Vector3.one;
		public Vector3 hasta = Vector3.one;

		protected override void Aplicar(float factor)
		{
			transform.localScale = desde + (hasta - desde) * factor;
		}
	}
}
