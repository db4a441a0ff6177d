using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace zaltanix.osiris.gameplay
{
	/// <summary>
	/// Visual side of one projectile: picks the flight, arrival or impact animation from the model
	/// and the two flags, and drives trail and explosion particles.
	/// </summary>
	public class ProyectilVista : zaltanix.util.MonoBehaviour
	{
		public tk2dSprite					sprite;					// Sprite del proyectil
		public tk2dSpriteAnimator			animador;				// El animador integrado en el propio proyectil
		public ProyectilModelo				modelo;					// El modelo de efectos para el proyectil
		/// <summary>
		/// Only indices 0 and 4 are used in the shown code; the array must hold at least five
		/// entries or the explosion and shutdown paths index out of range.
		/// </summary>
		public ParticleSystem []			particulasExplosion;	// Particulas que saldrán en caso de impacto   0 LightningStrike 1 Shockwave 2 CampFire 3 NoGlow 4 ShockwaveBlur
		// particulas
		public bool							enDestino;				// True si el disparo ya ha llegado a su destino
		public bool							conImpacto;				// True si el disparo hay un impacto, false si es un tiro sin balas que no daña a los enemigos

		#region Metodos Generales

		#region Comunes	
		
		// Pone el aspecto de la vista
		public void setModelo( ProyectilModelo _modelo )
		{
			modelo = _modelo;
			
			// Ajustamos prioridad
			sprite.SortingOrder = 10000;
			
			sprite.scale = new Vector3( modelo.escalado, modelo.escalado, 1 );
			
			// Ajustamos aspecto visible para ese modelo
			RefrescaVista();
		}

		// Inicia particulas
		public void IniciarParticulas()
		{
            // Every trail emitter is muted first, so a pooled projectile reused with another model
            // never keeps the previous model's trails running.
            Transform particulasProyectil = transform.FindChild( "Particulas" );
            foreach (Transform cc in particulasProyectil)
            {
				GameObject cparticle = cc.gameObject;
				cparticle.GetComponent<ParticleSystem>().enableEmission = false;
            }
			
			if ( modelo.particulas != null )
			{
				foreach ( string pr in modelo.particulas )
				{
					// Each name in modelo.particulas must match a child of "Particulas"; a missing
					// name makes FindChild return null and throws here.
					GameObject go = particulasProyectil.FindChild( pr ).gameObject;
					go.GetComponent<ParticleSystem>().enableEmission = true;
					// Trails copy the sprite's order (10000 from setModelo) so they draw at the
					// same depth as the projectile.
					go.GetComponent<ParticleSystem>().renderer.sortingOrder = sprite.SortingOrder;
				}
			}
		}

		// Para particulas
		public void PararParticulas()
		{
			if ( modelo.particulas != null )
			{
				foreach ( string pr in modelo.particulas )
				{
					GameObject go = transform.FindChild( "Particulas" ).FindChild( pr ).gameObject;
					go.GetComponent<ParticleSystem>().enableEmission = false;
				}
			}
		}		

		// Muestra el proyectil segun su estado
		public void RefrescaVista()
		{
			if ( enDestino )
			{
				if ( !conImpacto )
				{
					// Entra a vista de destino sin impacto
					animador.Play(modelo.animacionLlegada);
				}
				else
				{
					// Entra a vista de impacto con efecto
					animador.Play(modelo.animacionGolpea);
				}
				// Si es un modelo con particula de explosion, salta la particula
				if ( modelo.tipoDano == ProyectilModelo.enumTipoDano.ARTILLERIA ||
					 modelo.tipoDano == ProyectilModelo.enumTipoDano.NEUTRAL )
				{
					foreach ( ParticleSystem up in particulasExplosion )
					{
						// Explosion particles take the sprite's order, which setEnDestino has
						// already lowered to the ground-based value plus 250 before this runs.
						up.renderer.sortingOrder = sprite.SortingOrder;
					}

					// ARTILLERIA plays entry 4 and NEUTRAL plays entry 0; other damage types play
					// no explosion.
					if ( modelo.tipoDano == ProyectilModelo.enumTipoDano.ARTILLERIA )
					{
						particulasExplosion[ 4 ].Play( true );
					}
					else
					{
						 particulasExplosion[ 0 ].Play( true );
					}
				}
			}
			else
			{
				animador.Play(modelo.animacionProyectil);
			}
		}

		// Cuando recibe que entra en destino
		public void setEnDestino( bool haLlegado, bool haImpactado )
		{
			enDestino = haLlegado;
			
			if ( !enDestino )
			{
				// Assigning the parameter has no effect outside this method; conImpacto is only
				// set here on arrival.
				haImpactado = false;
			}
			else
			{
				conImpacto = haImpactado;

				// sonido impacto
				zaltanix.util.AudioCollection._instance.Play( "injured" + Random.Range( 1, 5 ).ToString(), transform.position );

				//Establecemos su posicion en Z mediante el calculo estandard
				sprite.SortingOrder = (int) zaltanix.util.MathExtra.getSortingOrderBase( transform.position, sprite ) 
					+ 250;
			}
			
			// -1 means the model keeps the flight rotation on arrival.
			if ( enDestino && modelo.anguloAnimacionDestino != -1 )
			{
				transform.eulerAngles = new Vector3( 0f, 0f, modelo.anguloAnimacionDestino );
			}
			
			// The view is refreshed before stopping the trails so the impact animation and
			// explosion start on the same call.
			RefrescaVista();
			if ( enDestino )
			{
				PararParticulas();
			}
		}

		// Oculta el proyectil, para temas de rebote o cuasi
		public void Ocultar()
		{
			enDestino = false;
			if ( modelo.tipoDano == ProyectilModelo.enumTipoDano.ARTILLERIA ||
				 modelo.tipoDano == ProyectilModelo.enumTipoDano.NEUTRAL )
			{
				// Explosive types wait 3 seconds so the explosion particles can finish before the
				// fade-out; other types fade at once.
				StartCoroutine( EsperaParaDesactivar( 3f ) );
			}
			else
			{
				StartCoroutine( EsperaParaDesactivar( 0f ) );
			}
		}

		IEnumerator EsperaParaDesactivar(float tiempo)
		{
			yield return new WaitForSeconds(tiempo);
			// Both explosion systems are stopped whichever one played, so particulasExplosion
			// needs entries 0 and 4 for every projectile.
			if ( particulasExplosion[ 0 ].isPlaying ) particulasExplosion[ 0 ].Stop( true );
			if ( particulasExplosion[ 4 ].isPlaying ) particulasExplosion[ 4 ].Stop( true );
			GetComponent<zaltanix.util.SpriteTweenAlpha>().PlayReverse();
		}

		#endregion
		
		#endregion
	}
}
