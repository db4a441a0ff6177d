/*
 * Fills a four-row stat panel for either a unit or a tower and slides it in. For a unit, rows 0 to
 * 3 are attack, life, armour and speed. For a tower, row 0 is hidden and rows 1 to 3 come from
 * AlmacenTorres._GetInformacion. Both overloads share mostrandoUnidad, so the show animation plays
 * forward only when the panel is not already shown, and OcultarInformacion reverses it.
 */
using UnityEngine;

using zaltanix.util;

using zaltanix.osiris.almacen;

namespace zaltanix.osiris.gameplay
{
	public class PanelInformativoUnidad : zaltanix.util.MonoBehaviour
	{
		public UISprite spriteUnidad;

		public UISprite[] iconos;
		public UILabel[] textos;

		public UITweener animacionPanel;

		/// <summary>
		/// True while the panel is shown, so switching between units or towers refreshes the
		/// contents without replaying the slide-in.
		/// </summary>
		protected bool mostrandoUnidad = false;

		public void MostrarInformacion(UnidadModelo ud)
		{
			if(spriteUnidad == null || ud == null)
			{
				return;
			}

			// The sprite name is built from the unit's animacion and nivelActual, e.g. level 2
			// ends in "_2".
			spriteUnidad.spriteName = "cuadro_info_" + ud.animacion + "_" + ud.nivelActual;
			// Turns back on any rows that a previous tower view left hidden.
			ActivarTodo();
			
			// Unit layout height; the tower view sets 116 instead.
			animacionPanel.GetComponent<UISprite>().height = 144;
			if(ud.voladora) //Si es voladora, que no muestre el ataque
			{
				iconos[0].gameObject.SetActive(false);
				textos[0].text = string.Empty;
			}else
			{
				iconos[0].gameObject.SetActive(true);
				iconos[0].spriteName = "icono_ataque_fisico";
				textos[0].text = ud.fuerzaAtaque.ToString();
			}

			iconos[1].spriteName = "icono_corazon";
			textos[1].text = ud.vida + "/" + ud.vidaInicial;

			iconos[3].spriteName = "icono_velocidad";
			textos[3].text = AlmacenUnidades._GetTextoVelocidad(ud);

			// Shows the larger armour with its matching icon, e.g. physical 5 and magical 3 show
			// the physical icon and 5. On a tie the neutral icon is used, with the shared value.
			if(ud.armaduraFisica > ud.armaduraMagica)
			{
				iconos[2].spriteName = "icono_escudo_fisico";
				textos[2].text = ud.armaduraFisica.ToString();
			}else if(ud.armaduraMagica > ud.armaduraFisica)
			{
				iconos[2].spriteName = "icono_escudo_magico";
				textos[2].text = ud.armaduraMagica.ToString();
			}else
			{
				iconos[2].spriteName = "icono_escudo_neutral";
				textos[2].text = ud.armaduraMagica.ToString();
			}

			if(!mostrandoUnidad)
			{
				mostrandoUnidad = true;
				animacionPanel.PlayForward();
			}
		}

		private void ActivarLinea(int i, bool activo)
		{
			textos[i].gameObject.SetActive(activo);
			iconos[i].gameObject.SetActive(activo);
		}

		/// <summary>
		/// Loops over iconos.Length, so textos must have at least as many entries.
		/// </summary>
		protected void ActivarTodo()
		{
			for(int i=0; i<iconos.Length; i++)
			{
				ActivarLinea(i,true);
			}
		}

		public void MostrarInformacion(TorreModelo torre)
		{
			if(torre == null)
			{
				AnalyticsApi.GetInstance().RegistrarError("MostrarInformacion con TorreModelo null");
				return;
			}

			// A tower type whose icon entry is empty leaves the panel unchanged.
			if(AlmacenTorres.iconosTorres[torre.tipoTorre] == string.Empty)
			{
				return;
			}

			string escuelaSufijo = string.Empty;
			// The suffix is chosen by tower id, and these id sets do not overlap. For example, id
			// 26 at level 2 ends in "_2_fuego", while ids outside all four sets get no suffix.
			if(torre.id == 25 || torre.id == 26 || torre.id == 27)
			{
				escuelaSufijo = "_fuego";
			}
			if(torre.id == 28 || torre.id == 29 || torre.id == 90)
			{
				escuelaSufijo = "_hielo";
			}
			if(torre.id == 36 || torre.id == 37 || torre.id == 38)
			{
				escuelaSufijo = "_racimo";
			}
			if(torre.id == 16 || torre.id == 17 || torre.id == 18)
			{
				escuelaSufijo = "_ballesta";
			}

			//Configuramos los sprites
			spriteUnidad.spriteName = "cuadro_info_torre_" + AlmacenTorres.iconosTorres[torre.tipoTorre] + "_" + torre.nivel + escuelaSufijo;
			//Activamos todas las lineas salvo la de ataque
			ActivarTodo();
			// Row 0 is the attack row, which towers do not use.
			ActivarLinea(0, false);

			animacionPanel.GetComponent<UISprite>().height = 116;
		
			// Entry i of these arrays fills row i+1.
			string[] contenidos = new string[3];
			string[] iconitos = new string[3];
			
			//Obtenemos la información de la torre
			AlmacenTorres._GetInformacion(torre, ref iconitos, ref contenidos);

			//Rellenamos los datos de la torre
			for(int i=0; i<3; i++)
			{
				//Desactivamos la linea en el caso de que no haya datos que mostrar
				if(contenidos[i] == string.Empty)
				{
					// Rows with data stay visible from ActivarTodo and only get their text and
					// icon set.
					ActivarLinea(i+1, false);
				}else //Ponemos los datos
				{
					textos[i+1].text = contenidos[i];
					iconos[i+1].spriteName = iconitos[i];
				}
			}

			if(!mostrandoUnidad)
			{
				mostrandoUnidad = true;
				animacionPanel.PlayForward();
			}
		}

		public void OcultarInformacion()
		{
			if(mostrandoUnidad)
			{
				animacionPanel.PlayReverse();
			}
			// Cleared even if the panel was already hidden, so the next show always plays forward.
			mostrandoUnidad = false;
		}
	}
}
