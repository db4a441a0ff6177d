/*
 * Drives one unit in play. Hits come in through Golpeado, which picks an armor table by damage
 * type. The result is scaled by the owning player's armor modifier and subtracted from modelo.vida
 * in QuitarVida, and at zero the unit asks GameplayController to kill it. A defender claims the
 * unit with setEmparejado, which starts the LuchaContraDefensor melee loop. Healer units run the
 * Curandero loop from setModelo. setModelo must run before any other member, because all of them
 * dereference modelo.
 */
using System.Collections;
using System.Collections.Generic;
using zaltanix.osiris.almacen;
using zaltanix.osiris.estadisticas;
using zaltanix.util;
using UnityEngine;

namespace zaltanix.osiris.gameplay
{
	public class UnidadControlador : zaltanix.util.MonoBehaviour
	{
		protected UnidadModelo modelo;
		public UnidadVista vista;
		/// <summary>
		/// The defender this unit is fighting, or null while free. Curandero only heals while this
		/// is null.
		/// </summary>
		protected DefensorControlador emparejado;
		public bool muerto = false;
		/// <summary>
		/// Set only by Congelar. Descongelar does nothing unless this is set, so a modelo.congelado
		/// set any other way is left alone here.
		/// </summary>
		protected bool unidadHechizoCongelada = false;
		
		/// <summary>
		/// Effect component class names added by AplicarEfecto, kept so Resetear can end and remove
		/// each one.
		/// </summary>
		protected List<string> efectosAplicados = new List<string>();
		
		/// <summary>
		/// Clears any pairing before binding the new model. Curandero is started by its string name
		/// so that Resetear can stop it by name.
		/// </summary>
		public void setModelo(UnidadModelo _modelo)
		{
			emparejado = null;
			modelo = _modelo;
			modelo.emparejado = false;
			vista.setModelo(_modelo);
			
			if (modelo.curacion > 0) StartCoroutine("Curandero");
		}
		
		public UnidadModelo getModelo()
		{
			return modelo;
		}
		
		/// <summary>
		/// Shared by all units, so the heal sound plays at most once per 0.75 s of real time across
		/// the whole game. A value of -1 means it has not played yet.
		/// </summary>
		protected static float ultimoWololo = -1;
		
		/// <summary>
		/// Every tiempoCuracion seconds, while unpaired and alive, this scans all objects tagged
		/// UNIDAD. It heals each living, damaged, same-side non-healer within radioCuracion, one at
		/// a time, and pauses its own walk for 1 s per heal.
		/// </summary>
		private IEnumerator Curandero()
		{
			while (true)
			{
				yield return new WaitForSeconds(modelo.tiempoCuracion);
				if (emparejado == null && !muerto)
				{
					//Comprobar si alguien esta sanable
					foreach (GameObject ud in GameObject.FindGameObjectsWithTag("UNIDAD"))
					{
						UnidadControlador uc = ud.GetComponent<UnidadControlador>();
						// The curacion == 0 test means healers never heal each other, and the vida
						// check skips units already at full life.
						if (uc != null && uc != this && uc.getModelo().bando == modelo.bando && uc.getModelo().vida != uc.getModelo().vidaInicial
							&& uc.getModelo().curacion == 0 && !uc.muerto)
						{
							if ((ud.transform.position - transform.position).magnitude <= modelo.radioCuracion)
							{
								vista.Curar();
								if (ultimoWololo == -1 || Time.realtimeSinceStartup - ultimoWololo > 0.75f)
								{
									ultimoWololo = Time.realtimeSinceStartup;
									AudioCollection._instance.Play("CharC2_MagicTower-6");
								}
								// For example, with curacion 5, a target at 20 of 30 rises to 25.
								uc.SumarVida(modelo.curacion);
								
								if (GetComponent<WaypointTweener>() != null)
									GetComponent<WaypointTweener>().CambiaVelocidad(0f);
								
								yield return new WaitForSeconds(1f);
								
								// This break only leaves the foreach. Speed is not restored here,
								// which leaves that to the fight loop's exit.
								if (muerto || emparejado != null) break;
								
								if (GetComponent<WaypointTweener>() != null)
									GetComponent<WaypointTweener>().CambiaVelocidad(modelo.Velocidad);
								
								vista.Andar();
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Damage types with no matching case are ignored.
		/// </summary>
		public void Golpeado(ProyectilModelo.enumTipoDano tipoDano, float ataque, int efecto)
		{
			switch (tipoDano)
			{
				case ProyectilModelo.enumTipoDano.FISICO:
					GolpeFisico(ataque, efecto);
					break;
				case ProyectilModelo.enumTipoDano.MAGICO:
					GolpeMagico(ataque, efecto);
					break;
				case ProyectilModelo.enumTipoDano.ARTILLERIA:
					GolpeArtilleria(ataque, efecto);
					break;
				case ProyectilModelo.enumTipoDano.NEUTRAL:
					GolpeNeutral(ataque, efecto);
					break;
			}
		}
		
		/// <summary>
		/// Uses an armor factor of 1, so only the player's modifier scales the damage. A negative
		/// efecto means no effect.
		/// </summary>
		public void GolpeNeutral(float cantidad, int efecto)
		{
			if (muerto) return;
			
			QuitarVida(cantidad * modelo.jugador.modelo.modificadorArmadura.Calcula(1f));
			
			if (efecto >= 0) ProcesarEfecto(efecto);
		}
		
		/// <summary>
		/// armaduraMagica must be a valid index into both the flying and the ground magic tables.
		/// </summary>
		public void GolpeMagico(float cantidad, int efecto)
		{
			if (muerto) return;
			
			float armadura;
			
			if (modelo.voladora)
				armadura = AlmacenUnidades.UnidadArmaduraMagicaVoladora[modelo.armaduraMagica];
			else
				armadura = AlmacenUnidades.UnidadArmaduraMagica[modelo.armaduraMagica];
			
			QuitarVida(cantidad * modelo.jugador.modelo.modificadorArmadura.Calcula(armadura));
			
			if (efecto >= 0) ProcesarEfecto(efecto);
		}
		
		public void GolpeFisico(float cantidad, int efecto)
		{
			if (muerto) return;
			
			float armadura;
			
			if (modelo.voladora)
				armadura = AlmacenUnidades.UnidadArmaduraFisicaVoladora[modelo.armaduraFisica];
			else
				armadura = AlmacenUnidades.UnidadArmaduraFisica[modelo.armaduraFisica];
			
			QuitarVida(cantidad * modelo.jugador.modelo.modificadorArmadura.Calcula(armadura));
			
			if (efecto >= 0) ProcesarEfecto(efecto);
		}
		
		/// <summary>
		/// Artillery indexes its table with armaduraFisica and draws no distinction for flying
		/// units.
		/// </summary>
		public void GolpeArtilleria(float cantidad, int efecto)
		{
			if (muerto) return;
			
			float armadura = AlmacenUnidades.UnidadArmaduraArtilleria[modelo.armaduraFisica];
			
			QuitarVida(cantidad * modelo.jugador.modelo.modificadorArmadura.Calcula(armadura));
			
			if (efecto >= 0) ProcesarEfecto(efecto);
		}
		
		/// <summary>
		/// In network games only rival-side units trigger the effect locally. In single player
		/// every unit does.
		/// </summary>
		public void ProcesarEfecto(int efecto)
		{
			if (GameplayController.InNet)
			{
				// Multiplayer
				if (modelo.bando == UnidadModelo.BandoUnidad.RIVAL)
					GameplayController._instance.AplicarEfecto(this, efecto);
			}
			else
			{
				// Singleplayer
				GameplayController._instance.AplicarEfecto(this, efecto);
			}
		}

        /// <summary>
        /// Damage is floored, so 7.9 removes 7 and anything under 1 removes nothing. Life is
        /// clamped at 0. A dying unit is unfrozen first. MatarUnidad is skipped during
        /// REPLAY_SAQUEO, and in network games it is called only for rival units.
        /// </summary>
        public void QuitarVida(float cantidadFloat) {
            //Añadido para el Hechizo de la Congelación (que aumenta en 1.5 el daño para los enemiges, pero el daño total pasa a decimales)
            int cantidad = (int)Mathf.Floor(cantidadFloat);
            modelo.vida -= cantidad;
            if (modelo.vida <= 0) {
                modelo.vida = 0;

                //Congelador: solo descongela si lo ha congelado el hechizo congelacion
                if (unidadHechizoCongelada)
                    Descongelar();

                if (CondicionesPartida.GetInstance().TipoPartida != CondicionesPartida.enumTipoPartida.REPLAY_SAQUEO)
                {
                    if (modelo.bando == UnidadModelo.BandoUnidad.RIVAL || !GameplayController.InNet)
                        GameplayController._instance.MatarUnidad(this);
                }
            }
            else
            {
                vista.RefrescaVista();
            }
        }
		
		/// <summary>
		/// Healing is rounded up and capped. For example, 2.1 adds 3, and 28 of 30 plus 5 ends at
		/// 30.
		/// </summary>
		public void SumarVida(float cantidad)
		{
			modelo.vida += Mathf.CeilToInt(cantidad);
			if (modelo.vida > modelo.vidaInicial)
				modelo.vida = modelo.vidaInicial;
			
			vista.RefrescaVista();
			vista.Curado();
		}
		
		public DefensorControlador getEmparejado() 
		{
			return emparejado;
		}
		
		/// <summary>
		/// Only the first defender is accepted, and flying units can never be paired. The return
		/// value tells the caller whether the pairing was accepted.
		/// </summary>
		public bool setEmparejado(DefensorControlador defensor)
		{
			if (emparejado == null && !modelo.voladora)
			{
				emparejado = defensor;
				modelo.emparejado = true;
				StartCoroutine("LuchaContraDefensor");
				RefreshWaypoint();
				return true;
			}
			return false;
		}
		
		private IEnumerator LuchaContraDefensor()
		{
			while (emparejado != null)
			{
                //Kamikazers
                if(modelo.kamikaze) {
                    vista.PararParticulas();
                    EliminaWaypoint();
                    vista.kamikazoAutoDestruccion = true;
                    vista.Atacar();
                    StartCoroutine(MorirKamikaze());
                    muerto = true;
                    break;
                }

				// The unit faces the defender and flips when the defender is on its left.
				if (emparejado.transform.position.x > transform.position.x)
				{
					vista.FlipHorizontal(false);
				}
				else
				{
					vista.FlipHorizontal(true);
				}
				
				// Restamos 0.75sg al speed de ataque, porque ese es el tiempo de la animacion
				// de golpe, y no queremos que el tiempo local y el remoto difieran tanto
				float pausa = modelo.velocidadAtaque - 0.75f;
				if (pausa < 0.1f)
					pausa = 0.1f;
				
				yield return new WaitForSeconds(pausa);
				
				// El enemigo ha sido matado
				if (emparejado == null) break;
				if (!emparejado.gameObject.activeSelf) break;
				if (emparejado.estadoActual == DefensorControlador.enumEstadoActual.MUERTO) break;
				if (muerto) break;
				
				// A frozen unit skips the strike and its 0.75 s wait but keeps looping on pausa.
				if (!modelo.congelado)
				{
					vista.Atacar();
				
					emparejado.Golepado(modelo.fuerzaAtaque);
				
					yield return new WaitForSeconds(0.75f);
				}
				
				if (emparejado.estadoActual == DefensorControlador.enumEstadoActual.MUERTO) break;
			}
			
			// Pairing is always cleared on exit. Walking resumes only for a living unit, and
			// RefreshWaypoint restores the tweener speed.
			emparejado = null;
			modelo.emparejado = false;
			
			if (!muerto)
			{
				if (modelo.Velocidad > 0)
					vista.Andar();
				
				RefreshWaypoint();
			}
		}
		
		/// <summary>
		/// Returns the unit to an unpaired, alive, unmoving state. It stops the coroutines that
		/// were started by name, ends and removes the recorded effect components, and drops the
		/// unit as a target in every tower.
		/// </summary>
		public void Resetear()
		{
			muerto = false;
			emparejado = null;
			
			if (GetComponent<WaypointTweener>() != null)
				Destroy(GetComponent<WaypointTweener>());
			
			LeanTween.cancel(gameObject);
			
			// Each effect gets ForceEnd before its component is destroyed.
			foreach (string efecto in efectosAplicados)
			{
				if (GetComponent(efecto) != null)
				{
					EfectoBase e = (EfectoBase)GetComponent(efecto);
					e.ForceEnd();
					Destroy(GetComponent(efecto));
				}
			}
			efectosAplicados.Clear();
			
			
            vista.PararParticulas();
            DesactivarComoObjetivo(true);
			// StopCoroutine with a string only stops coroutines started by that string.
			// MorirKamikaze is started with an IEnumerator, so it is not stopped here.
			StopCoroutine("LuchaContraDefensor");
			StopCoroutine("Curandero");
			StopCoroutine("EsperarFinExplosionHielo");
			
			vista.congelar.gameObject.SetActive(false);
			vista.sprite.scale = new Vector3(1,1,1);
		}
		
		public void OnPreTreletransportar()
		{
			// Animacion entrar en el portal
			vista.EntraPortal();
		}
		
		/// <summary>
		/// Expects every object tagged TORRE to carry a TorreControlador, and passes forzar through
		/// to it.
		/// </summary>
		private void DesactivarComoObjetivo(bool forzar = false)
		{
			// Eliminar de las torres como objetivo
            GameObject[] torres = GameObject.FindGameObjectsWithTag("TORRE");
            foreach (GameObject torre in torres)
            {
                TorreControlador tc = torre.GetComponent<TorreControlador>();
                tc.DesactivaTarget(gameObject, forzar);
            }	
		}
		
		/// <summary>
		/// Projectiles are matched by GameObject name, so any projectile whose target has the same
		/// name is cleared as well.
		/// </summary>
		public void OnTeletransportar()
		{
			// Eliminar de los proyectiles como objetivo
			GameObject[] proyectiles = GameObject.FindGameObjectsWithTag("PROYECTIL");
			foreach (GameObject proyectil in proyectiles)
			{
				ProyectilControlador p = proyectil.GetComponent<ProyectilControlador>();
				if (p.target != null && p.target.name == name)
					p.DesactivarTarget();
			}
			
			// Eliminar de las torres como objetivo
			DesactivarComoObjetivo();
		}
		
		/// <summary>
		/// An effect already present on the unit is appended to its existing component rather than
		/// added twice. A new one is added by class name, recorded for Resetear and then
		/// initialised.
		/// </summary>
		public void AplicarEfecto(int id)
		{
			EfectoModelo em = AlmacenEfectos._GetModelo(id);
			
			EfectoBase e = (EfectoBase)GetComponent(em.clase);
			
			if (e != null)
			{
				e.Append(em);
			}
			else
			{
				efectosAplicados.Add(em.clase);
				e = (EfectoBase)gameObject.AddComponent(em.clase);
				e.Init(em);
			}
		}
		
		/// <summary>
		/// Applies modelo.Velocidad to the tweener and sets facing from its walking direction.
		/// Without a WaypointTweener this does nothing.
		/// </summary>
		public void RefreshWaypoint()
		{
			WaypointTweener tweener = GetComponent<WaypointTweener>();
			if (tweener != null)
			{
				tweener.CambiaVelocidad(modelo.Velocidad);
				if (tweener.CaminaDerecha())
				{
					vista.FlipHorizontal(false);
				}
				else
				{
					vista.FlipHorizontal(true);
				}
			}
		}
		
		/// <summary>
		/// Cancels LeanTween tweens and destroys the WaypointTweener and iTween components, so the
		/// unit stops moving.
		/// </summary>
		public void EliminaWaypoint()
		{
			LeanTween.cancel(gameObject);
			
			WaypointTweener tweener = GetComponent<WaypointTweener>();
			if (tweener != null)
			{
				Destroy(tweener);
			}
			
			if (GetComponent<iTween>() != null)
			{
				Destroy(GetComponent<iTween>());
			}
		}
		
		/// <summary>
		/// Guarded by muerto, so only the first call has any effect. Rival deaths are counted in
		/// Estadisticas.
		/// </summary>
		public void Morir()
		{
			if (!muerto)
			{
				muerto = true;
                vista.PararParticulas();
				
				EliminaWaypoint();
				
				vista.Morir();
				
				// Si es kamikaze explotar cuando termine la animación de morir
				if (modelo.kamikaze)
				{
					StartCoroutine(MorirKamikaze());
				}

                
				
				if (modelo.bando == UnidadModelo.BandoUnidad.RIVAL)
				{
                    Estadisticas.AddUnidadMatada();
				}
			}
			else
			{
				Debug.Log("LA UNIDAD YA ESTABA MUERTA");
			}
		}

        /// <summary>
        /// Waits for the current clip to finish, computed as frame count divided by fps. It then
        /// damages every defender strictly within kamikazeRadio with fuerzaAtaque.
        /// </summary>
        IEnumerator MorirKamikaze()
        {
            yield return new WaitForSeconds(vista.animacion.CurrentClip.frames.Length / vista.animacion.CurrentClip.fps);
            vista.LanzarSecuenciaMorir();
            foreach (GameObject defensor in GameObject.FindGameObjectsWithTag("DEFENSOR"))
			{
				if ((defensor.transform.position - transform.position).magnitude < modelo.kamikazeRadio)
				{
					DefensorControlador dc = defensor.GetComponent<DefensorControlador>();
					dc.Golepado(modelo.fuerzaAtaque);
				}
			}
        }

        public void MostrarInformacion()
		{
            vista.Seleccionar();
			UIGeneral._instance.MostrarInformacionUnidad(this);
		}

        public void SetFlipped(bool value) {
            vista.SetFlipped(value);
        }

        public void Curado()
        {
            vista.Curado();
        }
		
        /// <summary>
        /// RefreshWaypoint re-applies the movement speed after the frozen flag is set.
        /// </summary>
        public void Congelar() {
			modelo.congelado = true;
            unidadHechizoCongelada = true;
            RefreshWaypoint();
            vista.Congelar();
            
        }

        public void Descongelar() {
			if(unidadHechizoCongelada)
			{
	            modelo.congelado = false;
	            unidadHechizoCongelada = false;
	            RefreshWaypoint();
	            vista.Descongelar();
			}
        }
	}
}
