using System.Collections;
using System.Collections.Generic;
using zaltanix.osiris.almacen;
using zaltanix.osiris.estadisticas;
using zaltanix.util;
using UnityEngine;

namespace zaltanix.osiris.gameplay
{
	/// <summary>
	/// One phase of a level: its waves, camera limits, objective and optional starting gold.
	/// </summary>
	public class FaseNivelModelo : zaltanix.util.MonoBehaviour
	{
		// Pregunta el jugador si cuando killee la fase pasar a la
		// siguiente (true: no hace falta readquirir la oleada con el botón siguiente fase
		// false: aparece lo de siguiente fase y te deja comprar en modo eficiente)
		public bool autoIniciarFase = true;
		public bool puedeLanzarUnidades = true;

        public OleadasControlador oleada;
        public OleadasControlador[] oleadasAdicionales = null;
        public UnityEngine.Transform[] limitesCamara;
        public Transform posicionFase;
        public bool transicionCamaraAlIniciar;
        public enumTipoObjetivo ObjetivoFase;
		
		public string eventoAlIniciar = string.Empty;
		
		// Si quiero cambiar el portal del jugador en mitad del nivel (skin diferente)
		public bool cambiarPortalJugador;
		public PortalControlador portalJugador;
		
		public enum enumTipoObjetivo
		{
			VidasRival0		// El rival se queda a 0 vidas
			,EliminarOleadas // Se ha completado la oleada
            ,EliminarEdificios // Has eliminado los edificios necesarios
		}
		
		// Edificios que hay que matar para que la fase se complete
		// requiere tipoObjetivo = EliminarEdificios
		public EdificioDestruibleControlador[] edificiosFase;
		
		// Fuerza el oro del jugador al iniciar la fase
		public int forzarPoderDivino = 0;
		
		public bool forzarCompletada;
		
		private bool esperandoFinRivales;
		
		/// <summary>
		/// eventoAlIniciar is sent to _Escenario, which must have a receiver or Unity logs an
		/// error.
		/// </summary>
		public void Inicia()
		{
			if (eventoAlIniciar != string.Empty)
			{
				GameObject.Find("_Escenario").SendMessage(eventoAlIniciar, this, SendMessageOptions.RequireReceiver);
			}

			if (autoIniciarFase)
				IniciaElementosFase();
		}
		
		public void IniciaElementosFase ()
		{
			StartCoroutine(_IniciaElementosFase());
		}
		
		/// <summary>
		/// With the camera transition, waves start only after the 5-second move; limitesCamara
		/// needs at least two entries.
		/// </summary>
		private IEnumerator _IniciaElementosFase()
		{
			// Varia la feza de oro (poder divino)
			if (forzarPoderDivino != 0)
			{
				GameplayController._instance.jugadorLocal.setOro(forzarPoderDivino);
			}

			if (transicionCamaraAlIniciar)
			{
				Debug.Log("MOVIENDO CAMARA...");
				
				CamaraMovimiento mov = GameObject.Find("tk2dCamera").GetComponent<CamaraMovimiento>();
				// Camera control is off during the tween and the second limit is set early so the
				// destination is within bounds.
				mov.OnDisable();
				mov.limiteCamara2 = limitesCamara[1].gameObject;
				mov.RecalculaLimites();
				iTween.MoveTo(GameObject.Find("tk2dCamera"), iTween.Hash("position", posicionFase,
				                                                         "easetype", iTween.EaseType.easeInOutQuad, "time", 5f));
				yield return new WaitForSeconds(5f);
				mov.limiteCamara1 = limitesCamara[0].gameObject;
				mov.limiteCamara2 = limitesCamara[1].gameObject;
				mov.RecalculaLimites();
				mov.OnEnable();
			}
			
			// Extra waves start only when the main wave exists.
			if (oleada != null)
			{
				oleada.gameObject.SetActive(true);
				oleada.DoStart();
				oleada.Iniciar();
				if (oleadasAdicionales != null)
				{
					foreach (OleadasControlador oleadaAdicional in oleadasAdicionales)
					{
						oleadaAdicional.gameObject.SetActive(true);
						oleadaAdicional.DoStart();
						oleadaAdicional.Iniciar();
					}
				}
			}
		}
		
		/// <summary>
		/// Polled; forzarCompletada overrides every objective.
		/// </summary>
		public bool GetCompleted()
		{
			if (forzarCompletada) return true;
			
			switch (ObjetivoFase)
			{
			case enumTipoObjetivo.VidasRival0:
				if (GameplayController._instance.jugadorRival.modelo.vidas <= 0)
					return true;
				break;
			case enumTipoObjetivo.EliminarEdificios:
				// Complete only when every listed building has no life left; an empty list counts
				// as complete.
				foreach (EdificioDestruibleControlador edificio in edificiosFase)
				{
					if (edificio.modelo.vida > 0)
						return false;
				}
				return true;
			// Never returns true: once all waves finish it starts a wait that sends NuevaFase
			// itself, and only one wait runs at a time.
			case enumTipoObjetivo.EliminarOleadas:
				if (oleada.modelo.completada)
				{
					if (oleadasAdicionales != null)
					{
						foreach (OleadasControlador oleadaAdicional in oleadasAdicionales)
						{
							if (!oleadaAdicional.modelo.completada)
								return false;
						}
					}
					
					// Espero el final de las otras oleadas y que no hayan ni unidadades
					if (!esperandoFinRivales)
					{
						esperandoFinRivales = true;
						StartCoroutine(EsperaFinRivales());
					}
				}
				
				return false;
			}
			
			return false;
		}
		
		/// <summary>
		/// Checks every half second until no RIVAL unit remains, or gives up if the game has
		/// stopped.
		/// </summary>
		private IEnumerator EsperaFinRivales()
		{
			Debug.Log("Esperando fin de unidades...");
			while (true)
			{
				yield return new WaitForSeconds(0.5f);
				
				if (!GameplayController.Comenzado)
				{
					Debug.Log("El juego ha terminado antes... saliendo...");
					esperandoFinRivales = false;
					break;
				}
				
				GameObject[] rivales = GameObject.FindGameObjectsWithTag("UNIDAD");
				
				bool encontrado = false;
				foreach (GameObject g in rivales)
				{
					if (g.GetComponent<UnidadControlador>().getModelo().bando == UnidadModelo.BandoUnidad.RIVAL)
					{
						encontrado = true;
					}
				}
				
				if (!encontrado)
				{
					GameObject.Find("_Escenario").SendMessage("NuevaFase", SendMessageOptions.RequireReceiver);
					break;
				}
			}
		}
	}
}
