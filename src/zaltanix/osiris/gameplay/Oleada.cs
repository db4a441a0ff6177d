/*
 * Holds a wave pause, 30 by default, and a list of ElementoOleada entries that starts empty.
 */
using UnityEngine;
using System.Collections.Generic;
using zaltanix.util;

namespace zaltanix.osiris.gameplay
{	
	public class Oleada : zaltanix.util.MonoBehaviour 
	{		
		
		public float pausaOleada = 30;
		public List<ElementoOleada> oleadas = new List<ElementoOleada>();
		
	}
}
