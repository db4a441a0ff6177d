 using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// This is a queued spawn request. gratis is 1 for a free unit and 0 otherwise.
/// </summary>
class SiguienteUnidad
{
	public int carril;
	public int tipoUnidad;
	public int gratis;
	public Vector3 randomPos;
	public SiguienteUnidad(int _carril, int _tUnidad, int _gratis, Vector3 _randomPos)
	{
		carril = _carril;
		tipoUnidad = _tUnidad;
		gratis = _gratis;
		randomPos = _randomPos;
	}
}
public class Player : MonoBehaviour {
	
	[HideInInspector]public bool owner;
	//number of the castle
	private int incoming;
	//player number
	private int numPlayer;
	private bool muerto;
	//player life
	private int vidas		= 10;
	//gold to invest
	private int oro 		= 500;
	//nick del player
	private string nick		= "Player";

	private Queue<SiguienteUnidad> colaSpawn = new Queue<SiguienteUnidad>();
	
	// Use this for initialization
	void Awake() 
	{
		
	}

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void Ini(int player, string nickPlayer)
	{
		// This must run after GameManager.youPlayer is assigned, or owner stays false for the
		// local player.
		if (this == GameManager.GetInstance().youPlayer)
		{
			owner = true;
		}
		nick = nickPlayer;
		numPlayer = player;
		StartCoroutine(AutoIncoming());
		GameManager.GetInstance().IniLabelsPlayer(numPlayer);
		Torre[] torasParaIniciar = null;
		if (player == 1)
		{
			torasParaIniciar = GameManager.GetInstance().torresPlayer1;
		}
		else if (player == 2)
		{
			torasParaIniciar = GameManager.GetInstance().torresPlayer2;
		}
		// Only players 1 and 2 get a tower array. Any other number leaves it null and throws here.
		for (int i = 0; i < torasParaIniciar.Length; i++)
		{
			torasParaIniciar[i].Ini();
		}

		StartCoroutine(AutoSpawnUnidad());
		
	}

	/// <summary>
	/// Manages the external status of the player, not only the battle
	/// </summary>
	/// <returns>The incoming.</returns>
	IEnumerator AutoIncoming()
	{
		while (!muerto)
		{
			
			// Income is paused until the match starts, checking again every frame.
			if(!GameManager.GetInstance().start)
			{
				yield return 0;
				continue;
			}
			// This adds 1 gold each second, so 60 gold per minute.
			yield return new WaitForSeconds(MatrizBalance.UNIT_INCOMING_SECONDS);
			
			oro += MatrizBalance.UNIT_INCOMING_ADD;
			GameManager.GetInstance().RefrescoLabelPlayer(numPlayer);
		}
	}
	
	/// <summary>
	/// Metodos para construir una torre - lo llamo un botón
	/// y realiza todo lo necesario para construir la torre
	/// </summary>
	/// <param name="torre">Torre.</param>
	public void ConstruirTorre(Torre torre)
	{
		if(!GameManager.GetInstance().start)
			return;
		print("Coste torre = "+torre.GetPrecio() + " oro queda ="+oro);
		if(oro >= torre.GetPrecio())
		{
			oro -= torre.GetPrecio();
		}
		else
		{
			return;	
		}
		torre.Construir();
		GameManager.GetInstance().RefrescoLabelPlayer(numPlayer);
		print("NUM TORRE "+torre.numTorre);
		// The gold value sent over the network is the amount from before the purchase, because the
		// price is added back.
		NetworkManager.GetInstance().Action(numPlayer, torre.numTorre, torre.GetTipoTorre(),vidas, oro + torre.GetPrecio(), incoming, "NetConstruirTorre");
		
	}
	
	/// <summary>
	/// Destruye la torre.
	/// </summary>
	/// <param name="torre">Torre.</param>
	public void DestruirTorre(Torre torre)
	{
		oro += (int)torre.GetPrecioVenta();
		GameManager.GetInstance().RefrescoLabelPlayer(numPlayer);
		NetworkManager.GetInstance().Action(numPlayer, torre.numTorre, torre.GetTipoTorre(),vidas, oro, incoming,"NetDestruirTorre");
	}
	
	/// <summary>
	/// Lanzar unidades: si te regalan una unidad, en gratis le pones true
	/// Coge el prefab de las unidades, y al final le llama al método IniciarUnidad de unidad
	/// </summary>
	/// <param name="carril">Carril.</param>
	/// <param name="tipoUnidad">Tipo unidad.</param>
	/// <param name="gratis">If set to <c>true</c> gratis.</param>
	public void LanzarUnidades(int carril, int tipoUnidad, Vector3 randomPos, bool gratis = false)
	{
		if(!GameManager.GetInstance().start)
			return;
		// The level-1 cost is checked even for free units, so a free unit still needs enough gold
		// to cover the price.
		if(oro < (int)(Modificadores.getInstance().CosteUnidades*MatrizBalance.GetCampoUnidad(tipoUnidad, 1, MatrizBalance.CAMPO_UNIDAD.COSTE)))
		{
			return;
		}
		
		if(!gratis)
		{
			oro -= (int)(Modificadores.getInstance().CosteUnidades*MatrizBalance.GetCampoUnidad(tipoUnidad,1,MatrizBalance.CAMPO_UNIDAD.COSTE));
		}
		
		GameManager.GetInstance().RefrescoLabelPlayer(numPlayer);
		GameObject unidadAlVuelo = (GameObject) Instantiate(GameManager.GetInstance().prefabUnidades);
		// Free units start at level 3 and other units at level 1.
		unidadAlVuelo.GetComponent<Unidad>().gratis = gratis ? 1 : 0;
		unidadAlVuelo.GetComponent<Unidad>().IniciarUnidad(numPlayer, carril, tipoUnidad, randomPos, gratis ? 3 : 1);
		print("UNIDAD BANDO "+numPlayer+" "+GameManager.GetInstance().numPlayerRival+" "+Unidad.bando.Rival+" "+Unidad.bando.Local);
		// Units launched by the rival's Player are marked Rival and all others Local.
		if(numPlayer == GameManager.GetInstance().numPlayerRival)
		{
			
			unidadAlVuelo.GetComponent<Unidad>().Bando = Unidad.bando.Rival;
		}
		else
		{
			unidadAlVuelo.GetComponent<Unidad>().Bando = Unidad.bando.Local;
		}
		
		NetworkManager.GetInstance().SendNetLanzarUnidades(numPlayer,carril,tipoUnidad,randomPos.x,randomPos.y, gratis ? 1 : 0);
	}
	
	/// <summary>
	/// Cuando alguna unidad pasa por encima de las torres, le pasa el incoming al player
	/// y el player lo aumenta, el aumenta lo manda al otro player a través de la batalla
	/// y acaba haciendo:
	/// el player rival:
	/// add + rival.local.incoming --------->>>>>>(mandado como mensaje de red)
	/// rival = local:
	/// add + rival.otro.incoming
	/// 
	/// Decir que vidas, oro incoming son variables locales en cada player
	/// salvo en perder vida que si que mando
	/// </summary>
	/// <param name="cantidad">Cantidad.</param>
	public void AddIncoming(int cantidad)
	{
		
		// This is not capped by LIMIT_INCOMING here.
		incoming += cantidad;
	}

	/// <summary>
	/// Adds the oro.
	/// </summary>
	/// <param name="cantidad">Cantidad.</param>
	public void AddOro(int cantidad)
	{
		oro += cantidad;
		GameManager.GetInstance().RefrescoLabelPlayer(numPlayer);
	}

	public int 		GetVidas()
	{
		return vidas;
	}

	public int 		GetOro()
	{
		return oro;
	}

	public int 		GetIncoming()
	{
		return incoming;
	}

	public bool 	GetMuerto()
	{
		return muerto;
	}
	
	public void 	QuitarVidas()
	{
		// Once the match is finished, no more lives are lost, so Morir cannot fire twice through
		// this path.
		if (GameManager.GetInstance().finished) return;

		vidas--;
		if (vidas <= 0)
		{
			Morir();
		}
	}

	/// <summary>
	/// Whether this is a win or a loss comes from owner: the local player's death shows the loss
	/// screen, and the other player's death shows the win screen.
	/// </summary>
	public void 	Morir()
	{
		muerto = true;
		GameManager.GetInstance().AcabarPartida();
		if (owner)
		{
			print("Perdiste!");
			GameManager.GetInstance().guiMsgPerder.SetActive(true);
		}
		else
		{
			print ("Ganaste!");
			GameManager.GetInstance().guiMsgGanar.SetActive(true);
		}

	}

	public int GetNumPlayer()
	{
		return numPlayer;
	}
	/// <summary>
	/// Si el valor del oro es -666 (jeje el demonio) pues que no se cambie el dato
	/// </summary>
	/// <param name="vidasV">Vidas v.</param>
	/// <param name="oroV">Oro v.</param>
	/// <param name="incomingV">Incoming v.</param>
	public void ActualizarDatos(int vidasV, int oroV, int incomingV)
	{
		// The value -666 leaves the local gold untouched, while lives and incoming are always
		// overwritten.
		if(oroV != -666)
		{	
			oro = oroV;
		} 

		incoming = incomingV;
		vidas = vidasV;
		
		if(vidas <= 0)
		{
			Morir();
		}
	}



	public void SpawnUnidad(int carril, int tipoUnidad, Vector3 randomPos, int gratis = 0)
	{
		print("CARRIL "+carril+" Ud "+tipoUnidad+" random "+randomPos+" gratis "+gratis);
		// Gold is checked both here and again in LanzarUnidades, because it can drop while the
		// request waits in the queue. Requests that fail this check are dropped silently.
		if(Modificadores.getInstance().PuedeCrearUnidades)
		{
			if(oro >= (int)(Modificadores.getInstance().CosteUnidades*MatrizBalance.GetCampoUnidad(tipoUnidad,1,MatrizBalance.CAMPO_UNIDAD.COSTE)))
			{
				
				colaSpawn.Enqueue(new SiguienteUnidad(carril, tipoUnidad, gratis, randomPos));
			}
		}
		else
		{
			print("Creación de unidadaes desactivada!");
		}
	}
	IEnumerator AutoSpawnUnidad()
	{
		while (!muerto)
		{
			yield return 0;
			
			
			// At most one unit launches every 0.45 s, and an empty queue is polled every frame.
			// The loop ends when the player dies, and anything left in the queue is not launched.
			if(colaSpawn.Count > 0)
			{
				SiguienteUnidad sig = colaSpawn.Dequeue();
				LanzarUnidades(sig.carril,sig.tipoUnidad, sig.randomPos, sig.gratis == 1 ? true : false);

				yield return new WaitForSeconds(.45f);
			}

			
		}
		
		
		
	}
}
