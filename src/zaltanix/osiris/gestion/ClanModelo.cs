/*
 * Turns flat key/value server data into clan and member objects, and builds a member entry for the
 * local player. The clan constructor reads clan-level keys, then reads a member count and passes
 * the same dictionary to the member constructor once per index. The member constructor reads keys
 * ending in that index. Each member owns a donation record, and the member id is copied into its
 * receiver id whenever the Id setter or the dictionary constructor assigns the id. Missing or null
 * keys leave fields at their defaults, while a number or date that is present but badly formatted
 * makes parsing throw.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using zaltanix.util;

namespace zaltanix.osiris.gestion
{
/// <summary>
/// Holds one clan's settings and its member list; which constructor runs decides how much of it is
/// filled in.
/// </summary>
public class ClanModelo
{
#region COMUN
	/// <summary>
	/// One clan member as sent by the server, including resources donated and received and the
	/// member's current donation request.
	/// </summary>
	public class MiembroClan
	{
		/// <summary>
		/// Rank values stored in Rango; the same number is the suffix of the localization key built
		/// in GetNombreRango.
		/// </summary>
		public const int RANGO_MIEMBRO 		= 0;
		public const int RANGO_VETERANO 	= 1;
		public const int RANGO_COLIDER 		= 2;
		public const int RANGO_LIDER 		= 3;
		
		private string id;
		private string nick;
		private int elo;
		private int nivel;
		private int skin;
		private int rango;
		
		public MiembroClan(){}
		
		/// <summary>
		/// Reads entry _indice of the member arrays flattened into the dictionary, so for _indice 3
		/// the nick comes from key clan_members_nick_3. Each field is set only when its key exists
		/// with a non-null value, so absent keys keep the default of zero, null or
		/// DateTime.MinValue.
		/// </summary>
		public MiembroClan(IDictionary _data, int _indice)
		{
			string valor = Leer(_data, "clan_members_id_", _indice);
			if(valor != null)
			{
				// The donacion field initializer has already run before this body, so the donation
				// exists here and takes the same id as the member.
				donacion.IdUsuarioReceptor = id = valor;
			}
			valor = Leer(_data, "clan_members_nick_", _indice);
			if(valor != null)
			{
				nick = valor;
			}
			valor = Leer(_data, "clan_members_elo_", _indice);
			if(valor != null)
			{
				// int.Parse throws on a non-numeric or out-of-range value, so one bad entry aborts
				// this member and the clan constructor that called it.
				elo = int.Parse(valor);
			}
			valor = Leer(_data, "clan_members_nivel_", _indice);
			if(valor != null)
			{
				nivel = int.Parse(valor);
			}
			valor = Leer(_data, "clan_members_skin_", _indice);
			if(valor != null)
			{
				skin = int.Parse(valor);
			}
			valor = Leer(_data, "clan_members_rango_", _indice);
			if(valor != null)
			{
				rango = int.Parse(valor);
			}
			valor = Leer(_data, "clan_members_donado_oro_", _indice);
			if(valor != null)
			{
				oroDonado = int.Parse(valor);
			}
			valor = Leer(_data, "clan_members_donado_piedra_", _indice);
			if(valor != null)
			{
				piedraDonada = int.Parse(valor);
			}
			valor = Leer(_data, "clan_members_pedido_cantidad_", _indice);
			if(valor != null)
			{
				donacion.CantidadSolicitada = int.Parse(valor);
			}
			valor = Leer(_data, "clan_members_pedido_satisfecho_", _indice);
			if(valor != null)
			{
				donacion.CantidadDonada = int.Parse(valor);
			}
			valor = Leer(_data, "clan_members_pedido_tipo_", _indice);
			if(valor != null)
			{
				donacion.TipoRecurso = int.Parse(valor);
			}
			valor = Leer(_data, "clan_members_pedido_fecha_", _indice);
			if(valor != null)
			{
				// Dates use day-month-year with a 24-hour hour that may have one digit; the null
				// provider means the current culture's rules, and any other shape throws a
				// FormatException.
				donacion.FechaInicioDonacion = DateTime.ParseExact(valor, "dd-MM-yyyy H:mm:ss", null);
			}
			valor = Leer(_data, "clan_members_fecha_ingreso_", _indice);
			if(valor != null)
			{
				fechaIngreso = DateTime.ParseExact(valor, "dd-MM-yyyy H:mm:ss", null);
			}
			valor = Leer(_data, "clan_members_recibido_oro_", _indice);
			if(valor != null)
			{
				oroRecibido = int.Parse(valor);
			}
			valor = Leer(_data, "clan_members_recibido_piedra_", _indice);
			if(valor != null)
			{
				piedraRecibida = int.Parse(valor);
			}
		}
		
		/// <summary>
		/// Builds the key from prefix and index and returns its value as text, or null when the key
		/// is absent or maps to null; callers treat null as leave the field unchanged.
		/// </summary>
		private static string Leer(IDictionary _data, string _prefijo, int _indice)
		{
			string clave = _prefijo + _indice;
			if(_data.Contains(clave) && _data[clave] != null)
			{
				return _data[clave].ToString();
			}
			return null;
		}
		
		public string Id
		{
			get{ return id; }
			// Setting the id also rewrites the receiver id of whichever donation object the member
			// holds at that moment.
			set{ donacion.IdUsuarioReceptor = id = value; }
		}
		
		public string Nick
		{
			get{ return nick; }
			set{ nick = value; }
		}
		
		public int Elo
		{
			get{ return elo; }
			set{ elo = value; }
		}
		
		public int Nivel
		{
			get{ return nivel; }
			set{ nivel = value; }
		}
		
		public int Skin
		{
			get{ return skin; }
			set{ skin = value; }
		}
		
		public int Rango
		{
			get{ return rango; }
			set{ rango = value; }
		}
		
		public string NombreRango
		{
			get
			{
				return GetNombreRango(rango);
			}
		}
		
		/// <summary>
		/// Looks up GS_CLAN_RANGO_ plus the number in the GESTION section, so rank 2 gives key
		/// GS_CLAN_RANGO_2; the number is not range-checked.
		/// </summary>
		public static string GetNombreRango(int _rango)
		{
			return Language.Get("GS_CLAN_RANGO_" + _rango, "GESTION");
		}
		
		private int oroDonado;
		private int piedraDonada;
		
		public int OroDonado
		{
			get{ return oroDonado; }
			set{ oroDonado = value; }
		}
		
		public int PiedraDonada
		{
			get{ return piedraDonada; }
			set{ piedraDonada = value; }
		}
		
		/// <summary>
		/// Created together with the member, so Donacion is non-null unless it is later set to
		/// null.
		/// </summary>
		private DonacionModelo donacion = new DonacionModelo();
		
		public DonacionModelo Donacion
		{
			get{ return donacion; }
			set{ donacion = value; }
		}
		
		private DateTime fechaIngreso;
		private int oroRecibido;
		private int piedraRecibida;
		
		public DateTime FechaIngreso
		{
			get{ return fechaIngreso; }
			set{ fechaIngreso = value; }
		}
		
		public int OroRecibido
		{
			get{ return oroRecibido; }
			set{ oroRecibido = value; }
		}
		
		public int PiedraRecibida
		{
			get{ return piedraRecibida; }
			set{ piedraRecibida = value; }
		}
	}
	private string id;
	private string nombre;
	private string descripcion;
	private string idLider;
	private int idEscudo;
	private string mensaje;
	/// <summary>
	/// Set to the UTC time at construction and kept when the data has no clan_msg_fecha.
	/// </summary>
	private DateTime fechaMensaje = DateTime.UtcNow;
	private int elo;
	private int minimoCopas;
	private bool esPublico;
	private int rankWorld;
	/// <summary>
	/// Left null by the default and ranking constructors; only the dictionary constructor always
	/// creates it.
	/// </summary>
	private List<MiembroClan> miembrosClan;
	
	public ClanModelo(){}
	
	/// <summary>
	/// Builds a ranking-list entry from an array ordered elo, shield id, name. A null array or
	/// fewer than three entries leaves every field at its default, and extra entries are ignored.
	/// </summary>
	public ClanModelo(string[] _rankingData)
	{
		if(_rankingData == null || _rankingData.Length < 3)
			return;
		
		elo = int.Parse(_rankingData[0]);
		idEscudo = int.Parse(_rankingData[1]);
		nombre = _rankingData[2];
	}
	
	public ClanModelo(IDictionary _data)
	{
		if(_data.Contains("clan_id_clan") && _data["clan_id_clan"] != null)
		{
			id = _data["clan_id_clan"].ToString();
		}
		if(_data.Contains("clan_nombre") && _data["clan_nombre"] != null)
		{
			nombre = _data["clan_nombre"].ToString();
		}
		if(_data.Contains("clan_descripcion") && _data["clan_descripcion"] != null)
		{
			descripcion = _data["clan_descripcion"].ToString();
		}
		if(_data.Contains("clan_id_lider") && _data["clan_id_lider"] != null)
		{
			idLider = _data["clan_id_lider"].ToString();
		}
		if(_data.Contains("clan_logo") && _data["clan_logo"] != null)
		{
			idEscudo = int.Parse(_data["clan_logo"].ToString());
		}
		// The text -1 marks a clan without a message, which leaves mensaje null.
		if(_data.Contains("clan_msg") && _data["clan_msg"] != null && _data["clan_msg"].ToString() != "-1")
		{
			mensaje = _data["clan_msg"].ToString();
		}
		if(_data.Contains("clan_msg_fecha") && _data["clan_msg_fecha"] != null)
		{
			fechaMensaje = DateTime.ParseExact(_data["clan_msg_fecha"].ToString(), "dd-MM-yyyy H:mm:ss", null);
		}
		if(_data.Contains("clan_elo") && _data["clan_elo"] != null)
		{
			elo = int.Parse(_data["clan_elo"].ToString());
		}
		if(_data.Contains("clan_min_copas") && _data["clan_min_copas"] != null)
		{
			minimoCopas = int.Parse(_data["clan_min_copas"].ToString());
		}
		if(_data.Contains("clan_publico") && _data["clan_publico"] != null)
		{
			// Any text other than 0 counts as public.
			esPublico = _data["clan_publico"].ToString() == "0" ? false : true;		
		}
		if(_data.Contains("clan_world_position") && _data["clan_world_position"] != null)
		{
			rankWorld = int.Parse(_data["clan_world_position"].ToString());		
		}
		
		// The count decides how many indexed member entries are read: a count of 3 reads indices
		// 0, 1 and 2. A negative count throws when the list capacity is set. A missing count gives
		// an empty list, so the lookup methods below can iterate it.
		if(_data.Contains("clan_members_count") && _data["clan_members_count"] != null)
		{
			int totalMiembros = int.Parse(_data["clan_members_count"].ToString());
			miembrosClan = new List<MiembroClan>(totalMiembros);
			for(int i = 0; i < totalMiembros; i++)
			{
				miembrosClan.Add(new MiembroClan(_data, i));
			}
		}
		else
		{
			miembrosClan = new List<MiembroClan>();
		}
	}
	
	public string Id
	{
		get{ return id; }
		set{ id = value; }
	}

	/// <summary>
	/// Joins the local user's id with the current game time formatted to the second, so two calls
	/// by the same user within one second give the same id.
	/// </summary>
	public static string GenerarId()
	{
		return Usuario.GetInstance().Id + GameConfig.GetFechaActual().ToString("dd-MM-yyyy H:mm:ss");
	}
	
	public string Nombre
	{
		get{ return nombre; }
		set{ nombre = value; }
	}
	
	public string Descripcion
	{
		get{ return descripcion; }
		set{ descripcion = value; }
	}
	
	public string IdLider
	{
		get{ return idLider; }
		set{ idLider = value; }
	}
	
	public int IdEscudo
	{
		get{ return idEscudo; }
		set{ idEscudo = value; }
	}
	
	public string Mensaje
	{
		get{ return mensaje; }
		set{ mensaje = value; }
	}
	
	public DateTime FechaMensaje
	{
		get{ return fechaMensaje; }
		set{ fechaMensaje = value; }
	}
	
	public int Elo
	{
		get{ return elo; }
		set{ elo = value; }
	}
	
	public int MinimoCopas
	{
		get{ return minimoCopas; }
		set{ minimoCopas = value; }
	}
	
	public bool EsPublico
	{
		get{ return esPublico; }
		set{ esPublico = value; }
	}
	
	public int RankWorld
	{
		get{return rankWorld;}
		set{rankWorld = value;}
	}
	
	public List<MiembroClan> MiembrosClan
	{
		get{ return miembrosClan; }
		set{ miembrosClan = value; }
	}
	
	/// <summary>
	/// Linear scan that returns the first member whose id matches by ordinal string equality, or
	/// null when none does; the member list must not be null.
	/// </summary>
	public MiembroClan GetMiembroPorId(string _id)
	{
		foreach(MiembroClan mc in miembrosClan)
		{
			if(mc.Id == _id)
			{
				return mc;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Same scan by nick, so when nicks are duplicated only the first in list order is found.
	/// </summary>
	public MiembroClan GetMiembroPorNick(string _nick)
	{
		foreach(MiembroClan mc in miembrosClan)
		{
			if(mc.Nick == _nick)
			{
				return mc;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Appends the local user as a new member with the given rank, copying id, nick, elo, skin and
	/// level from the user singleton and using the current game time as the join date.
	/// </summary>
	public void AgregarJugadorLocal(int _rango)
	{
		MiembroClan miembroClan = new MiembroClan();
		miembroClan.Id = Usuario.GetInstance().Id;
		miembroClan.Nick = Usuario.GetInstance().Nick;
		miembroClan.Rango = _rango;
		miembroClan.Elo = Usuario.GetInstance().Elo;
		miembroClan.FechaIngreso = GameConfig.GetFechaActual();
		miembroClan.Skin = Usuario.GetInstance().Skin;
		miembroClan.Nivel = Usuario.GetInstance().Nivel;
		// Id is set before Donacion is replaced here, so the receiver id is copied into the new donation.
		miembroClan.Donacion = new DonacionModelo();
		miembroClan.Donacion.IdUsuarioReceptor = miembroClan.Id;
		// TimeSpan(1000, 0, 0, 0) is 1000 days, so the donation starts 1000 days before the
		// current game time.
		miembroClan.Donacion.FechaInicioDonacion = GameConfig.GetFechaActual().Subtract(new TimeSpan(1000, 0, 0, 0));
		miembrosClan.Add(miembroClan);
	}
#endregion
}


/// <summary>
/// One member's resource request: which resource, how much was asked, how much has been given so
/// far, and when it started.
/// </summary>
public class DonacionModelo
{
#region COMUN
	/// <summary>
	/// Numbered from 0, so ORO is 0 and PIEDRA is 1; MAX_TIPO_RECURSO is 2, the count of the values
	/// before it. TipoRecurso stores a plain int, not this enum.
	/// </summary>
	public enum TIPO_RECURSO
	{
		ORO,
		PIEDRA,
		
		MAX_TIPO_RECURSO
	}
	
	private string idUsuarioReceptor;
	private int cantidadSolicitada;
	private int tipoRecurso;
	private int cantidadDonada;
	private DateTime fechaInicioDonacion;
	
	public string IdUsuarioReceptor
	{
		get{ return idUsuarioReceptor; }
		set{ idUsuarioReceptor = value; }
	}
	
	public int CantidadSolicitada
	{
		get{ return cantidadSolicitada; }
		set{ cantidadSolicitada = value; }
	}
	
	public int TipoRecurso
	{
		get{ return tipoRecurso; }
		set{ tipoRecurso = value; }
	}
	
	public int CantidadDonada
	{
		get{ return cantidadDonada; }
		set{ cantidadDonada = value; }
	}
	
	/// <summary>
	/// Remaining amount, computed on each read: 100 requested with 30 donated gives 70. Nothing
	/// clamps it, so donating more than was requested makes it negative.
	/// </summary>
	public int CantidadPorDonar
	{
		get
		{
			return cantidadSolicitada - cantidadDonada;
		}
	}
	
	public DateTime FechaInicioDonacion
	{
		get{ return fechaInicioDonacion; }
		set{ fechaInicioDonacion = value; }
	}
#endregion
}
}
