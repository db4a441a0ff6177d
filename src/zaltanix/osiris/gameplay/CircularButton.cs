using System.Collections;
using UnityEngine;
using zaltanix.util;

namespace zaltanix.osiris.gameplay
{
	/// <summary>
	/// Boton del menu circular de una torre. Con doble comprobacion, el primer toque muestra la
	/// informacion de la opcion y pide confirmacion; el segundo (antes de tiempoConfirmacion) manda
	/// el mensaje al destino. Sin oro suficiente o con la opcion bloqueada solo suena el error.
	/// </summary>
	public class CircularButton : zaltanix.util.MonoBehaviour
	{
		private const string SPRITE_CONFIRMAR = "boton_magia_confirmar";
		private const string SPRITE_CANDADO = "boton_torre_candado_gris";

		public UISprite sprite;
		public float tiempoConfirmacion = 3f;

		[HideInInspector]
		public bool dobleCheck = true;

		private string spriteOriginal = string.Empty;
		private int coste;
		private GameObject destino;
		private string mensaje;
		private int parametro;
		private bool esperandoConfirmacion;

		void Awake()
		{
			if (sprite == null)
				sprite = GetComponent<UISprite>();
		}

		public void SetOriginalSprite(string nombre)
		{
			spriteOriginal = nombre;
			Reset();
		}

		public void SetCoste(int nuevoCoste)
		{
			coste = nuevoCoste;
		}

		public void SetMessage(GameObject nuevoDestino, string nuevoMensaje, int nuevoParametro)
		{
			destino = nuevoDestino;
			mensaje = nuevoMensaje;
			parametro = nuevoParametro;
		}

		public void Reset()
		{
			StopCoroutine("EsperarConfirmacion");
			esperandoConfirmacion = false;
			sprite.spriteName = spriteOriginal;
		}

		void OnClick()
		{
			if (spriteOriginal == SPRITE_CANDADO || coste > GameplayController._instance.jugadorLocal.modelo.oro)
			{
				AudioCollection._instance.Play("gui_error");
				Reset();
				return;
			}
			AudioCollection._instance.Play("gui_click");

			if (dobleCheck && !esperandoConfirmacion)
			{
				esperandoConfirmacion = true;
				sprite.spriteName = SPRITE_CONFIRMAR;
				TorreUIManager._instance.ShadeButtonsExcept(gameObject);
				TorreUIManager._instance.OnPrimerClick(parametro, spriteOriginal);
				StartCoroutine("EsperarConfirmacion");
				return;
			}

			Reset();
			destino.SendMessage(mensaje, parametro, SendMessageOptions.DontRequireReceiver);
		}

		private IEnumerator EsperarConfirmacion()
		{
			yield return new WaitForSeconds(tiempoConfirmacion);
			esperandoConfirmacion = false;
			sprite.spriteName = spriteOriginal;
			TorreUIManager._instance.ResetButtons();
			TorreUIManager._instance.OnClickTiemout();
		}
	}
}
