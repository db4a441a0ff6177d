namespace zaltanix.osiris
{
	using UnityEngine;

	/// <summary>
	/// Clase utilizada para mostrar iconos que vuelan hacia un punto y explotan al llegar
	/// </summary>
	public class IconoVolador : zaltanix.util.MonoBehaviour
	{
		public UISprite sprite;
		public TweenAlpha startTween;
		public TweenScale scaleTween;
		public TweenPosition flotaTween;
		public ParticleSystem particulas;

		public delegate void OnEndEvent();

		protected Vector3 target;
		protected OnEndEvent eventoTerminar;
		protected bool apareciendo = true;

		/// <summary>
		/// Lanza la animación
		/// </summary>
		/// <param name="spriteName">Nombre del sprite</param>
		/// <param name="destino">Destino</param>
		/// <param name="evento">Evento a mandar cuando termine</param>
		public void Play(string spriteName, Vector3 destino, OnEndEvent evento)
		{
			// The callback is stored before any tween starts, so it is set by the time FinVolar
			// runs.
			this.eventoTerminar = evento;
			this.sprite.spriteName = spriteName;
			this.apareciendo = true;
			this.target = destino;
			// Each tween is started forward and then reset to its beginning, so a reused icon
			// replays from the start.
			this.startTween.PlayForward();
			this.startTween.ResetToBeginning();
			this.flotaTween.PlayForward();
			this.flotaTween.ResetToBeginning();
			this.scaleTween.PlayForward();
			this.scaleTween.ResetToBeginning();
		}

		/// <summary>
		/// Avisa el final de haber aparecido
		/// </summary>
		public void FinAparecer()
		{
			// FinAparecer runs at both ends of the alpha tween. After appearing it only clears the
			// flag; after the reverse at the end it destroys the object.
			if (!apareciendo)
			{
				Destroy(this.gameObject);
			}
			else
			{
				apareciendo = false;
			}
		}
		
		/// <summary>
		/// Avisa el final de flotar
		/// </summary>
		public void FinFlotar()
		{
			// This ignores timescale so the flight still runs while gameplay is paused; the
			// half-second flight calls FinVolar by name on arrival.
			iTween.MoveTo(this.gameObject, iTween.Hash(
				"ignoretimescale", true,
				"position", target,
				"time", 0.5f,
				"easetype", iTween.EaseType.easeInOutQuad,
				"oncomplete", "FinVolar"));
		}

		/// <summary>
		/// avisa el final de volar
		/// </summary>
		public void FinVolar()
		{
			// This clears the flag so the reversed alpha tween's FinAparecer destroys the icon
			// instead of just clearing it.
			apareciendo = false;
			this.startTween.PlayReverse();
			this.scaleTween.PlayReverse();
			this.particulas.Play(true);
			// The end event fires as the burst starts, not when the object is destroyed.
			if (eventoTerminar != null) eventoTerminar();
		}
	}
}
