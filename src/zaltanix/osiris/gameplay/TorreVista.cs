using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using zaltanix.util;
using zaltanix.osiris.almacen;

namespace zaltanix.osiris.gameplay
{
	/// <summary>
	/// Visual side of a tower: layered sprites, extras per tower type, range circles,
	/// accumulated-resource counter, rally flag, build particles and the blocked-storm overlay.
	/// </summary>
	public class TorreVista : zaltanix.util.MonoBehaviour
	{
		/// <summary>
		/// Indices into extras; 0, 1 and 2 are also used directly, so the array must hold at least
		/// 16 entries.
		/// </summary>
		public const int EXTRA_MAGIA1 = 3;
		public const int EXTRA_MAGIA2 = 4;
		public const int EXTRA_REZO1 = 5;
		public const int EXTRA_REZO2 = 6;
		public const int EXTRA_ARTILLERO_BOMBAS1 = 7;
		public const int EXTRA_MAGIA3 = 9;
		public const int EXTRA_MAGIA_ELECTRICA = 10;
		public const int EXTRA_LANZA_ELECTRICA = 11;
		public const int EXTRA_IDLE_FUEGO = 12;
		public const int EXTRA_BALLESTERO_1 = 13;
		public const int EXTRA_BALLESTERO_2 = 14;
		public const int EXTRA_BALLESTERO_3 = 15;

		// aspecto
		public			tk2dSprite[]				sprite;				// Los sprites de la torre
		public			tk2dSprite					spriteBase;			// El sprite de la base de la torre
		public			tk2dSpriteAnimator			spriteBloqueda;		// Sprite de bloqueo de torre
		public			ParticleSystem				particulasDesbloquearTorre; // Particulas para desbloquear torre
		public			GameObject []				extras;				// Objetos que pueden salir de vez en cuando en el aspecto
		public			UIPlayTween[]				animacionTorreBombas;	// La animación para la torre de bombas especial
		public			TweenScale					animacionSeleccion;	// La animación de seleccion de la torre cuando pulsas
		public			tk2dSprite					spriteAlcance;		// Sprite que muestra el alcance de la torre
		public			tk2dSprite					spriteAlcanceNuevo;	// Sprite que muestra el alcance de la torre cuando se está viendo la info
		public			tk2dSprite					spriteDestinoDefensores;	// Sprite que muestra el destino de una unidad
		public			tk2dSprite					spriteAcumulado;	// Sprite que muestra el dinero recogido por torre
		public			tk2dTextMesh				txtAcumulado;		// El textmesh que muestra el contador de oro generado
		
		#region Parte movil de la torre
		public bool									mostrarAcumulados = true;		// Si debe de mostrar el acumulado de cada torre
		
		protected bool									acumuladoVisible;			// Flag para darse cuenta en el callback que estaba el acumulado visible, para esconderlo después
		#endregion

		public TorreModelo							modelo;				// La referencia al modelo para facilitar la sincronizacion

		public UnityEngine.SphereCollider			torreCollider;		// Collider para mostrar el alcance de la torre

		protected int								sonidoTorre;

		#region Construccion

		public ParticleSystem particulasAparecer;
		public ParticleSystem particulasRecoger;

		protected Vector3							particulasRecogerPosicion;

		protected bool destinoPrimeraVez = true;
		#endregion

		void Start()
		{
			// Random starting offset so towers of the same type do not all start on the same sound
			// of their set.
			sonidoTorre = Random.Range( 0, 5 );
		}

		// Pone el aspecto visual de la torre
		public void PonAspecto( TorreModelo torre)
		{
			// Pending tweens are cancelled and layers recentred so a floating tween from a
			// previous look does not stay on a layer.
			LeanTween.cancel( gameObject );
			foreach ( tk2dSprite s in sprite )
			{
				LeanTween.cancel( s.gameObject );
				s.transform.localPosition = Vector3.zero;
			}

			int c = 0;
			for ( int p = 0; p < torre.totalCapas; p++ )
			{
				// sprite needs more entries than totalCapas: one per layer plus one for the
				// player-0 overlay.
				sprite[ p ].gameObject.SetActive( true );
				// Layer sprite names follow animacionEspera + "_capa1", "_capa2", and so on.
				sprite[ p ].SetSprite( torre.animacionEspera + "_capa" + ( p + 1 ) );
			}

			// Aspecto de torre propio si es tuya
			JugadorControlador jc = GetComponent<TorreControlador>().owner;
			// Only player 0's towers get the extra "_rival" layer placed right after the normal
			// layers.
			if ( jc != null && jc.modelo.numPlayer == 0 )
			{
				sprite[ torre.totalCapas ].gameObject.SetActive( true );
				sprite[ torre.totalCapas ].SetSprite( torre.animacionEspera + "_rival" );
				c++;
			}
			// Apaga torres sobrantes
			for ( int p = torre.totalCapas + c; p < sprite.Length; p++ )
			{
				sprite[ p ].gameObject.SetActive( false );
			}

			if ( torre.id >= 10 ) 		spriteBase.gameObject.SetActive( true );
			else  						spriteBase.gameObject.SetActive( false );
			
			if ( torre.id == 28 || torre.id == 29 || torre.id == 90 )
			{
				// Towers 28, 29 and 90 bob layer 1 up to 0.2 units and back, one second each way,
				// until the next PonAspecto cancels it.
				LeanTween.moveLocalY( sprite[ 1 ].gameObject, 0.2f, 1 ).setEase( LeanTweenType.easeInSine ).setLoopPingPong();
			}
		}

		// Refresca el aspecto de la torre para cuando cambiamos o mejoramos una torre ya puesta
		public void RefrescaAspecto()
		{
			DebugExtra.ASSERT( modelo != null, "RefrescaAspecto no tiene modelo en TorreVista" );
			
			PonAspecto( modelo );
			
			// The collider radius never drops below 3, even when the range is smaller.
			torreCollider.radius = ( modelo.alcance < 3 ? 3 : modelo.alcance );
			
			// animacion momentanea, apagamos el alcance si estuviera visible
			spriteAlcance.GetComponent<SpriteTweenAlpha>().PlayReverse();
			spriteAlcanceNuevo.GetComponent<SpriteTweenAlpha>().PlayReverse();
			
			if ( modelo.generaRecursos > 0 && mostrarAcumulados )
			{
				spriteAcumulado.gameObject.SetActive( true );
			}
			else
			{
				spriteAcumulado.gameObject.SetActive( false );
			}
			SetSortingOrder();
		}

		void MostrarAcumulado()
		{
			spriteAcumulado.GetComponent<SpriteTweenAlpha>().PlayForward();
			spriteAcumulado.GetComponent<TweenPosition>().PlayForward();
		}

		void OcultarAcumulado()
		{
			spriteAcumulado.GetComponent<TweenPosition>().PlayReverse();
			spriteAcumulado.GetComponent<SpriteTweenAlpha>().PlayReverse();
			Recogido();
		}

		// Se llamada para cdos efectos, como el de mostrar y ocultar envenenado, que necesita hacer cosas aqui
		public void FinalizaAnimacion()
		{
			if ( acumuladoVisible )
			{
				acumuladoVisible = false;
			}
			else
			{
				acumuladoVisible = true;
				// Throws if the counter text is not numeric; the "000" format from
				// RefrescaResursos keeps it parseable.
				if ( int.Parse( txtAcumulado.text ) == 0 )
				{
					RefrescaRecursos( 0 );
				}
			}
		}

		protected void SetSortingOrder()
		{
			int sortingOrder = (int) MathExtra.getSortingOrderBase( transform.position, sprite[ 0 ] );
			
			for ( int i = 0; i < sprite.Length; i++ )
			{
				// Layers are spaced by 2 so something can be drawn between two consecutive layers
				// using the odd value.
				sprite[ i ].SortingOrder = sortingOrder + i * 2;
			}
			foreach ( GameObject go in extras )
			{
				tk2dSprite s = go.GetComponent<tk2dSprite>();
				if ( s!= null )
				{
					s.SortingOrder = sortingOrder + sprite.Length*2 + 1;
				}
			}
			// mejoras
			extras[ 0 ].GetComponent<tk2dSprite>().SortingOrder = sortingOrder + 1;
			extras[ 1 ].GetComponent<tk2dSprite>().SortingOrder = sortingOrder + 1;

			extras[ EXTRA_BALLESTERO_1 ].GetComponent<tk2dSprite>().SortingOrder = sortingOrder + 1;
			extras[ EXTRA_BALLESTERO_2 ].GetComponent<tk2dSprite>().SortingOrder = sortingOrder + 1;
			extras[ EXTRA_BALLESTERO_3 ].GetComponent<tk2dSprite>().SortingOrder = sortingOrder + 1;

			// Torre artilleria bombas
			extras[ EXTRA_ARTILLERO_BOMBAS1 ].GetComponent<tk2dSprite>().SortingOrder = sortingOrder + sprite.Length*2 + 5;
			
			particulasAparecer.renderer.sortingOrder		= sortingOrder + 10;
			particulasAparecer.transform.FindChild("efectoAparecer").renderer.sortingOrder		= sortingOrder + 11;
			// Build particles stay hidden until OnTorreCambiada activates them.
			particulasAparecer.gameObject.SetActive( false );
			
			spriteAcumulado.SortingOrder = sortingOrder;
			txtAcumulado.SortingOrder = sortingOrder + 1;
			
			// sombra para bloqueo de torre
			spriteBase.SortingOrder = sortingOrder - 1;
			// sprite tormenta placa y tap
			spriteBloqueda.GetComponent<tk2dSprite>().SortingOrder = sortingOrder + 1 + sprite.Length*2;
			spriteBloqueda.transform.FindChild( "_SpriteTap" ).GetComponent<tk2dSprite>().SortingOrder = sortingOrder + 2 + sprite.Length*2;
		}

		public void RefrescaRecursos( int recursosAcumulados )
		{
			// Always three digits: 7 is shown as "007"; values over 999 show all their digits.
			txtAcumulado.text = recursosAcumulados.ToString("000");
			
			// A zero total hides a visible counter and triggers the pickup effect; any other total
			// pulses it; if hidden, any total shows it.
			if ( acumuladoVisible )
			{
				if ( recursosAcumulados == 0 )
				{
					OcultarAcumulado();
				}
				else
				{
					spriteAcumulado.GetComponent<SpriteTweenScale>().PlayForward();
				}
			}
			else
			{
				MostrarAcumulado();
			}
		}

		public void AnimacionSeleccion()
		{
			animacionSeleccion.ResetToBeginning();
			animacionSeleccion.PlayForward();
		}

		public void Selecciona()
		{
			AnimacionSeleccion();
			// si la torre de seleccion tiene alcance, se lo muestro
			if ( modelo.intervaloProyectiles > 0 || modelo.defensoresNumero > 0 )
			{
				// Range sprite scale is reach / 9, so reach 9 shows the sprite at its own size.
				spriteAlcance.scale = new Vector3( modelo.alcance / 9f, modelo.alcance / 9f, 1 );
				SetColorAlcance( spriteAlcance, modelo );
				spriteAlcance.GetComponent<SpriteTweenAlpha>().PlayForward();
			}
			else
			{
				spriteAlcance.GetComponent<SpriteTweenAlpha>().PlayReverse();
			}
		}

		// Resetea la escala a original tras la animacion de select
		public void ReseteaEscala()
		{
			transform.localScale = new Vector3( 1, 1, 1 );
		}

		// Modo previo
		public void Previo( TorreModelo previo )
		{
			PonAspecto( previo );
			
			// Si tiene alcance se lo pongo, pero con los datos del previo
			if ( previo.intervaloProyectiles > 0 || previo.defensoresNumero > 0 )
			{
				spriteAlcanceNuevo.scale = new Vector3( previo.alcance / 9f, previo.alcance / 9f, 1 );
				SetColorAlcance( spriteAlcanceNuevo, previo );
				spriteAlcanceNuevo.GetComponent<SpriteTweenAlpha>().PlayForward();			
				
			}
			else
			{
				spriteAlcanceNuevo.GetComponent<SpriteTweenAlpha>().PlayReverse();
			}
		}

		// desactiva el modo previo
		public void DesactivaPrevio()
		{
			PonAspecto( modelo );
			spriteAlcanceNuevo.GetComponent<SpriteTweenAlpha>().PlayReverse();
		}

		// Pone un apareado que suene aleatorio
		protected void RandomSound( string prefijo, int totalSonidos )
		{
			// The rival's towers never play these sounds.
			if ( GetComponent<TorreControlador>().owner == GameplayController._instance.jugadorRival ) 	return;
			if ( GeneralConfig.sonidoDeshabilitadoTorres ) return;
			
			// Cycles through the set: with 4 sounds and sonidoTorre 6 it plays prefijo + "3", then
			// the next call plays "4".
			string randomSonido = (1+(sonidoTorre%totalSonidos)).ToString();
			sonidoTorre++;
			
			AudioCollection._instance.Play( prefijo + randomSonido, transform.position );
		}

		public void setModelo( TorreModelo nuevoModelo )
		{
			modelo = nuevoModelo;
			RefrescaAspecto();
			
			// Escondemos extras
			foreach ( GameObject d in extras ) d.SetActive( false );
			
			// The next rally order after a tower change plays no sound.
			destinoPrimeraVez = true;
			
			switch ( modelo.tipoTorre )
			{
				case 1:
					if ( modelo.id == 16 ||
						 modelo.id == 17 ||
						 modelo.id == 18 )
					{
						if ( modelo.id == 16 ) extras[ EXTRA_BALLESTERO_1 ].SetActive( true );
						if ( modelo.id == 17 ) extras[ EXTRA_BALLESTERO_2 ].SetActive( true );
						if ( modelo.id == 18 ) extras[ EXTRA_BALLESTERO_3 ].SetActive( true );
						RandomSound( "CharB_CrossbowTower-", 3 );
					}
					else
					{
						extras[ 0 ].SetActive( true );
						extras[ 1 ].SetActive( true );
						extras[ 0 ].SendMessage( "Despierta", modelo.nivel );
						extras[ 1 ].SendMessage( "Despierta", modelo.nivel );
						RandomSound( "CharA_ArcherTower-", 4 );
					}
				break;
				
				case 7:
					extras[ 0 ].SetActive( true );
					extras[ 1 ].SetActive( true );
					extras[ 0 ].SendMessage( "DespiertaOscuro", modelo.nivel );
					extras[ 1 ].SendMessage( "DespiertaOscuro", modelo.nivel );
				break;
				
				case 4:
					switch ( modelo.nivel )
					{
						case 1:		extras[ EXTRA_REZO1 ].SetActive( true );
							break;
						case 2:		extras[ EXTRA_REZO2 ].SetActive( true );
							break;
					}
					RandomSound( "CharC2_PrayTower-", 7 );
				break;
				
				case 3:
					extras[ EXTRA_ARTILLERO_BOMBAS1 ].SetActive( true );
					extras[ EXTRA_ARTILLERO_BOMBAS1 ].GetComponent<tk2dSpriteAnimator>().Play( "soldadoArtillero_recargar_nivel_" + modelo.nivel );
					// The soldier shows the reload animation for one second, then falls back to
					// its rest animation for this level.
					StartCoroutine( CambiaAnimacion( extras[ EXTRA_ARTILLERO_BOMBAS1 ], "soldadoArtillero_reposo_nivel_" + modelo.nivel, 1 ) );
				
					// Torre 4 y 5 tienen un sonido especial nuevo
					if ( modelo.id == 36 ||
						 modelo.id == 37 ||
						 modelo.id == 38 )
					{
						RandomSound( "CharB_ArtilleryTower2-", 4 );
					}
					else
					{
						RandomSound( "CharB_ArtilleryTower-", 4 );
					}
					
				break;
				
				case 2:
					if ( nuevoModelo.id == 22 ||
						 nuevoModelo.id == 23 ||
						 nuevoModelo.id == 24 )
					{
						RandomSound( "CharA_LightningTower-", 2 );
						extras[ EXTRA_MAGIA_ELECTRICA ].SetActive( true );
						if ( nuevoModelo.id == 24 )
						{
							extras[ EXTRA_MAGIA_ELECTRICA ].transform.localPosition = new Vector3(	0.017f,
																									0.76f,
							                                                                        0 );
						}
						else
						{
							extras[ EXTRA_MAGIA_ELECTRICA ].transform.localPosition = new Vector3(	0.017f,
								                                                                    0.338f,
								                                                                    0 );
						}
					}

					// Torre 1 y 2 de fuego tiene un fuego animado
					if ( nuevoModelo.id == 25 ||
						 nuevoModelo.id == 26 )
					{
						extras[ EXTRA_IDLE_FUEGO ].SetActive( true );
						extras[ EXTRA_IDLE_FUEGO ].transform.localPosition = new Vector3(0.07247162f, 0.55f,  0 );
						RandomSound( "CharB_FireTower-", 3 );
					}
					// Torre 3 de fuego tiene UNA SOLA LLAMA DE FUEGO
					if ( nuevoModelo.id == 27 )
					{
						extras[ EXTRA_IDLE_FUEGO ].SetActive( true );
						extras[ EXTRA_IDLE_FUEGO ].transform.localPosition = new Vector3(0.07247162f, 0.15f,  0 );
						RandomSound( "CharB_FireTower-", 3 );
					}

					// Torres de hielo
					if ( nuevoModelo.id == 28 ||
						 nuevoModelo.id == 29 ||
						 nuevoModelo.id == 90 )
					{
						RandomSound( "CharC_IceTower-", 4 );
					}

					// An ice or lightning tower below level 3 also plays a magic-tower sound, so
					// two sounds can start together.
					if ( nuevoModelo.nivel < 3 )
					{
						RandomSound( "CharC2_MagicTower-", 5 );
					}
					
				break;
				case 5:
					RandomSound( "CharB_HeadquartersTower-", 10 );
				break;
			}
		}

		// Muestra o no el color de alcance de las torres dependiendo de si usa disparos o defensores
		public void SetColorAlcance( tk2dSprite sprite, TorreModelo tm )
		{
			if ( tm.intervaloProyectiles > 0 )
			{
				sprite.color = AlmacenTorres.COLOR_ALCANCE_DISPARO;
			}
			else if ( tm.defensoresNumero > 0 )
			{
				sprite.color = AlmacenTorres.COLOR_ALCANCE_UNIDADES;
			}
		}

		public void MostrarDestinoDefensores( Vector3 pos )
		{
			spriteDestinoDefensores.SetSprite("bandera_azul_1");
			spriteDestinoDefensores.GetComponent<tk2dSpriteAnimator>().Play();
			spriteDestinoDefensores.transform.position = pos;
			spriteDestinoDefensores.GetComponent<SpriteTweenAlpha>().PlayForward();
			StartCoroutine( OcultarDestino() );
			
			// Sonido para movimiento de defensores
			if ( !destinoPrimeraVez )
			{
				RandomSound("CharB_HeadquartersTower-", 10 );
			}
			else
			{
				destinoPrimeraVez = false;
			}
		}

		public void MostrarDestinoDefensoresFail( Vector3 pos )
		{
			spriteDestinoDefensores.GetComponent<tk2dSpriteAnimator>().Stop();
			spriteDestinoDefensores.SetSprite("icono_cancelar");
			spriteDestinoDefensores.transform.position = pos;
			spriteDestinoDefensores.GetComponent<SpriteTweenAlpha>().PlayForward();
			StartCoroutine( OcultarDestino() );
		}

		IEnumerator OcultarDestino()
		{
			yield return new WaitForSeconds( 1f );
			spriteDestinoDefensores.GetComponent<SpriteTweenAlpha>().PlayReverse();
		}

		public void FXLanzarProyectil( ProyectilControlador pc, Vector3 posicionSalida )
		{
			switch ( modelo.tipoTorre )
			{
				case 3:
					if ( modelo.id != 36 && modelo.id != 37 && modelo.id != 38 )
					{
						// Level above 3 uses the second bomb animation; towers 36 to 38 skip the
						// bomb animation but keep the soldier and the muzzle extra.
						if ( modelo.nivel > 3 )
						{
							animacionTorreBombas[ 1 ].Play( true );
						}
						else
						{
							animacionTorreBombas[ 0 ].Play( true );
						}
					}
					extras[ EXTRA_ARTILLERO_BOMBAS1 ].GetComponent<tk2dSpriteAnimator>().Play( "soldadoArtillero_recargar_nivel_" + modelo.nivel );
					StartCoroutine( CambiaAnimacion( extras[ EXTRA_ARTILLERO_BOMBAS1 ], "soldadoArtillero_reposo_nivel_" + modelo.nivel, 1 ) );
					extras[ 2 ].transform.position = posicionSalida;
					// The muzzle extra appears 0.3 seconds after the shot at the launch position.
					StartCoroutine( LanzarAnimacion( extras[ 2 ], 0.3f ) );
				break;
				case 2:

					GameObject go = null;
					switch ( modelo.nivel )
					{
						case 1: 	go = extras[ EXTRA_MAGIA1 ];
							break;
						case 2: 	go = extras[ EXTRA_MAGIA2 ];
							break;
					}
					// especiales
					if ( modelo.id == 28 ||
						 modelo.id == 29 ||
						 modelo.id == 90 )
					{
						// Ice towers override the level-based extra and aim it at the current
						// target, so pc.target must be set.
						go = extras[ EXTRA_MAGIA3 ];
						go.transform.eulerAngles = new Vector3( 0, 0, MathExtra._Angle2D( go.transform.position, pc.target.transform.position ) );
					}
					// especiales
					if ( modelo.id == 22 ||
						 modelo.id == 23 ||
						 modelo.id == 24 )
					{
						go = extras[ EXTRA_LANZA_ELECTRICA ];
					}
					if ( go != null )
					{
						StartCoroutine( LanzarAnimacion( go, 0 ) );
					}
				break;
			}
		}

		IEnumerator LanzarAnimacion( GameObject p, float retardo )
		{
			yield return new WaitForSeconds( retardo );
			p.SetActive( true );
			p.GetComponent<tk2dSpriteAnimator>().Play();
		}

		IEnumerator CambiaAnimacion( GameObject go, string animacion, float retardo )
		{
			yield return new WaitForSeconds( retardo );
			go.GetComponent<tk2dSpriteAnimator>().Play( animacion );
		}


		public void OnTorreCambiada()
		{
			// animacion de construcción
			StopCoroutine("OcultaParticulasConstruccion");
			particulasAparecer.gameObject.SetActive( true );
			particulasAparecer.Play( true );
			StartCoroutine( "OcultaParticulasConstruccion" );
			if ( !GeneralConfig.sonidoDeshabilitadoTorres )
			{
				AudioCollection._instance.Play( "tower_build", transform.position );
			}
		}

		IEnumerator OcultaParticulasConstruccion()
		{
			yield return new WaitForSeconds(2f);
			particulasAparecer.gameObject.SetActive( false );
		}

		public void Recogido()
		{
			// emision particulas de recogida
			UIGeneral._instance.EfectoRecogerPoderDivino(spriteAcumulado.transform.position);
			
			// audio recogida
			AudioCollection._instance.Play( "pray_get", transform.position );
		}

		IEnumerator AnimacionRecoger()
		{
			yield return new WaitForSeconds(0.6f);
		}

		#region bloqueo de torre
		public void BloquearTorre()
		{
			// animacion dela sprite
			spriteBloqueda.gameObject.SetActive( true );
			spriteBloqueda.Play("tormenta_arena_inicio_loop");
			
			// animacion del boton Tap
			spriteBloqueda.transform.FindChild( "_SpriteTap" ).GetComponent<SpriteTweenAlpha>().PlayForward();
		}
		
		public void BloqueoTap()
		{
			particulasDesbloquearTorre.Play();
		}

		public void DesbloqueaTorre()
		{
			spriteBloqueda.Play("tormenta_arena_fin");
			spriteBloqueda.transform.FindChild( "_SpriteTap" ).GetComponent<SpriteTweenAlpha>().PlayReverse();
			
			StartCoroutine( EsperarFinAnimacionTormenta() );
		}

		// simplemente tenemos que esperar a que termine la sprite para ocultar el gameobject
		IEnumerator EsperarFinAnimacionTormenta()
		{
			// One second is taken as the length of the storm's end animation before the overlay is
			// hidden.
			yield return new WaitForSeconds(1f);
			spriteBloqueda.gameObject.SetActive( false );
		}
		#endregion
	}
}
