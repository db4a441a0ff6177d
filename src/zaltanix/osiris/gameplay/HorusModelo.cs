using UnityEngine;

namespace zaltanix.osiris.gameplay
{
	/// <summary>
	/// Has no behaviour of its own.
	/// </summary>
	public class HorusModelo : MonoBehaviour
	{
		// Use this for initialization
		void Start ()
		{
		}
		
		// Update is called once per frame
		void Update ()
		{
		}
	}
}
