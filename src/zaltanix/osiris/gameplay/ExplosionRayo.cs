/*
 * Keeps the explosion animator hidden until Aparecer shows it after 0.1 s; any animation event
 * then flashes the screen and plays the smoke particles with their children.
 */
using UnityEngine;
using System.Collections;

namespace zaltanix.osiris.gameplay
{
	public class ExplosionRayo : MonoBehaviour
	{
		public tk2dSpriteAnimator explosion;
		public ParticleSystem humo;

		void Start()
		{
			explosion.AnimationEventTriggered = (arg1, arg2, arg3) => ExplosionParticulas();
			explosion.gameObject.SetActive(false);
		}

		public void Aparecer()
		{
			StartCoroutine(_Aparecer());
		}

		private IEnumerator _Aparecer()
		{
			yield return new WaitForSeconds(0.1f);
			explosion.gameObject.SetActive(true);
		}

		protected void ExplosionParticulas()
		{
			UIGeneral._instance.Flash();
			humo.Play(true);
		}
	}
}
