using UnityEngine;
using System.Collections;

/// <summary>
/// Gestiona los hechizos activados por toque en el botón del menu principal
/// La lógica del propio hechizo está en HechizoAtaque y en HechizoDefensa (creo que son los nombres)
/// </summary>
public class MenuHechizos : MonoBehaviour {

	public enum TipoHechizo
	{
		NINGUNO,
		TODOS,
		DEFENSA,
		ATAQUE
	}

	/// <summary>
	/// Referencia a los hechizos de defensa en HUD
	/// </summary>
	public GameObject[] HechizosDefensa;
	/// <summary>
	/// Referencia a los hechizos de ataque en HUD
	/// </summary>
	public GameObject[] HechizosAtaque;
	public static MenuHechizos instance;
	public tk2dTextMesh txtAtaque;
	public tk2dTextMesh txtDefensa;
	protected bool hechizosAtaqueDesactivados;
	protected bool hechizosDefensaDesactivados;
	protected int desactivacionesAtaque;
	protected int desactivacionesDefensa;
	
	/// <summary>
	/// Each new instance replaces the static reference, so only the most recently awakened menu is
	/// reachable through getInstance.
	/// </summary>
	void Awake()
	{
		instance = this;
	}
	
	public static MenuHechizos getInstance()
	{
		return instance;
	}
	
	// Use this for initialization
	void Start () 
	{
		
		OcultarDefensa();
		OcultarAtaque();
	}
	
	public void OcultarDefensa()
	{
		OcultarObjetos(HechizosDefensa);
	}
	
	public void OcultarAtaque()
	{
		OcultarObjetos(HechizosAtaque);
	}
	
	protected void OcultarObjetos(GameObject[] objs)
	{
		
		// A null entry in the array throws here.
		foreach (GameObject gO in objs)
		{
			gO.SetActive(false);
			
		}
	}
	
	protected void MostrarObjetos(GameObject[] objs)
	{
		
		foreach (GameObject gO in objs)
		{
			gO.SetActive(true);
			
		}
	}
	
	public void MostrarMenuDefensa()
	{
		if (hechizosDefensaDesactivados || GameManager.GetInstance().finished) return;
		// Element 0 stands for the whole group's visibility, so the array must not be empty.
		if (HechizosDefensa[0].activeSelf)
		{
			OcultarObjetos(HechizosDefensa);
		}
		else
		{
			// Opening one menu closes the other, so at most one group is shown at a time.
			MostrarObjetos(HechizosDefensa);
			OcultarObjetos(HechizosAtaque);
		}
	}
	
	public void MostrarMenuAtaque()
	{
		if (hechizosAtaqueDesactivados || GameManager.GetInstance().finished) return;
		
		if (HechizosAtaque[0].activeSelf)
		{
			OcultarObjetos(HechizosAtaque);
		}
		else
		{
			MostrarObjetos(HechizosAtaque);
			OcultarObjetos(HechizosDefensa);
		}
	}
	protected void CambiaDesactivacion(TipoHechizo tipo, bool newValue)
	{
		switch (tipo)
		{
			case TipoHechizo.ATAQUE:
				hechizosAtaqueDesactivados = newValue;
				break;
			case TipoHechizo.DEFENSA:
				hechizosDefensaDesactivados = newValue;
				break;
			case TipoHechizo.TODOS:
				hechizosAtaqueDesactivados = newValue;
				hechizosDefensaDesactivados = newValue;
				break;
		}
		
	}

	private void ContarDesactivacion(TipoHechizo tipo, int delta)
	{
		if (tipo == TipoHechizo.TODOS || tipo == TipoHechizo.ATAQUE) desactivacionesAtaque += delta;
		if (tipo == TipoHechizo.TODOS || tipo == TipoHechizo.DEFENSA) desactivacionesDefensa += delta;
	}
	/// <summary>
	/// The flags are set before the coroutine starts, so the menus stay blocked from this call
	/// onward. If this is called again while a countdown is still running, the flags are cleared
	/// only when the last running countdown finishes.
	/// </summary>
	public void DesactivaHechizos(float tiempo, TipoHechizo tipo = TipoHechizo.TODOS)
	{
		if (tipo == TipoHechizo.TODOS || tipo == TipoHechizo.ATAQUE)
		{
			OcultarAtaque();
		}

		if (tipo == TipoHechizo.TODOS || tipo == TipoHechizo.DEFENSA)
		{
			OcultarDefensa();
		}
		ContarDesactivacion(tipo, 1);
		CambiaDesactivacion(tipo, true);
		StartCoroutine(_DesactivaHechizos(tiempo, tipo));
	}
	
	/// <summary>
	/// En caso de queremos desactivar los hechizos, mostramos DESACTIVADO!!
	/// por el tiempo que dure el hechizo
	/// </summary>
	/// <param name="tiempo">Tiempo.</param>
	IEnumerator _DesactivaHechizos(float tiempo, TipoHechizo tipo = TipoHechizo.TODOS)
	{
		// The labels are captured before the countdown overwrites them. If a countdown is already
		// running, the captured text is that countdown's "Ns" value.
		string txtAtaqueOriginal = txtAtaque.text;
		string txtDefensaOriginal = txtDefensa.text;
		while (tiempo > 0)
		{
			
			if (tipo == TipoHechizo.TODOS || tipo == TipoHechizo.ATAQUE)
			{
				// The time is rounded up, so for example 0.3 s left shows "1s".
				txtAtaque.text = Mathf.CeilToInt(tiempo) + "s";
			}
			if (tipo == TipoHechizo.TODOS || tipo == TipoHechizo.DEFENSA)
			{
				txtDefensa.text = Mathf.CeilToInt(tiempo) + "s";
			}
			
			// Each step is about 0.1 s, so the total wait drifts with frame timing. A tiempo of 0
			// or less skips straight to re-enabling.
			yield return (new WaitForSeconds(.1f));
			tiempo -= .1f;
		}
		ContarDesactivacion(tipo, -1);
		if (desactivacionesAtaque == 0 && (tipo == TipoHechizo.TODOS || tipo == TipoHechizo.ATAQUE))
		{
			CambiaDesactivacion(TipoHechizo.ATAQUE, false);
		}
		if (desactivacionesDefensa == 0 && (tipo == TipoHechizo.TODOS || tipo == TipoHechizo.DEFENSA))
		{
			CambiaDesactivacion(TipoHechizo.DEFENSA, false);
		}
		if (tipo == TipoHechizo.TODOS || tipo == TipoHechizo.ATAQUE)
		{
			txtAtaque.text = txtAtaqueOriginal;
		}
		if (tipo == TipoHechizo.TODOS || tipo == TipoHechizo.DEFENSA)
		{
			txtDefensa.text = txtDefensaOriginal;
		}
		
	}
}
