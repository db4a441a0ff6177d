/*
 * Plays a decorative soldier: idle from a random frame, then on Morir a death clip with a random
 * flip, followed by a fade-out tween after 0.1 s.
 */
using UnityEngine;
using System.Collections;
using zaltanix.osiris.gameplay;
using zaltanix.util;

namespace zaltanix.osiris.gameplay
{
	public class SoldadoDummyControlador : zaltanix.util.MonoBehaviour
	{
		public tk2dSpriteAnimator animacion;
		public string personaje;
		public SpriteTweenAlpha tween;
		public int nivel = 1;


		void Start()
		{
			// Clip names join personaje, "_reposo_nivel_" or "_morir_nivel_", and nivel.
			animacion.Play(personaje+"_reposo_nivel_"+nivel);
			// The random start frame, 0 to 24, keeps several soldiers out of step.
			animacion.SetFrame(Random.Range(0,25));
		}

		public void Morir()
		{
			// The integer Range gives 0 to 99, so only 51 to 99 flip, which is 49 chances in 100.
			if (Random.Range(0,100)>50)
				animacion.GetComponent<tk2dSprite>().FlipX = true;
			else
				animacion.GetComponent<tk2dSprite>().FlipX = false;

			animacion.Play(personaje+"_morir_nivel_"+nivel);
			StartCoroutine(Desaparecer());
		}

		IEnumerator Desaparecer()
		{
			yield return new WaitForSeconds(0.1f);
			tween.PlayForward();
		}
	}
}
