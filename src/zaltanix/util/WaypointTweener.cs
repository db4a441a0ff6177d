/*
 * Moves a target along a waypoint path one segment at a time with LeanTween. Init places the
 * target on the first point and calls CalculaTramo. CalculaTramo skips portal points, puts the
 * target on the segment start, flips it by horizontal direction, and tweens this component's
 * GameObject to the next point. Each tween's completion calls CalculaTramo again. At the final
 * point, the controller gets OnWaypointEnd and the component destroys itself.
 */
using UnityEngine;
using System.Collections;
using zaltanix.osiris.gameplay;

namespace zaltanix.util{
public class WaypointTweener : MonoBehaviour {
		
		public Waypoint	waypoint;
		
		protected UnidadVista	uvista;
		protected	Transform 	target;
		protected 	GameObject	controller;
		
		protected	int			tramoActual;
		protected	float 		lastDistance;
		protected	float 		velocidad = 1f;
		
		protected	Vector3 	dir = Vector3.zero;
		
		protected bool 			reverse;
	
		public float Velocidad{
			get{
				return velocidad;
			}
			set{
				// Negative speeds clamp to zero, so -2 becomes 0.
				if (value<0) 
						velocidad = 0;
				else	velocidad = value;
			}
		}
		
		private Vector3 puntoDestino;
		public void Init( Waypoint _waypoint , Transform _target , float _velocidad , bool _reverse , GameObject _controller){
			waypoint 		= _waypoint;
			target 			= _target;
			tramoActual 	= 0;
			// Uses the parameter because the reverse field is still unset here.
			target.position = waypoint.getPoint(0,_reverse);
			
			velocidad		= _velocidad;
			controller 		= _controller;
			reverse 		= _reverse;
			
			CalculaTramo();
			
			uvista = _target.GetComponent<UnidadVista>();
		}
		
		public bool CaminaDerecha(){
			if (dir.x>=0) return true; return false;
		}
		
		private void xUpdate(){
			
			if (velocidad==0) return;
			
			if (target!=null){

				target.position = target.position + dir * velocidad * Time.deltaTime;
				
				float distance = (waypoint.getPoint(tramoActual, reverse) - target.position).sqrMagnitude;
				// The squared distance growing again means the point was reached or passed. The
				// first frame always shrinks, because lastDistance starts one above the segment's
				// squared length.
				if (distance>=lastDistance){
					if (tramoActual+1>=waypoint.points.Length){
						controller.SendMessage("OnWaypointEnd" , target.gameObject , SendMessageOptions.RequireReceiver);
						Destroy(this);
						return;
					}
					CalculaTramo();
					
				}else  lastDistance = distance;
				
				if (uvista!=null){
					uvista.UpdateSortingOrder();
				}
			}
		}
		
		public void CambiaVelocidad(float _velocidad){
			
			LeanTween.cancel(gameObject);
			velocidad = _velocidad;
			
			// The remaining distance divided by the new speed gives the tween time: 6 units at
			// speed 2 takes 3 seconds. A speed of zero only cancels the tween.
			Vector3 dif = puntoDestino - transform.position;
			
			float tiempo = dif.magnitude;
			
			if(velocidad > 0)
			{
				StopCoroutine("coActualizaProfundidad");
				StartCoroutine("coActualizaProfundidad");
				LeanTween.move(gameObject, puntoDestino, tiempo/velocidad).setOnComplete(()=>
						{ if(this == null) return; 
							if(GetComponent<WaypointTweener>() != null) 
							CalculaTramo(); }).setUseFrames(false).setUseEstimatedTime(false);
			}

		}
		
		IEnumerator coActualizaProfundidad()
		{
			while(true)
			{
				yield return new WaitForSeconds(0.25f);
				
				if(uvista != null)
					uvista.UpdateSortingOrder();
			}
		}
		
		
		protected void CalculaTramo(){
			
			StopCoroutine("coActualizaProfundidad");

			if (waypoint == null || controller == null) return;

			// Portal points cannot start a segment, so they are stepped over.
			while(waypoint.EsPortal(tramoActual)){ tramoActual++; }

			// A segment needs a following point. With 4 points, index 3 ends the path.
			if (tramoActual + 1>=waypoint.points.Length){
				
				controller.SendMessage("OnWaypointEnd" , target.gameObject , SendMessageOptions.RequireReceiver);
				Destroy(this);
				return;
			}

			target.position = waypoint.getPoint(tramoActual, reverse);
			puntoDestino = waypoint.getPoint(tramoActual + 1, reverse);
			
			dir = waypoint.getPoint(tramoActual+1,reverse) - waypoint.getPoint(tramoActual,reverse);
			
			float distance = dir.magnitude;
			lastDistance = dir.sqrMagnitude + 1;
			dir.Normalize();
			// From here on, tramoActual indexes the segment's destination point.
			tramoActual++;
			
			// Zero or negative x requests a flipped sprite.
			if (dir.x>0.0f){
				target.SendMessage("FlipHorizontal" , false , SendMessageOptions.DontRequireReceiver);
			}else
			{
				target.SendMessage("FlipHorizontal" , true , SendMessageOptions.DontRequireReceiver);
			}
			
			if(velocidad > 0)
			{
				StartCoroutine("coActualizaProfundidad");
	
				// Duration is length over speed: 10 units at speed 5 takes 2 seconds. Completion
				// chains the next segment.
				LeanTween.move(gameObject, puntoDestino, distance/velocidad).setOnComplete(()=> { CalculaTramo(); }).setUseFrames(false).setUseEstimatedTime(false);
			}
			else
				Debug.Log("CalculaTramo() con velocidad=0 !!");
		}
		
	}
}
