/*
 * Stages Horus's entrance and actions. After a sound, an explosion clip is activated, and the
 * explosion's animation event reveals Horus with a flash and smoke. Portal opening, walking,
 * idling and timed speech bubbles are run on the Horus animator and the shared UI.
 */
using UnityEngine;
using System.Collections;
using zaltanix.util;

namespace zaltanix.osiris.gameplay
{
	public class HorusVista : zaltanix.util.MonoBehaviour 
	{
		public HorusModelo modelo;

		public ParticleSystem humo;
		public tk2dSpriteAnimator explosion;
		public tk2dSpriteAnimator horus;

		public tk2dSpriteAnimator magiaAbrir;

		public Transform bocadilloHorus;

		void Start () {
			// Any animation event raised by the explosion clip reveals Horus, so the reveal is
			// timed by that clip rather than by code.
			explosion.AnimationEventTriggered =
				delegate(tk2dSpriteAnimator arg1, tk2dSpriteAnimationClip arg2, int arg3) {
					AparecerHorus();
			};

			explosion.gameObject.SetActive(false);
			horus.gameObject.SetActive(false);
		}

		public void Aparecer()
		{
			StartCoroutine(_Aparecer());
		}
		
		/// <summary>
		/// The sound starts 0.1 s before the explosion becomes visible.
		/// </summary>
		IEnumerator _Aparecer()
		{
			AudioCollection._instance.Play("horus_aparece_rayo");
			yield return new WaitForSeconds(.1f);
			explosion.gameObject.SetActive(true);
		}

		protected void AparecerHorus()
		{
			UIGeneral._instance.Flash();
			humo.Play(true);
			horus.gameObject.SetActive(true);
		}

		public void Girar()
		{
			horus.GetComponent<tk2dSprite>().FlipX=!horus.GetComponent<tk2dSprite>().FlipX;
		}

		public void AbrirPortal()
		{
			StartCoroutine(_AbrirPortal());
		}

		/// <summary>
		/// The magic effect and sound start 0.4 s into the opening clip. After 2 more seconds the
		/// effect is hidden and Horus returns to idle, 2.4 s in all.
		/// </summary>
		IEnumerator _AbrirPortal(){
			horus.Play("diosHorus_abrir");
			yield return new WaitForSeconds(.4f);
			magiaAbrir.gameObject.SetActive(true);
			magiaAbrir.GetComponent<tk2dSpriteAnimator>().Play();
			AudioCollection._instance.Play("horus_rayo_portal");
			yield return new WaitForSeconds(2f);
			magiaAbrir.gameObject.SetActive(false);
			horus.Play("diosHorus_reposo");
		}

		public void Andar()
		{
			horus.Play("diosHorus_andar");
		}

		public void Reposo()
		{
			horus.Play("diosHorus_reposo");
		}

		/// <summary>
		/// Each call starts its own 3-second timer that hides the right-hand bubble.
		/// </summary>
		public void Hablar(string mensaje)
		{
			UIGeneral._instance.MostrarBocadilloDerecha(bocadilloHorus.position, mensaje);
			StartCoroutine(OcultarBocadillo());
		}

		IEnumerator OcultarBocadillo()
		{
			yield return new WaitForSeconds(3f);
			UIGeneral._instance.OcultarBocadilloDerecha();
		}

	}
}
