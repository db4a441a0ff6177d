using System.Collections;
using UnityEngine;

/// <summary>
/// Solar de torre del prototipo de batalla (GameManager). Cuelga de "_Construibles1" o
/// "_Construibles2", que dicen de que jugador es. Construida, dispara sus proyectiles (hijos
/// Proyectil reutilizables) a las unidades que van contra su jugador, o, si es un templo, le da oro.
/// Los valores salen de MatrizBalance segun su tipo y nivel.
/// </summary>
public class Torre : MonoBehaviour
{
	public int numTorre;
	public int tipoTorre;
	public int nivel = 1;
	public float alcance = 6f;
	public GameObject visualConstruida;
	public string[] spritesProyectil;

	private Player owner;
	private bool construida;
	private Proyectil[] proyectiles;

	public void Ini()
	{
		int numPlayer = transform.parent.name == "_Construibles2" ? 2 : 1;
		owner = GameManager.GetInstance().players[numPlayer - 1];
		proyectiles = GetComponentsInChildren<Proyectil>(true);
		construida = false;
		if (visualConstruida != null)
			visualConstruida.SetActive(false);
	}

	public void SetTipoTorre(int nuevoTipo)
	{
		tipoTorre = nuevoTipo;
	}

	public int GetTipoTorre()
	{
		return tipoTorre;
	}

	public int GetPrecio()
	{
		return (int)Campo(MatrizBalance.CAMPO_TORRE.COSTE);
	}

	public float GetPrecioVenta()
	{
		return Campo(MatrizBalance.CAMPO_TORRE.VENTA);
	}

	public float GetVelocidadProyectil()
	{
		return Campo(MatrizBalance.CAMPO_TORRE.VEL);
	}

	/// <summary>
	/// Damage of one shot, between the two strength columns.
	/// </summary>
	public float GetFuerza()
	{
		return Random.Range(Campo(MatrizBalance.CAMPO_TORRE.FUER_1), Campo(MatrizBalance.CAMPO_TORRE.FUER_2));
	}

	public bool EsDanoMagico()
	{
		return Campo(MatrizBalance.CAMPO_TORRE.TIPO_DANO) > 0;
	}

	public bool IsAlcanzable(GameObject objetivo)
	{
		return objetivo != null && objetivo.activeInHierarchy && Vector3.Distance(transform.position, objetivo.transform.position) <= alcance;
	}

	public void Construir()
	{
		construida = true;
		if (visualConstruida != null)
			visualConstruida.SetActive(true);
		StopCoroutine("Actuar");
		StartCoroutine("Actuar");
	}

	/// <summary>
	/// remoto is true when the rival's client already paid the sale back; a local sale refunds the
	/// owner, which also tells the rival.
	/// </summary>
	public void Destruir(bool remoto)
	{
		construida = false;
		StopCoroutine("Actuar");
		if (visualConstruida != null)
			visualConstruida.SetActive(false);
		if (!remoto)
			owner.DestruirTorre(this);
	}

	void OnClick()
	{
		if (owner != GameManager.GetInstance().youPlayer || GameManager.GetInstance().finished)
			return;
		if (construida)
			Destruir(false);
		else
			owner.ConstruirTorre(this);
	}

	private float Campo(MatrizBalance.CAMPO_TORRE campo)
	{
		return MatrizBalance.GetCampoTorre(tipoTorre, nivel, campo);
	}

	private IEnumerator Actuar()
	{
		while (construida && !GameManager.GetInstance().finished)
		{
			yield return new WaitForSeconds(Campo(MatrizBalance.CAMPO_TORRE.ESPERA));
			if (tipoTorre == (int)MatrizBalance.TIPO_TORRE.TEMPLO)
			{
				owner.AddOro((int)Campo(MatrizBalance.CAMPO_TORRE.FARM_ORO));
				continue;
			}
			Unidad objetivo = BuscarObjetivo();
			Proyectil proyectil = ProyectilLibre();
			if (objetivo != null && proyectil != null)
			{
				string sprite = tipoTorre < spritesProyectil.Length ? spritesProyectil[tipoTorre] : string.Empty;
				proyectil.LanzarProyectil(transform, objetivo.transform, sprite);
			}
		}
	}

	/// <summary>
	/// The nearest unit in range heading for this tower's player that the tower can hit (ground
	/// and air are separate columns of the table).
	/// </summary>
	private Unidad BuscarObjetivo()
	{
		Unidad mejor = null;
		float mejorDistancia = float.MaxValue;
		bool afectaTierra = Campo(MatrizBalance.CAMPO_TORRE.AFECTA_TIERRA) > 0;
		bool afectaAire = Campo(MatrizBalance.CAMPO_TORRE.AFECTA_AIRE) > 0;
		foreach (GameObject go in GameObject.FindGameObjectsWithTag("Unidad"))
		{
			Unidad unidad = go.GetComponent<Unidad>();
			if (unidad == null || unidad.Carril != owner.GetNumPlayer() || !IsAlcanzable(go))
				continue;
			if (unidad.Voladora ? !afectaAire : !afectaTierra)
				continue;
			float distancia = Vector3.Distance(transform.position, go.transform.position);
			if (distancia < mejorDistancia)
			{
				mejorDistancia = distancia;
				mejor = unidad;
			}
		}
		return mejor;
	}

	private Proyectil ProyectilLibre()
	{
		foreach (Proyectil proyectil in proyectiles)
		{
			if (!proyectil.enUso)
				return proyectil;
		}
		return null;
	}
}
