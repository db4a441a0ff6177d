using UnityEngine;
using System.Collections;
using zaltanix.osiris.almacen;
using zaltanix.util;

namespace zaltanix.osiris.gameplay
{
	public class TorreUIManager : zaltanix.util.MonoBehaviour
	{
		static public TorreUIManager _instance = null;

		public Camera oUICamera;
		public tk2dCamera oGameplayCamera;
		public GameObject oMenuTorre;
		public UISprite[] oMenuTorreBotones;
		public UILabel[] oMenuTorreTextos;
		
		protected TorreControlador torreSeleccionada = null;

		protected TorreControlador torreEsperandoClick = null;
		
		public PanelInformativoConstruccion panelConstruccion;
		
		public BackClick backClick;

		public bool cambiandoRapido = false;
		protected bool cerrandoMenu = false;

		void Awake()
		{
			_instance = this;
		}

		private void OnDisable()
		{
			_instance = null;
		}

		void Start()
		{
#if SMALL_RESOLUTION
			oMenuTorre.transform.Find("BOTONES").localScale = new Vector3(0.75f,0.75f,0.75f);
#endif
			oMenuTorre.SetActive(false);
			panelConstruccion.gameObject.SetActive(false);
		}

		public bool EstaSeleccionadaTorre(TorreControlador tc)
		{
			if(torreSeleccionada == tc)
			{
				return true;
			}
			return false;
		}

		public void MostrarMenuTorre(TorreControlador torre)
		{
			MenuUnidades._instance.OcultarExtras();

			UIGeneral._instance.MostrarInformacion(torre.modelo);

			if(!torreSeleccionada)
			{
				torreSeleccionada = torre;
				MostrarMenuConstruccion();
			}else if(torre != torreSeleccionada)
			{
				//No refrescamos, como hay alguna animación de "COLOR", preferimos que siempre empiece desde el principio
				torreSeleccionada = torre;
				StartCoroutine(OcultarMenuConstruccion(true, Vector2.zero, false));
			}
		}

		public void OcultarMenuTorre()
		{
			if(torreSeleccionada != null)
			{
				//Detectamos si tenemos que lanzar un click, o simular click para cambiar directamente
				bool launchClick = (backClick.getClickTag(backClick.getLastTouchPosition()) == "TORRE_COLLIDER");
				bool reShow = true;

				//Si lo ultimo por lo que se ha hecho click es una caja de recoger, por construccion
				if(backClick.lastGameObject != null && backClick.lastGameObject.name == "_SpriteRecoger")
				{
					backClick.lastGameObject.SendMessage("SimulateClick");
					return;
				}

				if(backClick.lastGameObjectParent != null && backClick.lastGameObjectParent.name == torreSeleccionada.name)
				{
					launchClick = false;
					reShow = false;
				}

				torreSeleccionada.vista.RefrescaAspecto();
				StopAllCoroutines();

				if(launchClick)
				{
					StartCoroutine(CambiaTorreRapido());
					torreSeleccionada = null;
				}else
				{
					StartCoroutine(OcultarMenuConstruccion(false, backClick.getLastTouchPosition(), reShow));
				}
			}
		}

		private IEnumerator CambiaTorreRapido()
		{
			float maxDuration = 0f;
			foreach(UITweener anim in oMenuTorre.GetComponents<UITweener>())
			{
				anim.duration /= 4;
				if(anim.duration > maxDuration)
				{
					maxDuration = anim.duration;
				}
				anim.PlayReverse();
			}
			panelConstruccion.Close();
			
			yield return new WaitForSeconds(maxDuration);
			cambiandoRapido = true;
			backClick.lastGameObject.SendMessage("SimulateClick");
		}

		public void UpgradeTorre(int evolucion)
		{
			if(torreSeleccionada == null)
			{
				AnalyticsApi.GetInstance().RegistrarError("TorreUIManager::UpgradeTorre sin torre seleccionada.");
				return;
			}

			if(torreSeleccionada.owner == null)
			{
				AnalyticsApi.GetInstance().RegistrarError("TorreUIManager::UpgradeTorre sin dueño de torre en " + torreSeleccionada.name + " / " + CondicionesPartida.GetInstance().EscenaNivel + " .");
				return;
			}

			StartCoroutine(OcultarMenuConstruccion(false, Vector2.zero, false));

			if(!torreSeleccionada.owner.UpgradeTorre(torreSeleccionada, evolucion))
			{
				torreSeleccionada.vista.RefrescaAspecto();
			}
		}

		public void OnPrimerClick(int evolucion, string sprite)
		{
			if(cerrandoMenu)
			{
				return;
			}

			string[] ss = {string.Empty, string.Empty, string.Empty};
			string[] ee = {string.Empty, string.Empty, string.Empty};

			if(sprite == "boton_vender_torre")
			{
				panelConstruccion.Show(Language.Get("GP_SELL_TOWER_TITLE", "GAMEPLAY"), Language.Get("GP_SELL_TOWER_CONTENTS", "GAMEPLAY").Replace("%s",torreSeleccionada.modelo.venta.ToString()), ss, ee);
			}else
			{
				TorreModelo modelo = AlmacenTorres._GetModeloGameplay(evolucion, GameplayController._instance.limitadorLocal);

				AlmacenTorres._GetInformacion(modelo, ref ee, ref ss);

				panelConstruccion.Show(Language.Get("GP_TOWER_" + modelo.idTextos + "_NAME", "GAMEPLAY").Replace("%s",modelo.nivel.ToString()), 
				                       Language.Get("GP_TOWER_" + modelo.idTextos + "_DESCRIPTION", "GAMEPLAY"), 
				                       ss, 
				                       ee);
				//Efecto visual de pasar por encima, al lado del jugador
				if(torreSeleccionada)
				{
					torreSeleccionada.vista.Previo(modelo);
				}else
				{
					AnalyticsApi.GetInstance().RegistrarError("OnPrimerClick sin torre seleccionada!");
				}
			}
		}

		public void OnClickTiemout()
		{
			panelConstruccion.Close();

			if(torreSeleccionada)
			{
				torreSeleccionada.vista.DesactivaPrevio();
			}
		}

		public void VenderTorre()
		{
			panelConstruccion.Close();
			torreSeleccionada.Vender();
			GameplayController._instance.VenderTorre(torreSeleccionada);
			StartCoroutine(OcultarMenuConstruccion(false, Vector2.zero, false));
		}

		public void MoverUnidades()
		{
			torreEsperandoClick = torreSeleccionada;
			panelConstruccion.Close();
			StartCoroutine(OcultarMenuConstruccion(false, Vector2.zero, false));
			FullClick._instance.Enable(this.gameObject, "MoverUnidadesClick");
		}

		public void MoverUnidadesClick(int _param)
		{
			torreEsperandoClick.vista.RefrescaAspecto();
			GameplayController._instance.MoverDefensoresTorre(torreEsperandoClick, FullClick._instance.lastPositionGameplay);
		}

		public void ShadeButtonsExcept(GameObject exception)
		{
			foreach(UISprite boton in oMenuTorreBotones)
			{
				if(boton.gameObject.activeSelf && boton.gameObject != exception)
				{
					boton.GetComponent<CircularButton>().Reset();
					boton.color = new Color(boton.color.r, boton.color.g, boton.color.b, 0.8f);
				}
				if(boton.gameObject == exception)
				{
					boton.color = new Color(boton.color.r, boton.color.g, boton.color.b, 1f);
				}
			}
		}

		public void ResetButtons ()
		{
			foreach(UISprite boton in oMenuTorreBotones)
			{
				boton.GetComponent<CircularButton>().Reset();
				boton.color = new Color(boton.color.r, boton.color.g, boton.color.b, 1f);
			}
		}

		protected void MostrarMenuConstruccion()
		{
			//Separate the buttons around the tower
			float[] angles;
			int index = 0;
			if(torreSeleccionada == null)
			{
				Debug.Log ("MostrarMenuConstruccion sin torre seleccionada");
				return;
			}

			if(torreSeleccionada.owner == null)
			{
				Debug.Log ("Torre is dueño!");
				return;
			}

			if(!torreSeleccionada.owner.modelo._esJugador) //We can't interact with this tower
			{
				return;
			}
			
			torreSeleccionada.vista.Selecciona();
			
			int numEvoluciones = -1;
			if(torreSeleccionada.modelo.evoluciones != null)
			{
				numEvoluciones = torreSeleccionada.modelo.evoluciones.Length;
			}
			
			oMenuTorre.SetActive(true);
			ResetButtons();
			
			int sellCost = 0;
			if(CondicionesPartida.GetInstance().TipoPartida == CondicionesPartida.enumTipoPartida.EDITOR_SAQUEO)
			{
				sellCost = AlmacenTorres.GetCosteTorre(torreSeleccionada.modelo.id, GameplayController._instance.jugadorLocal.condiciones);
			}else
			{
				sellCost = torreSeleccionada.modelo.venta;
			}
			switch(numEvoluciones)
			{
			case 5:
				angles = new float[]{18f, 90f, 162f, 234f, 306f, -1f};
				index = 5;
				break;
			case 1:
				angles = new float[]{90f, 270f, -1f, -1f, -1f, -1f};
				index = 2;
				SetButtonData(1, "boton_vender_torre", sellCost.ToString(), 0, "VenderTorre", torreSeleccionada.ID, true);
				break;
			case 2:
				index = 3;
				angles = new float[]{30f, 150f, 270f, -1f, -1f, -1f};
				SetButtonData(2, "boton_vender_torre", sellCost.ToString(), 0, "VenderTorre", torreSeleccionada.ID, true);
				break;
			case 3:
				index = 4;
				angles = new float[]{25f, 90f, 155f, 270f, -1f, -1f};
				SetButtonData(3, "boton_vender_torre", sellCost.ToString(), 0, "VenderTorre", torreSeleccionada.ID, true);
				break;
			default:
				index = 1;
				angles = new float[]{270f, -1f, -1f, -1f, -1f, -1f};
				SetButtonData(0, "boton_vender_torre", sellCost.ToString(), 0, "VenderTorre", torreSeleccionada.ID, true);
				break;
			}
			
			if(torreSeleccionada.modelo.defensoresNumero > 0)
			{
				angles[index] = 0f;
				SetButtonData(index, "boton_bandera_soldados", string.Empty, 0, "MoverUnidades", torreSeleccionada.ID, false);
			}
			
			DistribuirBotones(angles);
			SetSpriteBotones();
			
			oMenuTorre.GetComponent<AnclaNGUI2dToolkitPosition>().SetPosicion(torreSeleccionada.transform.position);
			
			//Fuerza el menú en cámara si hace falta
			FuerzaMenuTorreEnCamara();
			
			foreach(UITweener anim in oMenuTorre.GetComponents<UITweener>())
			{
				if(cambiandoRapido)
				{
					anim.duration *= 4;
				}
				anim.PlayForward();
			}
			cambiandoRapido = false;
		}

		protected void FuerzaMenuTorreEnCamara()
		{
			AnclaNGUI2dToolkitPosition ancla = oMenuTorre.GetComponent<AnclaNGUI2dToolkitPosition>();
			Vector3 camPos = ancla.Camara2dToolkit.transform.position;
			
			Vector3 screenPos = ancla.CamaraNGUI.camera.WorldToScreenPoint(ancla.transform.position);
			Vector3 w1, w2;

			//El menú no entra en la parte izquierda de la pantalla
			if(screenPos.x - 170f < 0f)
			{
				Debug.Log (camPos);
				w1 = ancla.Camara2dToolkit.camera.ScreenToWorldPoint(new Vector3(screenPos.x-170f,0f,0f));
				w2 = ancla.Camara2dToolkit.camera.ScreenToWorldPoint(new Vector3(0f,0f,0f));
				Debug.Log ("screenPos " + w1 + " zeroPos " + w2);
				camPos.x -= (w2.x - w1.x);
				Debug.Log (camPos);
			}

			//El menú no entra en la parte derecha de la pantalla
			if(screenPos.x + 170f > Screen.width)
			{
			
				w1 = ancla.Camara2dToolkit.camera.ScreenToWorldPoint(new Vector3(screenPos.x+170f,0f,0f));
				w2 = ancla.Camara2dToolkit.camera.ScreenToWorldPoint(new Vector3(Screen.width,0f,0f));
				Debug.Log ("screenPos " + w1 + " zeroPos " + w2);
				camPos.x += (w1.x - w2.x);
			}

			//El menú no entra en la parte inferior de la pantalla
			if(screenPos.y - 170f < 0f)
			{
				w1 = ancla.Camara2dToolkit.camera.ScreenToWorldPoint(new Vector3(0f, screenPos.y- 170f,0f));
				w2 = ancla.Camara2dToolkit.camera.ScreenToWorldPoint(new Vector3(0f,0f,0f));
				Debug.Log ("screenPos " + w1 + " zeroPos " + w2);
				camPos.y -= (w2.y - w1.y);
			}

			//El menú no entra en la parte superior de la pantalla
			if(screenPos.y + 170f > Screen.height)
			{
				
				w1 = ancla.Camara2dToolkit.camera.ScreenToWorldPoint(new Vector3(0f, screenPos.y + 170f,0f));
				w2 = ancla.Camara2dToolkit.camera.ScreenToWorldPoint(new Vector3(0f,Screen.height,0f));
				Debug.Log ("screenPos " + w1 + " zeroPos " + w2);
				camPos.y += (w1.y - w2.y);
			}

			if(camPos != ancla.Camara2dToolkit.transform.position)
			{
				ancla.Camara2dToolkit.GetComponent<CamaraMovimiento>().MoveTweenAutoCancel(camPos, 0.5f);
			}
		}

		IEnumerator OcultarMenuConstruccion(bool reShow, Vector2 posTouch, bool launchClick)
		{
			cerrandoMenu = true;
			UITweener anim = oMenuTorre.GetComponent<UITweener>();
			panelConstruccion.Close();

			yield return new WaitForSeconds(oMenuTorreBotones[0].GetComponent<UITweener>().duration);
			foreach(UITweener animacion in oMenuTorre.GetComponents<UITweener>())
			{
				animacion.PlayReverse();
			}

			yield return new WaitForSeconds(anim.duration);
			oMenuTorre.gameObject.SetActive(false);
			cerrandoMenu = false;
			
			if(reShow && torreSeleccionada)
			{
				MostrarMenuConstruccion();
			}else
			{
				torreSeleccionada = null;
				UIGeneral._instance.infoUnidad.OcultarInformacion();
				if(launchClick)
				{
					backClick.LaunchClick(posTouch);
				}
			}
		}

		protected void SetButtonData( int id, string sprName, string text, int coste, string msg, int param, bool dobleCheck)
		{
				oMenuTorreBotones[id].gameObject.GetComponent<CircularButton>().SetOriginalSprite(sprName);
				oMenuTorreTextos[id].text = text;
				oMenuTorreBotones[id].gameObject.GetComponent<CircularButton>().SetCoste(coste);
				oMenuTorreBotones[id].gameObject.GetComponent<CircularButton>().SetMessage(gameObject, msg, param);
				oMenuTorreBotones[id].gameObject.GetComponent<CircularButton>().dobleCheck = dobleCheck;
		}

		/// <summary>
		/// Get the correct Sprite for each active button, based on the building's modelo
		/// </summary>
		protected void SetSpriteBotones()
		{
			if(torreSeleccionada.modelo.evoluciones == null)
			{
				return;
			}

			int i = 0;
			foreach(int evolucion in torreSeleccionada.modelo.evoluciones)
			{
				while(!oMenuTorreBotones[i].gameObject.activeSelf  && i < oMenuTorreBotones.Length - 1)
				{
					i++;
				}

				DebugExtra.ASSERT(i < oMenuTorreBotones.Length, "ERROR: Hay más opciones que botones activos en SetSpriteBotones.");

				TorreModelo modelo = AlmacenTorres._GetModeloGameplay(evolucion, GameplayController._instance.limitadorLocal);
				
				if(GameplayController._instance.jugadorLocal.condiciones != null)
				{
					if(!GameplayController._instance.jugadorLocal.condiciones.PuedeConstruirTorre(modelo.id))
					{
						SetButtonData(i, "boton_torre_candado_gris", string.Empty, 0, "UpgradeTorre", evolucion, true);
					}else
					{
						SetButtonData(i, modelo.spriteBoton, modelo.coste.ToString(), modelo.coste, "UpgradeTorre", evolucion, true);
					}
				}else
				{
					SetButtonData(i, modelo.spriteBoton, modelo.coste.ToString(), modelo.coste, "UpgradeTorre", evolucion, true);
				}

				i++;
			}
		}

		protected void DistribuirBotones(float[] angulos)
		{
			DebugExtra.ASSERT(angulos.Length == 6, "ERROR: Tiene que haber 6 angulos para los botones");
			for(int i = 0; i < 6; i++)
			{
				if(angulos[i] == -1)
				{
					oMenuTorreBotones[i].gameObject.SetActive(false);
				}else
				{
					oMenuTorreBotones[i].gameObject.SetActive(true);
				}
				oMenuTorreBotones[i].transform.localPosition = new Vector3(120f * Mathf.Cos(angulos[i]* Mathf.Deg2Rad), 120f * Mathf.Sin(angulos[i]* Mathf.Deg2Rad), 0f);
			}
		}

		/// <summary>
		/// GameplayCoordinates (Pixels) to GUICoordinates
		/// </summary>
		/// <returns>The position.</returns>
		/// <param name="pos">Position.</param>
		protected Vector3 gp2gui(Vector3 pos)
		{
			Vector3 api =  oGameplayCamera.camera.WorldToScreenPoint(pos);
			return oUICamera.ScreenToWorldPoint(new Vector3(api.x, api.y, 0));
		}
	}
}
