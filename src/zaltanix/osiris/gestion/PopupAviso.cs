/*
 * Handles friend challenges that arrive through the network controller's chat. Incoming challenges
 * are queued by rival nick, and the head of the queue is shown on a sliding card that can be
 * accepted or denied. Accepting creates a room named after the local nick; OnCreateRoom then
 * accepts the head and denies every other queued rival. Retar sends an outgoing challenge and sets
 * the static retando flag, which stops incoming cards from opening until a reply arrives. After
 * each closing slide, OnTweenFichaFinished reopens the card for the next queued rival.
 */
using System.Collections.Generic;

using UnityEngine;

using zaltanix.util;
using zaltanix.osiris.almacen;

namespace zaltanix.osiris.gestion
{
	public class PopupAviso : zaltanix.util.MonoBehaviour
	{	
		public GameObject oContenedor;
		public GameObject oBotonAceptar;
		public GameObject oBotonDenegar;
		public UILabel textoNombre;
		public UILabel textoAviso;
		public TweenPosition tweenFicha;
		public GameObject oBloqueoClicks;

		public int anchoTextoAvisoRetoRechazado;	// 20 caracteres

		private bool estaMostrandose;
		private UIPanel panel;
		/// <summary>
		/// Static, so it is shared by all instances. Retar sets it, and an acceptance, a denial or
		/// a cancellation carrying the local nick clears it.
		/// </summary>
		private static bool retando;
		/// <summary>
		/// Rival nicks in arrival order; the card always shows the head, and a cancellation for any
		/// other rival removes it from the middle.
		/// </summary>
		private SpecialQueue<string> retos	= new SpecialQueue<string>();
		private static string retandoA		= string.Empty;
		private bool recibiendoAvisos;
		private int anchoOriginalTextoAviso;

		public bool EstaMostrandose {
			get {
				return estaMostrandose;
			}
		}

		public static string RetandoA {
			get {
				return retandoA;
			}
		}

		private void Start()
		{
			// Starts the card at its hidden position, which is the position OnTweenFichaFinished
			// tests to detect a closed card.
			tweenFicha.transform.localPosition			= tweenFicha.from;
			anchoOriginalTextoAviso						= textoAviso.width;
			panel						= transform.parent.GetComponent<UIPanel>();
			panel.enabled				= false;
			oContenedor.SetActive(false);
			textoAviso.text				= Language.Get("GS_CHALLENGED_MESSAGE", "GESTION");
		}

		public void RecibirAvisos()
		{
			// The guard keeps the handlers from being added twice when both OnEnable and an
			// outside caller run this; without it, each chat event would be handled twice.
			if (!recibiendoAvisos) {
				recibiendoAvisos = true;
				PhotonNetworkController._instance.chat.OnReto			+= OnReto;
				PhotonNetworkController._instance.chat.OnRetoAceptado	+= OnRetoAceptado;
				PhotonNetworkController._instance.chat.OnRetoCancelado	+= OnRetoCancelado;
				PhotonNetworkController._instance.chat.OnRetoDenegado	+= OnRetoDenegado;
			}
		}

		private void OnEnable()
		{
			// If the controller does not exist yet, nothing is subscribed here and the public
			// RecibirAvisos has to be called later.
			if (PhotonNetworkController._instance != null) {
				RecibirAvisos();
			}
		}

		private void OnDisable()
		{
			if (recibiendoAvisos) {
				recibiendoAvisos = false;
				if (PhotonNetworkController._instance != null && PhotonNetworkController._instance.chat != null) {
					PhotonNetworkController._instance.chat.OnReto			-= OnReto;
					PhotonNetworkController._instance.chat.OnRetoAceptado	-= OnRetoAceptado;
					PhotonNetworkController._instance.chat.OnRetoCancelado	-= OnRetoCancelado;
					PhotonNetworkController._instance.chat.OnRetoDenegado	-= OnRetoDenegado;
				}
			}
		}

		private void Activar(string nuevoAviso)
		{
			estaMostrandose	= true;
			panel.enabled	= true;

			oContenedor.SetActive(true);
			oBloqueoClicks.SetActive(true);
			tweenFicha.PlayForward();

			textoNombre.text	= nuevoAviso;
		}

		private void Desactivar()
		{
			oBloqueoClicks.SetActive(false);
			tweenFicha.PlayReverse();
		}

		public void Aceptar()
		{
			Debug.Log("Aceptar");
			PhotonNetworkController._instance.DatosPartida = GeneralConfig.GetRandomMultiplayer (true, CondicionesPartida.GetInstance().TipoPartida);
			PhotonNetworkController._instance.CrearYEntrarEnPartidaConNombre(Usuario.GetInstance().Nick);
			// OnCreateRoom removes itself, so this subscription handles exactly one room creation.
			PhotonNetworkController._instance.OnRoomCreated		+= OnCreateRoom;
		}

		private void OnCreateRoom()
		{
			Debug.Log("OnCreateRoom");
			PhotonNetworkController._instance.OnRoomCreated	-= OnCreateRoom;
			// If every queued challenge was cancelled while the room was being created, the room
			// is left and nobody is accepted.
			if (retos.Count == 0) {
				PhotonNetwork.LeaveRoom();
				return;
			}
			PhotonNetworkController._instance.chat.AceptarReto(retos.Dequeue());
			// Only the head is accepted; all remaining rivals are denied in queue order.
			while(retos.Count > 0) {
				PhotonNetworkController._instance.chat.DenegarReto(retos.Dequeue());
			}
			WidgetVs.GetInstance().Conectar(CondicionesPartida.enumTipoPartida.AMIGOS, 0);
			Desactivar();
		}

		private void Denegar()
		{
			Debug.Log("Denegar");
			PhotonNetworkController._instance.chat.DenegarReto(retos.Dequeue());
			Desactivar();
		}

		private void OnReto(string rival, string extraData)
		{
			Debug.Log("OnReto: " + rival);
			// Challenges that carry the local nick are ignored.
			if (rival == Usuario.GetInstance().Nick) {
				return;
			}
			retos.Enqueue(rival);
			// While the tutorial is showing, a new challenge is denied at once through Denegar,
			// which removes the head of the queue.
			if (TutorialControlador.Instance.EstaMostrandose) {
				Denegar();
			} else {
				// The card opens only for the first queued challenge and only while no outgoing
				// challenge is pending; later challenges wait for OnTweenFichaFinished.
				if (!retando && retos.Count == 1) {
					Activar(retos.Peek());
				}
			}
		}

		private void OnRetoAceptado(string rival)
		{
			Debug.Log("OnRetoAceptado: " + rival);
			if (rival == Usuario.GetInstance().Nick) {
				return;
			}

			retando	= false;
			PhotonNetworkController._instance.DatosPartida = GeneralConfig.GetRandomMultiplayer (true, CondicionesPartida.GetInstance().TipoPartida);
			PhotonNetworkController._instance.esperandoReconexion = false;
			// Joins the room named after the rival, which matches the room that Aceptar creates
			// under the accepting player's own nick.
			PhotonNetworkController._instance.EntrarEnPartidaConNombre(rival);
			WidgetVs.GetInstance().EntrarPartida();
		}
		
		private void OnRetoCancelado(string rival)
		{
			Debug.Log("OnRetoCancelado: " + rival);
			// The local nick here means the outgoing challenge was cancelled.
			if (rival == Usuario.GetInstance().Nick) {
				retando	= false;
				Desactivar();
			} else {
				if (retos.Count > 0) {
					// If the cancelled rival is on screen, it is dequeued and the card closes;
					// when the closing tween ends, the next rival is shown. A rival further back
					// in the queue is removed without touching the card.
					if (retos.Peek() == rival) {
						retos.Dequeue();
						if (!retando) {
							Desactivar();
						}
					} else {
						retos.Remove(rival);
					}
				} else {
					Desactivar();
				}
			}
		}
		
		private void OnRetoDenegado(string rival)
		{
			Debug.Log("OnRetoDenegado: " + rival);
			retando	= false;
			WidgetCargando.GetInstance().SetTextoCargando("RETO DENEGADO");
			WidgetVs.GetInstance().AbandonarSinNotificar();
			Desactivar();
		}

		public void OnTweenFichaFinished() {
			Debug.Log("OnTweenFichaFinished");
			// Approximately is used because the tweened float position may not land exactly on the
			// start value; a y equal to from.y means the card has just closed.
			if (Mathf.Approximately(tweenFicha.cachedTransform.localPosition.y, tweenFicha.from.y)) {
				if (retos.Count > 0) {
					Activar(retos.Peek());
				}
			}
			// Activar above turns the blocker back on, so the popup is hidden only when no further
			// card was opened.
			if (!oBloqueoClicks.activeSelf) {
				estaMostrandose	= false;
				panel.enabled	= false;
				oContenedor.SetActive(false);
			}
		}
		
		public void Retar(string rival)
		{
			Debug.Log("Retar: " + rival);
			retandoA	= rival;
			retando		= true;
			AnalyticsApi.GetInstance().EventoTrackRetarAmigo(Usuario.GetInstance().Nivel);
			PhotonNetworkController._instance.DatosPartida = GeneralConfig.GetRandomMultiplayer (true, CondicionesPartida.GetInstance().TipoPartida);
			PhotonNetworkController._instance.chat.Retar(retandoA, Usuario.GetInstance().Skin.ToString());
			WidgetVs.GetInstance().ConectarRetando();
		}
	}
}
