/*
 * Adds a resource-level look to a destructible building. Each hit runs the inherited hit effect
 * and then shows one of three object groups (empty, medium or full). The group depends on the
 * share of gold plus stone left.
 */
using UnityEngine;

namespace zaltanix.osiris.gameplay
{
	public class EdificioDestruibleRecursosVista : EdificioDestruibleVista 
	{
		protected EdificioDestruibleRecursosModelo modeloRecursos;

		public GameObject[] aspectoVacio;
		public GameObject[] aspectoMedio;
		public GameObject[] aspectoLleno;

		/// <summary>
		/// Repeats the base hit effect, guarded by `ejecutandoAnimacion` so it does not restart
		/// while running. It then updates the resource look on every hit, even during the effect.
		/// </summary>
		public override void Golepado ()
		{
			if (!ejecutandoAnimacion)
			{
				ejecutandoAnimacion = true;
				particulas.Play(true);
				escalado.ResetToBeginning();
				escalado.PlayForward();
			}

			ActualizaSprite();
		}

		protected void SetSprite(GameObject[] gos, bool activo)
		{
			foreach(GameObject go in gos)
			{
				go.SetActive(activo);
			}
		}

		/// <summary>
		/// Divides the summed current resources by the summed maxima, returning 0 when the maxima
		/// add up to zero or less. For example, 20 gold + 10 stone out of 50 + 50 gives 0.3.
		/// </summary>
		protected float getPorcentajeRecursos()
		{
			if (modeloRecursos.maxRecursosOro + modeloRecursos.maxRecursosPiedra <= 0)
				return 0;
			return (float)(modeloRecursos.recursosOro + modeloRecursos.recursosPiedra) / (modeloRecursos.maxRecursosOro + modeloRecursos.maxRecursosPiedra);
		}

		public void ActualizaSprite()
		{
			// The cast runs on each call and needs `modelo` to be an
			// `EdificioDestruibleRecursosModelo`. All groups are switched off first, so exactly
			// one group ends up active.
			modeloRecursos = (EdificioDestruibleRecursosModelo)modelo; 
			SetSprite(aspectoVacio, false);
			SetSprite(aspectoMedio, false);
			SetSprite(aspectoLleno, false);

			float pct = getPorcentajeRecursos();
			Debug.Log(name + " -> " +pct);

			// Below 0.33 is empty, below 0.66 is medium, and anything else, including exactly
			// 0.66, is full.
			if (pct < 0.33f)//1/3
			{
				SetSprite(aspectoVacio, true);
			}
			else if (pct < 0.66f)//2/3
			{
				SetSprite(aspectoMedio, true);
			}
			else
			{
				SetSprite(aspectoLleno, true);
			}
		}
	}
}
