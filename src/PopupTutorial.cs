/*
 * Shows a tutorial popup that slides in with a tween and steps through numbered sprites, one per
 * Continuar call. Closing it, by reaching the last image or by Omitir, hands control back to the
 * login menu.
 */
using UnityEngine;
using System.Collections;
using zaltanix.osiris.gestion;

public class PopupTutorial : MonoBehaviour 
{
	public TweenPosition tween;
	
	public int totalImagenes;
	
	public MenuLoginDemoConChat menuLogin;
	
	public UISprite imagenTutorial;
	
	bool estaMostrandose;
	static bool inicializado;
	
	int imagenActual;
	
	public bool EstaMostrandose
	{
		get { return this.estaMostrandose; }
	}
	
	void Start()
	{
		menuLogin.ActivarInicial();
	}
	
	IEnumerator EsperarYActivar()
	{
		yield return null;
		Activar();
	}

	public void Activar()
	{
		Debug.Log("activar");
		this.estaMostrandose = true;
		this.imagenActual = 0;
		// Sprite names are one-based, so index 0 shows "pantalla_1".
		imagenTutorial.spriteName = "pantalla_" + (imagenActual + 1);
		this.tween.PlayForward();
	}
	
	public void Desactivar()
	{
		this.estaMostrandose = false;
		this.tween.PlayReverse();
		
		// The flag is static, so it is shared by every instance for the life of the process. Only
		// the first close starts the login menu's initial flow; every later close hides the login
		// menu instead.
		if (!inicializado)
		{
			inicializado = true;
			menuLogin.ActivarInicial();
		}
		else
		{
			menuLogin.Desactivar();		
		}
	}

	private void Continuar()
	{
		Debug.Log("Continuar");
		imagenActual++;
		// With totalImagenes 3, advancing from index 2 to 3 fails this check and closes the popup
		// rather than showing "pantalla_4".
		if (imagenActual < totalImagenes)
		{
			imagenTutorial.spriteName = "pantalla_" + (imagenActual + 1);
		}
		else
		{
			Desactivar();
		}
	}
	
	private void Omitir()
	{
		Debug.Log("Omitir");
		Desactivar();
	}
	
} 
