/*
 * Runs the campaign level-selection screen. On start the camera is zoomed with ever finer negative
 * steps until it stops accepting them, and Escape either closes the level panel or returns to the
 * city scene. MostrarInfoNivel fills the panel with localized texts and button states, then the
 * CreaRanking coroutine rebuilds the friend ranking with the player slotted in by score and plays
 * the panel tween. The playingTween flag blocks opening and closing while a tween runs, and only
 * FinAnimacion clears it and flips panelMostrado, so it must run after each tween ends. OnJugar
 * starts the level last picked at the chosen difficulty.
 */
using UnityEngine;
using System.Collections;
using zaltanix.util;
using System.Collections.Generic;

namespace zaltanix.osiris.gameplay
{
	public class UICampaign : zaltanix.util.MonoBehaviour
	{
		
		/// <summary>
		/// Used as an index into botonDificultadActivado, so it must stay below that array's
		/// length.
		/// </summary>
		public int dificultadActual = 1; // 0 FACIL, 1 MEDIO, 2 DIFÍCIL
		
		public GameObject prefabRanking;
		
		public UIPlayTween animacionInfoNivel;
		protected bool playingTween = false;
		
		public UIGrid GridRanking;
		
		public CamaraMovimiento camaraMovimiento;
		
		public UILabel tituloNivel; // Nombre del nivel
		public UILabel descripcionNivel; // Texto de descripción del nivel
		
		public UISprite[] botonDificultadActivado; // Máscara de texto 
		
		public int nivelSeleccionado = 0; // Último nivel seleccionado
		
		public TweenAlpha tweenBotonJugar;
		public TweenAlpha tweenPanelInfo;
		protected bool panelMostrado = false;
		public GameObject labelNoImplementado;

		public float tiempoArranqueEscena;

		public RetosController retos;
		public bool cargarRetoEnEditor = false;
		
		void Start()
		{
			tiempoArranqueEscena = Time.realtimeSinceStartup;
			camaraMovimiento.zoomMinimo = 0.1f;
			// Steps go 0.1, 0.01, 0.001 and so on, each repeated until AplicaNuevoZoom refuses, so
			// the camera gets close to its limit without a large final step.
			for (float i = 0.1f;i>0.0001f;i/=10)
			{
				while (camaraMovimiento.AplicaNuevoZoom(-i)) {}
			}
		}
		
		
		void Update()
		{
			// Escape is ignored for the first 3 seconds of real time after Start.
			if (Time.realtimeSinceStartup - tiempoArranqueEscena<3) {
				return;
			}
			
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				if (panelMostrado) {
					CerrarInfoNivel();
				}
				else {
					OnVolverCiudad();
				}
			}
		}
		
		IEnumerator AdaptaZoom()
		{
			camaraMovimiento.zoomMinimo = 0.1f;
			// Animated form of the loop in Start: one 0.01 step every 0.05 seconds until the
			// camera refuses.
			while (camaraMovimiento.AplicaNuevoZoom(-0.01f))
			{
				yield return new WaitForSeconds(0.05f);
			}
		}
		
		public void SeleccionaDificultad()
		{
			foreach(UISprite b in botonDificultadActivado)
			{
				b.gameObject.SetActive(false);
			}
			// Only the sprite for the current difficulty stays visible.
			botonDificultadActivado[dificultadActual].gameObject.SetActive(true);
		}
		
		
		public void OnVolverCiudad()
		{
			WidgetCargando.GetInstance().CargarEscenaNombre("Management", "GS_RETURNING_TO_THE_CITY");
		}
		
		protected void AddElementoRanking(int posicion, string nick, int nivel, int avatar, string puntos, bool player)
		{
			GameObject newRanking = NGUITools.AddChild(GridRanking.gameObject, prefabRanking);
			
			ElementoRankingVista erv = newRanking.GetComponent<ElementoRankingVista>();
			// A 7-character score is split into points, a 2-digit part shown as 99 minus it, and a
			// 2-digit part shown as 60 minus it; "1234520" gives points "123" and time "40:54".
			// "-1" means no score and shows dashes, any other length is logged, and non-digit text
			// makes int.Parse throw.
			if (puntos!="-1" && puntos.Length==7) {
				erv.Puntos = puntos.Substring(0,3);
				
				string millis = puntos.Substring(3,2);
				string segundos = puntos.Substring(5,2);
				
				int int_millis = 99 - int.Parse(millis);
				int int_segundos = 60 - int.Parse(segundos);
				string tiempo =  int_segundos.ToString("00")+":"+int_millis.ToString("00");
				
				erv.Tiempo = tiempo;
			}
			else {
				if (puntos!="-1") {
					Debug.Log("ERROR en record "+puntos);
				}
				erv.Puntos = "---";
				erv.Tiempo = "--:--";
			}
			
			
			
			newRanking.name = "Ranking"+posicion.ToString("000"); // Esto es para resaltar al jugador actual del grid, en cada creación de niveles no se ordena el ranking igual y así lo hago de manera dinámica
			
			erv.Nivel = nivel;
			erv.Nombre = nick;
			erv.Posicion = posicion;
			erv.Avatar = avatar;
			
			erv.Resaltado = player;
		}
		
		public void SeleccionaDificultad0()
		{
			dificultadActual = 0;
			SeleccionaDificultad();
		}
		
		public void SeleccionaDificultad1()
		{
			dificultadActual = 1;
			SeleccionaDificultad();
		}
		
		public void SeleccionaDificultad2()
		{
			dificultadActual = 2;
			SeleccionaDificultad();
		}
		
		public void SeleccionaDificultad3()
		{
			dificultadActual = 3;
			SeleccionaDificultad();
		}
		
		
		
		public void MostrarInfoNivel(int campaign, int nivel, bool playable, bool implemented)
		{
			if (playingTween) {
				return;
			}
			
			// Each opening of the panel resets the difficulty to 1.
			dificultadActual = 1;
			SeleccionaDificultad();
			
			if (!implemented) {
				labelNoImplementado.SetActive(true);
			}
			else {
				labelNoImplementado.SetActive(false);
			}
			if (!playable || !implemented) { // Si no se puede jugar o no está implementado
				foreach(UISprite b in botonDificultadActivado)
				{
					// The parents are hidden so whole difficulty buttons disappear, not just their
					// highlight sprites.
					b.transform.parent.gameObject.SetActive(false);
				}
				tweenBotonJugar.gameObject.SetActive(false);
			}
			else { // Cuando se puede jugar
				foreach(UISprite b in botonDificultadActivado)
				{
					b.transform.parent.gameObject.SetActive(true);
				}
				tweenBotonJugar.gameObject.SetActive(true);
			}
			// Camera movement is turned off while the panel is open and turned back on in
			// CerrarInfoNivel.
			camaraMovimiento.OnDisable();
			tituloNivel.text = Language.Get("CP_"+campaign+"_"+nivel+"_NOMBRE", "CAMPAIGN");
			descripcionNivel.text = Language.Get("CP_"+campaign+"_"+nivel+"_DESCRIPCION", "CAMPAIGN");
			
			List<Friend> amigosOrdenados = Usuario.GetInstance().GetScoreAmigos(campaign, nivel);
			StartCoroutine(CreaRanking(amigosOrdenados, campaign, nivel));
		}
		
		private IEnumerator CreaRanking(List<Friend> amigosOrdenados, int campaign, int nivel)
		{
			nivelSeleccionado = nivel;
			
			// Children are gathered first and destroyed afterwards so the transform being iterated
			// is not changed mid-loop.
			List<Transform> toDelete = new List<Transform>();
			foreach(Transform go in GridRanking.transform)
			{
				toDelete.Add(go);
			}
			for (int i=0;i<toDelete.Count;i++)
			{
				NGUITools.Destroy(toDelete[i].gameObject);
			}
			// Waiting a frame lets the destroyed rows leave the grid before it is repositioned.
			yield return new WaitForEndOfFrame();
			GridRanking.Reposition();

			int contador = 1;
			bool mostradoJugador = false;
			int miPuntuacion = Usuario.GetInstance().GetScore(campaign, nivel);
			foreach(Friend f in amigosOrdenados)
			{
				int puntosRival = f.GetScore(campaign, nivel);
				// The player row goes before the first friend with a lower score; with friends at
				// 900 and 500 and the player at 700, the order is 900, player, 500. On a tie the
				// player goes after that friend.
				if (mostradoJugador==false && miPuntuacion > puntosRival) {
					Debug.Log(contador.ToString() +" "+ miPuntuacion.ToString()+" "+Usuario.GetInstance().Nick+" <<<");
					AddElementoRanking(contador, Usuario.GetInstance().Nick, Usuario.GetInstance().Nivel, Usuario.GetInstance().Skin, miPuntuacion.ToString(),true);
					contador++;
					mostradoJugador = true;
				}
				
				AddElementoRanking(contador, f.GetNick(), f.GetNivelCiudad(), f.GetSkin(), puntosRival.ToString(),false);
				Debug.Log(contador.ToString() +" "+ puntosRival +" "+ f.GetNick());
				contador++;
			}
			// If no friend scored lower, or the list is empty, the player is placed last.
			if (!mostradoJugador) {
				Debug.Log(contador.ToString() +" "+ miPuntuacion.ToString()+" "+Usuario.GetInstance().Nick+" <<<");
				AddElementoRanking(contador, Usuario.GetInstance().Nick, Usuario.GetInstance().Nivel, Usuario.GetInstance().Skin, miPuntuacion.ToString(),true);
				contador++;
				mostradoJugador = true;
			}
			
			yield return new WaitForEndOfFrame();
			GridRanking.Reposition();
			
			playingTween = true;
			animacionInfoNivel.Play(true);
			
		}
		
		
		public void CerrarInfoNivel()
		{
			if (playingTween) {
				return;
			}
			camaraMovimiento.OnEnable();
			playingTween = true;
			animacionInfoNivel.Play(true);
		}
		
		
		public void FinAnimacion()
		{
			if (panelMostrado) {
				panelMostrado = false;
				// Delays depend on whether the panel has just been shown or hidden.
				tweenBotonJugar.delay = 0.75f;
				tweenPanelInfo.delay = 0.3f;
			}
			else {
				panelMostrado = true;
				tweenBotonJugar.delay = 0.0f;
				tweenPanelInfo.delay = 0.1f;
			}
			playingTween=false;
		}
		
		
		public void OnJugar()
		{
			AnalyticsApi.GetInstance().EventoTrackJugarPartida("CAMPANA");
			// nivelSeleccionado is set when CreaRanking runs, so this uses the level whose panel
			// was last opened.
			CampaignController._instance.PlayNivel(nivelSeleccionado, dificultadActual);
		}
		
		
		
	}
}
