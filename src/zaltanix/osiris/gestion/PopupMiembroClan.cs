/*
 * Shows a small action popup next to a clan member's row, with buttons to promote, demote, expel,
 * invite or befriend that member depending on the viewer's clan and rank. Activar stores the clan,
 * the member and the change callback, anchors the container to the given transform, pushes
 * Desactivar onto the back-button stack and calls RefrescaAspecto, which picks the visible buttons
 * and fits the frame around them. Rank changes and expulsions update the local model and fire the
 * callback at once, then wait for the server and restart the scene if the request fails. Closing
 * plays the scale tween backwards, and OnPopupTweenFinished hides the panel only once the popup is
 * no longer marked as showing.
 */
using UnityEngine;
using zaltanix.util;
using System.Collections;

namespace zaltanix.osiris.gestion { 
	public class PopupMiembroClan : zaltanix.util.MonoBehaviour {
		public GameObject oContenedor;
		public TweenScale tween;
		public GameObject oFlechaArriba;
		public GameObject oFlechaAbajo;
		public UIWidget contenedor;
		public UIWidget botonCerrar;
		public UILabel textoBotonAscender;
		public UILabel textoBotonDegradar;
		public UILabel textoBotonExpulsar;
		public UILabel textoBotonAgregar;
		public UILabel textoBotonInvitar;
		public GameObject oBotonAscender;	
		public GameObject oBotonDegradar;	
		public GameObject oBotonExpulsar;	
		public GameObject oBotonAgregar;
		public GameObject oBotonInvitar;
		public UIGrid gridBotones;
		public UISprite marco;
		
		private bool estaMostrandose = false;
		public bool EstaMostrandose {
			get { return estaMostrandose; }
		}

		private UIPanel panel;
		/// <summary>
		/// These offsets are read from the container in Start and describe its layout when it sits
		/// below the target. RefrescarAnclas mirrors them to place the container above.
		/// </summary>
		private int offsetTopAnchor;
		private int offsetBottomAnchor;
		/// <summary>
		/// Set from Activar's ponerDebajo. It chooses both the arrow that is shown and the sign of
		/// the container's vertical anchors.
		/// </summary>
		private bool debajoDeObjetivo = false;
		
		private ClanModelo clan;
		private ClanModelo.MiembroClan miembroClan;
		private EventDelegate.Callback callbackCambiosRealizados;
		
		/// <summary>
		/// Must run before Activar, because panel and the two saved offsets are set here.
		/// </summary>
		void Start() {
			panel = GetComponent<UIPanel>();
			panel.enabled = false;
			oContenedor.SetActive(false);
			offsetTopAnchor = contenedor.topAnchor.absolute;
			offsetBottomAnchor = contenedor.bottomAnchor.absolute;
			
			textoBotonAscender.text = Language.Get("GS_POPUP_MIEMBRO_CLAN_BOTON_ASCENDER", "GESTION");
			textoBotonDegradar.text = Language.Get("GS_POPUP_MIEMBRO_CLAN_BOTON_DEGRADAR", "GESTION");
			textoBotonExpulsar.text = Language.Get("GS_POPUP_MIEMBRO_CLAN_BOTON_EXPULSAR", "GESTION");
			textoBotonAgregar.text = Language.Get("GS_POPUP_MIEMBRO_CLAN_BOTON_AGREGAR", "GESTION");
			textoBotonInvitar.text = Language.Get("GS_POPUP_MIEMBRO_CLAN_BOTON_INVITAR", "GESTION");
		}

		public void Activar(ClanModelo _clan, ClanModelo.MiembroClan _miembroClan, EventDelegate.Callback _callbackCambiosRealizados, Transform ancla, bool ponerDebajo) {
			estaMostrandose = true;
			panel.enabled = true;
			// The close button covers the whole NGUI root. Its anchors are bound only on first
			// use, to the root object found by name.
			if(botonCerrar.bottomAnchor.target == null) {
				Transform root = GameObject.Find("RootNGUI").transform;
				botonCerrar.bottomAnchor.target = root;
				botonCerrar.topAnchor.target = root;
				botonCerrar.leftAnchor.target = root;
				botonCerrar.rightAnchor.target = root;
			}
			botonCerrar.cachedGameObject.SetActive(true);
			// Desactivar is pushed here and is called directly by the back button. The popup's own
			// actions go through Cerrar, which pops this entry first.
			GestionBotonAtras.Instance.Apilar(Desactivar);
			debajoDeObjetivo = ponerDebajo;
			contenedor.topAnchor.target = ancla;
			contenedor.bottomAnchor.target = ancla;
			contenedor.leftAnchor.target = ancla;
			contenedor.rightAnchor.target = ancla;
			clan = _clan;
			miembroClan = _miembroClan;
			callbackCambiosRealizados = _callbackCambiosRealizados;
			oContenedor.SetActive(true);
			RefrescaAspecto();
			tween.PlayForward();
		}

		public void MostrarFlecha(bool usarFlechaArriba) {
			oFlechaArriba.SetActive(usarFlechaArriba);
			oFlechaAbajo.SetActive(!usarFlechaArriba);
		}
		
		private void RefrescarAnclas() {
			// Above the target the offsets swap and change sign. For example, a saved top of 120
			// and bottom of 20 become top -20 and bottom -120, mirroring the box across the
			// anchor.
			contenedor.topAnchor.absolute = debajoDeObjetivo ? offsetTopAnchor : -offsetBottomAnchor;
			contenedor.bottomAnchor.absolute = debajoDeObjetivo ? offsetBottomAnchor : -offsetTopAnchor;
			
			// Fuerza el reposicionado instantaneo si no está activo el tween
			if(!oContenedor.activeSelf) {
				gameObject.SetActive(false);
				gameObject.SetActive(true);
			}
		}
		
		public void RefrescaAspecto() {
			MostrarFlecha(debajoDeObjetivo);
			RefrescarAnclas();
			// A viewer with no clan can only add the member as a friend, so the frame spans just
			// the Agregar button.
			if(string.IsNullOrEmpty(Usuario.GetInstance().IdClan)) {
				oBotonAscender.SetActive(false);
				oBotonDegradar.SetActive(false);
				oBotonExpulsar.SetActive(false);
				oBotonInvitar.SetActive(false);
				oBotonAgregar.SetActive(true);
				// Each anchor's offset is read before the anchor is retargeted and then written
				// back, so the frame keeps its margin around whichever button it now follows.
				int offset = marco.leftAnchor.absolute;
				marco.leftAnchor.target = oBotonAgregar.transform;
				marco.leftAnchor.absolute = offset;
				offset = marco.rightAnchor.absolute;
				marco.rightAnchor.target = oBotonAgregar.transform;
				marco.rightAnchor.absolute = offset;
			} else {
				// The member belongs to another clan, so no rank actions are shown. Invitar
				// appears only when the viewer's own rank is at least 1.
				if(clan.Id != Usuario.GetInstance().IdClan) {
					oBotonAscender.SetActive(false);
					oBotonDegradar.SetActive(false);
					oBotonExpulsar.SetActive(false);
					ClanModelo miClan = ClanesControlador.GetInstance().GetClanPorIdSinRefrescar(Usuario.GetInstance().IdClan);
					// Relies on the viewer's clan being cached and containing the viewer, because
					// the member found here is read straight away.
					ClanModelo.MiembroClan miMiembroClan = miClan.GetMiembroPorId(Usuario.GetInstance().Id);
					int offset = marco.leftAnchor.absolute;
					if(miMiembroClan.Rango >= 1) {
						marco.leftAnchor.target = oBotonInvitar.transform;
						oBotonInvitar.SetActive(true);
					} else {
						oBotonInvitar.SetActive(false);
						marco.leftAnchor.target = oBotonAgregar.transform;
					}
					oBotonAgregar.SetActive(true);
					marco.leftAnchor.absolute = offset;
					offset = marco.rightAnchor.absolute;
					marco.rightAnchor.target = oBotonAgregar.transform;
					marco.rightAnchor.absolute = offset;
				} else {
					ClanModelo miClan = ClanesControlador.GetInstance().GetClanPorIdSinRefrescar(Usuario.GetInstance().IdClan);
					ClanModelo.MiembroClan miMiembroClan = miClan.GetMiembroPorId(Usuario.GetInstance().Id);
					bool hayUnoVisible = false;
					int offset = marco.leftAnchor.absolute;
					// Rank actions need a viewer rank of 2 or more and only ever target
					// lower-ranked members. With a viewer rank of 3, a rank-1 member can be
					// promoted (1 + 1 < 3), demoted and expelled. A rank-2 member can only be
					// demoted and expelled. A rank-0 member can be promoted and expelled but not
					// demoted.
					if(miMiembroClan.Rango >= 2) {
						if(miembroClan.Rango + 1 < miMiembroClan.Rango) {
							hayUnoVisible = true;
							// hayUnoVisible makes the frame's left edge follow the first visible
							// button, checked in the order Ascender, Degradar, Expulsar, with
							// Agregar as the fallback.
							marco.leftAnchor.target = oBotonAscender.transform;
							oBotonAscender.SetActive(true);
						} else {
							oBotonAscender.SetActive(false);
						}

						if(miembroClan.Rango > 0 && miembroClan.Rango < miMiembroClan.Rango) {
							if(!hayUnoVisible) {
								hayUnoVisible = true;
								marco.leftAnchor.target = oBotonDegradar.transform;
							}
							oBotonDegradar.SetActive(true);
						} else {
							oBotonDegradar.SetActive(false);
						}
						
						if(miembroClan.Rango < miMiembroClan.Rango) {
							if(!hayUnoVisible) {
								hayUnoVisible = true;
								marco.leftAnchor.target = oBotonExpulsar.transform;
							}
							oBotonExpulsar.SetActive(true);
						} else {
							oBotonExpulsar.SetActive(false);
						}
					} else  {
						oBotonAscender.SetActive(false);
						oBotonDegradar.SetActive(false);
						oBotonExpulsar.SetActive(false);
					}
					if(!hayUnoVisible) {
						hayUnoVisible = true;
						marco.leftAnchor.target = oBotonAgregar.transform;
					}
					marco.leftAnchor.absolute = offset;
					oBotonInvitar.SetActive(false);
					oBotonAgregar.SetActive(true);
					offset = marco.rightAnchor.absolute;
					// The frame's right edge follows Expulsar when it is shown and Agregar
					// otherwise.
					if(oBotonExpulsar.activeSelf) {
						marco.rightAnchor.target = oBotonExpulsar.transform;
					} else {
						marco.rightAnchor.target = oBotonAgregar.transform;
					}
					marco.rightAnchor.absolute = offset;
				}
			}
			Debug.LogWarning("GridBotones::Reposition");
			// Lays the buttons out again after their visibility has changed, before the frame is
			// refreshed to match.
			gridBotones.Reposition();
			// Fuerza el reposicionado instantaneo del marco
			marco.cachedGameObject.SetActive(false);
			marco.cachedGameObject.SetActive(true);
		}
		
		private void Desactivar() {
			estaMostrandose = false;
			// Releasing the anchors stops the container following its target while the scale tween
			// plays backwards.
			contenedor.bottomAnchor.target = null;
			contenedor.topAnchor.target = null;
			contenedor.leftAnchor.target = null;
			contenedor.rightAnchor.target = null;
			tween.PlayReverse();
			botonCerrar.cachedGameObject.SetActive(false);
		}
		
		/// <summary>
		/// Sends the invite and closes without calling the change callback.
		/// </summary>
		public void Invitar() {
			Debug.Log("PopupMiembroClan::Invitar");
			ClanesControlador.GetInstance().Invitar(miembroClan.Id);
			Cerrar();
		}
		
		public void Ascender() {
			Debug.Log("PopupMiembroClan::Ascender");
			// Started by name; the requested rank is one above the member's current rank.
			StartCoroutine("PedirEditarRango", miembroClan.Rango + 1);
		}
		
		/// <summary>
		/// The request is built from the current values. The popup then closes, the member's rank
		/// is set locally and the callback runs, all before the server answers. If the request
		/// fails, an error sound plays and the scene is restarted through InicializacionGestion.
		/// </summary>
		private IEnumerator PedirEditarRango(int _rango) {
			string idClan = clan.Id;
			string rango = _rango.ToString();
			string idUsuario = miembroClan.Id;
			
			PeticionClan peticionClan = new PeticionClan(PeticionClan.PETICION_CLAN_ACCION.CHANGE_USER_RANK, idClan, rango, idUsuario, "", "", true, "", "", "");
			Cerrar();
			miembroClan.Rango = _rango;
			if(callbackCambiosRealizados != null) {
				callbackCambiosRealizados();
			}
			
			yield return StartCoroutine(peticionClan.WaitEjecucion());
			
			if(!peticionClan.resultadoOk) {
				AudioCollection._instance.Play("gui_error");
				InicializacionGestion.GetInstance().ReiniciarEscena();
				yield break;
			}
		}
		
		public void Degradar() {
			Debug.Log("PopupMiembroClan::Degradar");
			StartCoroutine("PedirEditarRango", miembroClan.Rango - 1);
		}
		
		public void Agregar() {
			Debug.Log("PopupMiembroClan::Agregar");
			AgregarAmigo(miembroClan.Nick);
		}
		
		public void Expulsar() {
			Debug.Log("PopupMiembroClan::Expulsar");
			StartCoroutine("PedirExpulsar");
		}
		
		private IEnumerator PedirExpulsar() {
			string idClan = clan.Id;
			string idUsuario = miembroClan.Id;
			string eloUsuario = miembroClan.Elo.ToString();
			string eloClan = clan.Elo.ToString();
			// Computed before the member is removed below, so it gives the clan size after the
			// expulsion. For example, 10 members send "9".
			string numMiembros = (clan.MiembrosClan.Count - 1).ToString();
			
			PeticionClan peticionClan = new PeticionClan(PeticionClan.PETICION_CLAN_ACCION.REMOVE_USER, idClan, idUsuario, eloUsuario, eloClan, numMiembros, true, "", "", "");
			Cerrar();
			// As in PedirEditarRango, the local removal and the callback come before the server
			// reply.
			clan.MiembrosClan.Remove(miembroClan);
			if(callbackCambiosRealizados != null) {
				callbackCambiosRealizados();
			}
			
			yield return StartCoroutine(peticionClan.WaitEjecucion());
			
			if(!peticionClan.resultadoOk) {
				AudioCollection._instance.Play("gui_error");
				InicializacionGestion.GetInstance().ReiniciarEscena();
				yield break;
			}
		}
		
		/// <summary>
		/// The checks run in order. An empty nick does nothing. A nick that is already a friend, or
		/// that has been invited 3 or more times, shows an error in the shared PopupEspera.
		/// Otherwise the request coroutine starts.
		/// </summary>
		private void AgregarAmigo(string _nick) {
			Debug.Log("AgregarAmigo");
			if(string.IsNullOrEmpty(_nick)) {
				return;
			}
			PopupEspera popupEspera = GameObject.Find("PopupEspera").GetComponent<PopupEspera>();
			if(Usuario.GetInstance().GetFriendConNombre(_nick) != null) {
				popupEspera.ActivarError(Language.Get("GS_FRIEND_PREVIOUSLY_ADDED", "GESTION"), true); //si ya esta introducido como amigo
				return;
			}
			if(Usuario.GetInstance().GetInvitaciones(_nick) >= 3) {
				popupEspera.ActivarError(Language.Get("GS_FRIEND ADDED_MAXIMUM_TIMES", "GESTION"), true);//Te han invitado mas de 3 veces
				return;
			}
			StartCoroutine("IniciarPeticionAgregarAmigo", _nick);
		}
		
		/// <summary>
		/// Two failure levels are reported. If resultadoOk is false, the request itself failed. If
		/// resultadoLogicoOk is false, the server rejected it, and the friend-not-found message is
		/// shown. On success the nick is recorded as an invitation, which raises the count that
		/// AgregarAmigo checks.
		/// </summary>
		public IEnumerator IniciarPeticionAgregarAmigo(string nick) {
			PopupEspera popupEspera = GameObject.Find("PopupEspera").GetComponent<PopupEspera>();
			popupEspera.ActivarEspera(Language.Get("GS_ADDING_FRIEND", "GESTION"));
			
			PeticionFriends peticionFriends = new PeticionFriends(PeticionFriends.PETICION_FRIENDS_ACCION.ADD_FRIEND_BY_NICK, nick);            
			
			yield return StartCoroutine(peticionFriends.WaitEjecucion());
			
			if(!peticionFriends.resultadoOk) {
			    Debug.Log("NO FUE BIEN, NI REEINTENTANDOLO");
			    AudioCollection._instance.Play("gui_error");
			    popupEspera.MostrarError(Language.Get("GS_PROBLEM_ADDING_FRIEND", "GESTION"), true);
			    yield break;
			}
			
			if(!peticionFriends.resultadoLogicoOk) {
			    Debug.Log("REPORT "+peticionFriends.msg);
			    AudioCollection._instance.Play("gui_error");
			    popupEspera.MostrarError(Language.Get("GS_FRIEND_ADDED_NOT_FOUND", "GESTION"), true);
			    yield break;
			}
			
		    Debug.Log("AddInvitacion: "+nick);
		    Usuario.GetInstance().AddInvitacion(nick);
		    popupEspera.Cerrar();
		}
		
		/// <summary>
		/// Pops the back-button entry that Activar pushed before hiding, so the stack stays in step
		/// with the popup.
		/// </summary>
		private void Cerrar() {
			Debug.Log("Cerrar");
			GestionBotonAtras.Instance.Desapilar();
			Desactivar();
		}
		
		/// <summary>
		/// Hides the panel and container only once Desactivar has cleared estaMostrandose, and
		/// leaves them up while the popup is showing.
		/// </summary>
		public void OnPopupTweenFinished() {
			if(!estaMostrandose) {
				panel.enabled = false;
				oContenedor.SetActive(false);
			}
		}
	}
}
