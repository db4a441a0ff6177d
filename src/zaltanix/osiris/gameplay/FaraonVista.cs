/*
 * Animates the pharaoh from its model. Clip names are built as the skin prefix, the pharaoh number
 * and the action. One-shot clips are polled until they stop, and then "FinAnimacion" is sent to
 * the same GameObject. The exit walk moves the pharaoh from the model's start point to its end
 * point. The speech bubble waits for the same walking time before it shows.
 */
using UnityEngine;
using System.Collections;
using zaltanix.util;

namespace zaltanix.osiris.gameplay
{
	public class FaraonVista : zaltanix.util.MonoBehaviour {

		public FaraonModelo modelo;
		public tk2dSpriteAnimator sprite;

		/// <summary>
		/// For example, prefix "p", number 2 and "andar" give "p_2_andar".
		/// </summary>
		protected string getAnimacion(string anm)
		{
			return modelo.skinPrefix+"_"+modelo.faraonNumero+"_"+anm;
		}

		/// <summary>
		/// Returns the full clip name so `EsperaAnimacion` can poll the exact clip that was
		/// started.
		/// </summary>
		protected string Play(string animacion)
		{
			string animSkin = getAnimacion(animacion);
			sprite.Play(animSkin);
			return animSkin;
		}

		void Start()
		{
			transform.position = modelo.salida.transform.position;
		}

		public void AnimacionSalida()
		{
			transform.position = modelo.salida.transform.position;
			Andar();
			// The move is linear over `tiempoAndando`, and "FinAnimacion" is its completion
			// callback, as in `EsperaAnimacion`.
			iTween.MoveTo(gameObject, iTween.Hash(
				"position",modelo.llegada.transform.position,
				"easetype",iTween.EaseType.linear,
				"time",modelo.tiempoAndando,
				"oncomplete","FinAnimacion"));
		}
		
		public void MostrarMensaje(string mensaje)
		{
			StartCoroutine(EsperaBocadillo(mensaje));
		}
		
		/// <summary>
		/// The bubble appears after `tiempoAndando`, on the side the model chooses. It is hidden on
		/// the same side 3 seconds later.
		/// </summary>
		IEnumerator EsperaBocadillo(string mensaje)
		{
			
			yield return new WaitForSeconds(modelo.tiempoAndando);
			if (modelo.ladoBocadillo == FaraonModelo.faraonBocadilloLado.izquierda)
			{
				UIGeneral._instance.MostrarBocadilloIzquierda(modelo.posicionBocadillo.transform.position, mensaje);
			}else{
				UIGeneral._instance.MostrarBocadilloDerecha(modelo.posicionBocadillo.transform.position, mensaje);
			}
			yield return new WaitForSeconds(3f);
			
			if (modelo.ladoBocadillo == FaraonModelo.faraonBocadilloLado.izquierda)
			{
				UIGeneral._instance.OcultarBocadilloIzquierda();
			}else{
				UIGeneral._instance.OcultarBocadilloDerecha();
			}
		}

		public void Reposo()
		{
			Play("reposo");
		}

		public void Herido()
		{
			StartCoroutine(EsperaAnimacion(Play("herir")));
		}

		public void Andar()
		{
			Play("andar");
		}

		public void Perder()
		{
			Play("perder");
		}

		/// <summary>
		/// A non-final win plays once and reports "FinAnimacion" when done. A final win loops and
		/// sends no callback.
		/// </summary>
		public void Ganar(bool definitivo)
		{
			if (!definitivo)
			{
				StartCoroutine(EsperaAnimacion(Play("ganar")));
			}
			else
			{
				Play("ganar_loop");
			}

		}

		public void Magia()
		{
			StartCoroutine(EsperaAnimacion(Play("magia")));
		}


		public void Invocar()
		{
			Play("invocar");
		}

		public void InvocarVolver()
		{
			Play("invocar_volver");
		}
		
		/// <summary>
		/// Checks every 0.1 s, so the callback arrives up to about 0.1 s after the clip ends.
		/// </summary>
		IEnumerator EsperaAnimacion(string animacion)
		{
			while(sprite.IsPlaying(animacion))
			{
				yield return new WaitForSeconds(0.1f);
			}
			
			gameObject.SendMessage("FinAnimacion");
		}

	}
}
