/*
 * Drives the campaign map screen. On Start it reads the last completed level from PlayerPrefs and,
 * if the user has an id, eases the camera to the first level without a score. Clicks are forwarded
 * to UICampaign's level info. PlayNivel turns a difficulty index into a match setup and loads the
 * Gameplay scene. Campaign is 1-based throughout.
 */
using UnityEngine;
using zaltanix.util;

namespace zaltanix.osiris.gameplay
{
	public class CampaignController : util.MonoBehaviour
	{
		public tk2dCamera camara;
		public static CampaignController _instance;

		public int lastCompletedLevel = -1;
		public UICampaign UICampaign;
		public int Campaign;
		public IndicadorCampaignControlador[] niveles;

		void Awake()
		{
			_instance = this;
		}

		void OnDisable()
		{
			_instance = null;
		}

		private void Start()
		{
			lastCompletedLevel = PlayerPrefs.GetInt("last_completed_level", 0);
			if (Usuario.GetInstance().Id == string.Empty)
				return;

			DoStart();
		}

        public int GetNivelActual()
        {
            // Scans from level 2 up to, but not including, the campaign's level count and returns
            // the first level whose score is -1, or the count if there is none. Example: 10 levels
            // with 2 to 4 scored gives 5.
            for (int i = 2; i < zaltanix.osiris.almacen.GeneralConfig._GetNivelesCampaign(Campaign-1); i++)
            {
                if (Usuario.GetInstance().GetScore(Campaign, i) == -1)
                {
                    Debug.Log("NIVEL PARA JUGAR ES EL " + i);
                    return i;
                }
            }

            return zaltanix.osiris.almacen.GeneralConfig._GetNivelesCampaign(Campaign-1);
        }

		private void DoStart()
		{
			var nivel = GetNivelActual();
			// Clamped to 2..count because niveles is indexed with nivel-1, so level 2 maps to
			// niveles[1].
			if (nivel < 2)
				nivel = 2;

			if (nivel > zaltanix.osiris.almacen.GeneralConfig._GetNivelesCampaign(Campaign-1))
				nivel = zaltanix.osiris.almacen.GeneralConfig._GetNivelesCampaign(Campaign-1);

			// Only y moves, over 0.5 s.
			iTween.MoveTo(camara.gameObject, iTween.Hash("position", new Vector3(camara.transform.position.x, niveles[nivel-1].transform.position.y, camara.transform.position.z), "time", 0.5f, "easetype", iTween.EaseType.easeInOutQuad));
		}

		public void OnClick(int nivelClick, bool forcePlay = false, bool implemented = true)
		{
			var nivel = GetNivelActual();
			
			UICampaign.MostrarInfoNivel(Campaign, nivelClick, forcePlay, implemented);
		}

		public void PlayNivel(int nivel, int dif)
		{
			CondicionesPartida.enumNivelDificultad dificultad;

			// 0, 1 and 2 map to easy, normal and hard; any other value, negative included, means
			// SUPERDIFICIL.
			switch (dif)
			{
				case 0:
					dificultad = CondicionesPartida.enumNivelDificultad.FACIL;
					break;

				case 1:
					dificultad = CondicionesPartida.enumNivelDificultad.NORMAL;
					break;

				case 2:
					dificultad = CondicionesPartida.enumNivelDificultad.DIFICIL;
					break;

				default:
					dificultad = CondicionesPartida.enumNivelDificultad.SUPERDIFICIL;
					break;
			}

			// Level 2 is forced to easy while level 2 of campaign 1 has no score, whatever
			// Campaign is, and a tutorial step is tracked.
			if (nivel == 2)
				if (Usuario.GetInstance().GetScore(1, 2) == -1)
				{
					Debug.Log("Nivel de dificultad cambiado a fácil");
					dificultad = CondicionesPartida.enumNivelDificultad.FACIL;
					AnalyticsApi.GetInstance().EventoTrackTutorial("11");
				}

			CondicionesPartida.GetInstance().PrepararEscenario(zaltanix.osiris.almacen.GeneralConfig.NIVELES_CAMPAIGN[Campaign-1][nivel-1], false, CondicionesPartida.enumTipoPartida.CAMPAIGN, string.Empty, dificultad, Campaign, nivel);
			Debug.Log("Jugando nivel de campaña " + Campaign + "-" + nivel);
			WidgetCargando.GetInstance().CargarEscenaNombre("Gameplay", "GS_READYING_THE_TROOPS");
		}
	}
}
