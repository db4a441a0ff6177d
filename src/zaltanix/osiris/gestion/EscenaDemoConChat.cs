/*
 * Runs a demo menu through five fixed steps (tutorial, survey, multiplayer, second survey, free
 * play) and saves the current step in PlayerPrefs under "estado_demo". Start restores the step,
 * and PonBotones shows only that step's button (all buttons in free play) and highlights the step
 * in a label. Each action moves the state forward only when called from its own step, saves it,
 * and then starts a match, a scene load or a survey page. Repeating an earlier step never moves
 * the state back.
 */
using UnityEngine;

namespace zaltanix.osiris.gestion
{
	public class EscenaDemoConChat : MonoBehaviour 
	{
		/// <summary>
		/// The integer value of each member is what gets saved, and it is also used as the index
		/// into pasos. Order and count must therefore stay in line with that array.
		/// </summary>
		public enum enumEstadoDemo
		{
			SinTutorial,
			SinEncuestaTutorial,
			SinMultiplayer,
			SinEncuestaMultiplayer,
			Libre
		}
		
		private const string ENCUESTA_MULTIPLAYER = "https://surveys.example/forms/multiplayer/viewform";
		private const string ENCUESTA_TUTORIAL = "https://surveys.example/forms/tutorial/viewform";
		
		public tk2dCamera camara;
		public GameObject botonTutorial;
		public GameObject botonEncuesta;
		public GameObject botonMultiplayer;
		public GameObject botonEncuestaMultiplayer;
		protected enumEstadoDemo estado;

		public UILabel labelPasos;
		
		/// <summary>
		/// Five entries, one per enumEstadoDemo value, in the same order.
		/// </summary>
		protected string[] pasos = new string[] {"1. Tutorial","2.Encuesta","3.Multijugador",
								  	    		 "4.Encuesta",  "5.Juego libre"};
		/// <summary>
		/// NGUI colour codes. Each step is closed with "[-]" in ResaltarPaso.
		/// </summary>
		protected string colorPasoActual = "[FFE6A8]";
		protected string colorPasoOculto = "[786618]";
		
		void Start () 
		{					
			Application.targetFrameRate = 60;
						
			// Restores the saved state from "estado_demo"; with nothing saved yet the demo starts
			// at the first step.
			estado = (enumEstadoDemo) PlayerPrefs.GetInt("estado_demo", (int) enumEstadoDemo.SinTutorial);
			PonBotones();
			
			// The camera drifts to x 50 and back, linearly, over 50 seconds per leg. This only
			// happens when a camera is assigned.
			if (camara)
				iTween.MoveTo(camara.gameObject, iTween.Hash("x", 50, "easetype", iTween.EaseType.linear, "looptype", "pingpong", "time", 50f));
		}

		
		protected void Save()
		{
			PlayerPrefs.SetInt("estado_demo", (int) estado);
		}
		
		
		protected void ResaltarPaso()
		{

			// Example: in SinMultiplayer (2), the third entry "3.Multijugador" gets
			// colorPasoActual and the others get colorPasoOculto.
			int i = (int) estado;
			
			labelPasos.text = string.Empty;
			
			for(int k=0;k<pasos.Length;k++)
			{
				if (k==i)
					labelPasos.text += colorPasoActual;
				else
					labelPasos.text += colorPasoOculto;
				
				labelPasos.text += pasos[k];
				labelPasos.text += "[-]  ";
			}
		}
		
		protected void PonBotones()
		{
			ResaltarPaso();
			
			// In Libre, all four buttons are shown and none is centred, so each stays at its own
			// position.
			switch (estado) 
			{
				case enumEstadoDemo.SinTutorial:
					botonTutorial.SetActive(true);
					botonEncuesta.SetActive(false);
					botonMultiplayer.SetActive(false);
					botonEncuestaMultiplayer.SetActive(false);
					CenterButton(botonTutorial);
					break;
				case enumEstadoDemo.SinEncuestaTutorial:
					botonTutorial.SetActive(false);
					botonEncuesta.SetActive(true);
					botonMultiplayer.SetActive(false);
					botonEncuestaMultiplayer.SetActive(false);
					CenterButton(botonEncuesta);
					break;
				case enumEstadoDemo.SinMultiplayer:
					botonTutorial.SetActive(false);
					botonEncuesta.SetActive(false);
					botonMultiplayer.SetActive(true);
					botonEncuestaMultiplayer.SetActive(false);
					CenterButton(botonMultiplayer);
					break;
				case enumEstadoDemo.SinEncuestaMultiplayer:
					botonTutorial.SetActive(false);
					botonEncuesta.SetActive(false);
					botonMultiplayer.SetActive(false);
					botonEncuestaMultiplayer.SetActive(true);
					CenterButton(botonEncuestaMultiplayer);
					break;
				case enumEstadoDemo.Libre:
					botonTutorial.SetActive(true);
					botonEncuesta.SetActive(true);
					botonMultiplayer.SetActive(true);
					botonEncuestaMultiplayer.SetActive(true);
					break;
			}
		}
		
		protected void CenterButton(GameObject go)
		{
			// Moves the button to the origin of its parent, making it the only centred button.
			go.transform.localPosition = new Vector3(0, 0, 0);
		}

		
		public void EmpezarTutorial()
		{
			if (estado == enumEstadoDemo.SinTutorial) 
			{
				estado = enumEstadoDemo.SinEncuestaTutorial;
				Save();
			}
						
			// The match conditions are set before the Gameplay scene is loaded.
			CondicionesPartida.GetInstance().PrepararEscenario("1-1 tutorial", false, CondicionesPartida.enumTipoPartida.CAMPAIGN, string.Empty, CondicionesPartida.enumNivelDificultad.NORMAL, -1, -1);
			WidgetCargando.GetInstance().CargarEscenaNombre("Gameplay");
		}
		
		public void EncuestaTutorial()
		{
			if (estado == enumEstadoDemo.SinEncuestaTutorial) 
			{
				estado = enumEstadoDemo.SinMultiplayer;
				Save();
			}
			
			CargarEncuestaHTML(ENCUESTA_TUTORIAL);
		}
		
		public void EncuestaMultiplayer()
		{
			if (estado == enumEstadoDemo.SinEncuestaMultiplayer) 
			{
				estado = enumEstadoDemo.Libre;
				Save();
			}
			
			CargarEncuestaHTML(ENCUESTA_MULTIPLAYER);
		}
		
		protected void CargarEncuestaHTML(string url)
		{
			Application.OpenURL(url);
			// After the browser opens, the current scene is reloaded so that Start re-reads the
			// saved state and shows the next step's button.
			WidgetCargando.GetInstance().CargarEscenaNombre(Application.loadedLevelName);
		}
		
		
		public void Reset()
		{
			// 0 is SinTutorial. Reloading the scene makes Start pick up the reset state.
			PlayerPrefs.SetInt("estado_demo", 0);
			WidgetCargando.GetInstance().CargarEscenaNombre(Application.loadedLevelName);
		}
		
		
		
		public void EmpezarMultiplayer()
		{
			if (estado == enumEstadoDemo.SinMultiplayer) 
			{
				estado = enumEstadoDemo.SinEncuestaMultiplayer;
				Save();
			}
				
			CondicionesPartida.GetInstance().PrepararEscenario("escenario-pvp-0", false, CondicionesPartida.enumTipoPartida.ESCARAMUZA, string.Empty, CondicionesPartida.enumNivelDificultad.NORMAL, -1, -1);
			// The skirmish tier comes from the user's level and is passed to WidgetVs.Conectar
			// together with the match type.
			int indiceTier = BalanceoGeneral.CalcularTierEscaramuza(Usuario.GetInstance().Nivel);
			WidgetVs.GetInstance().Conectar(CondicionesPartida.enumTipoPartida.ESCARAMUZA, indiceTier);
		}
	}
}
