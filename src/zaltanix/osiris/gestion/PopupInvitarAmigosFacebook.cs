using System.Collections.Generic;
using UnityEngine;
using zaltanix.util;

namespace zaltanix.osiris.gestion
{
	/// <summary>
	/// Lista de amigos de Facebook repartida en varias columnas (scrollers) para elegir a quien
	/// invitar. La seleccion vive en amigoSeleccionados, indexada por amigo, porque las fichas se
	/// reciclan. Invitar manda la invitacion a los elegidos.
	/// </summary>
	public class PopupInvitarAmigosFacebook : zaltanix.util.MonoBehaviour
	{
		public static bool[] amigoSeleccionados = new bool[0];

		public GameObject oContenedor;
		public UITweener tween;
		public UIWidget bloqueoClicks;
		/// <summary>
		/// Las columnas, en orden: sus objetos se llaman ScrollerListaAmigos1, 2...
		/// </summary>
		public DietScroller[] scrollers;

		private bool estaMostrandose;
		private JugadorControlador jugador;
		private CamaraMovimiento camaraMovimiento;

		public bool EstaMostrandose { get { return estaMostrandose; } }

		void Start()
		{
			if (!estaMostrandose)
				oContenedor.SetActive(false);
		}

		public void Activar()
		{
			estaMostrandose = true;
			oContenedor.SetActive(true);
			bloqueoClicks.cachedGameObject.SetActive(true);
			GestionBotonAtras.Instance.Apilar(Desactivar);
			if (jugador == null)
			{
				jugador = GameObject.Find("InterfazRecursos").GetComponent<JugadorControlador>();
				camaraMovimiento = GameObject.Find("tk2dCamera").GetComponent<CamaraMovimiento>();
			}
			jugador.vista.OnPopupMostrado();
			camaraMovimiento.SendMessage("OnDisable");

			// Everyone starts selected; friends are spread one per column in turn.
			int numAmigos = FacebookApi.GetInstance().GetNumeroAmigos();
			amigoSeleccionados = new bool[numAmigos];
			for (int i = 0; i < numAmigos; i++)
				amigoSeleccionados[i] = true;
			for (int k = 0; k < scrollers.Length; k++)
				scrollers[k].Enable(numAmigos > k ? (numAmigos - k + scrollers.Length - 1) / scrollers.Length : 0);

			tween.PlayForward();
		}

		public void Invitar()
		{
			List<string> ids = new List<string>();
			for (int i = 0; i < amigoSeleccionados.Length; i++)
			{
				if (amigoSeleccionados[i])
					ids.Add(FacebookApi.GetInstance().GetIdAmigo(i));
			}
			if (ids.Count > 0)
			{
				FacebookApi.GetInstance().SendInvitationFriends(ids.ToArray());
				AnalyticsApi.GetInstance().EventoTrackInvitarAmigosFacebook();
			}
			Cerrar();
		}

		public void Cerrar()
		{
			GestionBotonAtras.Instance.Desapilar();
			Desactivar();
		}

		private void Desactivar()
		{
			estaMostrandose = false;
			bloqueoClicks.cachedGameObject.SetActive(false);
			tween.PlayReverse();
			jugador.vista.OnPopupOcultado();
			if (!jugador.vista.MostrandoPopup)
				camaraMovimiento.SendMessage("OnEnable");
		}

		public void OnPopupTweenFinished()
		{
			if (!estaMostrandose)
				oContenedor.SetActive(false);
		}
	}
}
