/*
 * Runs one tower during play. setModelo applies a model: it stops every running coroutine and then
 * restarts the firing loop, the defender spawn and resource accumulation as the model requires.
 * The firing loop waits each interval, drops invalid entries from unidadesCerca, and launches a
 * pooled projectile at the first unit, picking an exit point that can rotate between several
 * launch spots. The trigger handlers keep unidadesCerca filled with enemy units. A positive
 * toquesDesbloqueo marks the tower as blocked: it pauses firing and accumulation until taps bring
 * the count to zero or a timer clears it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using zaltanix.util;
using zaltanix.osiris.almacen;

namespace zaltanix.osiris.gameplay
{
	public class TorreControlador : zaltanix.util.MonoBehaviour {

		public int ID;
		public int tipoTorre;
		public TorreModelo modelo;
		public TorreVista vista;
		public JugadorControlador owner;
		public GameObject puntoSalidaProyectiles;
		public GameObject[] puntoSalidaProyectilesAdicionales;
		public Transform puntoSalidaDefensores;
		public Transform puntoCentroAlcance;
		

		protected int turnoSoldado;
		/// <summary>
		/// Targets in arrival order; index 0 is always the one fired at.
		/// </summary>
		protected List<GameObject> unidadesCerca = new List<GameObject>();
		protected List<DefensorControlador> defensores = new List<DefensorControlador>();

		protected Vector3 destinoDefensores = Vector3.zero;
		protected int _recursosAcumulados = 15;
		protected float tiempoUltimoDesbloqueo = -1f;
	
		public int recursosAcumulados
		{
			set
			{
				// The backing field holds value*3+15 and the getter reverses it: setting 4 stores
				// 27, and reading gives (27-15)/3 = 4.
				_recursosAcumulados = value*3+15;
			}
			get 
			{
				return (_recursosAcumulados-15)/3;
			}
		}
		
		public int getRecursosAcumulados()
		{
			return recursosAcumulados;
		}
		
		public void setRecursosAcumulados(int value)
		{
			recursosAcumulados = value;
		}

		void Start () 
		{
			DebugExtra.ASSERT(vista!=null,"La torre no tiene vista!");
		}

		public void setModelo(TorreModelo nuevoModelo)
		{
			turnoSoldado = 0;
			tiempoUltimoDesbloqueo = -1f;

			// Unblocking happens before modelo is replaced, because DesbloquearTorre writes to the
			// current model.
			if(modelo!=null && modelo.toquesDesbloqueo>0)
			{
				DesbloquearTorre();
			}
			if(owner==GameplayController._instance.jugadorLocal)
			{
				vista.mostrarAcumulados = true;
			}
			else
			{
				vista.mostrarAcumulados = false;
			}


			modelo = nuevoModelo;
			vista.setModelo(nuevoModelo);
			// Stops the previous model's firing, accumulation, pending launches and auto-unblock
			// timer, so loops do not stack across model changes.
			StopAllCoroutines();
			if(modelo.tipoProyectil!=-1)
			{
				StartCoroutine(LanzarProyectiles());
			}

			if(modelo.defensoresNumero>0)
			{
				LanzarDefensores();
			}
			// Only the local player's towers accumulate resources; any other tower has its count
			// reset to 0.
			if(modelo.generaRecursos>0 && owner==GameplayController._instance.jugadorLocal)
			{
				StartCoroutine(AcumulaRecursos());
			}
			else
			{
				recursosAcumulados = 0;
			}
		}

		public void Construir()
		{

		}

		public Vector3 getPosicionSalida()
		{
			switch(modelo.tipoTorre)
			{
				case 1:
				case 7:
					if(modelo.id==16 || modelo.id==17 || modelo.id==18)
					{
						GameObject lanzadera;

						if(modelo.id==16)
							lanzadera = vista.extras[13];
						else if(modelo.id==17)
							lanzadera = vista.extras[14];
						else
							lanzadera = vista.extras[15];


						lanzadera.GetComponent<tk2dSpriteAnimator>().Play();	
						// Precondition: unidadesCerca is non-empty. RetrasoProyectil calls this
						// before its first yield, which StartCoroutine runs straight away, so the
						// list checked in LanzarProyectiles has not yet changed.
						if(unidadesCerca[0].transform.position.x > transform.position.x)
						{
							lanzadera.GetComponent<tk2dSprite>().FlipX = false;
							return puntoSalidaProyectilesAdicionales[10].transform.position;
						}
						else
						{
							lanzadera.GetComponent<tk2dSprite>().FlipX = true;
							return puntoSalidaProyectilesAdicionales[11].transform.position;
						}
						
					}
					else
					{
						// Alternates between the two archer extras, 0 then 1 then 0, each shooting
						// toward the current target.
						vista.extras[turnoSoldado].SendMessage("LanzaFlecha",unidadesCerca[0].transform.position);
						Vector3 vout = vista.extras[turnoSoldado].transform.position;
						if(turnoSoldado==0)
							turnoSoldado = 1;
						else
							turnoSoldado = 0;
						return vout;
					}
					
				case 3:
					if(modelo.id==36 || modelo.id==37 || modelo.id==38)
					{
						if(modelo.id==36)
						{
							int[] paritario = {2,0,1};
							// Cycles turnoSoldado 1, 2, 0, which paritario maps to exit points 0,
							// 1, 2.
							turnoSoldado++;
							turnoSoldado%=3;
							Debug.Log("Lanzando proyectil "+turnoSoldado);
							vista.sprite[turnoSoldado].GetComponent<TweenPosition>().ResetToBeginning();
							vista.sprite[turnoSoldado].GetComponent<TweenPosition>().PlayForward();
							return puntoSalidaProyectilesAdicionales[paritario[turnoSoldado]].transform.position;
						}
						
						else if(modelo.id==37)
						{
							int[] paritario = {0,-1,2,1,3};
							// Skips slot 1 because its mapping is -1: starting from 0 the sequence
							// is slot 2, 3, 4, 0, 2, giving exit points 2, 1, 3, 0, 2.
							do
							{
								turnoSoldado++;
								turnoSoldado%=5;
								Debug.Log("Lanzando proyectil "+turnoSoldado);
							}
							while(paritario[turnoSoldado]==-1);
							
							vista.sprite[turnoSoldado].GetComponent<TweenPosition>().ResetToBeginning();
							vista.sprite[turnoSoldado].GetComponent<TweenPosition>().PlayForward();
							return puntoSalidaProyectilesAdicionales[paritario[turnoSoldado]].transform.position;
						}
						else if(modelo.id==38)
						{
							int[] paritario = {2,1,5,6,4,0};
							turnoSoldado++;
							turnoSoldado%=6;
							int slot = paritario[turnoSoldado];
							vista.sprite[slot].GetComponent<TweenPosition>().ResetToBeginning();
							vista.sprite[slot].GetComponent<TweenPosition>().PlayForward();
							// The animated sprite comes from paritario, but the exit point is 4
							// plus the turn, so it ranges over indices 4 to 9.
							return puntoSalidaProyectilesAdicionales[4+turnoSoldado].transform.position;
						}
						else
						{
							return puntoSalidaProyectiles.transform.position;
						}
						
					}
					else
					{
						return puntoSalidaProyectiles.transform.position;
					}
				default:
					return puntoSalidaProyectiles.transform.position;
			}
		}

		IEnumerator LanzarProyectiles()
		{
			DebugExtra.ASSERT(modelo!=null,"LanzaProyectiles::modelo es nulo!");
			while(true)
			{

				// Waits before the first shot, so a new model never fires at once.
				yield return new WaitForSeconds(modelo.intervaloProyectiles);
				PurgaUnidadesCerca();

				// A blocked tower keeps looping without firing, so it resumes once unblocked.
				if(modelo.toquesDesbloqueo>0)
				{
					//si me toca la bloqueo no hago mas nada.
					continue;
				}

				if(unidadesCerca.Count>0)
				{
					GameObject proy = GameObjectPool._instance.getObject(0);
					ProyectilControlador pc  = proy.GetComponent<ProyectilControlador>();
					pc.setModelo(AlmacenProyectiles._GetProyectilGameplay(modelo.tipoProyectil,owner.condiciones));
					pc.torre = this;
					pc.target = unidadesCerca[0];
					pc.modificadorDamage = owner.modelo.modificadorAtaqueTorres;

					// These three model ids launch with no delay; every other model waits 0.3
					// seconds after the launch effect.
					if(modelo.id==28 || modelo.id==29 || modelo.id==90)
					{
						StartCoroutine(RetrasoProyectil(pc,0));
					}
					else
					{
						StartCoroutine(RetrasoProyectil(pc,0.3f));
					}
				}
			}
		}

		IEnumerator RetrasoProyectil(ProyectilControlador pc,float retraso)
		{
			// Tower type 3 plays its launch sound at once at the tower's position; other types
			// play theirs after the launch.
			if(modelo.tipoTorre==3)
			{
				if(pc.modelo.clipAudioLanzamiento==string.Empty)
					AudioCollection._instance.Play("bomb_shot",transform.position);
				else
					AudioCollection._instance.Play(pc.modelo.clipAudioLanzamiento,transform.position);
			}
			Vector3 posicionSalida = getPosicionSalida();
			vista.FXLanzarProyectil(pc,posicionSalida);
			yield return new WaitForSeconds(retraso);
			pc.Lanzar(posicionSalida);
			pc.gameObject.GetComponent<SpriteTweenAlpha>().PlayForward();

			string sonidoLanzamiento = string.Empty;
			if(pc.modelo.clipAudioLanzamiento!=string.Empty) 
			{
				if(pc.modelo.clipAudioLanzamientoVariantes>0)
				{
					// Random.Range with ints excludes the upper bound, so with 3 variants the
					// suffix is 1, 2 or 3.
					sonidoLanzamiento = pc.modelo.clipAudioLanzamiento + UnityEngine.Random.Range(1,pc.modelo.clipAudioLanzamientoVariantes+1).ToString();
				}
				else
				{
					sonidoLanzamiento = pc.modelo.clipAudioLanzamiento;
				}
			}

			if(sonidoLanzamiento!=string.Empty && modelo.tipoTorre!=3)
			{
				AudioCollection._instance.Play(sonidoLanzamiento);	
			}


		}

		IEnumerator AcumulaRecursos()
		{
			while(true)
			{
				yield return new WaitForSeconds(modelo.tiempoRecursos);
				if(modelo.toquesDesbloqueo>0)
				{
					//si esta bloqueada no debería acumular
					continue;
				}
				if(modelo.generarFarmeo)
				{
					recursosAcumulados+=modelo.generaRecursos;
					// Clamps to maximoRecursos after each addition, and the view shows the clamped
					// value.
					if(recursosAcumulados>modelo.maximoRecursos)
					{
						recursosAcumulados = (int)modelo.maximoRecursos;
					}
					vista.RefrescaRecursos((int)recursosAcumulados);
				}	
			}
		}

		public bool AlAlcance(GameObject go)
		{
			return unidadesCerca.Contains(go);
		}

		protected void PurgaUnidadesCerca()
		{


			for(int i=0; i<unidadesCerca.Count; i++)
			{
				if(unidadesCerca[i]==null)
				{
					// Stepping i back keeps the element that shifted into slot i from being
					// skipped.
					unidadesCerca.RemoveAt(i);i--;
				}
				else if(!unidadesCerca[i].activeSelf)
				{
					unidadesCerca.RemoveAt(i);i--;
				}
				else if(unidadesCerca[i].GetComponent<UnidadControlador>().muerto==true)
				{
					unidadesCerca.RemoveAt(i);i--;
				}
				else if(unidadesCerca[i].GetComponent<UnidadControlador>().getModelo().voladora && !modelo.atacaVoladoras)
				{
					unidadesCerca.RemoveAt(i);i--;
				}
			}
		}



		public void NuevoDestinoDefensores(Vector3 destino)
		{
			modelo.ultimoDestino = destino;

			if(GeneralConfig.sonidoDeshabilitadoTorres==false)
			{
				AudioCollection._instance.Play("flag",destino);
			}
			// The flag sound plays and ultimoDestino is recorded even when the destination is then
			// rejected.
			if((puntoSalidaDefensores.position - destino).magnitude> modelo.alcance)
			{
				vista.MostrarDestinoDefensoresFail(destino);
				return;
			}
			
			// Rejects points more than 4 units from every selectable path segment.
			if(DistanciaCamino(destino)>4f)
			{
				vista.MostrarDestinoDefensoresFail(destino);
				return;
			}

			if(BloqueoDefensores._instance!=null && !BloqueoDefensores._instance.PosicionValida(destino))
			{
				vista.MostrarDestinoDefensoresFail(destino);
				return;
			}



			destinoDefensores = destino;
			vista.MostrarDestinoDefensores(destinoDefensores);



			// The integer division runs first, so 3 defenders get 120 degrees apart but 7 get 51
			// degrees. The defenders sit on a 1.2-unit circle around the destination.
			float alpha = ((360/defensores.Count)*Mathf.Deg2Rad);
			for(int i=0; i<defensores.Count; i++)
			{
				DefensorControlador df = defensores[i];
				df.IrADestino(new Vector3(destinoDefensores.x +1.2f*Mathf.Cos(alpha*i),destinoDefensores.y + 1.2f*Mathf.Sin(alpha*i),destinoDefensores.z));
			}
		}

		protected void LanzarDefensores()
		{
			// A zero destination means none has been picked yet, for example after Vender.
			if(destinoDefensores == Vector3.zero)
			{
				CalculaDestinoDefensores();
			}

			// Existing defenders get a fresh copy of the model's defender type; only the missing
			// ones up to defensoresNumero come from the pool.
			for(int i=0; i<defensores.Count; i++)
			{
				defensores[i].setModelo(AlmacenDefensores._GetDefensor(modelo.defensoresTipo).Clone());
			}

			for(int i=defensores.Count; i<modelo.defensoresNumero; i++)
			{
				
				GameObject dfgo = GameObjectPool._instance.getObject(3);

				dfgo.name = "def_"+owner.modelo.numPlayer+"_"+ID+"_"+i;
				DefensorControlador dfc = dfgo.GetComponent<DefensorControlador>();
				dfc.torre = this;
				dfc.setModelo(AlmacenDefensores._GetDefensor(modelo.defensoresTipo).Clone());
				dfc.EntrarEnJuego(puntoSalidaDefensores.position);
				defensores.Add(dfgo.GetComponent<DefensorControlador>());
			}
			NuevoDestinoDefensores(destinoDefensores);

		}

		protected void CalculaDestinoDefensores()
		{
			Vector3 masCerca = Vector3.zero;
			float distMasCerca = 1000000;
			foreach(PortalControlador ptlc in owner.modelo.portales)
			{
				foreach(Waypoint wp in ptlc.modelo.caminos)
				{
					if(!wp.seleccionable)
					{
						continue;
					}

					//no reventar!
					for(int i=0; i<wp.points.Length-1; i++)
					{
						// Walks consecutive point pairs, so a path with n points gives n-1
						// segments.
						Vector3 pA = wp.getPoint(i,owner.modelo.caminoEspejado);
						Vector3 pB = wp.getPoint(i+1,owner.modelo.caminoEspejado);
						Vector3 pointCerca = MathExtra.PuntoCercanoEnLinea(pA,pB,puntoSalidaDefensores.position);
						float dist = (pointCerca - puntoSalidaDefensores.position).magnitude;
						if(dist < distMasCerca)
						{
							distMasCerca = dist;
							masCerca = pointCerca;
						}
					}
				}
			}
			DebugExtra.ASSERT(masCerca!=Vector3.zero,"ERROR EN TORRE DE DEFENSORES: NO HAY PUNTO MÁS CERCANO");
			// Within range, the nearest path point is used as is; otherwise the destination is
			// moved back along the same direction to range distance.
			if(distMasCerca <= modelo.alcance)
			{
				destinoDefensores = masCerca;
			}
			else
			{
				//Si está demasiado lejos, si bien le aplico el alcance máximo, pierdo la direccion
				//que me da al punto de snappeo al camino.
				Vector3 dir = masCerca - puntoSalidaDefensores.position;
				dir.Normalize();
				destinoDefensores = transform.position + dir*modelo.alcance;	



			}
		}


		protected float DistanciaCamino(Vector3 puntoMedicion)
		{
			float distCerca = 1000000;
			foreach(PortalControlador ptlc in owner.modelo.portales)
			{
				foreach(Waypoint wp in ptlc.modelo.caminos)
				{
					//no reventar!
					if(!wp.seleccionable)
					{
						continue;
					}

					for(int i=0; i<wp.points.Length-1; i++)
					{
						Vector3 pA = wp.getPoint(i,owner.modelo.caminoEspejado);
						Vector3 pB = wp.getPoint(i+1,owner.modelo.caminoEspejado);
						Vector3 pointCerca = MathExtra.PuntoCercanoEnLinea(pA,pB,puntoMedicion);
						float dist = (pointCerca - puntoMedicion).magnitude;
						if(dist < distCerca)
						{
							distCerca = dist;
						}
					}
				}
			}
			// Stays at 1000000 when there are no selectable segments, which NuevoDestinoDefensores
			// then rejects.
			return distCerca;
		}


		//--------------------------DESBLOQUEO--------------//
		public void BloquearTorre(int taps)
		{
			modelo.toquesDesbloqueo = taps;
			vista.BloquearTorre();
			// Started by name so DesbloquearTorre can stop it with StopCoroutine by the same name.
			StartCoroutine("AutoDesbloquearTorre");
		}

		public void DesbloquearTorre()
		{
			modelo.toquesDesbloqueo = 0;
			// The sound, view reset and timer stop happen only while the blocked sprite is shown.
			if(vista.spriteBloqueda.gameObject.activeSelf)
			{
				AudioCollection._instance.Play("tornado_stop");
				vista.DesbloqueaTorre();
				StopCoroutine("AutoDesbloquearTorre");
			}
		}

		IEnumerator AutoDesbloquearTorre()
		{
			// Each tower's timeout is offset by its ID, e.g. tower 5 unblocks after 10.5 seconds.
			yield return new WaitForSeconds(10f + (0.1f*ID));
			DesbloquearTorre();
		}


		//---------------EVENTOS INPUT--------// 

		public void OnClick()
		{	

			if(owner!=null && GameplayController.Comenzado)
			{
				if(owner.modelo.numPlayer == GameplayController._instance.jugadorLocal.modelo.numPlayer)
				{
					// While blocked, a tap only counts down. At zero the unlock goes through
					// GameplayController, and the tap time is recorded.
					if(modelo.toquesDesbloqueo>0)
					{
						modelo.toquesDesbloqueo--;
						vista.BloqueoTap();
						if(modelo.toquesDesbloqueo==0)
						{
							GameplayController._instance.DesbloquearTorre(owner.modelo.numPlayer,ID);
						}
						tiempoUltimoDesbloqueo = Time.realtimeSinceStartup;
						return;
					}
					else
					{
						AudioCollection._instance.Play("gui_click");
					}
				}
			}

			// Clicks within 0.7 seconds of the last unblock tap do not open the tower menu.
			if(tiempoUltimoDesbloqueo!=-1f && Time.realtimeSinceStartup-tiempoUltimoDesbloqueo<0.7f)
			{
				return;
			}

			TorreUIManager._instance.MostrarMenuTorre(this);
		}


		public void OnRecoger()
		{

			if(recursosAcumulados>0)
			{
				GameplayController._instance.RecogerRecursos(this,(int)recursosAcumulados);
				recursosAcumulados = 0;
				vista.RefrescaRecursos((int)recursosAcumulados);
			}
		}

		public void OnTriggerEnter (Collider c)
		{
			if (c.tag == "UNIDAD") 
			{
				UnidadControlador uc = c.GetComponent<UnidadControlador>();
				if(uc.getModelo()==null)
				{
					return;
				}
				
				if( (uc.getModelo().voladora && !modelo.atacaVoladoras))
				{
					return;
				}

				
				// Only units whose player differs from this tower's owner are tracked.
				if(uc.getModelo().jugador!=owner)
				{
					unidadesCerca.Add(c.gameObject);
				}



			} 

			
		}
		
		public void OnTriggerExit (Collider c)
		{
			if (c.tag == "UNIDAD") 
			{
				// Removes the unit whatever its type, even if it was never added.
				unidadesCerca.Remove(c.gameObject);
			} 
		}

		public void DesactivaTarget(GameObject g,bool forzar=false)
		{
			// A tracked unit is removed from the list; forzar removes it in any case.
			if(AlAlcance(g) || forzar )
			{
				unidadesCerca.Remove(g);
			}
		}


		//-----VENDER----//
		public void Vender()
		{
			foreach(DefensorControlador df in defensores)
			{
				df.Resetear();
				GameObjectPool._instance.unloadObject(df.gameObject);
			}
			defensores.Clear();
			// Clearing the destination makes the next LanzarDefensores recompute it from the
			// paths.
			destinoDefensores = Vector3.zero;
		}

	}



}
