/*
 * Plays the AudioSource on this GameObject, starting it in Start when force is set and only while
 * the global music setting is enabled; CambiaVolumen tweens its volume linearly over one second.
 */
using UnityEngine;

namespace zaltanix.util {
public class MusicController : MonoBehaviour {

	AudioSource musica;

	public bool force;
	public bool playOnAwake = true;
	public float VolumenActual{
		get{
			return musica.volume;
		}
		set{
			musica.volume = value;
		}
	}

	// Use this for initialization
	void Start () {
		musica = GetComponent<AudioSource> ();
		if ( force )
			FadeIn ();
	}

	public void FadeIn(){
		if ( !zaltanix.osiris.almacen.GeneralConfig.MusicaHabilitada ){
			Debug.Log ("LA MUSICA ESTA DESHABILITADA");
			return;
		}

		Debug.Log ("MUSICA ON!");
		musica.Play ();
	}

	public void UpdateVolumen(float v){
		musica.volume = v;
	}

	public void CambiaVolumen(float from, float to){
		// iTween finds UpdateVolumen by name through "onupdate", so renaming it breaks the tween;
		// from 0 to 1 gives volume 0.5 at half a second.
		iTween.ValueTo(gameObject, iTween.Hash("from", from, 
		                                       "to", to,
		                                       "onupdate", "UpdateVolumen",
		                                       "easetype", iTween.EaseType.linear,
		                                       "time", 1f));
	}

	public void FadeOut(){
		musica.Stop ();
	}

	
}
}
