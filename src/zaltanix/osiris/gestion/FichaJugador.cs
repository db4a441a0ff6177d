using UnityEngine;

namespace zaltanix.osiris.gestion
{
	/// <summary>
	/// Ficha de un amigo en la lista de la barra lateral: avatar, nombre, nivel, si esta conectado y
	/// sus mensajes sin leer. Al pulsarla se abre PopupAmigo pegado a ella.
	/// </summary>
	public class FichaJugador : zaltanix.util.MonoBehaviour
	{
		public const float ALPHA_AVATAR_DESCONECTADO = 0.5f;

		public UISprite avatar;
		public UISprite marcoAvatar;
		public UILabel textoNombre;
		public UILabel textoNivelCiudad;
		public GameObject oMensajesPorLeer;
		public UILabel textoMensajesPorLeer;

		private Friend amigo;
		private ListaAmigos listaAmigos;

		public Friend Amigo { get { return amigo; } }

		public void Activar(Friend nuevoAmigo, ListaAmigos nuevaListaAmigos)
		{
			amigo = nuevoAmigo;
			listaAmigos = nuevaListaAmigos;
			textoNombre.text = amigo.GetNick();
			textoNivelCiudad.text = amigo.GetNivelCiudad().ToString();
			avatar.spriteName = Usuario.CalcularSkin(amigo.GetSkin());
			bool conectado = amigo.IsConectado();
			avatar.alpha = conectado ? 1f : ALPHA_AVATAR_DESCONECTADO;
			if (marcoAvatar != null)
				marcoAvatar.spriteName = conectado ? "cuadro_boton" : "cuadro_boton_gris";
			ActualizarMensajesPorLeer();
		}

		public void ActualizarMensajesPorLeer()
		{
			int porLeer;
			if (listaAmigos != null && listaAmigos.MensajesPorLeer.TryGetValue(amigo.GetNick(), out porLeer) && porLeer > 0)
			{
				oMensajesPorLeer.SetActive(true);
				textoMensajesPorLeer.text = porLeer.ToString();
			}
			else
			{
				oMensajesPorLeer.SetActive(false);
			}
		}

		void OnClick()
		{
			// Cards in the upper half of the screen get the popup below them.
			bool ponerDebajo = transform.position.y > 0;
			listaAmigos.popupAmigo.Activar(this, ponerDebajo);
		}
	}
}
