/*
 * Moves a tower projectile from launch to impact. Lanzar aims at a unit, and LanzarCiego flies to
 * a fixed point. Both build a fresh trajectory object, which Update advances every frame and
 * re-aims at the target while it is active. On arrival, a projectile with no area hits its single
 * target and may chain to further units while numeroSaltos is positive. A projectile with an area
 * damages every unit tagged UNIDAD inside it. The objetivosAlcanzados list keeps chain jumps from
 * revisiting targets. Damage always passes through modificadorDamage.
 */
using UnityEngine;
using System.Collections;
using zaltanix.osiris.gameplay;
using zaltanix.util;
using System.Collections.Generic;

namespace zaltanix.osiris.gameplay
{
	public class ProyectilControlador : zaltanix.util.MonoBehaviour
	{
		public ProyectilModelo modelo;
		public ProyectilVista vista;
		public ProyectilTrayectoria trayectoria;

		public GameObject target;
		protected UnidadControlador unidadObjetivo;

		public UnidadModelo.enumColorSangre colorSangre;

		public TorreControlador torre;
		public ValorModificable modificadorDamage;

		/// <summary>
		/// Update stays idle until a launch sets this flag, and setModelo clears it, so a
		/// projectile that has been given a model waits for its next launch.
		/// </summary>
		protected bool lanzado = false;

		/// <summary>
		/// Every target of the current shot, including the first; cleared on a fresh launch and
		/// appended to on each chain jump.
		/// </summary>
		protected List<GameObject> objetivosAlcanzados = new List<GameObject>();

		public void setModelo(ProyectilModelo _modelo)
		{
			this.modelo = _modelo;
			this.lanzado = false;
			this.vista.setModelo(_modelo);
		}

		public void Lanzar(Vector3 puntoSalida)
		{
			this.lanzado = true;
			unidadObjetivo = null;
			vista.setEnDestino(false, false);
			this.objetivosAlcanzados.Clear();
			this.objetivosAlcanzados.Add(this.target);
			// A new trajectory object is created here, so the aim point must be assigned after
			// this call or it would land on the replaced object.
			SeleccionaTrayectoria();
			this.trayectoria.target = getTargetPosition();
			this.trayectoria.Init(this.transform,puntoSalida,trayectoria.target,modelo.velocidad,torre);
			if (modelo.tipoDano == ProyectilModelo.enumTipoDano.MAGICO)
				AudioCollection._instance.Play("magiclvl1",transform.position);
			vista.IniciarParticulas();
		}

		/// <summary>
		/// A null target returns the projectile to the pool and yields Vector3.zero. The method
		/// also sets unidadObjetivo, which CreaAnimacionImpacto later reads. Artillery aims at the
		/// unit's origin; other types aim higher by half the sprite's height times ajusteAltura.
		/// </summary>
		protected Vector3 getTargetPosition() {
			if (this.target == null) {			
				GameObjectPool._instance.unloadObject(this.gameObject);
				return Vector3.zero;
			}

			UnidadVista unidadVista = this.target.GetComponent<UnidadVista>();
			unidadObjetivo = this.target.GetComponent<UnidadControlador>();
			if (modelo.tipoDano == ProyectilModelo.enumTipoDano.ARTILLERIA) return this.target.transform.position;

			return this.target.transform.position + new Vector3(0.0f,unidadVista.sprite.GetUntrimmedBounds().extents.y * unidadVista.modelo.ajusteAltura,0.0f);
		}

		/// <summary>
		/// Chain jump: it starts from the current position and keeps the list of units already hit.
		/// </summary>
		protected void Relanzar() {
			this.lanzado = true;
			unidadObjetivo = null;
			vista.setEnDestino(false, false);
			this.objetivosAlcanzados.Add(this.target);
			SeleccionaTrayectoria();
			this.trayectoria.target = getTargetPosition();
			this.trayectoria.Init(this.transform,transform.position,trayectoria.target,modelo.velocidad,torre);
		}

		public void LanzarCiego(Vector3 origen, Vector3 destino)
		{
			this.lanzado = true;
			unidadObjetivo = null;
			vista.setEnDestino(false, false);
			vista.IniciarParticulas();
			this.objetivosAlcanzados.Clear();
			SeleccionaTrayectoria();
			this.target = null;
			this.trayectoria.target = destino;
			this.trayectoria.Init(this.transform,origen,destino,modelo.velocidad,null);

			// IDs 100 to 105 cast the trajectory to the linear type to read its flight time, so
			// these projectiles need tipoTrayectoria 0 or 2, or the cast throws.
			if ((modelo.ID>=100)&&(modelo.ID<=105)) 
				StartCoroutine(SonidoMeteoritoAnticipado(((ProyectilTrayectoriaLineal)this.trayectoria).TiempoDeVuelo));
		}

		/// <summary>
		/// Types 0 and 2 are linear and types 1 and 3 elliptic, each pair differing in the
		/// constructor flag. Any other value keeps the previous trajectory object. The blood colour
		/// is taken from the target when there is one.
		/// </summary>
		protected void SeleccionaTrayectoria()
		{
			if (target != null) colorSangre = target.GetComponent<UnidadControlador>().getModelo().colorSangre;

			switch (modelo.tipoTrayectoria) {
				case 0:
					this.trayectoria = new ProyectilTrayectoriaLineal(true);
					break;
				case 1:
					this.trayectoria = new ProyectilTrayectoriaEliptica(true);
					break;
				case 2:
					this.trayectoria = new ProyectilTrayectoriaLineal(false);
					break;
				case 3:
					this.trayectoria = new ProyectilTrayectoriaEliptica(false);
					break;
				default:
					break;
			}
			this.trayectoria.modelo = modelo;
		}

		/// <summary>
		/// The sound plays 0.1 s after the call at the trajectory's originalTo point; tiempoTotal
		/// is only logged.
		/// </summary>
		IEnumerator SonidoMeteoritoAnticipado(float tiempoTotal)
		{
			Debug.Log("Ejecutando meteorito en "+tiempoTotal+" segundos...");
			yield return new WaitForSeconds(0.1f);
			Debug.Log("Play meteorito");
			AudioCollection._instance.Play("meteor",trayectoria.originalTo);
		}

		private void Update()
		{
			// Ante la ausencia de llamada al método Lanzar(), no hacemos nada
			if (! this.lanzado) return;

			if (this.trayectoria.terminado) return;

			// If the target is gone or inactive, the projectile keeps flying to the last aim
			// point.
			if ((target != null) && target.gameObject.activeSelf)
				this.trayectoria.Recalculate(this.getTargetPosition());

			if (this.trayectoria.Update(this.transform,Time.deltaTime)) ProyectilEnDestino();
		}

		protected void ProyectilEnDestino()
		{
			// An area of exactly 0 means a single-target hit.
			if (this.modelo.area == 0.0) ProyectilSimpleEnDestino();
			else ProyectilAreaEnDestino();
		}

		/// <summary>
		/// Waits tiempoEnDestino at the current target, then looks for the next one. If one is
		/// found, the previous target takes its damage now. If none is found, the chain ends and
		/// the current target is hit as a plain impact.
		/// </summary>
		IEnumerator EsperaRelanzar()
		{
			this.vista.setEnDestino(true, true);
			yield return new WaitForSeconds(this.modelo.tiempoEnDestino);
			this.vista.setEnDestino(false, false);

			// Saved first because BuscaNuevoDestino overwrites target when it finds a new unit.
			GameObject oldtarget = this.target;
			if (this.BuscaNuevoDestino()) {
				if ((oldtarget != null) && (oldtarget.gameObject.activeSelf)) {
					CreaAnimacionImpacto(oldtarget.transform.position);
					oldtarget.GetComponent<UnidadControlador>().Golpeado(this.modelo.tipoDano, this.modificadorDamage.Calcula(this.modelo.ataque), this.modelo.efecto);
				}
			} else {
				this.modelo.numeroSaltos = 0;
				this.ProyectilSimpleEnDestino();
			}
		}

		protected void ProyectilSimpleEnDestino()
		{
			bool impactado = false;
			// A hit needs a target that exists, is active and is not dead; otherwise the ground
			// sound plays and no damage is dealt.
			if ((target != null) && (target.gameObject.activeSelf) && (!target.GetComponent<UnidadControlador>().muerto)) impactado = true;

			if ((modelo.clipAudioImpactoEnemigo != string.Empty) && (impactado))
				AudioCollection._instance.Play(modelo.clipAudioImpactoEnemigo);
			if ((modelo.clipAudioImpactoSuelo != string.Empty) && (!impactado))
				AudioCollection._instance.Play(modelo.clipAudioImpactoSuelo);

			if (modelo.mensaje != string.Empty) {
				// With RequireReceiver, Unity logs an error if the target has no method with that
				// name.
				if (impactado) target.SendMessage(modelo.mensaje,SendMessageOptions.RequireReceiver);
			}

			// Si estamos en el segundo caso, no hacemos nada más, ya que volveremos a recibir un aviso de ProyectilEnDestino
			if ((impactado) && (modelo.numeroSaltos > 0)) {
				// This hop's damage is not dealt here; EsperaRelanzar applies it once a next
				// target is found.
				modelo.numeroSaltos--;
				StartCoroutine(EsperaRelanzar());
				return;
			}

			this.vista.setEnDestino(true, impactado);

			if (impactado) {
				CreaAnimacionImpacto(target.transform.position);
				target.GetComponent<UnidadControlador>().Golpeado(this.modelo.tipoDano, this.modificadorDamage.Calcula(this.modelo.ataque), this.modelo.efecto);
				// Projectiles with particles vanish after 0.5 s, those with an effect after
				// tiempoEnDestino, and all others at once.
				if (this.modelo.particulas != null) StartCoroutine(this.EsperaTiempoDesaparecer(0.5f));
				else if (this.modelo.efecto != -1) StartCoroutine(this.EsperaTiempoDesaparecer(this.modelo.tiempoEnDestino));
				else StartCoroutine(this.EsperaTiempoDesaparecer(0));
			} else {
				StartCoroutine(this.EsperaTiempoDesaparecer(this.modelo.tiempoEnDestino));
			}

		}

		/// <summary>
		/// Picks the nearest active, living, not-yet-hit unit tagged UNIDAD that is closer than
		/// both alcanceSalto and 10000. For example, units at 3 and 5 with alcanceSalto 4 give the
		/// one at 3; a single unit at 2 with alcanceSalto 1 gives none.
		/// </summary>
		protected bool BuscaNuevoDestino() {
			GameObject[] nuevo_target = {null};
			float[] mindis = {10000};
			foreach (GameObject go in GameObject.FindGameObjectsWithTag("UNIDAD")) {
				if (go.activeSelf && !objetivosAlcanzados.Contains(go)) {
					if (go.GetComponent<UnidadControlador>().muerto) continue;
					float dis = (transform.position - go.transform.position).magnitude;
					if ((dis < mindis[0]) && (dis < this.modelo.alcanceSalto)) {
						nuevo_target[0] = go;
						mindis[0] = dis;
					}
				}
			}

			if (nuevo_target[0] != null) {
				this.target = nuevo_target[0];
				this.Relanzar();
				return true;
			}

			return false;
		}

		protected void ProyectilAreaEnDestino()
		{
			this.vista.setEnDestino(true, false);

			// Meteor IDs 100 to 105 skip the impact sound here because SonidoMeteoritoAnticipado
			// already played one; others use their ground clip or "bomb_hit".
			if ((modelo.ID>=100)&&(modelo.ID<=105)) {
				Debug.Log("METEORO EN DESTINO");
			} else {
				if (modelo.clipAudioImpactoSuelo != string.Empty) AudioCollection._instance.Play(modelo.clipAudioImpactoSuelo,this.transform.position);
				else AudioCollection._instance.Play("bomb_hit",this.transform.position);
			}
			

			foreach (GameObject go in GameObject.FindGameObjectsWithTag("UNIDAD")) {
				UnidadControlador uc = go.GetComponent<UnidadControlador>();
				if (uc != null) {
					// Flying units are only hit when afectaVoladoras is set, and the distance
					// check is inclusive, so with area 2 a unit at exactly 2.0 is hit.
					if (uc.getModelo() != null)
					if ((!uc.getModelo().voladora) || ((uc.getModelo().voladora)&&(this.modelo.afectaVoladoras))) 
						if ((uc.transform.position-transform.position).magnitude <= this.modelo.area) {
						uc.Golpeado(this.modelo.tipoDano, this.modificadorDamage.Calcula(this.modelo.ataque), this.modelo.efecto);
					}
				}
				else Debug.LogError(go.name+" está taggeado como UNIDAD pero no lo es.");
			}

			StartCoroutine(this.EsperaTiempoDesaparecer(modelo.tiempoEnDestino));
		}

		/// <summary>
		/// Only runs when saltarSangre is set. It takes pooled object 2 and places it above the
		/// target sprite, 5 sorting steps higher and raised like the aim point; without a target it
		/// uses order 10000. No blood colour returns the object to the pool at once.
		/// </summary>
		protected void CreaAnimacionImpacto(Vector3 posicion)
		{
			if (! modelo.saltarSangre) return;
			GameObject go = GameObjectPool._instance.getObject(2);
			go.transform.position = posicion;

			if (unidadObjetivo != null) {
				go.GetComponent<tk2dSprite>().SortingOrder = unidadObjetivo.vista.sprite.SortingOrder + 5;
				go.transform.position += new Vector3(0.0f,unidadObjetivo.vista.sprite.GetUntrimmedBounds().extents.y * unidadObjetivo.getModelo().ajusteAltura,0.0f);
			}
			else go.GetComponent<tk2dSprite>().SortingOrder = 10000;

			switch (this.colorSangre) {
				case UnidadModelo.enumColorSangre.NINGUNA : GameObjectPool._instance.unloadObject(go);
					break;
				case UnidadModelo.enumColorSangre.ROJA : go.GetComponent<tk2dSpriteAnimator>().Play("impacto_flecha_rojo");
					break;
				case UnidadModelo.enumColorSangre.VERDE : go.GetComponent<tk2dSpriteAnimator>().Play("impacto_flecha_verde");
					break;
			}
		}

		/// <summary>
		/// Only hides the view after the delay; it does not return the projectile to the pool here.
		/// </summary>
		protected IEnumerator EsperaTiempoDesaparecer(float seconds)
		{
			yield return new WaitForSeconds(seconds);
			vista.Ocultar();
		}

		/// <summary>
		/// With no target, Update stops re-aiming and the arrival counts as a miss.
		/// </summary>
		public void DesactivarTarget() {
			this.target = null;
		}
	}
}
