/*
 * Shows a destructible building through its health bar, its normal and destroyed looks, and
 * several particle systems. `vidaInicial` is captured at Start, so later life values become a
 * fraction for the bar. Subclasses can override `Golepado` to add to the hit reaction.
 */
using UnityEngine;
using zaltanix.util;

namespace zaltanix.osiris.gameplay
{
	/// <summary>
	/// Vista de edificio destruible. 
	/// Actua de templete con los tweens, 
	/// definir en heredadas para personalizar en otra clase de modelo.
	/// </summary>
	public class EdificioDestruibleVista : zaltanix.util.MonoBehaviour {

		public EdificioDestruibleModelo modelo;
	
		public tk2dClippedSprite barraVida;

		public GameObject aspectoNormal;
		public GameObject aspectoDestruido;

		public ParticleSystem particulas;
		public ParticleSystem particulasFinal;
		public ParticleSystem particulasConstruir;

		public TweenScale escalado;
		public SpriteTweenAlpha animacionTap;

		protected bool ejecutandoAnimacion;

		/// <summary>
		/// The life at Start is taken as the full-bar reference for every later `Refrescar`.
		/// </summary>
		int vidaInicial;

		void Start(){
			vidaInicial = modelo.vida;
		}

		public void Refrescar()
		{
			// The cast to float avoids integer division. For example, 30 of 120 life clips the bar
			// to a width of 0.25.
			barraVida.ClipRect = new Rect(0,0,((float)modelo.vida)/vidaInicial,1);
		}

		public void Destruir()
		{
			particulasFinal.Play(true);

			aspectoNormal.SetActive(false);
			aspectoDestruido.SetActive(true);

			barraVida.gameObject.SetActive(false);
		}

		/// <summary>
		/// Shows the bar and then rebuilds. Refreshing last makes the bar reflect the model's life
		/// at that moment.
		/// </summary>
		public void Resucitar()
		{
			barraVida.gameObject.SetActive(true);
			Construir();
			Refrescar();
		}

		public void Construir()
		{
			particulasConstruir.Play(true);

			aspectoNormal.SetActive(true);
			aspectoDestruido.SetActive(false);

		
			// The tap animation is optional and plays only when it exists and its object is
			// active.
			if (animacionTap!=null && animacionTap.gameObject.activeSelf)
			{
				animacionTap.PlayForward();
			}
		}

		/// <summary>
		/// `ejecutandoAnimacion` stays set until `FinAnimacion` is called, so hits in between do
		/// not restart the particles or the scale tween.
		/// </summary>
		public virtual void Golepado()
		{
			
			if (!ejecutandoAnimacion)
			{
				ejecutandoAnimacion = true;
				particulas.Play(true);
				escalado.ResetToBeginning();
				escalado.PlayForward();
			}

		}

		public void FinAnimacion()
		{
			ejecutandoAnimacion = false;
		}


	}
}
