/*
 * Pharaoh settings: player and rival numbers, skin prefix, speech-bubble side, position and
 * phrases, and the start point, end point and walking time.
 */
using UnityEngine;
using zaltanix.util;

namespace zaltanix.osiris.gameplay
{
	public class FaraonModelo : zaltanix.util.MonoBehaviour
	{
		public int numPlayer;
		public string faraonNumero = "01";
		public int numPlayerRival = 1;
		public string skinPrefix = "faraon";
		
		public faraonBocadilloLado ladoBocadillo;
		public Transform posicionBocadillo;
		public string[] frases;
		public Transform salida;
		public Transform llegada;
		public float tiempoAndando;
		
		public enum faraonBocadilloLado
		{
			izquierda,
			derecha
		}
	}
}
