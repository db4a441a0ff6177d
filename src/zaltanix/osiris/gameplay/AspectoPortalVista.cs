/*
 * Drives the look of one portal: the background animation, the particles and a row of timer
 * lights. Start fills every light. `Listo` and `Abrir` then move the background from its ready
 * clip to its opening clip, and `Cerrado` hides everything. `getSuffix` picks which clip set
 * plays, and `colorPortal` also picks the glow sprite of each lit light.
 */
using UnityEngine;
using zaltanix.util;

namespace zaltanix.osiris.gameplay
{
	public class AspectoPortalVista : zaltanix.util.MonoBehaviour 
	{
		public PortalModelo modelo;
		public tk2dSpriteAnimator fondoPortal;
		public GameObject particulas;
		public GameObject[] luces;
		public bool lucesEspejadas;

		public _color colorPortal=_color.Rojo;

		public enum _color
		{
			Azul = 0,
			Rojo = 1
		}

		private void Start()
		{
			SetTiempo(100f);
		}
		
		/// <summary>
		/// Red gives the base clip names and blue adds "_rival", so `Listo` plays "portal_listo" or
		/// "portal_listo_rival".
		/// </summary>
		protected string getSuffix()
		{
			if (colorPortal==_color.Rojo)
			{
				return "";	
			}else{
				return"_rival";
			}
		}
		
		public void Cerrado(){
			particulas.SetActive(false);
			fondoPortal.gameObject.SetActive(false);
			foreach(GameObject go in luces){
				go.SetActive(false);
			}
		}

		/// <summary>
		/// The background is activated before `Play`, and its scale tween is enabled and its alpha
		/// tween run forward, so the ready state pulses and fades in.
		/// </summary>
		public void Listo(){
			fondoPortal.gameObject.SetActive(true);

			fondoPortal.Play("portal_listo" + getSuffix());

			fondoPortal.GetComponent<SpriteTweenScale>().enabled = true;
			fondoPortal.GetComponent<SpriteTweenAlpha>().PlayForward();

			particulas.SetActive(true);
		}
		
		/// <summary>
		/// Stops the scale tween and snaps the sprite scale back to unit size. The sign of x is
		/// kept, so a mirrored portal stays mirrored when the opening clip starts.
		/// </summary>
		public void Abrir(){
			fondoPortal.GetComponent<SpriteTweenScale>().enabled = false;
			if (fondoPortal.GetComponent<tk2dSprite>().scale.x<0)
			{
				fondoPortal.GetComponent<tk2dSprite>().scale = new Vector3(-1,1,1);
			}else{
				fondoPortal.GetComponent<tk2dSprite>().scale = new Vector3(1,1,1);
			}
			fondoPortal.Play("portal_abriendose" + getSuffix());
		}
		/// <summary>
		/// Lights one light per full 20 percent after clamping to 0..100. For example, 45 lights
		/// floor(2.25) = 2 lights and 100 lights 5, so `luces` needs at least five entries.
		/// </summary>
		public void SetTiempo(float perc){		
			if (perc<0) perc=0;
			if (perc>100) perc=100;

			int _numeroLucesEncendidas = Mathf.FloorToInt(perc/20f);

			for(int c = 0; c<_numeroLucesEncendidas; c++){
				GameObject _go;
				// With `lucesEspejadas` the lights fill from the end of the array: for five
				// lights, c = 0 maps to index 4.
				if (!lucesEspejadas )
				{
					_go = luces[c];
				}else{
					_go = luces[ luces.Length-1-c];
				}

				_go.SetActive(true);

				if (colorPortal==_color.Azul)
				{
					_go.transform.FindChild("Brillo").GetComponent<tk2dSprite>().SetSprite("luz_azul_brillo");
				}else{
					_go.transform.FindChild("Brillo").GetComponent<tk2dSprite>().SetSprite("luz_roja_brillo");
				}
			}
			// Every light past the lit count is switched off, using the same mirrored index
			// mapping as the first loop.
			for(int c = _numeroLucesEncendidas; c< luces.Length; c++){
				GameObject _go;
				if (!lucesEspejadas )
				{
					_go = luces[ c];
				}
				else if (luces.Length-1-c<0)
				{
					_go = null;
				}
				else
				{
					_go = luces[ luces.Length-1-c];
				}

				if (_go!=null)
				{
					_go.SetActive(false);
				}
			}
		}
		


	}
}
