/*
 * Fills one recycled row of the Facebook friend-invite list. The Item component calls
 * ActualizarFicha with a row index. The row maps that index and its scroller column to a friend,
 * shows the friend's name and invite tick, and loads the profile photo either from the remote URL
 * or from a local cached PNG. The invite choice is written to the static array
 * PopupInvitarAmigosFacebook.amigoSeleccionados, indexed by friend. Because of this, selection
 * survives when a row is reused for another friend.
 */
using zaltanix.osiris.almacen;
using zaltanix.util;
using UnityEngine;

namespace zaltanix.osiris.gestion
{
	public class FichaAmigoFacebook : zaltanix.util.MonoBehaviour
	{
		public UITexture texturaFoto;
		public UISprite spriteTick;
		public UILabel textoNombre;
		
		private Item item;
		private PopupInvitarAmigosFacebook popupInvitarAmigosFacebook;
        private bool inicializado;
        private int indiceScroller;
		private int indiceAmigo;
		private string idAmigo;
		private string nombreAmigo;
		private bool invitado;
		
		public string IdAmigo { get { return idAmigo; } }
		public string NombreAmigo { get { return nombreAmigo; } }
		public bool Invitado { get { return invitado; } }
		
		private void Awake ()
		{
			item = GetComponent<Item>();
			item.onUpdateItem = ActualizarFicha;
		}
		
		/// <summary>
		/// Runs each time the row is bound to a new index. The popup lookup and the scroller number
		/// are resolved only once.
		/// </summary>
		private void ActualizarFicha (int indice)
		{
            if (!inicializado)
            {
                inicializado = true;
                popupInvitarAmigosFacebook = GameObject.Find("PopupInvitarAmigosFacebook").GetComponent<PopupInvitarAmigosFacebook>();
                // The column number comes from the parent's name after the "ScrollerListaAmigos"
                // prefix. For example, "ScrollerListaAmigos2" gives 2. Any other parent name makes
                // int.Parse throw.
                indiceScroller = int.Parse(transform.parent.name.Substring("ScrollerListaAmigos".Length));
            }

			// Friends are interleaved across the scrollers. With 3 scrollers, row 4 of scroller 2
			// gives 4 × 3 + 1 = 13.
			indiceAmigo = indice * popupInvitarAmigosFacebook.scrollers.Length + (indiceScroller - 1);
            
		   
			idAmigo = FacebookApi.GetInstance().GetIdAmigo(indiceAmigo);
			nombreAmigo = FacebookApi.GetInstance().GetNombreAmigo(indiceAmigo);
			textoNombre.text = nombreAmigo;
			invitado = PopupInvitarAmigosFacebook.amigoSeleccionados[indiceAmigo];
			spriteTick.cachedGameObject.SetActive(invitado);
			
			bool nuevaTextura = FileManager.CheckIfNewTexture(idAmigo);
			// The id is captured at request time. A photo that arrives after the row has been
			// rebound to another friend is then ignored instead of overwriting the new friend's
			// picture.
			string idPedido = idAmigo;
			if (nuevaTextura)
			{
				string urlImagenPerfil = FacebookApi.GetInstance().GetUrlFoto(idAmigo);
				FileManager.TextureFromFileAsync(urlImagenPerfil, foto => { if (idPedido == idAmigo) OnFotoRecibida(foto); });
			}
			else
			{
				string ruta = "file://" + Application.persistentDataPath + "/imagenes/"+ idAmigo + ".png";
				FileManager.TextureFromFileAsync(ruta, foto => { if (idPedido == idAmigo) OnFotoRecibida(foto); });
			}
		}
		
		private void OnFotoRecibida (Texture2D foto)
		{
			Debug.Log("OnFotoRecibida");
			this.texturaFoto.mainTexture = foto;
			FileManager.SaveTextureToFile(foto, idAmigo);
		}
		
		/// <summary>
		/// Toggles the invite state and mirrors it into the shared static array so the popup sees
		/// the choice.
		/// </summary>
		public void OnCheckboxClick ()
		{	
			Debug.Log("OnCheckboxClick, id: " + idAmigo + ", nombreAmigo: " + nombreAmigo);
			invitado = !invitado;
			PopupInvitarAmigosFacebook.amigoSeleccionados[indiceAmigo] = invitado;
			spriteTick.cachedGameObject.SetActive(invitado);
		}

        public void Deseleccionar()
        {
            invitado = false;
            PopupInvitarAmigosFacebook.amigoSeleccionados[indiceAmigo] = invitado;
            spriteTick.cachedGameObject.SetActive(invitado);
        }
	}
}
