/*
 * Lists what the next tier of the building with Id 0 unlocks. It scans every building in
 * AlmacenEdificios except four excluded ids and, for each one whose tier requirements name the
 * next tier, fills the next free WidgetDesbloqueo slot in order. Slots left over are hidden. An
 * explanation label shows the next tier number, or is hidden when no tier is left.
 */
using UnityEngine;
using zaltanix.util;
using zaltanix.osiris.almacen;

namespace zaltanix.osiris.gestion
{
	public class WidgetDesbloqueos : zaltanix.util.MonoBehaviour
	{
		public UIGrid grid;
		public WidgetDesbloqueo[] desbloqueos;

		public UILabel textoExplicacion;

		private EdificioModelo edificio;

		/// <summary>
		/// For any building other than Id 0, this only stores the model and logs. Slots, label and
		/// visibility are left as they were.
		/// </summary>
		public void Activar (EdificioModelo modelo)
		{
			edificio = modelo;
			
			if (edificio.Id != 0) {
				Debug.Log ("El edificio no es el centro urbano");
				return;
			}
			
			int totalDesbloqueos = 0;
			foreach (EdificioModelo modeloActual in AlmacenEdificios.edificios) {
				
				if (modeloActual.Id == 7 || modeloActual.Id == 19 || modeloActual.Id == 4 || modeloActual.Id == 17) // Excluimos estas
					continue;

				if (modeloActual.RequisitoTierCentroUrbano != null) {
					// Only the first index whose requirement equals the next tier counts, because
					// of the break below. Example: tier 2 and requirements {1,3,5} match at i=1,
					// giving a tier-2 unlock.
					for (int i = 0; i < modeloActual.RequisitoTierCentroUrbano.Length; i++) {
						int requisitoTierCentroUrbano = modeloActual.RequisitoTierCentroUrbano [i];
						if (requisitoTierCentroUrbano == edificio.tier + 1) { // Las ids en el modelo empiezan en 0 y los tiers en 1
							
							// Running out of slots breaks only this inner loop. The outer scan
							// goes on, and each later match breaks the same way.
							if (totalDesbloqueos >= desbloqueos.Length) {
								Debug.Log ("No hay mas widgets de desbloqueo disponibles");
								break;
							}
							
							WidgetDesbloqueo currentUnlock = desbloqueos [totalDesbloqueos++];

							int tierNuevoEdificio = i + 1;

							string spriteNombreEdificio = string.Empty;
							if (modeloActual.Id == 20) { // Nigromante
								// For Id 20 the tier-1 sprite is always used, whichever tier is
								// unlocked.
								spriteNombreEdificio = AlmacenEdificios._GetSpriteEdificioNGUI (modeloActual.Id, 1);
							} else {
								spriteNombreEdificio = AlmacenEdificios._GetSpriteEdificioNGUI (modeloActual.Id, tierNuevoEdificio);
							}

							if (tierNuevoEdificio == 1) {
								currentUnlock.ActivarNuevo (spriteNombreEdificio);
							} else {
								currentUnlock.Activar (spriteNombreEdificio, tierNuevoEdificio);
							}
							
							break;
						}
					}
				}
			}
			
			for (int i = totalDesbloqueos; i < desbloqueos.Length; i++) {
				desbloqueos [i].Desactivar ();
			}

			// Once tier reaches the length of TiempoSubirTier there is no next tier, so no
			// explanation is shown.
			if (edificio.tier >= edificio.TiempoSubirTier.Length) {
				textoExplicacion.cachedGameObject.SetActive (false);
			} else {
				textoExplicacion.text = string.Format (Language.Get ("GS_UNLOCK_BUILDINGS_EXPLANATION", "GESTION"), edificio.tier + 1);
				textoExplicacion.cachedGameObject.SetActive (true);
			}
			
			this.gameObject.SetActive (true);
		}

		public void Desactivar ()
		{
			this.gameObject.SetActive (false);
		}
	}
}
