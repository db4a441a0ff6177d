/*
 * Moves a projectile's Transform from a start point to a target each frame, along an arc in the
 * elliptical subclass or a straight line in the linear one, while the base class holds the shared
 * state and no-op defaults. A caller assigns modelo, calls Init once, may call Recalculate as the
 * target moves, and calls Update each frame until it returns true, which also sets terminado.
 */
using UnityEngine;
using zaltanix.util;

namespace zaltanix.osiris.gameplay
{
	//Tiene que mantener un estado muy basico, correr cada update en Rocket
	public class ProyectilTrayectoria
	{
		public Vector3 target;
		public Vector3 originalFrom;
		public Vector3 originalTo;
		public float velocidad;
		public bool terminado;
		public bool orientarProyectil;
		public ProyectilModelo modelo;
	
		public ProyectilTrayectoria(bool orientar)
		{
			orientarProyectil = orientar;

		}

		public virtual void Init(Transform transform,Vector3 from, Vector3 to, float velocity,TorreControlador torre)
		{
			originalFrom = from;
			originalTo = to;
			transform.position = from; 
			velocidad = velocity;
			terminado = false;

		}

		public virtual void Recalculate(Vector3 to)
		{

		}

		//Devuelve true si se terminó
		public virtual bool Update(Transform orig, float deltaTime)
		{
			return false;
		}

		public virtual float PermanecerSuelo()
		{
			return 0;
		}

	}

	public class ProyectilTrayectoriaEliptica : ProyectilTrayectoria
	{
	
		protected float alturaFlechas;
		protected float tiempoDeVuelo;
		protected float volando = 0;


		public float ultimoAngulo = 90;

		public ProyectilTrayectoriaEliptica(bool orientar) : base(orientar)
		{
		}
		
		public override void Init(Transform transform,Vector3 from, Vector3 to, float velocity, TorreControlador torre)
		{
			base.Init(transform,from,to,velocity,torre);
			alturaFlechas = 7.5f;
			// The arc height scales with the shot length relative to the tower's range: a 10-unit
			// shot from a tower with range 20 gives 7.5*10/20 = 3.75.
			alturaFlechas*= (to - originalFrom).magnitude/torre.modelo.alcance;
			// modelo must already be assigned here, because Recalculate reads
			// modelo.seguirObjetivo.
			Recalculate(to);
			// Flight time is distance over speed, so 10 units at speed 5 gives 2 seconds; it is
			// set only here, so later target changes bend the arc but do not change the duration.
			tiempoDeVuelo = (to-originalFrom).magnitude/velocidad;
			volando = 0;
			terminado = false;

			// Starts at the angle the previous flight on this instance ended with.
			transform.eulerAngles = new Vector3(0,0,ultimoAngulo);

		}
		
		public override void Recalculate(Vector3 to)
		{
			// Without seguirObjetivo, the target stops updating once a third of the flight time
			// has passed.
			if(modelo.seguirObjetivo==false && volando>tiempoDeVuelo/3)
			{
				return;
			}
			originalTo = to;
		}

		public override float PermanecerSuelo()
		{
			return 1f;
		}
		
		public override bool Update(Transform orig, float deltaTime)
		{
			volando+=deltaTime;
			Vector3 lastPos = orig.transform.position;

			orig.transform.position = MathExtra.Flecha2(originalFrom,originalTo,alturaFlechas,volando/tiempoDeVuelo);
			// When oriented, the projectile faces along the step from its previous position, so it
			// tilts as the arc rises and falls.
			if(orientarProyectil)
				orig.transform.eulerAngles = new Vector3(0,0,MathExtra._Angle2D(lastPos,orig.transform.position));
			else
			{
				orig.transform.Rotate(new Vector3(0,0,modelo.rotacionAdicional*Time.deltaTime));
			}

			ultimoAngulo = orig.transform.eulerAngles.z;


			if(volando>=tiempoDeVuelo)
			{
				terminado = true;
				return true;
			}
			return false;

		}

	
	}



	public class ProyectilTrayectoriaLineal : ProyectilTrayectoria
	{
		protected float alturaFlechas;
		protected float tiempoDeVuelo;
		protected float volando = 0;
		
		protected Vector3 dir;

		public float TiempoDeVuelo
		{
			set
			{
				tiempoDeVuelo = value;
			}
			get
			{
				return tiempoDeVuelo;
			}
		}

		public ProyectilTrayectoriaLineal(bool orientar) : base(orientar)
		{

		}

		public override void Init(Transform transform,Vector3 from, Vector3 to, float velocity,TorreControlador torre)
		{
			base.Init(transform,from,to,velocity,torre);
			alturaFlechas = 7.5f;
			volando = 0;
			Recalculate(to);
			terminado = false;
		}
		
		public override void Recalculate(Vector3 to)
		{
			// Here the target locks at half the flight time, and each accepted call also
			// recomputes the flight time and direction from the new distance.
			if(modelo.seguirObjetivo==false && volando>tiempoDeVuelo/2)
			{
				return;
			}

			originalTo = to;
			tiempoDeVuelo = (to-originalFrom).magnitude/velocidad;
			dir = to-originalFrom;


		}
		
		public override bool Update(Transform orig, float deltaTime)
		{
			volando+=deltaTime;
			// At half the flight time the projectile sits halfway along dir.
			orig.transform.position = originalFrom + dir*(volando/tiempoDeVuelo);
			if(orientarProyectil)
				orig.transform.eulerAngles = new Vector3(0,0,MathExtra._Angle2D(originalFrom,originalTo));
			else
			{
				orig.transform.Rotate(new Vector3(0,0,modelo.rotacionAdicional*Time.deltaTime));
			}
		
			if(volando>=tiempoDeVuelo)
			{
				terminado = true;
				return true;
			}
			return false;
		}
	}



}
