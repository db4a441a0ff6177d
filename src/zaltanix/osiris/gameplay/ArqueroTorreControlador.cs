/*
 * Animates a tower's archer sprite. Despierta or DespiertaOscuro pick the clip name prefixes and
 * start idling; LanzaFlecha plays the shoot clip facing the target, then returns to idle. Clip
 * names are prefix plus level: level 2 idle gives "soldadoArquero_reposo_nivel_2".
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using zaltanix.util;

namespace zaltanix.osiris.gameplay
{
	public class ArqueroTorreControlador : zaltanix.util.MonoBehaviour 
	{
		public tk2dSpriteAnimator animacion;
		public tk2dSprite sprite;
		
		public int nivel = 1;
		
		public string animacion_disparar = "soldadoArquero_disparar_nivel_";
		public string animacion_reposo = "soldadoArquero_reposo_nivel_";
		
		public void Despierta(int _nivel)
		{
			nivel = _nivel;
			animacion_disparar = "soldadoArquero_disparar_nivel_";
			animacion_reposo = "soldadoArquero_reposo_nivel_";
			StartCoroutine("PonerReposo");
		}
		
		public void DespiertaOscuro(int _nivel)
		{
			nivel = _nivel;
			animacion_disparar = "esqueletoArquero_disparar_nivel_";
			animacion_reposo = "esqueletoArquero_reposo_nivel_";
			StartCoroutine("PonerReposo");
		}
		
		public void LanzaFlecha(Vector3 destino)
		{
			// Stops the running idle loop so its flips cannot override the shot. Restarting it
			// plays idle 0.5 s later.
			StopCoroutine("PonerReposo");
			animacion.Play(animacion_disparar + nivel.ToString());
			
			
			if(destino.x < transform.position.x)
			{
				sprite.FlipX = true;
			}
			else
			{
				sprite.FlipX = false;
			}
			
			StartCoroutine("PonerReposo");
		}
		
		IEnumerator PonerReposo()
		{
			yield return new WaitForSeconds(0.5f);
			animacion.Play(animacion_reposo + nivel.ToString());
			while(true)
			{
				// Each pass flips the sprite twice, so it glances away briefly and then faces its
				// previous side again.
				yield return new WaitForSeconds(Random.Range(1.5f,4.5f));
				sprite.FlipX = ! sprite.FlipX;
				yield return new WaitForSeconds(Random.Range(0.2f,1.6f));
				sprite.FlipX = ! sprite.FlipX;
			}
		}

	}
}
