/*
 * Drives the on-screen side of one pooled combat unit from its UnidadModelo: animation clips,
 * health bar, selection marker, draw order, particles and status effects such as electrocution,
 * burning, freezing, speed and armor. Animation clips are looked up by name, built from the
 * model's animacion prefix, an action and the model's nivelActual, for example
 * "<prefix>_andar_nivel_2". setModelo must run before anything that reads modelo, and it resets
 * per-use state so a pooled object can be reused. Death runs through the SecuenciaMorir coroutine,
 * which ends by calling Resetear on the UnidadControlador and returning the object to
 * GameObjectPool.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using zaltanix.osiris.almacen;
using zaltanix.util;
using zaltanix.osiris.gameplay;


namespace zaltanix.osiris.gameplay
{
	public class UnidadVista : zaltanix.util.MonoBehaviour
	{
		public UnidadModelo modelo;

		public tk2dSpriteAnimator animacion;

		public tk2dSprite sprite;
		public tk2dClippedSprite barraVida;
		public tk2dSprite barraVidaFondo;

		//SeleccionarUnidad
		public tk2dSprite selector;
		public TweenScale animacionSeleccion;

		//Particulas
		public ParticleSystem[] particulas;
		public tk2dSpriteAnimator electrocucion;
		public tk2dSpriteAnimator quemado;
		public tk2dSpriteAnimator congelar;

		//Velocidad
		public ParticleSystem velocidad;
		public bool kamikazoAutoDestruccion = false;

		//Osiris Swarms
		public SpriteTweenScale armaduraOsiris;
		public ParticleSystem particulasArmaduraOsiris;


		protected float alturaSprite = -1;
		public Vector3 lastPosition = Vector3.zero;

		/// <summary>
		/// Clears lastPosition and the self-destruct flag left from a previous use, then starts the
		/// portal-entry tweens and the walk clip.
		/// </summary>
		public void setModelo(UnidadModelo _modelo)
		{
			lastPosition = Vector3.zero;
			kamikazoAutoDestruccion = false;

			modelo = _modelo;
			RefrescaVista ();
			EntraPortal ();
			Andar ();
			
			barraVida.gameObject.SetActive(true);

			// Bounds extents are half-sizes, so the bar sits one full sprite height above the
			// unit's origin.
			barraVida.gameObject.transform.localPosition=new Vector3(0,sprite.GetBounds().extents.y*2,0);

			selector.gameObject.SetActive(false);

			alturaSprite = sprite.GetBounds ().extents.y;

            // Resumes the animator, which Congelar may have left paused during an earlier use.
            animacion.Resume();
		}

		public void Andar()
		{
			animacion.Play(modelo.animacion+"_andar_nivel_"+modelo.nivelActual);
		}
		public void Curar()
		{
			animacion.Play(modelo.animacion+"_curar_nivel_"+modelo.nivelActual);
		}
		public void Curado()
		{
            MostrarParticulas(1);
		}
		public void Atacar()
		{
			animacion.Play(modelo.animacion+"_atacar_nivel_"+modelo.nivelActual);

            // Kamikaze units hide the health bar as soon as they attack.
            if (modelo.kamikaze)
            {
                barraVida.gameObject.SetActive(false);
            }
		}
		public void Reposo()
		{
			animacion.Play(modelo.animacion+"_reposo_nivel_"+modelo.nivelActual);
		}

		public void Morir()
		{

			barraVida.gameObject.SetActive(false);


			animacion.Play(modelo.animacion+"_morir_nivel_"+modelo.nivelActual);

            // Kamikaze units skip both the death sequence and the death sound here;
            // LanzarSecuenciaMorir can start the sequence separately.
            if (!modelo.kamikaze)
            {
                StartCoroutine(SecuenciaMorir());

                if (GameplayController.Comenzado)
                {
                    // Integer Random.Range excludes its upper bound, so one of the variants 1 to 3
                    // is tried, falling back to the base sound name when that variant does not
                    // exist.
                    string sonido = modelo.sonidoAlMorir + UnityEngine.Random.Range(1, 4);
                    if (!AudioCollection._instance.ExistsSound(sonido))
                    {
                        sonido = modelo.sonidoAlMorir;
                    }
                    AudioCollection._instance.Play(sonido);
                }
            }
		}

		public void Seleccionar()
		{
			selector.gameObject.SetActive(true);
			((SpriteTweenAlpha)selector.GetComponent<SpriteTweenAlpha>()).PlayForward();
			this.animacionSeleccion.ResetToBeginning ();
			this.animacionSeleccion.PlayForward ();
		}

		public void Deseleccionar()
		{
			((SpriteTweenAlpha)selector.GetComponent<SpriteTweenAlpha>()).PlayReverse();
		}

		public void LanzarSecuenciaMorir()
		{
			StartCoroutine (SecuenciaMorir ());
		}

		private IEnumerator SecuenciaMorir()
		{
			// Cancels any LeanTween still running on this object before it is faded and pooled.
			LeanTween.cancel (this.gameObject);


            UIGeneral._instance.OcultaInfoUnidad(GetComponent<UnidadControlador>());

            if (!modelo.kamikaze)
            {
                // Waits one second, then fades out over the alpha tween's own duration before
                // resetting and pooling.
                yield return new WaitForSeconds(1);

                GetComponent<zaltanix.util.SpriteTweenAlpha>().PlayReverse();
                yield return new WaitForSeconds(GetComponent<zaltanix.util.SpriteTweenAlpha>().duracion);

                GetComponent<UnidadControlador>().Resetear();

                GameObjectPool._instance.unloadObject(this.gameObject);


            }
            else
            {
                Debug.Log(transform.position);

                // Facing picks the direction: a flipped sprite shifts 3.5 units toward negative x
                // and turns to 90 degrees, an unflipped one shifts toward positive x and turns to
                // -90. The shift only happens when kamikazoAutoDestruccion is set.
                if (sprite.FlipX)
                {

                    if (this.kamikazoAutoDestruccion)
                    {
                        transform.position += new Vector3(-3.5f, 0, 0);
                    }

                    transform.eulerAngles = new Vector3(0, 0, 90);
                }
                else
                {
                    if (this.kamikazoAutoDestruccion)
                    {
                        transform.position += new Vector3(3.5f, 0, 0);
                    }
                    transform.eulerAngles = new Vector3(0, 0, -90);
                }

                
                animacion.Play(modelo.kamikazeExplosion);
                AudioCollection._instance.Play("rocket_impact");



                // Waits the explosion clip's length, its frame count divided by its fps.
                yield return new WaitForSeconds(animacion.CurrentClip.frames.Length / animacion.CurrentClip.fps);

                Debug.Log(transform.position);

                GetComponent<zaltanix.util.SpriteTweenAlpha>().PlayReverse();
                yield return new WaitForSeconds(1);

                // Rotation is restored before pooling so the reused object starts upright.
                transform.eulerAngles = new Vector3(0, 0, 0);

                GetComponent<UnidadControlador>().Resetear();

                GameObjectPool._instance.unloadObject(this.gameObject);
            }
		}

		public void RefrescaVista()
		{
			// Returns without change when no model is set yet or no UIGeneral exists.
			if (modelo == null || UIGeneral._instance == null)
				return;
			
			// The bar is clipped horizontally to the health fraction: 30 of 120 health shows a
			// quarter of the bar.
			barraVida.ClipRect = new Rect(0,0,modelo.vida / modelo.vidaInicial,1);

			UIGeneral._instance.ActualizaInfoUnidad(GetComponent<UnidadControlador>());
		}

		public void ReseteaEscala()
		{
			transform.localScale = new Vector3 (1,1,1);
		}

		public void FlipHorizontal(bool flip)
		{
			sprite.FlipX = flip;
		}

		public void UpdateSortingOrder()
		{
			int orden = MathExtra.getSortingOrderBase(this.transform.position,alturaSprite);

			// Layers around the unit's base order: the selector sits one below the sprite, the bar
			// background one above it and the bar two above it.
			sprite.renderer.sortingOrder = orden;
			barraVida.renderer.sortingOrder = orden+2;
			barraVidaFondo.renderer.sortingOrder = orden+1;
			selector.renderer.sortingOrder = orden-1;


            // Skips re-aiming the speed particles on the first call after a reset (lastPosition is
            // zero) and while the unit has not moved. Otherwise it points them along the angle
            // between the current and last positions.
            if ((lastPosition != Vector3.zero) && (lastPosition != transform.position))
			{
                float angulo = zaltanix.util.MathExtra._Angle2D(this.transform.position, lastPosition);
                velocidad.transform.eulerAngles = new Vector3(angulo, 90, -90);
            }
            
            lastPosition = this.transform.position;
		}

		public void SetFlipped(bool value)
		{
			sprite.FlipX = value;
			// Zeroing lastPosition makes the next UpdateSortingOrder skip re-aiming the speed
			// particles.
			this.lastPosition = Vector3.zero;
		}

		public void EntraPortal()
		{
			GetComponent<SpriteTweenAlpha>().PlayReverse ();
			GetComponent<SpriteTweenScale>().PlayReverse ();
		}

		public void SalePortal()
		{
			GetComponent<SpriteTweenAlpha>().PlayForward ();
			GetComponent<SpriteTweenScale>().PlayForward ();
		}

		public void FuerzaVisible()
		{
			// The tweens are disabled first so they cannot overwrite the full color and scale set
			// right after.
			GetComponent<SpriteTweenAlpha>().enabled=false;
			GetComponent<SpriteTweenScale>().enabled=false;	
			sprite.color = new Color(1,1,1,1);
			sprite.scale = new Vector3(1,1,1);
		}

      
		//PARTICULAS
		public void PararParticulas()
		{
			foreach (ParticleSystem particula in particulas) {
				if (!particula.isStopped) {
					// Clear before Stop removes particles already alive instead of letting them
					// finish.
					particula.Clear ();
					particula.Stop ();
				}
			}
			particulasArmaduraOsiris.Stop ();
            velocidad.Stop();
		}
		public void MostrarParticulas(int i)
		{
			if (i < particulas.Length) {
				particulas [i].Play();
			}
		}

		public void PararParticulas(int i,bool clear=false)
		{
			if(!particulas[i].isStopped)
			{
				if(clear)particulas[i].Clear();
				particulas[i].Stop();
			}

		}
		
		public void Electrocutar()
		{
			electrocucion.gameObject.SetActive(true);
			electrocucion.gameObject.GetComponent<tk2dSprite>().SortingOrder = sprite.SortingOrder+100;
			// Places the effect's centre at the unit's half-height scaled by ajusteAltura, minus
			// the effect's own half-height.
			electrocucion.transform.localPosition=new Vector3(0,((sprite.GetUntrimmedBounds().extents.y*modelo.ajusteAltura)-electrocucion.gameObject.GetComponent<tk2dSprite>().GetUntrimmedBounds().extents.y),0);
			electrocucion.Play();
		}


		public void Quemar(bool activar)
		{
			quemado.gameObject.GetComponent<tk2dSprite>().SortingOrder = sprite.SortingOrder+100;
			quemado.gameObject.SetActive(activar);
			quemado.transform.localPosition=new Vector3(0,sprite.GetUntrimmedBounds().extents.y*modelo.ajusteAltura,0);
			if(activar)quemado.Play();
		}

		public void Congelar()
		{
			// Stopping a pending EsperarFinExplosionHielo keeps an earlier thaw from hiding this
			// new freeze effect when its wait ends.
			StopCoroutine("EsperarFinExplosionHielo");
			Debug.Log("CONGELAR!");
			congelar.gameObject.GetComponent<tk2dSprite>().SortingOrder = sprite.SortingOrder+50;
			congelar.gameObject.SetActive(true);

			Color color = congelar.gameObject.GetComponent<tk2dSprite>().color;

			// Alpha is set back to 1 while the current color channels are kept.
			congelar.gameObject.GetComponent<tk2dSprite>().color = new Color(color.r,color.g,color.b,1);

			if(modelo.voladora){
				this.congelar.Play("magia_congelar_aereo");
				this.congelar.transform.localPosition=new Vector3(0,(this.sprite.GetUntrimmedBounds().extents.y*modelo.ajusteAltura),0);
			}else{
				this.congelar.Play("magia_congelar_terrestre");
				this.congelar.transform.localPosition = new Vector3 (0, -0.357668f, 0);
			}
			

			// Pausing the unit's animator freezes it until Descongelar resumes it.
			this.animacion.Pause();
		}
		public void Descongelar()
		{
            this.animacion.Resume();

			if(modelo.voladora){
				this.congelar.Play("magia_congelar_aereo_explosion");
			}else{
				this.congelar.Play("magia_congelar_terrestre_explosion");
			}

			// Started by name so that StopCoroutine("EsperarFinExplosionHielo") in Congelar can
			// stop it; Unity stops string-started coroutines only by name.
			StartCoroutine("EsperarFinExplosionHielo");
		}
		private IEnumerator EsperarFinExplosionHielo(){
			// Waits for the thaw explosion clip's length before hiding the freeze effect.
			yield return new WaitForSeconds(congelar.CurrentClip.frames.Length/congelar.CurrentClip.fps);
            congelar.gameObject.SetActive(false);
		}

        public void IniciarVelocidad()
        {
            this.velocidad.Play(true);
        }

        public void DetenerVelocidad()
        {
            this.velocidad.Stop();
        }

        public void PonerArmadura()
        {
            armaduraOsiris.PlayForward();
            particulasArmaduraOsiris.Play(true);
        }

        public void QuitarArmadura()
        {
            // The armor tween is reversed only when the sprite's x scale is not 1; the armor
            // particles are stopped either way.
            if (sprite.scale.x != 1)
            {
                armaduraOsiris.PlayReverse();
            }
            particulasArmaduraOsiris.Stop(true);
        }

		
	}
}
