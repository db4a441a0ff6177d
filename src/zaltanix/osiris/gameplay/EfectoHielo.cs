/*
 * Slows a unit: sets ralentizado to the effect's velocidad and tints it blue, then after the timer
 * restores ralentizado to 1, resets the colour and removes itself.
 */
using System.Collections;

using UnityEngine;
using zaltanix.util;

namespace zaltanix.osiris.gameplay
{
	public class EfectoHielo : EfectoBase
	{
		public override void Init(EfectoModelo _modelo)
		{
			base.Init(_modelo);
		

			if (gameObject.activeSelf)
			{
				StartCoroutine(EsperarFinEfecto());
			}
			else
			{
				Destroy(this);
			}

			tiempoRestante = modelo.duracion;

			// Velocidad reads ralentizado, so any WaypointTweener is told the new speed right
			// away.
			controlador.getModelo().ralentizado = modelo.velocidad;
			WaypointTweener wt = GetComponent<WaypointTweener>();

			if (wt != null)
				wt.CambiaVelocidad(controlador.getModelo().Velocidad);

			SendMessage("MostrarParticulas", 0);
		}
		
		IEnumerator EsperarFinEfecto()
		{
			UnidadVista uv = GetComponent<UnidadVista>();
			uv.sprite.color = new Color(0.73f, 0.73f, 1f);
			
			// Counted in 0.5 s steps, so durations round up: 1.2 ends after 1.5 s.
			while(tiempoRestante > 0)
			{
				yield return new WaitForSeconds(0.5f);
				tiempoRestante-=0.5f;
			}
			
			controlador.getModelo().ralentizado = 1;
			WaypointTweener wt = GetComponent<WaypointTweener>();

			if(wt != null)
				wt.CambiaVelocidad(controlador.getModelo().Velocidad);

			uv.sprite.color = new Color(1f, 1f, 1f);
			uv.PararParticulas();
			Destroy(this);
		}

		public override void ForceEnd()
		{
			UnidadVista uv = GetComponent<UnidadVista>();
			uv.sprite.color = new Color(1f, 1f, 1f);
		}
	}
}
