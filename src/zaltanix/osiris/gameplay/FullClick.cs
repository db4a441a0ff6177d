using UnityEngine;

namespace zaltanix.osiris.gameplay
{
	/// <summary>
	/// Colisor que cubre toda la pantalla y solo atiende mientras alguien espera un toque en el mapa
	/// (mover soldados, lanzar meteoritos, pasos de tutorial). El toque se guarda en coordenadas del
	/// mapa y se manda como mensaje, con su parametro, al objeto que lo pidio. Solo atiende un toque.
	/// </summary>
	public class FullClick : zaltanix.util.MonoBehaviour
	{
		public static FullClick _instance;

		/// <summary>
		/// Camara del mapa (la de 2D Toolkit) con la que se convierte el toque.
		/// </summary>
		public Camera camaraGameplay;

		[HideInInspector]
		public Vector3 lastPositionGameplay;

		private GameObject destino;
		private string mensaje;
		private int parametro;

		void Awake()
		{
			_instance = this;
			collider.enabled = false;
		}

		void OnDisable()
		{
			if (_instance == this)
				_instance = null;
		}

		public void Enable(GameObject nuevoDestino, string nuevoMensaje, int nuevoParametro = 0)
		{
			destino = nuevoDestino;
			mensaje = nuevoMensaje;
			parametro = nuevoParametro;
			collider.enabled = true;
		}

		public void Disable()
		{
			destino = null;
			collider.enabled = false;
		}

		void OnClick()
		{
			if (destino == null)
				return;
			Vector3 pantalla = Input.mousePosition;
			lastPositionGameplay = camaraGameplay.ScreenToWorldPoint(new Vector3(pantalla.x, pantalla.y, 0));
			lastPositionGameplay.z = 0;

			GameObject objetivo = destino;
			Disable();
			objetivo.SendMessage(mensaje, parametro, SendMessageOptions.DontRequireReceiver);
		}
	}
}
