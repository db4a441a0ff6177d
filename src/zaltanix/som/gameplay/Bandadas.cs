/*
 * Loops a flock animation: after a random delay, it shows each sprite in turn, fades it in and
 * moves it along a randomly chosen iTween path, then hides all of them. The cycle repeats forever.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using zaltanix.util;

namespace zaltanix.som.gameplay
{
	public class Bandadas : zaltanix.util.MonoBehaviour 
	{
		public tk2dSprite[] elementos;
		public string prefijoCaminos;
		public int numeroCaminos;
		public float esperaInicial;
		public float tiempoEntreElementos;
		public float tiempoRecorrido;
		
		// Use this for initialization
		void Start () 
		{
			OcultarTodo();
			StartCoroutine( Bandada());
		}
		
		void OcultarTodo()
		{
			foreach(tk2dSprite sprite in elementos)
			{
				sprite.gameObject.SetActive(false);
			}
		}
		
		IEnumerator Bandada()
		{
			while(true)
			{
				yield return new WaitForSeconds(Random.Range(esperaInicial/2f, esperaInicial));
				
				foreach(tk2dSprite sprite in elementos)
				{
					sprite.gameObject.SetActive(true);
					sprite.GetComponent<SpriteTweenAlpha>().PlayForward();
					// Path names are prefix plus a random index, so numeroCaminos 3 picks
					// prefijoCaminos0 to prefijoCaminos2. iTween sends "PlayReverse" and
					// "UpdatePath" as messages to the moving element, so that element must handle
					// them.
					iTween.MoveTo(sprite.gameObject, iTween.Hash(
						"path", iTweenPath.GetPath(prefijoCaminos + Random.Range(0, numeroCaminos)), "time", Random.Range(tiempoRecorrido * 0.75f, tiempoRecorrido), "easetype", iTween.EaseType.linear, 
						"oncomplete", "PlayReverse",  "movetopath", true,
						"onupdate", "UpdatePath"));
					
					yield return new WaitForSeconds(Random.Range(tiempoEntreElementos/10f, tiempoEntreElementos));
				}
				
				// Each move lasts at most tiempoRecorrido, so the last element has arrived before
				// everything is hidden.
				yield return new WaitForSeconds(tiempoRecorrido);
				
				OcultarTodo();
			}
		}
	}
}
