/*
 * Shows the player's gold, lives and nick from a `JugadorModelo`. It plays a flash-and-shake
 * effect when a life is lost.
 */
using UnityEngine;

namespace zaltanix.osiris.gameplay
{
	public class JugadorVista : MonoBehaviour {

		public JugadorModelo modelo;

		public UILabel labelOro;
		public UILabel labelVidas;
		public UILabel labelNick;

		public UISpriteAnimation animacionQuitaVida;
		public TweenPosition animacionQuitaVidaTemblor;

		public void setModelo(JugadorModelo _modelo)
		{
			modelo = _modelo;
			RefrescaAspecto();
		}

		/// <summary>
		/// The null check lets `Start` run before `setModelo`. Gold uses "N0" (digit grouping, no
		/// decimals, separators set by the current culture), and lives are zero-padded, so 7 shows
		/// "07".
		/// </summary>
		public void RefrescaAspecto()
		{
			if (modelo!=null)
			{
				labelOro.text = modelo.oro.ToString("N0");
				labelVidas.text = modelo.vidas.ToString("00");
				labelNick.text = modelo.nick;
			}
		}

		void Start()
		{
			RefrescaAspecto();
		}

		public void QuitaVida()
		{

			animacionQuitaVida.gameObject.SetActive(true);
			// The tween is restarted only when the flash is not already playing, so rapid hits do
			// not stack shakes. The target is the current local position plus (2, 0.75, 0).
			if (!animacionQuitaVida.isPlaying)
			{
				animacionQuitaVida.Reset();

				animacionQuitaVidaTemblor.from = animacionQuitaVidaTemblor.gameObject.transform.localPosition;
				animacionQuitaVidaTemblor.to = animacionQuitaVidaTemblor.gameObject.transform.localPosition - new Vector3(-2f, -.75f, 0);

				animacionQuitaVidaTemblor.ResetToBeginning();
				animacionQuitaVidaTemblor.PlayForward();
			}
		}

	}
}
