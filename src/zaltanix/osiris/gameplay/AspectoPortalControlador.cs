using UnityEngine;
using zaltanix.util;

namespace zaltanix.osiris.gameplay
{
	/// <summary>
	/// Holds only references; it defines no behaviour of its own.
	/// </summary>
	public class AspectoPortalControlador : zaltanix.util.MonoBehaviour 
	{
		public PortalModelo modelo;
		public AspectoPortalVista vista;
		
		// Use this for initialization
		void Start () {
		}
		
		// Update is called once per frame
		void Update () {
		}
	}
}
