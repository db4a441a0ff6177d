/*
 * Places this object over a point given in 2D Toolkit camera space by converting it to the NGUI
 * camera every frame. Once two horizontal positions are set, each frame flips between them to keep
 * the sprite on screen: to the left one when its right edge passes the screen width, and back when
 * its left edge drops below zero.
 */
using UnityEngine;

namespace zaltanix.util
{
	public class AnclaNGUI2dToolkitPosition : MonoBehaviour 
	{
		public tk2dCamera Camara2dToolkit;
		public UICamera CamaraNGUI;
		public UISprite sprite;
		
		protected Vector3 posicion2dToolkit;
		
		protected enum enumPosicioNCartel
		{
			IZQUIERDA,
			DERECHA
		}
		
		protected enumPosicioNCartel posicionActual;
		
		protected bool doblePosicionHorizontal = false;
		protected Vector3 posicion2dToolkitDerecha;
		protected Vector3 posicion2dToolkitIzquierda;
		
		public void SetPosicion(Vector3 posicion)
		{
			posicion2dToolkit = posicion;
			Update();
		}
		
		public void SetHorizontalPositions(Vector3 posicionIzquierda, Vector3 posicionDerecha)
		{
			doblePosicionHorizontal = true;
			posicion2dToolkitIzquierda = posicionIzquierda;
			posicion2dToolkitDerecha = posicionDerecha;
			posicion2dToolkit = posicionDerecha;
			posicionActual = enumPosicioNCartel.DERECHA;
			// Checks at once, using where the sprite is drawn now, so a sprite already past the
			// right edge starts on the left.
			CambiaDePosicion();
			Update();
		}
		
		void Update()
		{
			if(doblePosicionHorizontal)
			{
				CambiaDePosicion();
			}
			transform.position = MathExtra._CameraPos2Camera(Camara2dToolkit.camera, posicion2dToolkit, CamaraNGUI.camera);
			
		   
		}
		
		protected void CambiaDePosicion()
		{
			Vector2 spriteSize = new Vector2(sprite.width, sprite.height);
			Vector3 posSpriteNGUI = CamaraNGUI.camera.WorldToScreenPoint(sprite.transform.position);
			switch(posicionActual)
			{
			case enumPosicioNCartel.DERECHA:					
				// The half width treats the sprite as centred on its screen x. For x 900, width
				// 200 and screen 960, 1000 > 960, so it switches left.
				if(posSpriteNGUI.x + spriteSize.x/2f > Screen.width)
				{
					posicion2dToolkit = posicion2dToolkitIzquierda;
					posicionActual = enumPosicioNCartel.IZQUIERDA;
				}
				break;
			case enumPosicioNCartel.IZQUIERDA:
				if(posSpriteNGUI.x - spriteSize.x/2f < 0)
				{
					posicion2dToolkit = posicion2dToolkitDerecha;
					posicionActual = enumPosicioNCartel.DERECHA;
				}
				break;
			}
		}
	}
}
