/*
 * Destructible building whose inspector-set vida is captured as vidaInicial when Unity calls
 * Start.
 */
using UnityEngine;

namespace zaltanix.osiris.gameplay
{
	public class EdificioDestruibleModelo : zaltanix.util.MonoBehaviour
	{
		public int vida;
		[HideInInspector]
		public int vidaInicial;
		public bool edificioDelJugador = false;
		
		public void Start()
		{
			vidaInicial = vida;
		}
	}
}
