using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using zaltanix.osiris.gestion;
using zaltanix.osiris.almacen;
using zaltanix.osiris.estadisticas;

/// <summary>
/// Estado del jugador: se rellena desde los datos locales (GameConfig) que deja la inicialización,
/// y el resto del juego lo lee y lo modifica. El nivel y los máximos salen de los edificios y mejoras.
/// </summary>
public class Usuario
{
	private const string KEY_NIVEL_ANTERIOR = "UsuarioNivelAnterior";
	private const string KEY_FECHA_COMPARTIDO_FACEBOOK = "UsuarioFechaCompartidoFacebook";
	private const string KEY_INVITACIONES = "UsuarioInvitacionesAmigos";

	private static Usuario instance;

	private int vidas;
	private Dictionary<string, int> puntuacionesCampaign = new Dictionary<string, int>();
	private Dictionary<string, Friend> friendsConectados = new Dictionary<string, Friend>();
	private Dictionary<string, Friend> friendsDesconectados = new Dictionary<string, Friend>();
	private List<MensajeModelo> mensajes = new List<MensajeModelo>();
	private List<string> registroSaqueos = new List<string>();
	private Dictionary<string, int> invitaciones = new Dictionary<string, int>();

	public static Usuario GetInstance()
	{
		if (instance == null)
		{
			instance = new Usuario();
		}
		return instance;
	}

	private Usuario()
	{
		Id = string.Empty;
		Nick = string.Empty;
		IdClan = string.Empty;
		Defensas = string.Empty;
		RankRetos = -1;
		InventariConsumibles = new int[AlmacenConsumibles.consumibles.Length];
		CargarInvitaciones();
	}

	public string Id { get; private set; }
	public string Nick { get; set; }
	public int Skin { get; set; }
	public int Elo { get; set; }
	public int Monedas { get; set; }
	public int Piedras { get; set; }
	public int MonedasPremium { get; set; }
	public string IdClan { get; set; }
	public string Defensas { get; set; }
	public bool RachaCobrada { get; set; }
	public bool LikeFacebook { get; private set; }
	public bool FollowTwitter { get; private set; }
	public int RankWorldPVP { get; set; }
	public int RankCountryPVP { get; set; }
	public int RankWorldLVL { get; set; }
	public int RankCountryLVL { get; set; }
	public int RankRetos { get; set; }
	/// <summary>
	/// Cantidad de cada consumible, indexada por el id del consumible.
	/// </summary>
	public int[] InventariConsumibles { get; private set; }
	public DateTime FechaUltimaVidaPerdida { get; private set; }

	/// <summary>
	/// Perder vidas guarda la fecha, porque la fuente de vidas produce desde la última pérdida.
	/// </summary>
	public int Vidas
	{
		get { return vidas; }
		set
		{
			if (value < vidas)
			{
				FechaUltimaVidaPerdida = GameConfig.GetFechaActual();
			}
			vidas = value;
		}
	}

	/// <summary>
	/// Nivel de ciudad: 1 más lo que han subido todos los edificios y mejoras.
	/// </summary>
	public int Nivel
	{
		get
		{
			int nivel = 1;
			foreach (EdificioModelo edificio in AlmacenEdificios.edificios)
			{
				nivel += edificio.NivelCiudadObtenido;
			}
			foreach (MejoraModelo mejora in AlmacenMejoras.mejoras)
			{
				nivel += mejora.NivelCiudadObtenido;
			}
			return nivel;
		}
	}

	/// <summary>
	/// El último nivel que se le ha mostrado al jugador; se guarda entre sesiones.
	/// </summary>
	public int NivelAnterior
	{
		get { return PlayerPrefs.GetInt(KEY_NIVEL_ANTERIOR, 0); }
		set { PlayerPrefs.SetInt(KEY_NIVEL_ANTERIOR, value); }
	}

	public int MaximoMonedas
	{
		get { return SumarMaximos(EdificioModelo.Mina.MONEDAS); }
	}

	public int MaximoPiedras
	{
		get { return SumarMaximos(EdificioModelo.Mina.PIEDRAS); }
	}

	public int MaximoVidas
	{
		get { return SumarMaximos(EdificioModelo.Mina.VIDAS); }
	}

	private int SumarMaximos(EdificioModelo.Mina recurso)
	{
		int maximo = 0;
		foreach (EdificioModelo edificio in AlmacenEdificios.edificios)
		{
			int[] tabla = recurso == EdificioModelo.Mina.MONEDAS ? edificio.MaximoMonedaTier : recurso == EdificioModelo.Mina.PIEDRAS ? edificio.MaximoPiedrasTier : edificio.MaximoVidasTier;
			if (tabla != null && tabla.Length > 0)
			{
				maximo += tabla[Mathf.Min(edificio.tier, tabla.Length - 1)];
			}
		}
		return maximo;
	}

	public DateTime FechaUltimoCompartidoFacebook
	{
		get
		{
			DateTime fecha;
			if (DateTime.TryParseExact(PlayerPrefs.GetString(KEY_FECHA_COMPARTIDO_FACEBOOK), GameConfig.FORMAT_DATETIME, null, System.Globalization.DateTimeStyles.None, out fecha))
			{
				return fecha;
			}
			return DateTime.MinValue;
		}
	}

	public void MarcarCompartirFacebookComoRecompensado()
	{
		PlayerPrefs.SetString(KEY_FECHA_COMPARTIDO_FACEBOOK, GameConfig.GetFechaActual().ToString(GameConfig.FORMAT_DATETIME));
	}

	/// <summary>
	/// Carga todos los datos del jugador: los generales y los de edificios y mejoras.
	/// </summary>
	public void Actualizar()
	{
		ActualizarGeneral();
	}

	/// <summary>
	/// Copia los datos generales guardados por la inicialización, y con ellos los edificios y mejoras.
	/// </summary>
	public void ActualizarGeneral()
	{
		UsuarioLocalData datos = GameConfig.GetUsuarioLocalData();
		Id = datos.GetId();
		Nick = datos.GetNick();
		Skin = datos.GetEntero(UsuarioLocalData.SKIN);
		Elo = datos.GetEntero(UsuarioLocalData.ELO);
		Monedas = datos.GetEntero(UsuarioLocalData.ORO);
		Piedras = datos.GetEntero(UsuarioLocalData.PIEDRA);
		MonedasPremium = datos.GetEntero(UsuarioLocalData.GEMAS);
		vidas = datos.GetEntero(UsuarioLocalData.VIDAS);
		FechaUltimaVidaPerdida = datos.GetFecha(UsuarioLocalData.FECHA_VIDA);
		IdClan = datos.GetTexto(UsuarioLocalData.ID_CLAN);
		Defensas = datos.GetTexto(UsuarioLocalData.DEFENSAS);
		RachaCobrada = datos.GetEntero(UsuarioLocalData.RACHA_COBRADA) == 1;
		LikeFacebook = datos.GetEntero(UsuarioLocalData.LIKE_FACEBOOK) == 1;
		FollowTwitter = datos.GetEntero(UsuarioLocalData.FOLLOW_TWITTER) == 1;
		RankWorldPVP = datos.GetEntero(UsuarioLocalData.RANK_WORLD_PVP);
		RankCountryPVP = datos.GetEntero(UsuarioLocalData.RANK_COUNTRY_PVP);
		RankWorldLVL = datos.GetEntero(UsuarioLocalData.RANK_WORLD_LVL);
		RankCountryLVL = datos.GetEntero(UsuarioLocalData.RANK_COUNTRY_LVL);

		ArrayList items = datos.GetLista(UsuarioLocalData.ITEMS);
		for (int i = 0; i < InventariConsumibles.Length; i++)
		{
			InventariConsumibles[i] = i < items.Count ? int.Parse(items[i].ToString()) : 0;
		}

		// Puntuaciones "campaign_nivel_puntos" separadas por '=', como las de los amigos.
		puntuacionesCampaign.Clear();
		foreach (string puntuacion in datos.GetTexto(UsuarioLocalData.CAMPAIGN).Split('='))
		{
			string[] info = puntuacion.Split('_');
			if (info.Length == 3)
			{
				puntuacionesCampaign[info[0] + "_" + info[1]] = int.Parse(info[2]);
			}
		}

		mensajes.Clear();
		foreach (string mensaje in datos.GetMensajes())
		{
			mensajes.Add(new MensajeModelo(mensaje));
		}
		registroSaqueos = new List<string>(datos.GetSaqueos());
		// El nivel de ciudad sale de los edificios y mejoras: lo que el login lee antes de volver a
		// cargarlos (estadísticas, misiones) lee ya el nivel de lo guardado.
		ActualizarEdificiosYMejoras();
	}

	/// <summary>
	/// Pone los tiers y fechas guardados en los edificios y mejoras del almacén.
	/// </summary>
	public void ActualizarEdificiosYMejoras()
	{
		foreach (EdificioModelo edificio in AlmacenEdificios.edificios)
		{
			EdificioLocalData datos = GameConfig.GetEdificioLocalData(edificio.Id);
			if (datos != null)
			{
				datos.Aplicar(edificio);
			}
		}
		foreach (MejoraModelo mejora in AlmacenMejoras.mejoras)
		{
			MejoraLocalData datos = GameConfig.GetMejoraLocalData(mejora.Id);
			if (datos != null)
			{
				datos.Aplicar(mejora);
			}
		}
		// La primera vez no hay nivel anterior: no se celebra una subida que no se ha visto.
		if (!PlayerPrefs.HasKey(KEY_NIVEL_ANTERIOR))
		{
			NivelAnterior = Nivel;
		}
	}

	/// <summary>
	/// Devuelve true una sola vez por cada subida del nivel de ciudad.
	/// </summary>
	public bool EsNivelSuperior()
	{
		int nivel = Nivel;
		if (nivel > NivelAnterior)
		{
			NivelAnterior = nivel;
			return true;
		}
		return false;
	}

	/// <summary>
	/// El tier que alcanzan al menos "cantidad" edificios (el n-ésimo tier más alto).
	/// </summary>
	public int CalcularEdificiosTier(int cantidad)
	{
		if (cantidad <= 0)
		{
			return int.MaxValue;
		}
		List<int> tiers = new List<int>();
		foreach (EdificioModelo edificio in AlmacenEdificios.edificios)
		{
			tiers.Add(edificio.tier);
		}
		if (cantidad > tiers.Count)
		{
			return 0;
		}
		tiers.Sort();
		return tiers[tiers.Count - cantidad];
	}

	/// <summary>
	/// -1 si el jugador no tiene puntuación en ese nivel.
	/// </summary>
	public int GetScore(int campaign, int nivel)
	{
		int puntuacion;
		return puntuacionesCampaign.TryGetValue(campaign + "_" + nivel, out puntuacion) ? puntuacion : -1;
	}

	public void SetScore(int campaign, int nivel, int score)
	{
		puntuacionesCampaign[campaign + "_" + nivel] = score;
	}

	/// <summary>
	/// Amigos con puntuación en el nivel, de mayor a menor puntuación.
	/// </summary>
	public List<Friend> GetScoreAmigos(int campaign, int nivel)
	{
		List<Friend> amigos = GetAllFriends().FindAll(f => f.GetScore(campaign, nivel) >= 0);
		amigos.Sort((a, b) => b.GetScore(campaign, nivel).CompareTo(a.GetScore(campaign, nivel)));
		return amigos;
	}

	public Dictionary<string, Friend> GetFriendsConectados()
	{
		return friendsConectados;
	}

	public Dictionary<string, Friend> GetFriendsDesconectados()
	{
		return friendsDesconectados;
	}

	public List<Friend> GetFriendsConectadosOrdenados()
	{
		return Ordenar(friendsConectados.Values);
	}

	public List<Friend> GetFriendsDesconectadosOrdenados()
	{
		return Ordenar(friendsDesconectados.Values);
	}

	/// <summary>
	/// De más a menos copas.
	/// </summary>
	private static List<Friend> Ordenar(IEnumerable<Friend> friends)
	{
		List<Friend> lista = new List<Friend>(friends);
		lista.Sort((a, b) => b.GetElo().CompareTo(a.GetElo()));
		return lista;
	}

	public List<Friend> GetAllFriends()
	{
		List<Friend> todos = new List<Friend>(friendsConectados.Values);
		todos.AddRange(friendsDesconectados.Values);
		return todos;
	}

	/// <summary>
	/// null si no hay ningún amigo con ese nick.
	/// </summary>
	public Friend GetFriendConNombre(string nick)
	{
		return GetAllFriends().Find(f => f.GetNick() == nick);
	}

	/// <summary>
	/// Guarda el amigo en la lista de conectados o desconectados; si ya estaba, lo sustituye.
	/// </summary>
	public void AddFriend(Friend friend)
	{
		EliminarFriend(friend.GetId());
		(friend.IsConectado() ? friendsConectados : friendsDesconectados)[friend.GetId()] = friend;
	}

	public void EliminarFriend(string id)
	{
		friendsConectados.Remove(id);
		friendsDesconectados.Remove(id);
	}

	public void LimpiarFriends()
	{
		friendsConectados.Clear();
		friendsDesconectados.Clear();
	}

	public List<MensajeModelo> GetMensajes()
	{
		return mensajes;
	}

	/// <summary>
	/// Saqueos que ha sufrido el jugador, como los manda el servidor ("saqueo_N").
	/// </summary>
	public List<string> GetRegistroSaqueos()
	{
		return registroSaqueos;
	}

	/// <summary>
	/// Hay recompensa mientras quede algún logro de invitar amigos sin cobrar.
	/// </summary>
	public bool HayRecompensaInvitarAmigos()
	{
		foreach (Logro logro in AlmacenLogros.logros)
		{
			if (logro.Tipo == Logro.TipoLogro.INVITAR_AMIGOS && !logro.cobrado)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Veces que se ha pedido amistad a ese nick; se guarda entre sesiones.
	/// </summary>
	public int GetInvitaciones(string nick)
	{
		int veces;
		return invitaciones.TryGetValue(nick, out veces) ? veces : 0;
	}

	public void AddInvitacion(string nick)
	{
		invitaciones[nick] = GetInvitaciones(nick) + 1;
		GuardarInvitaciones();
	}

	/// <summary>
	/// Cada arranque resta una a cada contador, así que el límite se recupera con el tiempo.
	/// </summary>
	public void ReducirContadoresInvitaciones()
	{
		foreach (string nick in new List<string>(invitaciones.Keys))
		{
			if (--invitaciones[nick] <= 0)
			{
				invitaciones.Remove(nick);
			}
		}
		GuardarInvitaciones();
	}

	private void CargarInvitaciones()
	{
		// Formato "nick\tveces" por línea.
		foreach (string linea in PlayerPrefs.GetString(KEY_INVITACIONES).Split('\n'))
		{
			string[] partes = linea.Split('\t');
			if (partes.Length == 2)
			{
				invitaciones[partes[0]] = int.Parse(partes[1]);
			}
		}
	}

	private void GuardarInvitaciones()
	{
		List<string> lineas = new List<string>();
		foreach (KeyValuePair<string, int> par in invitaciones)
		{
			lineas.Add(par.Key + "\t" + par.Value);
		}
		PlayerPrefs.SetString(KEY_INVITACIONES, string.Join("\n", lineas.ToArray()));
	}

	/// <summary>
	/// Número del faraón de una skin, con dos cifras: la skin 0 es "01".
	/// </summary>
	public static string CalcularFaraon(int skin)
	{
		return (skin + 1).ToString("00");
	}

	/// <summary>
	/// Nombre del sprite del avatar de una skin.
	/// </summary>
	public static string CalcularSkin(int skin)
	{
		return "avatar_faraon_" + CalcularFaraon(skin);
	}
}
