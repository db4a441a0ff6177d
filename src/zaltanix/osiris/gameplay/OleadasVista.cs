/*
 * Manages the floating wave indicators for one wave exit. Indicators are borrowed from
 * `UIGeneral`'s pool per captured position and tracked in `indicadores`. Refresh, show and hide
 * calls are forwarded to all of them. `FinOleada` returns them all to the pool.
 */
using UnityEngine;
using System.Collections.Generic;
using zaltanix.util;

namespace zaltanix.osiris.gameplay
{
	/// <summary>
	/// Controla la Vista de las oleadas
	/// </summary>
	public class OleadasVista : zaltanix.util.MonoBehaviour {

		public OleadasModelo modelo;

		[HideInInspector]
		public UIPlayTween animacion;
		[HideInInspector]
		public UILabel contador;

		public GameObject salidaOleadas;
		[HideInInspector]
		protected List<IndicadorOleadasFlotante> indicadores = new List<IndicadorOleadasFlotante>();

		public OleadasModelo Modelo
		{
			get {return modelo;}
			set {modelo = value;}
		}

		/// <summary>
		/// The counter and play-tween lookups run only when an object named "Contador" exists;
		/// otherwise both fields keep their values.
		/// </summary>
		void Start () {
			if (GameObject.Find("Contador")!=null)
			{
				contador =  GameObject.Find("Contador").GetComponent<UILabel>();
				animacion = GameObject.Find("IndicadorOleadas").GetComponent<UIPlayTween>();
			}
		}

		/// <summary>
		/// Captura un indicador del camino de las oleadas
		/// </summary>
		/// <param name="pos">Position.</param>
		public void CapturaIndicador(Vector3 pos)
		{
			// A position within 5 units of an existing indicator's destination is ignored, so
			// close points share one indicator.
			foreach(IndicadorOleadasFlotante _indicador in indicadores)
			{
				if ((_indicador.PosicionDestino2d - pos).magnitude < 5f)
				{
					return;
				}
			}
			
			IndicadorOleadasFlotante _indicadorNuevo = UIGeneral._instance.GetIndiciadorOleada();
			// The pool can return null, and then no indicator is tracked for this position.
			if (_indicadorNuevo!=null)
			{
				_indicadorNuevo.goAsignado = gameObject;
				_indicadorNuevo.PosicionDestino2d= pos;
				indicadores.Add(_indicadorNuevo);
			}
		}

		/// <summary>
		/// Refrescar
		/// </summary>
		/// <param name="segundos">Segundos.</param>
		public void Refresca(float segundos)
		{
			foreach(IndicadorOleadasFlotante _indicador in indicadores)
			{
				// Passes the remaining time as a fraction of `tiempoMostrarCartel`. For example, 3
				// s of 10 gives 0.3.
				_indicador.SetContador(segundos / modelo.tiempoMostrarCartel);
			}
		}

		/// <summary>
		/// Aparecer
		/// </summary>
		public void Aparecer()
		{
			foreach(IndicadorOleadasFlotante _indicador in indicadores)
			{
				_indicador.gameObject.SetActive(true);
				_indicador.Aparece();
			}
		}

		/// <summary>
		/// Desaparecer
		/// </summary>
		public void Desaparecer()
		{
			foreach(IndicadorOleadasFlotante _indicador in indicadores)
			{
				_indicador.Desaparece();
			}
		}

		/// <summary>
		/// Fin de la oleada.
		/// </summary>
		public void FinOleada()
		{
			// Returns each indicator to the pool before clearing, so the next wave starts with an
			// empty list.
			foreach(IndicadorOleadasFlotante _indicador in indicadores)
			{
				UIGeneral._instance.LiberaIndicadorOleada(_indicador);
			}
			
			indicadores.Clear();
		}

	}
}
