/*
 * Small reusable view actions for sequenced scripts. Each action returns the seconds a caller
 * should wait before the next step: the fade tween's length for the fades, 0 for the instant
 * changes, and 1.2 for the hesitation.
 */
using UnityEngine;
using System.Collections;

namespace zaltanix.util
{
	/// <summary>
	/// Comportamiento de Vista. 
	/// Tareas repetitivas en un contexto de aspecto en la aplicacion.
	/// </summary>
	public class ComportamientoVista : MonoBehaviour {

		public tk2dSprite sprite;
		public tk2dSpriteAnimator animacion;
		public SpriteTweenAlpha animacionAlpha;

		public float FadeIn(){
			animacionAlpha.PlayForward();
			return animacionAlpha.duracion;
		}

		public float FadeOut(){
			animacionAlpha.PlayReverse();
			return animacionAlpha.duracion;
		}
		
		public float CambiarAnimacion(string nueva){
			animacion.Play(nueva);
			return 0f;
		}
		
		/// <summary>
		/// Changes the sorting layer by name together with the order inside that layer.
		/// </summary>
		public float CambiarLayer(string layer, int sorter){
			sprite.renderer.sortingLayerName = layer;
			sprite.SortingOrder = sorter;
			return 0f;
		}
		
		public float FlipIzquierda(){
			sprite.FlipX=true;
			return 0f;
		}
		public float FlipDerecha(){
			sprite.FlipX=false;
			return 0f;
		}
		
		/// <summary>
		/// Returns 1.2, the sum of the coroutine's waits (0.1 + 0.4 + 0.3 + 0.4). The sprite ends
		/// facing right.
		/// </summary>
		public float Dudar(){
			StartCoroutine(_Dudar());
			return 1.2f;
		}
		
		IEnumerator _Dudar(){
			FlipDerecha();
			yield return new WaitForSeconds(0.1f);
			FlipIzquierda();
			yield return new WaitForSeconds(0.4f);
			FlipDerecha();
			yield return new WaitForSeconds(0.3f);
			FlipIzquierda();
			yield return new WaitForSeconds(0.4f);
			FlipDerecha();
		}

	}
}
