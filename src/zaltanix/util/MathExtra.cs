using System;
using UnityEngine;

namespace zaltanix.util
{
	public static class MathExtra
	{
		/// <summary>
		/// Angulo en grados de la recta que va de desde a hasta, medido desde el eje X (0 mira a
		/// la derecha, 90 arriba).
		/// </summary>
		public static float _Angle2D(Vector3 desde, Vector3 hasta)
		{
			return (float)(Math.Atan2(hasta.y - desde.y, hasta.x - desde.x) * 180.0 / Math.PI);
		}

		/// <summary>
		/// Pasa una posicion de mundo vista por una camara a la posicion de mundo que ocupa el
		/// mismo punto de pantalla en otra camara (p. ej. de la camara 2D Toolkit a la de NGUI).
		/// </summary>
		public static Vector3 _CameraPos2Camera(Camera origen, Vector3 posicion, Camera destino)
		{
			Vector3 pantalla = origen.WorldToScreenPoint(posicion);
			pantalla.z = 0f;
			Vector3 resultado = destino.ScreenToWorldPoint(pantalla);
			resultado.z = 0f;
			return resultado;
		}

		/// <summary>Color en hexadecimal RRGGBB, como lo usan las etiquetas de color de NGUI.</summary>
		public static string ColorToHex(Color color)
		{
			return Byte(color.r).ToString("X2") + Byte(color.g).ToString("X2") + Byte(color.b).ToString("X2");
		}

		private static int Byte(float valor)
		{
			return (int)Math.Round(Math.Max(0f, Math.Min(1f, valor)) * 255f);
		}

		/// <summary>
		/// Punto de una parabola de desde a hasta en el instante t (0 a 1), que sube altura por
		/// encima de la recta en la mitad del vuelo.
		/// </summary>
		public static Vector3 Flecha2(Vector3 desde, Vector3 hasta, float altura, float t)
		{
			t = Math.Max(0f, Math.Min(1f, t));
			return desde + (hasta - desde) * t + Vector3.up * (altura * 4f * t * (1f - t));
		}

		/// <summary>Orden de dibujo por altura: lo que esta mas abajo en pantalla se pinta encima.</summary>
		public static int getSortingOrder(float y)
		{
			return 10000 - (int)(y * 100f);
		}

		/// <summary>Orden de dibujo tomando como base los pies del sprite (y menos media altura).</summary>
		public static int getSortingOrderBase(Vector3 posicion, float mediaAltura)
		{
			return getSortingOrder(posicion.y - mediaAltura);
		}

		public static int getSortingOrderBase(Vector3 posicion, tk2dSprite sprite)
		{
			return getSortingOrderBase(posicion, sprite.GetBounds().extents.y);
		}

		/// <summary>
		/// Fraccion (1 al empezar, 0 al acabar) del periodo de inicio a fin que queda en actual.
		/// Fuera del periodo sale de ese rango; un periodo vacio da 0.
		/// </summary>
		public static float PorcentajeTiempoRestante(DateTime inicio, DateTime fin, DateTime actual)
		{
			double total = (fin - inicio).TotalSeconds;
			if (total <= 0)
				return 0f;
			return (float)((fin - actual).TotalSeconds / total);
		}

		/// <summary>Punto del segmento a-b mas cercano a p.</summary>
		public static Vector3 PuntoCercanoEnLinea(Vector3 a, Vector3 b, Vector3 p)
		{
			Vector3 ab = b - a;
			float longitud2 = ab.sqrMagnitude;
			if (longitud2 <= 0f)
				return a;
			Vector3 ap = p - a;
			float t = (ap.x * ab.x + ap.y * ab.y + ap.z * ab.z) / longitud2;
			t = Math.Max(0f, Math.Min(1f, t));
			return a + ab * t;
		}
	}
}
