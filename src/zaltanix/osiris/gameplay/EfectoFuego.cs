/*
 * Burns a unit: tints it red, sends Quemar and deals fuerzaGolpe physical damage every tiempoGolpe
 * until the timer runs out or the unit dies, then restores its colour and removes itself.
 */
using System.Collections;

using UnityEngine;

namespace zaltanix.osiris.gameplay
{
	public class EfectoFuego : EfectoBase
	{
		public override void Init(EfectoModelo _modelo)
		{
			base.Init(_modelo);

			tiempoRestante = modelo.duracion;

			if (gameObject.activeSelf)
			{
				StartCoroutine(AplicarFuego());
			}
			else
			{
				Destroy(this);
			}

			SendMessage("Quemar", true);
		}
		
		IEnumerator AplicarFuego()
		{
			UnidadVista uv = GetComponent<UnidadVista>();
			uv.sprite.color = new Color(0.73f, 0.13f, 0.13f);
			
			// The check runs before each wait, so duracion 3 with tiempoGolpe 1 lands three hits.
			while(tiempoRestante > 0)
			{
				yield return new WaitForSeconds(modelo.tiempoGolpe);

				if (GetComponent<UnidadControlador>().muerto)
					break;

				SendMessage("Quemar", true);
				controlador.GolpeFisico(modelo.fuerzaGolpe, -1);
				
				tiempoRestante-= modelo.tiempoGolpe;
			}

			SendMessage("Quemar", false);

			uv.sprite.color = new Color(1f, 1f, 1f);
			uv.PararParticulas();
			Destroy(this);
		}

		public override void ForceEnd()
		{
			UnidadVista uv = GetComponent<UnidadVista>();
			uv.sprite.color = new Color(1f, 1f, 1f);
			SendMessage("Quemar", false);
		}
	}
}
