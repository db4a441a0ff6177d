/*
 * Holds an ordered path of transforms and a list of indices that count as portals. Each point can
 * be read as is, or mirrored across a vertical line, a horizontal line or both. PonerEnCamino
 * attaches a fresh WaypointTweener to a target and initialises it with this path.
 */
using UnityEngine;

namespace zaltanix.util{
	public class Waypoint : MonoBehaviour {
		
		public Transform[] points;
		
		public enum enumTipoMirror{
			Ninguno,
			Horizontal,
			Vertical,
			Oblicuo
		};
		public enumTipoMirror mirror;
		
		public float mirrorEdge;
		public float mirrorEdgeVertical;
		
		public Color gizmoColor = Color.white;
		
		public int[] portales;
		
		/// <summary>
		/// Mirroring reflects a coordinate as 2·edge − value, so with mirrorEdge 5, an x of 3
		/// becomes 7. Horizontal flips x and Vertical flips y. Every other mode, Ninguno included,
		/// flips both.
		/// </summary>
		public Vector3 getPoint(int index, bool reflejado = false){
			if (!reflejado) return points[index].position;
			
			switch(mirror){
			case enumTipoMirror.Horizontal:
				return new Vector3(mirrorEdge + (mirrorEdge - points[index].position.x) , points[index].position.y , points[index].position.z);
			case enumTipoMirror.Vertical:
				return new Vector3(points[index].position.x , mirrorEdgeVertical + (mirrorEdgeVertical - points[index].position.y) , points[index].position.z);
			default:
				return new Vector3(mirrorEdge + (mirrorEdge - points[index].position.x) , mirrorEdgeVertical + (mirrorEdgeVertical - points[index].position.y) , points[index].position.z);
			}
			
		}
		public bool seleccionable;
		
		public bool EsPortal(int punto){
			foreach(int pt in portales)
				if (pt==punto){
					return true;
				}
			return false;
		}
		
		public WaypointTweener PonerEnCamino(Transform target , bool reverse , float velocidadInicial , GameObject controller){
			
			// An existing tweener is destroyed and its LeanTween tweens are cancelled first, so a
			// target follows only one path at a time.
			WaypointTweener tween  = target.gameObject.GetComponent<WaypointTweener>();
			if (tween!=null){
				Destroy(tween);
				LeanTween.cancel(target.gameObject);
			}
			
			tween = target.gameObject.AddComponent<WaypointTweener>();
			tween.Init(this , target , velocidadInicial , reverse , controller);
			
			return tween;
		}
	}
}
