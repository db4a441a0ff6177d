using UnityEngine;

namespace zaltanix.osiris.gameplay
{
	/// <summary>
	/// One level marker on a campaign map with its path pieces and links to previous and next
	/// levels.
	/// </summary>
	public class IndicadorCampaignModelo : zaltanix.util.MonoBehaviour
	{
		public bool Activado;
		public int Campaign = 1;
		public int Nivel;
		public bool NivelActual;
		
		// Cuando se abre un nivel (ya esta vision espectador)
		public GameObject[] trozosCamino;
		public GameObject[] trozosCaminoAdicional;
		
		// Cuando se completan y se quiere ir a otro nivel
		public IndicadorCampaignControlador[] nivelSiguiente;
		
		// 1 nivel
		public IndicadorCampaignControlador nivelAnterior;
		
		// Cada X tiempo se esta moviendo la camara a un punto
		public GameObject destinoCamino;
		
		/// <summary>
		/// Stored in PlayerPrefs per campaign and level, so it survives between sessions; unset
		/// reads as false.
		/// </summary>
		public bool CaminoYaMostrado
		{
			get
			{
				if (PlayerPrefs.GetInt("mostrado_camino_" + Campaign + "_" + Nivel, 0) != 0)
				{
					return true;
				}
				
				return false;
			}
			set
			{
				if (value)
				{
					PlayerPrefs.SetInt("mostrado_camino_" + Campaign + "_" + Nivel, 1);
				}
				else
				{
					PlayerPrefs.SetInt("mostrado_camino_" + Campaign + "_" + Nivel, 0);
				}
			}
		}
		
		public bool OcultarCuandoBloqueado;
		public bool Implementado = true;
		/// <summary>
		/// A value of -1 means no level has to be completed first.
		/// </summary>
		public int requiereCompletarNivel = -1;
	}
}
