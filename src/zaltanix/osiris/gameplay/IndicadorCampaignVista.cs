/*
 * Shows one level marker on the campaign map. Awake picks the HD or the standard sprite before
 * Start turns each path piece toward the next one. `Refrescar` chooses a flag sprite from the
 * level state and the saved score. `MostrarCamino` hides locked next levels, reveals the path
 * piece by piece, and then activates and shows the next levels.
 */
using UnityEngine;
using System.Collections;
using zaltanix.util;
using zaltanix.osiris.almacen;

namespace zaltanix.osiris.gameplay
{
	public class IndicadorCampaignVista : zaltanix.util.MonoBehaviour 
	{
		public tk2dSprite sprite;
		public tk2dSprite spriteHD;
		public ParticleSystem aparecer;
		public IndicadorCampaignModelo modelo;

		protected string spriteBanderaActiva = "bandera_azul";
		protected string spriteBanderaBloqueada = "bandera_gris";
		protected string spriteBanderaCompletada = "bandera_verde";
		protected string spriteBanderaDificil = "bandera_dificil";
		protected string spriteBanderaPesadilla = "bandera_pesadilla";

		protected string sufijoHD = "_hd";
		
		/// <summary>
		/// Runs before Start, so the HD sprite and suffix are settled before any `SetSprite` call.
		/// In HD the standard sprite is hidden and replaced.
		/// </summary>
		void Awake()
		{
			if (!GeneralConfig.VERSION_HD)
			{
				sufijoHD = "";
			}
			else
			{
				Debug.Log(name+" en HD");
				sufijoHD="_hd";
				sprite.gameObject.SetActive(false);
				sprite=spriteHD;
				sprite.gameObject.SetActive(true);
			}
		}

		void Start()
		{
			OrientaCamino(ref modelo.trozosCamino);
			OrientaCamino(ref modelo.trozosCaminoAdicional);
		}

		/// <summary>
		/// Each piece is rotated to point at the next one. The last piece points at `destinoCamino`
		/// plus a fixed offset, and only if that destination exists. An empty array leaves
		/// everything untouched.
		/// </summary>
		protected void OrientaCamino(ref GameObject[] trozosCamino)
		{
			for(int c=0; c< trozosCamino.Length -1; c++)
			{
				trozosCamino[c].transform.eulerAngles = new Vector3(0,0,MathExtra._Angle2D(trozosCamino[c].transform.position, trozosCamino[c+1].transform.position));
			}

			if (trozosCamino.Length>0 && modelo.destinoCamino!=null)
			{
				trozosCamino[trozosCamino.Length -1].transform.eulerAngles = new Vector3(0,0,MathExtra._Angle2D(trozosCamino[trozosCamino.Length -1].transform.position, modelo.destinoCamino.transform.position+new Vector3(.69f,.746f,0)));
			}

		}

		public void Refrescar()
		{
			// A score of -1 shows the active flag only on the current level. A score of 4,000,000
			// or more gives the nightmare flag, and 3,000,000 or more the hard flag. For example,
			// 3,500,000 gives hard. Any other score, including -1 on a non-current level, shows
			// completed.
			int _score = Usuario.GetInstance().GetScore(modelo.Campaign, modelo.Nivel);
			if (modelo.Activado)
			{
				if (modelo.NivelActual && _score==-1)
				{
					sprite.SetSprite(spriteBanderaActiva+sufijoHD);
				}
				else if (_score >= 4000000)
				{
					sprite.SetSprite(spriteBanderaPesadilla+sufijoHD);
				}
				else if (_score >= 3000000)
				{
					sprite.SetSprite(spriteBanderaDificil+sufijoHD);
				}
				else
				{
					sprite.SetSprite(spriteBanderaCompletada+sufijoHD);
				}
			}
			else
			{
				sprite.SetSprite(spriteBanderaBloqueada+sufijoHD);
			}
		}

		/// <summary>
		/// Only swaps the main path pieces to the first bar sprite; none are deactivated.
		/// </summary>
		public void OcultarCamino()
		{
			foreach(GameObject go in modelo.trozosCamino)
			{
				if (go!=null)
				{
					go.GetComponent<tk2dSprite>().SetSprite("barrita_camino_1");
				}
			}
			
		}
		
		public void MostrarCaminoCompleto()
		{
			for(int c=0; c<modelo.trozosCamino.Length; c++)
			{
				GameObject go = modelo.trozosCamino[c];
				if (go!=null)
				{
					go.SetActive(true);
					go.GetComponent<tk2dSprite>().SetSprite("barrita_camino_2");
				}
				
				// When `trozosCaminoAdicional` is non-empty, it is read at the same indices as
				// `trozosCamino`, so it must be at least as long.
				if (modelo.trozosCaminoAdicional.Length > 0)
				{
					go = modelo.trozosCaminoAdicional[c];
					if (go!=null)
					{
						go.gameObject.SetActive(true);
						go.GetComponent<tk2dSprite>().SetSprite("barrita_camino_2");
					}
				}
			}
		}
		
		/// <summary>
		/// Next levels marked `OcultarCuandoBloqueado` are hidden right away and shown again only
		/// after the path animation ends.
		/// </summary>
		public void MostrarCamino()
		{
			
			foreach(IndicadorCampaignControlador Indicador in modelo.nivelSiguiente)
			{
				if (Indicador.modelo.OcultarCuandoBloqueado)
				{
					Indicador.gameObject.SetActive(false);
				}
			}
		
			StartCoroutine(_MostrarCamino());	
		}

		public void Aparecer()
		{
			aparecer.Play(true);
		}
		
		/// <summary>
		/// Waits 2 s, then reveals one piece every 0.2 s. For five pieces, the next levels appear
		/// after 3 s.
		/// </summary>
		IEnumerator _MostrarCamino()
		{
			yield return new WaitForSeconds(2f);
			
			for(int c=0; c<modelo.trozosCamino.Length; c++)
			{
				GameObject go = modelo.trozosCamino[c];
				if (go!=null)
				{					
					go.SetActive(true);
					go.GetComponent<tk2dSprite>().SetSprite("barrita_camino_2");
					go.GetComponent<SpriteTweenScale>().PlayForward();
					
					AudioCollection._instance.Play("score_point_get");
				}
				
				if (modelo.trozosCaminoAdicional.Length > 0)
				{
					go = modelo.trozosCaminoAdicional[c];
					if (go!=null)
					{
						go.gameObject.SetActive(true);
						go.GetComponent<tk2dSprite>().SetSprite("barrita_camino_2");
						go.GetComponent<SpriteTweenScale>().PlayForward();
					}
				}

				yield return new WaitForSeconds(.2f);
			}
			
			foreach(IndicadorCampaignControlador indicadorDestino in modelo.nivelSiguiente)
			{
				if (indicadorDestino.modelo.OcultarCuandoBloqueado)
				{
					indicadorDestino.gameObject.SetActive(true);
				}

				indicadorDestino.Activar(true);
				indicadorDestino.vista.Aparecer();

			}
			
			// Marked only after every piece and next level has been shown, so a stopped coroutine
			// leaves the flag false.
			modelo.CaminoYaMostrado = true;
			AudioCollection._instance.Play("tower_build");
		}
	}
}
