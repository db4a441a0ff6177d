using System.Collections;
using UnityEngine;

namespace zaltanix.osiris.gameplay
{
	/// <summary>
	/// Hueco del marcador que muestra un hechizo activo sobre un jugador mientras dura: el icono del
	/// hechizo, su version gris de fondo y los segundos que le quedan. UIGeneral usa el primer hueco
	/// libre (mostrandose falso).
	/// </summary>
	public class IndicadorMagia : zaltanix.util.MonoBehaviour
	{
		public UISprite icono;
		public UISprite iconoFondo;
		public UILabel textoTiempo;
		public UITweener tween;

		[HideInInspector]
		public bool mostrandose;

		void Start()
		{
			if (!mostrandose)
				gameObject.SetActive(false);
		}

		public void Mostrar(string spriteOn, string spriteOff, float duracion)
		{
			mostrandose = true;
			icono.spriteName = spriteOn;
			if (iconoFondo != null)
				iconoFondo.spriteName = spriteOff;
			gameObject.SetActive(true);
			if (tween != null)
				tween.PlayForward();
			StopCoroutine("CuentaAtras");
			StartCoroutine("CuentaAtras", duracion);
		}

		private IEnumerator CuentaAtras(float duracion)
		{
			float restante = duracion;
			while (restante > 0)
			{
				if (textoTiempo != null)
					textoTiempo.text = Mathf.CeilToInt(restante).ToString();
				yield return null;
				restante -= Time.deltaTime;
			}
			mostrandose = false;
			gameObject.SetActive(false);
		}
	}
}
