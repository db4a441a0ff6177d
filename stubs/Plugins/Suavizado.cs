// Part of the stand-ins for iTween and LeanTween (plug-ins, not available here): the easing curves they
// share, giving the share of the way done at a share t of the time, by the curve's name as both spell it.
using System;

namespace Plugins
{
	internal static class Suavizado
	{
		public static float Aplicar(string curva, float t)
		{
			const float c1 = 1.70158f, c2 = c1 * 1.525f;
			switch (curva)
			{
				case "easeOutQuad": return 1f - (1f - t) * (1f - t);
				case "easeInOutQuad": return t < 0.5f ? 2f * t * t : 1f - (2f - 2f * t) * (2f - 2f * t) / 2f;
				case "easeInSine": return 1f - (float)Math.Cos(t * Math.PI / 2);
				case "easeOutExpo": return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
				case "easeInOutBack":
					if (t < 0.5f) return (2f * t) * (2f * t) * ((c2 + 1f) * 2f * t - c2) / 2f;
					float u = 2f * t - 2f;
					return (u * u * ((c2 + 1f) * u + c2) + 2f) / 2f;
				default: return t;  // linear
			}
		}
	}
}
