/*
 * Marks a position invalid when it lies inside any configured polygon zone and valid otherwise,
 * including when zonas is empty; Awake publishes the instance statically.
 */
using UnityEngine;

namespace zaltanix.osiris.gameplay
{
	public class BloqueoDefensores : MonoBehaviour
	{
		public static BloqueoDefensores _instance;

		public PolygonCollider2D[] zonas;

		void Awake()
		{
			_instance = this;
		}

		void OnDisable()
		{
			_instance = null;
		}

		public bool PosicionValida(Vector3 pos)
		{
			Vector3 pPos;

			foreach (PolygonCollider2D pZona in zonas)
			{
				pPos = pos;

				pPos.z = pZona.transform.position.z;

				if (pZona.OverlapPoint(pPos))
				{
					return false;
				}
			}

			return true;
		}
	}
}
