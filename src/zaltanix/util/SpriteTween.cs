using UnityEngine;

namespace zaltanix.util
{
	/// <summary>
	/// Base de las animaciones de los sprites de 2D Toolkit, al estilo de los tweens de NGUI:
	/// mientras el componente esta activo avanza un factor de 0 (desde) a 1 (hasta) en duracion
	/// segundos. PlayForward lo lleva hacia hasta y PlayReverse hacia desde, siguiendo desde donde
	/// este; con estilo Una se desactiva al llegar, y si se vuelve a lanzar hacia donde ya llego
	/// empieza de nuevo desde su principio.
	/// </summary>
	public abstract class SpriteTween : MonoBehaviour
	{
		public enum Estilo
		{
			Una,
			Bucle,
			PingPong
		}

		public float duracion = 1f;
		public Estilo estilo = Estilo.Una;

		protected float factor;
		private float sentido = 1f;

		public void PlayForward()
		{
			Play(1f);
		}

		public void PlayReverse()
		{
			Play(-1f);
		}

		private void Play(float nuevoSentido)
		{
			if (estilo == Estilo.Una && factor == (nuevoSentido > 0f ? 1f : 0f))
				factor = 1f - factor;
			sentido = nuevoSentido;
			enabled = true;
		}

		void Update()
		{
			if (!enabled)
				return;

			factor += (duracion > 0f) ? sentido * Time.deltaTime / duracion : sentido;

			if (factor > 1f || factor < 0f)
			{
				switch (estilo)
				{
				case Estilo.Bucle:
					factor -= Mathf.Floor(factor);
					break;
				case Estilo.PingPong:
					factor = (factor > 1f) ? 2f - factor : -factor;
					sentido = -sentido;
					break;
				default:
					factor = (factor > 1f) ? 1f : 0f;
					Aplicar(factor);
					enabled = false;
					return;
				}
			}
			Aplicar(factor);
		}

		/// <summary>Pone el aspecto que corresponde al factor (0 = desde, 1 = hasta).</summary>
		protected abstract void Aplicar(float factor);
	}
}
