using UnityEngine;

/// <summary>
/// Unidad del prototipo de batalla (GameManager): recorre los waypoints del carril del jugador al
/// que ataca y, si llega al final, le quita una vida. Las torres le restan vida con Hit; la
/// armadura, fisica o magica segun el disparo, reduce el dano por la tabla de MatrizBalance.
/// </summary>
public class Unidad : MonoBehaviour
{
	public enum bando { Local, Rival, Ignore }

	public bando Bando;
	[HideInInspector]
	public int gratis;
	/// <summary>Distancia a la que se da un waypoint por alcanzado.</summary>
	public float margenWaypoint = 0.2f;

	private int numPlayer;
	private int carril;
	private int tipoUnidad;
	private int nivel;
	private float vida;
	private Transform[] waypoints;
	private Vector3 desplazamiento;
	private int siguiente;
	private bool pausada;

	/// <summary>
	/// Player whose base this unit is walking to.
	/// </summary>
	public int Carril { get { return carril; } }
	public bool Voladora { get { return Campo(MatrizBalance.CAMPO_UNIDAD.VOLADORA) > 0; } }

	public void IniciarUnidad(int nuevoNumPlayer, int nuevoCarril, int nuevoTipo, Vector3 randomPos, int nuevoNivel)
	{
		numPlayer = nuevoNumPlayer;
		carril = nuevoCarril;
		tipoUnidad = nuevoTipo;
		nivel = nuevoNivel;
		vida = Campo(MatrizBalance.CAMPO_UNIDAD.VIDA);
		waypoints = GameManager.GetInstance().GetWaypoints(carril);
		desplazamiento = randomPos;
		siguiente = 1;
		transform.position = waypoints[0].position + desplazamiento;
	}

	public void PausarMovimiento()
	{
		pausada = true;
	}

	public void ContinuarMovimiento()
	{
		pausada = false;
	}

	void Update()
	{
		if (pausada || waypoints == null || GameManager.GetInstance().finished)
			return;
		if (siguiente >= waypoints.Length)
		{
			Llegar();
			return;
		}
		float multiplicador = Bando == bando.Rival ? Modificadores.getInstance().VelocidadUnidadesRivales : Modificadores.getInstance().VelocidadUnidadesLocales;
		Vector3 destino = waypoints[siguiente].position + desplazamiento;
		Vector3 camino = destino - transform.position;
		float paso = Campo(MatrizBalance.CAMPO_UNIDAD.VEL_MOV) * multiplicador * Time.deltaTime;
		if (camino.magnitude <= Mathf.Max(paso, margenWaypoint))
		{
			transform.position = destino;
			siguiente++;
		}
		else
		{
			transform.position += camino * (paso / camino.magnitude);
		}
	}

	/// <summary>
	/// La vida la quita solo el host del player que la pierde, y la manda al otro (oro -666: no se toca).
	/// </summary>
	private void Llegar()
	{
		Player player = GameManager.GetInstance().players[carril - 1];
		if (player.owner)
		{
			player.QuitarVidas();
			NetworkManager.GetInstance().Action(carril, player.GetVidas(), -666, player.GetIncoming(), "NetUpdatePlayerData");
		}
		GameManager.GetInstance().RefrescoLabelPlayer(carril);
		Destroy(gameObject);
	}

	public void Hit(Torre torre)
	{
		int armadura = (int)Campo(torre.EsDanoMagico() ? MatrizBalance.CAMPO_UNIDAD.ARM_MAG : MatrizBalance.CAMPO_UNIDAD.ARM_FIS);
		float[] tabla = torre.GetTipoTorre() == (int)MatrizBalance.TIPO_TORRE.EXPLOSION ? MatrizBalance.DAMAGE_ARTILLERO : MatrizBalance.DAMAGE_ARM;
		vida -= torre.GetFuerza() * tabla[Mathf.Clamp(armadura, 0, tabla.Length - 1)];
		if (vida <= 0)
			Destroy(gameObject);
	}

	private float Campo(MatrizBalance.CAMPO_UNIDAD campo)
	{
		return MatrizBalance.GetCampoUnidad(tipoUnidad, nivel, campo);
	}
}
