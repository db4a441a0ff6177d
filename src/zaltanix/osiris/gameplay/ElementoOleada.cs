/*
 * Serializable data for one wave entry: a portal, an id, a pause, a deployed flag and a count.
 * Four of these public fields also have pass-through properties.
 */
using UnityEngine;


namespace zaltanix.osiris.gameplay
{
	[System.Serializable]
	public class ElementoOleada  {
		public int portal = 0;		
		public int id = 0;
		public float pausa = 0;
				
		public bool desplegado = true;
		public int cantidad = 1;			
		
		public int Portal 
		{
			get { return portal; }
			set { portal = value; }
		} 
		
		public int Id
		{
			get { return id; }
			set { id = value; }
		}
		
		public int Cantidad
		{
			get { return cantidad; }
			set { cantidad = value; }
		}
		
		public float Pausa
		{
			get { return pausa; }
			set { pausa = value; }
		}
	}
}
