/*
 * Base for timed unit effects: Init caches the unit's view and controller and sets the timer that
 * subclasses count down.
 */
using UnityEngine;

namespace zaltanix.osiris.gameplay
{
	public class EfectoBase : util.MonoBehaviour
	{
		protected UnidadVista vista;
		protected EfectoModelo modelo;
		protected UnidadControlador controlador;
		public float tiempoRestante;

		public virtual void Init(EfectoModelo _modelo)
		{
			modelo = _modelo;
			vista = GetComponent<UnidadVista>();
			controlador = GetComponent<UnidadControlador>();
			tiempoRestante = _modelo.duracion;
		}

		/// <summary>
		/// A repeat application restarts the timer at the new duration instead of adding to it.
		/// </summary>
		public virtual void Append(EfectoModelo _modelo)
		{
			tiempoRestante = _modelo.duracion;
		}

		public virtual void ForceEnd()
		{

		}
	}
}
