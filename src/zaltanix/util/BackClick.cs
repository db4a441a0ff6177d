using UnityEngine;
using zaltanix.osiris.gameplay;

namespace zaltanix.util
{
	/// <summary>
	/// Fondo del interfaz de la partida que recoge los toques que no caen en ningun boton y los pasa
	/// al mapa: busca bajo el toque el objeto de 2D Toolkit y le simula el clic. Si hay un menu de
	/// torre abierto, primero lo cierra (TorreUIManager decide entonces si relanzar el clic). Con
	/// objetoClickable puesto, solo ese objeto recibe clics (lo usan los tutoriales).
	/// </summary>
	public class BackClick : MonoBehaviour
	{
		/// <summary>
		/// Camara del mapa con la que se busca el objeto tocado.
		/// </summary>
		public Camera camaraGameplay;

		[HideInInspector]
		public string objetoClickable = string.Empty;
		[HideInInspector]
		public GameObject lastGameObject;
		[HideInInspector]
		public GameObject lastGameObjectParent;

		private Vector2 ultimaPosicion;

		public Vector2 getLastTouchPosition()
		{
			return ultimaPosicion;
		}

		/// <summary>
		/// Tag of the map object under the given screen point, or an empty string.
		/// </summary>
		public string getClickTag(Vector2 posicion)
		{
			GameObject objeto = BuscarObjeto(posicion);
			return objeto != null ? objeto.tag : string.Empty;
		}

		void OnClick()
		{
			Vector3 raton = Input.mousePosition;
			ultimaPosicion = new Vector2(raton.x, raton.y);
			GameObject objeto = BuscarObjeto(ultimaPosicion);
			lastGameObject = objeto;
			lastGameObjectParent = (objeto != null && objeto.transform.parent != null) ? objeto.transform.parent.gameObject : null;

			if (UIGeneral._instance != null)
				UIGeneral._instance.BackClick();

			if (TorreUIManager._instance != null && TorreUIManager._instance.oMenuTorre.activeSelf)
				TorreUIManager._instance.OcultarMenuTorre();
			else
				LaunchClick(ultimaPosicion);
		}

		public void LaunchClick(Vector2 posicion)
		{
			GameObject objeto = BuscarObjeto(posicion);
			if (objeto == null || !EsClickable(objeto))
				return;
			lastGameObject = objeto;
			objeto.SendMessage("SimulateClick", SendMessageOptions.DontRequireReceiver);
		}

		private bool EsClickable(GameObject objeto)
		{
			if (string.IsNullOrEmpty(objetoClickable) || objeto.name == objetoClickable)
				return true;
			Transform padre = objeto.transform.parent;
			return padre != null && padre.name == objetoClickable;
		}

		private GameObject BuscarObjeto(Vector2 posicion)
		{
			RaycastHit impacto;
			if (Physics.Raycast(camaraGameplay.ScreenPointToRay(new Vector3(posicion.x, posicion.y, 0)), out impacto))
				return impacto.collider.gameObject;
			return null;
		}
	}
}
