using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using zaltanix.util;
using Debug = UnityEngine.Debug;

namespace zaltanix.osiris.gestion
{
	/// <summary>
	/// Ficha invitacion. Aspecto de ficha de la invitación.
	/// </summary>
	public class FichaInvitacion : MonoBehaviour
	{
		/// <summary>
		/// Gris de deshabilitar botón.
		/// </summary>
		private const string SPRITE_BOTON_GRIS = "boton_gris";
		/// <summary>
		/// Sprite del boton con la nueva apariencia.
		/// </summary>
		private const string SPRITE_BOTON_NORMAL = "boton_premium";

		/**
		* Testo para el nivel.
		*/
		public UILabel textoNivelCiudad; // [textoNivelCiudad]
		/**
		* UISpirte para el avatar.
		* Nueva Apariencia.
		*/
		public UISprite avatar; // [Avatar]
		/**
		* Testo para la invitación.
		* Mensaje de aceptar la invitación al clan.
		*/
		public UILabel textoInvitacion; // [Texto]
		/**
		* Sprite premium (dorado) (efecto boton premium).
		*/
		public UISprite botonAceptar; // [boton_contenedor]
		/**
		* Texto del botón aceptar (inglés español).
		*/
		public UILabel textoBotonAceptar; // [text_aceptar]
		/**
		* Texto del botón cancelar (inglés español).
		*/
		public UILabel textoBotonCancelar; // [text_cancelar]
		/**
		* Texto fecha de envio de la invitacion.
		*/
		public UILabel textoFechaEnvio; // [text_fecha_envio]
		/**
		* Efecto de aceptar.
		* Tipo UnityColor
		*/
		public UnityEngine.Color colorOutlineTextoBotonAceptarDeshabilitado;
		/**
		* Efecto llenar del aceptar.
		* Tipo UnityColor
		*/
		public UnityEngine.Color colorFillTextoBotonAceptarDeshabilitado;
		PopupRegistroDefensa popupRegistroDefensa; // [PopupRegistroDefensa]
		bool inicializado=false; // [Inicializado]
		MensajeModelo mensaje; // [Mensaje]
		IDictionary contenidoMensaje; // Object > []
		UnityEngine.Color colorOutlineTextoBotonAceptarHabilitado; // [assets --> UnityColor]
		UnityEngine.Color colorFillTextoBotonAceptarHabilitado; // [assets --> UnityColor]

		/// <summary>
		/// Algunas propiedades (Texto del boon, instanciamientos).
		/// </summary>
		void Start()
		{
			// Start can run either from Unity or early from UpdateItem. The flag keeps it from
			// running twice.
			if (this.inicializado)
				return;
			this.inicializado = true;
			this.popupRegistroDefensa = UnityEngine.GameObject.Find("PopupRegistroDefensa").GetComponent<PopupRegistroDefensa>();
			
			this.textoBotonAceptar.text = Language.Get("GS_ACCEPT", "GESTION");
			this.textoBotonCancelar.text = Language.Get("GS_CANCEL", "GESTION");
			
			// These colors are captured from the label as set up in the editor, so enabling the
			// button later can restore them after it has been disabled.
			this.colorOutlineTextoBotonAceptarHabilitado = this.textoBotonAceptar.effectColor;
			this.colorFillTextoBotonAceptarHabilitado = this.textoBotonAceptar.color;
		}

		public void UpdateItem(MensajeModelo _data)
		{
			// UpdateItem can be called before Unity has run Start, and the enabled colors and
			// popup reference are needed below.
			if (!this.inicializado)
				this.Start();
			
			mensaje = (MensajeModelo)_data;
			// The message content is JSON. It must contain nombreEmisor, nombreClan, nivel, skin
			// and idClan, or the indexing below fails.
			contenidoMensaje = Json.Deserialize(this.mensaje.Contenido) as IDictionary;
			textoInvitacion.text =
							string.Format(Language.Get("GS_FICHA_INVITACION_EXPLICACION", "GESTION"),
							(contenidoMensaje["nombreEmisor"]).ToString(),
							(contenidoMensaje["nombreClan"]).ToString());
			
			textoNivelCiudad.text = (contenidoMensaje["nivel"]).ToString();
			// skin must be text that parses as an integer.
			avatar.spriteName = Usuario.CalcularSkin(	int.Parse((contenidoMensaje["skin"]).ToString()) );
			textoFechaEnvio.text = mensaje.FechaEnvio.ToString("dd-MM-yyyy H:mm:ss");
			
			string idClan = (contenidoMensaje["idClan"]).ToString();
			// An invitation to the clan the player is already in is shown with a grey button and
			// no collider, so it cannot be accepted.
			if (idClan == Usuario.GetInstance().IdClan) {
				botonAceptar.spriteName = FichaInvitacion.SPRITE_BOTON_GRIS;
				botonAceptar.collider.enabled = false;
				
				this.textoBotonAceptar.effectColor = this.colorOutlineTextoBotonAceptarDeshabilitado;
				this.textoBotonAceptar.color = this.colorFillTextoBotonAceptarDeshabilitado;
			} 
			else {
				botonAceptar.spriteName = FichaInvitacion.SPRITE_BOTON_NORMAL;
				botonAceptar.collider.enabled = true;
				
				this.textoBotonAceptar.effectColor = this.colorOutlineTextoBotonAceptarHabilitado;
				this.textoBotonAceptar.color = this.colorFillTextoBotonAceptarHabilitado;
			}
		}
		
		/// <summary>
		/// Aceptars the invitacion [ACTUAL] idClan.
		/// </summary>
		public void AceptarInvitacion()
		{
			Debug.Log("FichaInvitacion::AceptarInvitacion");
			string idClan = (contenidoMensaje["idClan"]).ToString();
			// The clan is fetched with a forced refresh so the member list is up to date before
			// joining.
			ClanesControlador.GetInstance().GetClanPorIdForzarRefresco(idClan, new ClanesControlador.OnClanRecibido(this.UnirseAlClan) );
		}
		
		/// <summary>
		/// Cancelars the invitacion.
		/// </summary>
		public void CancelarInvitacion()
		{
			Debug.Log("FichaInvitacion::CancelarInvitacion");
			// Removing the message locally and refreshing the popup happen straight away. The
			// rejection call does not wait for a result.
			ClanesControlador.GetInstance().RechazarInvitacion(mensaje, (contenidoMensaje["nombreEmisor"]).ToString());
			Usuario.GetInstance().GetMensajes().Remove(mensaje);
			popupRegistroDefensa.RefrescarAspecto();
		}
		
		private void UnirseAlClan(ClanModelo _clan) {
			// A null clan means it could not be fetched, so the invitation is left as it is.
			if (_clan == null)
				return;
			
			ClanesControlador.GetInstance().UnirseAlClan(_clan, new EventDelegate.Callback(this.OnClanUnido) );
			// The local clan id is changed right after the join call, without waiting for
			// OnClanUnido. The join itself adds the player to the clan's members.
			Usuario.GetInstance().IdClan = _clan.Id;
			ClanesControlador.GetInstance().BorrarMensaje(mensaje);
			// para que el jugador no pueda aceptar más de una invitación
			Usuario.GetInstance().GetMensajes().Remove(mensaje);
		}
		private void OnClanUnido() {
			this.popupRegistroDefensa.RefrescarAspecto();
		}
	}
}
