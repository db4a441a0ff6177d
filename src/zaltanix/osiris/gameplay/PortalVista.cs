/*
 * Routes portal events for each player index to that player's `AspectoPortalVista` in `aspecto`.
 * An index past the end of the array is silently ignored.
 */
using UnityEngine;
using zaltanix.util;

namespace zaltanix.osiris.gameplay
{
	/// <summary>
	/// Controla la Vista del portal
	/// </summary>
	public class PortalVista : zaltanix.util.MonoBehaviour {

		public PortalModelo modelo;

		public AspectoPortalVista[] aspecto;

		public void setModelo(PortalModelo _modelo)
		{
			modelo = _modelo;
			Refrescar();
		}
		
		public void Refrescar()
		{
			
		}

		/// <summary>
		/// This guard is repeated in every routing method below: a player with no entry in
		/// `aspecto` gets no visual change.
		/// </summary>
		public void Cerrar(int jugador)
		{
			if (aspecto.Length > jugador)
			{
				aspecto[jugador].Cerrado();
			}
		}
		
		public void Preparado(int jugador)
		{
			if (aspecto.Length > jugador)
			{
				aspecto[jugador].Listo();
			}
		}
		
		public void Activar(int jugador)
		{
			if (aspecto.Length > jugador)
			{
				aspecto[jugador].Abrir();
			}
		}
		
		public void SetTiempo(int jugador, float tiempo)
		{
			if (aspecto.Length > jugador)
			{
				aspecto[jugador].SetTiempo(tiempo);
			}
		}

	}
}
