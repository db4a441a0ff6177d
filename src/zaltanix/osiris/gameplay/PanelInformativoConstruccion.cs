/*
 * Fills and shows a titled panel with up to one icon and text per slot, then fades it out and
 * deactivates it on Close once the tween has had time to run. While the panel is active, Update
 * mirrors its horizontal offset when the panel would cross a screen edge.
 */
using UnityEngine;
using System.Collections;
using zaltanix.util;

namespace zaltanix.osiris.gameplay
{
	public class PanelInformativoConstruccion : zaltanix.util.MonoBehaviour
	{
		public UILabel titulo;
		public UILabel descripcion;

		public UILabel[] texto;
		public UISprite[] sprite;

		public TweenAlpha tween;
		public UICamera guiCamera;

		public void Show(string _titulo, string _descripcion, string[] textos, string[] sprites)
		{
			gameObject.SetActive(true);
			// Cancels a pending OcultarAlAcabar from an earlier Close, which would otherwise
			// deactivate the panel that has just been shown.
			StopAllCoroutines();

			titulo.text = _titulo.ToUpper();
			descripcion.text = _descripcion.ToUpper();
			tween.PlayForward();

			// Bounded by textos, so sprites, texto and sprite must each have at least that many
			// entries; a slot is hidden if either its sprite name or its text is empty.
			for(int i=0; i<textos.Length; i++)
			{
				//Activa o no los huecos e iconos de la descripción (en función de si el texto es vacío o no)
				if(sprites[i] == string.Empty || textos[i]== string.Empty)
				{
					texto[i].gameObject.SetActive(false);
					sprite[i].gameObject.SetActive(false);
				}
				else
				{
					texto[i].gameObject.SetActive(true);
					sprite[i].gameObject.SetActive(true);

					sprite[i].spriteName = sprites[i];
					texto[i].text = textos[i];
				}
			}
		}

		void Update()
		{
			Vector2 size = new Vector2(this.GetComponent<UISprite>().width, this.GetComponent<UISprite>().height);
			Vector3 aa = guiCamera.camera.WorldToScreenPoint(this.transform.position); //pos in pixels

			// If the left edge is off screen and the panel sits left of its parent, x flips sign,
			// e.g. -150 becomes 150; the side check stops it flipping back and forth every frame.
			if(aa.x - size.x/2f < 0f)
			{
				if(this.transform.localPosition.x < 0f)
				{
					this.transform.localPosition = new Vector3(-this.transform.localPosition.x, this.transform.localPosition.y, this.transform.localPosition.z);
				}
			}

			if (aa.x + size.x/2f > Screen.width)
			{
				if(this.transform.localPosition.x > 0f)
				{
					this.transform.localPosition = new Vector3(-this.transform.localPosition.x, this.transform.localPosition.y, this.transform.localPosition.z);
				}

			}
		}

		public void Close()
		{
			// Skipped while inactive, since a coroutine cannot be started on an inactive object.
			if(gameObject.activeSelf)
			{
				tween.PlayReverse();
				StartCoroutine(OcultarAlAcabar());
			}
		}

		private IEnumerator OcultarAlAcabar()
		{
			// Waits one tween duration so the fade-out finishes before the object is hidden.
			yield return new WaitForSeconds(tween.duration);
			gameObject.SetActive(false);
		}
	}
}
