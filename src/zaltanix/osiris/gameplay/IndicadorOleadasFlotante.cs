using UnityEngine;

namespace zaltanix.osiris.gameplay
{
	/// <summary>
	/// Aviso flotante del interfaz que senala un punto del mapa (la salida de una oleada o el portal
	/// rival). Se coloca sobre ese punto y, si queda fuera de la pantalla, en el borde mas cercano con
	/// la flecha apuntando hacia el. UIGeneral los presta: goAsignado dice quien lo esta usando.
	/// </summary>
	public class IndicadorOleadasFlotante : zaltanix.util.MonoBehaviour
	{
		public Camera camaraGameplay;
		public Camera camaraUI;
		public Transform flecha;
		public UISlider barraContador;
		public UITweener tween;
		/// <summary>Pixeles que se deja el aviso separado del borde de la pantalla.</summary>
		public float margen = 60f;

		[HideInInspector]
		public GameObject goAsignado;
		/// <summary>Puesto del aviso en la reserva de UIGeneral.</summary>
		[HideInInspector]
		public int myId;

		private Vector3 posicionDestino2d;

		public Vector3 PosicionDestino2d
		{
			get { return posicionDestino2d; }
			set
			{
				posicionDestino2d = value;
				Colocar();
			}
		}

		public void SetContador(float fraccion)
		{
			if (barraContador != null)
				barraContador.value = Mathf.Clamp01(fraccion);
		}

		public void Aparece()
		{
			gameObject.SetActive(true);
			Colocar();
			tween.PlayForward();
		}

		public void Desaparece()
		{
			tween.PlayReverse();
		}

		void LateUpdate()
		{
			Colocar();
		}

		private void Colocar()
		{
			if (camaraGameplay == null || camaraUI == null)
				return;
			Vector3 pantalla = camaraGameplay.WorldToScreenPoint(posicionDestino2d);
			Vector3 limitado = new Vector3(Mathf.Clamp(pantalla.x, margen, Screen.width - margen), Mathf.Clamp(pantalla.y, margen, Screen.height - margen), 0);
			Vector3 posicion = camaraUI.ScreenToWorldPoint(limitado);
			posicion.z = transform.position.z;
			transform.position = posicion;

			if (flecha != null)
			{
				// The arrow points from the clamped spot toward the real one; on screen it points
				// down at it.
				Vector3 direccion = pantalla - limitado;
				float angulo = direccion.sqrMagnitude < 1f ? -90f : Mathf.Atan2(direccion.y, direccion.x) * Mathf.Rad2Deg;
				flecha.localRotation = Quaternion.Euler(0f, 0f, angulo);
			}
		}
	}
}
