/*
 * Serialized list of behaviour steps attached to a GameObject, holding no logic.
 */
using UnityEngine;

namespace zaltanix.util {
	public class Comportamiento : MonoBehaviour {
		public ElementoComportamiento[] comportamientos;
	}
}
