/*
 * Keeps a process-wide cache of clan models keyed by clan id, each stamped with the realtime
 * second at which it was stored. It fetches clans from the server through PeticionClan coroutines
 * when a lookup needs it. The wait popup is shown before a fetch and closed or switched to an
 * error through the OnExito and OnError callbacks. The join, leave, message, invitation and delete
 * requests update local state and chat, then send the request. Most of them restart the management
 * scene when the request fails.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using zaltanix.util;

namespace zaltanix.osiris.gestion
{
	public class ClanesControlador : zaltanix.util.MonoBehaviour
	{
		#region DELEGADOS
		public delegate void OnClanRecibido(ClanModelo _clan);
		#endregion

		#region VARIABLES
		private static ClanesControlador instance;

		private Dictionary<string, ClanModelo> clanes = new Dictionary<string, ClanModelo>();
		private Dictionary<string, float> fechasUltimoRefrescoClan = new Dictionary<string, float>();
		#endregion

		#region Métodos de clase
		/// <summary>
		/// Reuses an existing component in the scene if there is one. Otherwise it creates a
		/// dedicated object, and only that created object is kept across scene loads.
		/// </summary>
		public static ClanesControlador GetInstance()
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(ClanesControlador)) as ClanesControlador;
				if (instance == null)
				{
					GameObject container = new GameObject("ClanesControlador");
					instance = container.AddComponent<ClanesControlador>();
					DontDestroyOnLoad(instance.gameObject);
				}
			}

			return instance;
		}
		#endregion

		#region Métodos
		public ClanModelo GetClanPorIdSinRefrescar(string _idClan)
		{
			if (clanes.ContainsKey(_idClan))
			{
				return clanes[_idClan];
			}
			return null;
		}

		/// <summary>
		/// Always shows the wait popup and fetches, ignoring any cached copy.
		/// </summary>
		public void GetClanPorIdForzarRefresco(string _idClan, OnClanRecibido _callbackClanRecibido)
		{
			MostrarPopupEspera();
			StartCoroutine(PedirBuscarClanPorId(_idClan, _callbackClanRecibido, OnExito, OnError));
		}

		/// <summary>
		/// Uses the cache when the stored timestamp is earlier than now. For example, stored at
		/// 120.0 and now 125.5 gives -5.5, so the cached clan is returned synchronously. A
		/// difference of 0 or more, or a missing entry, triggers a fetch behind the wait popup.
		/// </summary>
		public void GetClanPorId(string _idClan, OnClanRecibido _callbackClanRecibido)
		{
			if (clanes.ContainsKey(_idClan) && fechasUltimoRefrescoClan[_idClan] - Time.realtimeSinceStartup < 0)
			{
				_callbackClanRecibido.Invoke(clanes[_idClan]);
			}
			else
			{
				MostrarPopupEspera();
				StartCoroutine(PedirBuscarClanPorId(_idClan, _callbackClanRecibido, OnExito, OnError));
			}
		}

		/// <summary>
		/// A cached clan is delivered immediately. It is refetched silently when its timestamp is
		/// not earlier than now, and in that case the callback can run twice. An uncached clan is
		/// fetched behind the wait popup.
		/// </summary>
		public void GetClanPorIdSinEsperar(string _idClan, OnClanRecibido _callbackClanRecibido)
		{
			if (clanes.ContainsKey(_idClan))
			{
				_callbackClanRecibido.Invoke(clanes[_idClan]);
			}
			if (!clanes.ContainsKey(_idClan) || fechasUltimoRefrescoClan[_idClan] - Time.realtimeSinceStartup >= 0)
			{
				if (clanes.ContainsKey(_idClan))
				{
					StartCoroutine(PedirBuscarClanPorId(_idClan, _callbackClanRecibido, null, null));
				}
				else
				{
					MostrarPopupEspera();
					StartCoroutine(PedirBuscarClanPorId(_idClan, _callbackClanRecibido, OnExito, OnError));
				}
			}
		}

		private void MostrarPopupEspera()
		{
			PopupEspera popupEspera = GameObject.Find("PopupEspera").GetComponent<PopupEspera>();
			popupEspera.ActivarEspera(Language.Get("GS_OBTAINING_CLAN_DATA", "GESTION"));
		}

		void OnError()
		{
			PopupEspera popupEspera = GameObject.Find("PopupEspera").GetComponent<PopupEspera>();
			popupEspera.MostrarError(Language.Get("GS_CONNECTION_ERROR", "GESTION"), true);
		}

		void OnExito()
		{
			PopupEspera popupEspera = GameObject.Find("PopupEspera").GetComponent<PopupEspera>();
			popupEspera.Cerrar();
		}

		/// <summary>
		/// On failure, only the error callback runs and the clan callback is never invoked. On
		/// success, the clan is cached first, then the popup callback runs, then the clan callback.
		/// </summary>
		private IEnumerator PedirBuscarClanPorId(string _idClan, OnClanRecibido _callbackClanRecibido, EventDelegate.Callback _callbackExito, EventDelegate.Callback _callbackError)
		{
			PeticionClan peticionClan = new PeticionClan(PeticionClan.PETICION_CLAN_ACCION.GET_CLAN_INFO_BY_ID, _idClan, string.Empty, string.Empty, string.Empty, string.Empty, true, string.Empty, string.Empty, string.Empty);
			yield return StartCoroutine(peticionClan.WaitEjecucion());
			if (!peticionClan.resultadoOk)
			{
				Debug.Log("NO FUE BIEN, NI REEINTENTANDOLO");
				if (_callbackError != null)
				{
					_callbackError.Invoke();
				}
				yield break;
			}
			ClanModelo clan = peticionClan.Clan;
			AgregarClan(clan);
			if (_callbackExito != null)
			{
				_callbackExito.Invoke();
			}
			if (_callbackClanRecibido != null)
			{
				_callbackClanRecibido.Invoke(peticionClan.Clan);
			}
		}

		/// <summary>
		/// Inserts or replaces the clan and restamps it. This is what later makes GetClanPorId
		/// serve it from the cache.
		/// </summary>
		public void AgregarClan(ClanModelo _clan)
		{
			if (clanes.ContainsKey(_clan.Id))
			{
				clanes[_clan.Id] = _clan;
				fechasUltimoRefrescoClan[_clan.Id] = Time.realtimeSinceStartup;
			}
			else
			{
				clanes.Add(_clan.Id, _clan);
				fechasUltimoRefrescoClan.Add(_clan.Id, Time.realtimeSinceStartup);
			}
		}

		/// <summary>
		/// Doubled braces in the format string produce literal braces. Skin and level are written
		/// unquoted, as JSON numbers. The user's current clan must be in the cache, or the
		/// dictionary indexer throws KeyNotFoundException.
		/// </summary>
		public static string GenerarJsonInvitacion()
		{
			string contenido = string.Format("{{\n\"idClan\": \"{0}\",\n\"nombreClan\": \"{1}\",\n\"nombreEmisor\": \"{2}\",\n\"skin\": {3},\n\"nivel\": {4}\n}}", Usuario.GetInstance().IdClan, GetInstance().clanes[Usuario.GetInstance().IdClan].Nombre, Usuario.GetInstance().Nick, Usuario.GetInstance().Skin, Usuario.GetInstance().Nivel);
			return contenido;
		}

		/// <summary>
		/// Refuses to join when the clan already has 40 or more members, and shows an error popup
		/// instead.
		/// </summary>
		public void UnirseAlClan(ClanModelo _clan, EventDelegate.Callback _callbackUnido)
		{
			if (_clan.MiembrosClan.Count >= 40)
			{
				PopupEspera popupEspera = GameObject.Find("PopupEspera").GetComponent<PopupEspera>();
				popupEspera.ActivarError(Language.Get("GS_UNIRSE_CLAN_ERROR_LLENO", "GESTION"), true);
				return;
			}
			StartCoroutine(DoUnirseAlClan(_clan, _callbackUnido));
		}

		/// <summary>
		/// Leaving the current clan, if any, is awaited before the join starts. The join itself is
		/// not awaited, so the callback runs before the server answers.
		/// </summary>
		private IEnumerator DoUnirseAlClan(ClanModelo _clan, EventDelegate.Callback _callbackUnido)
		{
			if (!string.IsNullOrEmpty(Usuario.GetInstance().IdClan))
			{
				PopupEspera popupEspera = GameObject.Find("PopupEspera").GetComponent<PopupEspera>();
				popupEspera.ActivarEspera(Language.Get("GS_LOADING", "GESTION"));
				yield return StartCoroutine("PedirAbandonarClan");
				popupEspera.Cerrar();
			}
			StartCoroutine("PedirUnirseAlClan", _clan);
			if (_callbackUnido != null)
			{
				_callbackUnido.Invoke();
			}
		}

		/// <summary>
		/// Joins at rank 0 and reports the member count as current plus one. The user id, the clan
		/// membership, the clan Elo and the clan-chat connection are all updated before the request
		/// is sent. A failed request restarts the scene rather than undoing these changes.
		/// </summary>
		private IEnumerator PedirUnirseAlClan(ClanModelo _clan)
		{
			string idClan = _clan.Id;
			int rango = 0;
			string strRango = rango.ToString();
			int elo = Usuario.GetInstance().Elo;
			string eloUsuario = elo.ToString();
			string eloClan = _clan.Elo.ToString();
			string numMiembrosClan = (_clan.MiembrosClan.Count + 1).ToString();
			PeticionClan peticionClan = new PeticionClan(PeticionClan.PETICION_CLAN_ACCION.ADD_USER, idClan, strRango, eloUsuario, eloClan, numMiembrosClan, true, string.Empty, string.Empty, string.Empty);
			Usuario.GetInstance().IdClan = _clan.Id;
			_clan.AgregarJugadorLocal(rango);
			_clan.Elo += elo;
			PhotonNetworkController._instance.chat.ConnectToClanChat();
			yield return StartCoroutine(peticionClan.WaitEjecucion());
			if (!peticionClan.resultadoOk)
			{
				AudioCollection._instance.Play("gui_error");
				InicializacionGestion.GetInstance().ReiniciarEscena();
				yield break;
			}
		}

		public void AbandonarClan()
		{
			StartCoroutine("PedirAbandonarClan");
		}

		/// <summary>
		/// Requires the user's current clan to be in the cache, because the lookup result is
		/// dereferenced directly. Chat disconnect, membership removal, Elo subtraction and clearing
		/// the clan chat panel all happen before the request, and failure restarts the scene.
		/// </summary>
		private IEnumerator PedirAbandonarClan()
		{
			Debug.Log("PedirAbandonarClan");
			ClanModelo clan = GetClanPorIdSinRefrescar(Usuario.GetInstance().IdClan);
			string idClan = clan.Id;
			string idUsuario = Usuario.GetInstance().Id;
			int elo = Usuario.GetInstance().Elo;
			string eloUsuario = elo.ToString();
			string eloClan = clan.Elo.ToString();
			string numMiembrosClan = (clan.MiembrosClan.Count - 1).ToString();
			PeticionClan peticionClan = new PeticionClan(PeticionClan.PETICION_CLAN_ACCION.REMOVE_USER, idClan, idUsuario, eloUsuario, eloClan, numMiembrosClan, true, string.Empty, string.Empty, string.Empty);
			PhotonNetworkController._instance.chat.DisconnectFromClanChat();
			Usuario.GetInstance().IdClan = string.Empty;
			clan.MiembrosClan.Remove(clan.GetMiembroPorId(idUsuario));
			clan.Elo -= elo;
			BarraLateralChat barraLateralChat = GameObject.Find("BarraLateralChat").GetComponent<BarraLateralChat>();
			barraLateralChat.chatClan.LimpiarMensajes();
			yield return StartCoroutine(peticionClan.WaitEjecucion());
			if (!peticionClan.resultadoOk)
			{
				AudioCollection._instance.Play("gui_error");
				InicializacionGestion.GetInstance().ReiniciarEscena();
				yield break;
			}
		}

		public void BorrarMensaje(MensajeModelo _mensaje)
		{
			StartCoroutine("PedirBorrarMensaje", _mensaje);
		}

		private IEnumerator PedirBorrarMensaje(MensajeModelo _mensaje)
		{
			Debug.Log("PedirBorrarMensaje");
			string idUserReceptor = Usuario.GetInstance().Id;
			string idMensaje = _mensaje.Id;
			PeticionClan peticionClan = new PeticionClan(PeticionClan.PETICION_CLAN_ACCION.REMOVE_MESSAGE, idUserReceptor, idMensaje, string.Empty, string.Empty, string.Empty, true, string.Empty, string.Empty, string.Empty);
			yield return StartCoroutine(peticionClan.WaitEjecucion());
			if (!peticionClan.resultadoOk)
			{
				AudioCollection._instance.Play("gui_error");
				InicializacionGestion.GetInstance().ReiniciarEscena();
				yield break;
			}
		}

		public void RechazarInvitacion(MensajeModelo _mensaje, string _nombreEmisor)
		{
			StartCoroutine(PedirRechazarInvitacion(_mensaje, _nombreEmisor));
		}

		/// <summary>
		/// Builds a new message of the rejected-invitation type, addressed to the id passed as
		/// _nombreEmisor. It also sends the rejected message's id and the current user as its
		/// receiver, so that message can be handled together with the reply.
		/// </summary>
		private IEnumerator PedirRechazarInvitacion(MensajeModelo _mensaje, string _nombreEmisor)
		{
			Debug.Log("PedirRechazarInvitacion");
			string idMensaje = ClanModelo.GenerarId();
			string idUserReceptor = _nombreEmisor;
			string idUserEmisor = Usuario.GetInstance().Id;
			string tipo = ((int)MensajeModelo.TipoMensaje.INVITACION_RECHAZADA).ToString();
			string contenido = string.Format("{{\n\"nombreEmisor\": \"{0}\",\n\"skin\": {1},\n\"nivel\": {2}\n}}", Usuario.GetInstance().Nick, Usuario.GetInstance().Skin, Usuario.GetInstance().Nivel);
			string idMensajeRechazado = _mensaje.Id;
			string idUserReceptorRechazado = Usuario.GetInstance().Id;
			PeticionClan peticionClan = new PeticionClan(PeticionClan.PETICION_CLAN_ACCION.REJECT_INVITATION, idMensaje, idUserReceptor, idUserEmisor, tipo, contenido, true, idMensajeRechazado, idUserReceptorRechazado, string.Empty);
			yield return StartCoroutine(peticionClan.WaitEjecucion());
			if (!peticionClan.resultadoOk)
			{
				AudioCollection._instance.Play("gui_error");
				InicializacionGestion.GetInstance().ReiniciarEscena();
				yield break;
			}
		}

		public void BorrarClan(ClanModelo _clan)
		{
			StartCoroutine("PedirBorrarClan", _clan);
		}

		private IEnumerator PedirBorrarClan(ClanModelo _clan)
		{
			Debug.Log("PedirBorrarClan");
			string idClan = _clan.Id;
			PeticionClan peticionClan = new PeticionClan(PeticionClan.PETICION_CLAN_ACCION.DELETE_CLAN, idClan, string.Empty, string.Empty, string.Empty, string.Empty, true, string.Empty, string.Empty, string.Empty);
			yield return StartCoroutine(peticionClan.WaitEjecucion());
			if (!peticionClan.resultadoOk)
			{
				AudioCollection._instance.Play("gui_error");
				InicializacionGestion.GetInstance().ReiniciarEscena();
				yield break;
			}
		}

		public void Invitar(string _idInvitado)
		{
			StartCoroutine("PedirInvitar", _idInvitado);
		}

		/// <summary>
		/// The invitation content is the JSON from GenerarJsonInvitacion, so the inviter's clan
		/// must be cached. After a successful request, a push is sent only if that clan is still
		/// found in the cache.
		/// </summary>
		private IEnumerator PedirInvitar(string _idInvitado)
		{
			string idMensaje = ClanModelo.GenerarId();
			string idReceptor = _idInvitado;
			string idEmisor = Usuario.GetInstance().Id;
			string tipo = ((int)MensajeModelo.TipoMensaje.INVITACION).ToString();
			string contenido = GenerarJsonInvitacion();
			PeticionClan peticionClan = new PeticionClan(PeticionClan.PETICION_CLAN_ACCION.INVITE_USER, idMensaje, idReceptor, idEmisor, tipo, contenido, true, string.Empty, string.Empty, string.Empty);
			yield return StartCoroutine(peticionClan.WaitEjecucion());
			if (!peticionClan.resultadoOk)
			{
				AudioCollection._instance.Play("gui_error");
				InicializacionGestion.GetInstance().ReiniciarEscena();
				yield break;
			}
			if (ClanesControlador.GetInstance() != null && ClanesControlador.GetInstance().GetClanPorIdSinRefrescar(Usuario.GetInstance().IdClan) != null)
			{
				App42Api.GetInstance().SendPush(_idInvitado, string.Format(Language.Get("GS_FICHA_INVITACION_EXPLICACION", "GESTION"), Usuario.GetInstance().Nick, ClanesControlador.GetInstance().GetClanPorIdSinRefrescar(Usuario.GetInstance().IdClan).Nombre));
			}
		}

		#endregion
	}
}
