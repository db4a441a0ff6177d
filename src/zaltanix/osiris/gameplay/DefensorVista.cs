/*
 * Animates one defender from its model. Clip names are built from the model's animation prefix,
 * the action and its level. Its health bar is clipped to the current life fraction. `setLuchando`
 * switches `Update` from facing the direction of movement to facing the target. `Update` also
 * keeps the sprite and its health bar drawn in depth order by screen height.
 */
using UnityEngine;
using zaltanix.util;
using System;

namespace zaltanix.osiris.gameplay
{
	public class DefensorVista : zaltanix.util.MonoBehaviour
	{
		protected DefensorModelo modelo;
		public tk2dSprite spriteAspecto;
		public tk2dSpriteAnimator sprite;

		public tk2dClippedSprite barraVida;
		public tk2dSprite barraVidaFondo;

		protected bool luchando;
		protected GameObject objetivo;

		protected Vector3 lastPos = Vector3.zero;

		/// <summary>
		/// Storing the model and then refreshing the view resets the clip to idle and redraws the
		/// bar.
		/// </summary>
		public void setModelo(DefensorModelo _modelo)
		{
			modelo = _modelo;
			RefrescarVista();
		}

		public void RefrescarVista()
		{
			Parar();
			RefrescarVida();
		}

		/// <summary>
		/// Walking also clears the fight state, so `Update` goes back to facing the direction of
		/// movement.
		/// </summary>
		public void Andar()
		{
			sprite.Play(modelo.animacion+"_andar_nivel_"+modelo.nivel);
			setLuchando(null);
		}

		public void Parar()
		{
			sprite.Play(modelo.animacion+"_reposo_nivel_"+modelo.nivel);
		}

		public void RefrescarVida()
		{
			barraVida.ClipRect = new Rect(0,0,modelo.vida/modelo.vidaInicial,1);
		}

		public void Atacar()
		{
			sprite.Play(modelo.animacion+"_atacar_nivel_"+modelo.nivel);
		
			// `Random.Range` with int bounds excludes the upper one, so this picks sound 1 to 4.
			// `Morir` picks 1 to 3.
			AudioCollection._instance.Play("fightlvl1-"+UnityEngine.Random.Range(1,5), transform.position);
		}

		public void Morir()
		{
			barraVida.gameObject.SetActive(false);
			sprite.Play(modelo.animacion+"_morir_nivel_"+modelo.nivel);
		
			AudioCollection._instance.Play("humandead"+UnityEngine.Random.Range(1,4));
		}

		public void Resucitar()
		{
			barraVida.gameObject.SetActive(true);
		}

		/// <summary>
		/// Passing null only clears `luchando`; the previous `objetivo` is kept but no longer read.
		/// </summary>
		public void setLuchando(GameObject objetivo)
		{
			if (objetivo==null)
			{
				luchando = false;
			}
			else
			{
				this.objetivo = objetivo;
				luchando = true;
			}
		}

		void Update()
		{
			if (!luchando)
			{
				// A zero `lastPos` counts as "no previous position", so the first frame does not
				// flip. Equal x leaves the flip unchanged.
				if (lastPos!=Vector3.zero)
				{
					if (lastPos.x<transform.position.x)
					{
						spriteAspecto.FlipX=false;
					}
					else if (lastPos.x>transform.position.x)
					{
						spriteAspecto.FlipX=true;
					}
				}
				lastPos = transform.position;
			}
			else{
				// Faces the target while fighting: a target to the left flips the sprite.
				if (objetivo.transform.position.x<transform.position.x)
				{
					spriteAspecto.FlipX=true;
				}
				else
				{
					spriteAspecto.FlipX = false;
				}
			}

			// The sort order comes from the sprite's bottom edge, so lower sprites draw in front.
			// For example, y = 2 with a half-height of 0.5 gives 10000 − 150 = 9850. The bar
			// background and the bar sit 1 and 2 above it.
			spriteAspecto.SortingOrder = 10000 - (int)((transform.position.y - spriteAspecto.GetBounds().extents.y) *100);
			barraVidaFondo.SortingOrder=spriteAspecto.SortingOrder+1;
			barraVida.SortingOrder=spriteAspecto.SortingOrder+2;
		}
	}
}
