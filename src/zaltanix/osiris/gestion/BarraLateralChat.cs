using UnityEngine;
using zaltanix.util;

namespace zaltanix.osiris.gestion
{
	/// <summary>
	/// Barra lateral de la ciudad con los amigos, el chat del clan y el general. Mientras se muestra
	/// cuenta como un popup abierto y la camara no se mueve.
	/// </summary>
	public class BarraLateralChat : zaltanix.util.MonoBehaviour
	{
		public ListaAmigos listaAmigos;
		public ChatClan chatClan;
		public ChatGeneral chatGeneral;
		public PopupChatPrivado popupChatPrivado;
		public UITweener tween;
		public GameObject oBloqueoClicks;

		private bool estaMostrandose;
		private JugadorControlador jugador;
		private CamaraMovimiento camaraMovimiento;

		public bool EstaMostrandose { get { return estaMostrandose; } }

		/// <summary>
		/// Called once the player is logged in and the network controller is running.
		/// </summary>
		public void Iniciar()
		{
			listaAmigos.RefrescarWidgetAmigos();
			chatClan.Iniciar();
			if (chatGeneral != null)
				chatGeneral.IniciarChat();
			if (popupChatPrivado != null)
				popupChatPrivado.IniciarChat();
		}

		public void Mostrar()
		{
			// During the tutorial the button only advances the step that points at it.
			if (TutorialControlador.Instance.EstaMostrandose)
			{
				if (TutorialControlador.Instance.BotonChatIndicado)
					TutorialControlador.Instance.Continuar();
				return;
			}
			if (jugador == null)
			{
				jugador = GameObject.Find("InterfazRecursos").GetComponent<JugadorControlador>();
				camaraMovimiento = GameObject.Find("tk2dCamera").GetComponent<CamaraMovimiento>();
			}
			estaMostrandose = true;
			if (oBloqueoClicks != null)
				oBloqueoClicks.SetActive(true);
			jugador.vista.OnPopupMostrado();
			camaraMovimiento.SendMessage("OnDisable");
			GestionBotonAtras.Instance.Apilar(Desactivar);
			listaAmigos.RefrescarWidgetAmigos();
			chatClan.Refrescar();
			tween.PlayForward();
		}

		public void Cerrar()
		{
			GestionBotonAtras.Instance.Desapilar();
			Desactivar();
		}

		private void Desactivar()
		{
			estaMostrandose = false;
			if (oBloqueoClicks != null)
				oBloqueoClicks.SetActive(false);
			tween.PlayReverse();
			jugador.vista.OnPopupOcultado();
			if (!jugador.vista.MostrandoPopup)
				camaraMovimiento.SendMessage("OnEnable");
		}
	}
}
