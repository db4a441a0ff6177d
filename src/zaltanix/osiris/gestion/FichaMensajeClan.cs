/*
 * Fills one clan-message row with the message text and with the avatar skin and city level of the
 * player's clan leader, and opens that clan's detail popup on request. UpdateItem runs Start
 * itself if it is called first, so the button label and the registry popup lookup exist before the
 * row is filled. VerClan asks ClanesControlador for the player's clan and passes the result to a
 * coroutine that shows PopupVerClan.
 */
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using zaltanix.util;
using Debug = UnityEngine.Debug;

namespace zaltanix.osiris.gestion {
	public class FichaMensajeClan : MonoBehaviour {
		public UILabel textoNivelCiudad;
		public UISprite avatar;
		public UILabel textoMensaje;
		public UILabel textoBotonVerClan;
		
		PopupRegistroDefensa popupRegistroDefensa;
		bool inicializado=false;
		
		MensajeModelo mensaje;
		IDictionary contenidoMensaje;
		
		PopupVerClan popupVerClan;
		
		void Start() {
			if (this.inicializado)
				return;
			this.inicializado = true;
			this.popupRegistroDefensa = UnityEngine.GameObject.Find("PopupRegistroDefensa").GetComponent<PopupRegistroDefensa>();
			this.textoBotonVerClan.text = Language.Get("GS_FICHA_MENSAJE_BOTON_VER_CLAN", "GESTION");
		}
		
		public void UpdateItem(string _data)	{
			if (!this.inicializado)
				this.Start();
			
			this.textoMensaje.text = (string)_data;
			
			// Reads the player's clan as ClanesControlador already holds it, without refreshing,
			// then finds the leader among its members by IdLider.
			ClanModelo clanPropio = ClanesControlador.GetInstance().GetClanPorIdSinRefrescar(Usuario.GetInstance().IdClan);
			ClanModelo.MiembroClan lider = clanPropio.GetMiembroPorId(clanPropio.IdLider);
			this.avatar.spriteName = Usuario.CalcularSkin(lider.Skin);
			this.textoNivelCiudad.text = ""+lider.Nivel;
			this.textoMensaje.text = (string)_data;
		}
		
		public void VerClan() {
			Debug.Log("FichaMensajeClan::VerClan");
			ClanesControlador.GetInstance().GetClanPorId(Usuario.GetInstance().IdClan, new ClanesControlador.OnClanRecibido(this.OnClanRecibido) );
		}
	
		void OnClanRecibido(ClanModelo _clan) {
			this.StartCoroutine("DoMostrarPopupVerClan", _clan);
    	}
		
		IEnumerator DoMostrarPopupVerClan(ClanModelo _clan) {
			PopupEspera popupEspera = UnityEngine.GameObject.Find("PopupEspera").GetComponent<PopupEspera>();
			
			// PopupVerClan is looked up once and then cached. The first time, the coroutine yields
			// one frame at a time until the extra widgets are loaded. It opens and closes the wait
			// popup only if they were not loaded when it started.
			if (this.popupVerClan == null) {
				bool primeraInicializacion = !InicializacionGestion.GetInstance().WidgetsAdicionalesCargados;
				if (primeraInicializacion)
					popupEspera.ActivarEspera(Language.Get("GS_LOADING_CITY", "GESTION"));
				
				while (!InicializacionGestion.GetInstance().WidgetsAdicionalesCargados)
					yield return null;
				if (primeraInicializacion)
					popupEspera.Cerrar();
				
				this.popupVerClan = UnityEngine.GameObject.Find("PopupVerClan").GetComponent<PopupVerClan>();
			}
			
			this.popupVerClan.Activar(_clan, null);
		}
	}
}
