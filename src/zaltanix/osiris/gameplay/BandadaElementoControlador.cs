/*
 * Flips a flock sprite to face the way it moves, comparing its position with the one saved at the
 * previous UpdatePath call. A zero saved position only records the current position, and no
 * horizontal change keeps the current facing.
 */
using UnityEngine;
using zaltanix.util;

namespace zaltanix.osiris.gameplay
{
	public class BandadaElementoControlador : zaltanix.util.MonoBehaviour
	{
		protected Vector3 lastPos = Vector3.zero;

		public void UpdatePath()
		{	
			if(lastPos != Vector3.zero)
			{
				if(lastPos.x < transform.position.x)
				{
					GetComponent<tk2dSprite>().FlipX = false;
				}
				if(lastPos.x > transform.position.x)
				{
					GetComponent<tk2dSprite>().FlipX = true;
				}
			}
			
			lastPos = transform.position;
		}
	}
}
