// The city's part of the game server stand-in: each player's buildings (tier, build start, under
// construction, last collection) and research upgrades, and the actions that change them:
// edificio_actions.php (upgrade, cancel, finish, rush, collect), mejoras_actions.php (start, cancel,
// finish, pay), general_actions.php UPDATE_SKIN and UPDATE_CONNECTED. Costs, times and amounts come
// from the game's own tables (AlmacenEdificios, AlmacenMejoras, GeneralConfig), read only, with the
// altar's favours (bought in the shop's part) shortening builds and raising production while they
// last; what the player can't afford is refused with resultado 2. The login (inicializacion.php) sends
// the stored edificio_N and mejora_N back.
using System;
using System.Collections.Generic;
using System.Globalization;
using zaltanix.osiris.almacen;
using zaltanix.osiris.gestion;
using zaltanix.util;

namespace ServidorJuego
{
	public class EstadoEdificio
	{
		public int Tier;
		public DateTime InicioDesarrollo;
		public bool EnDesarrollo;
		public DateTime UltimaObtencion;
	}

	public class EstadoMejora
	{
		public int Tier;
		public DateTime InicioDesarrollo;
		public bool EnDesarrollo;
	}

	public partial class Jugador
	{
		public readonly Dictionary<int, EstadoEdificio> Edificios = new Dictionary<int, EstadoEdificio>();
		public readonly Dictionary<int, EstadoMejora> Mejoras = new Dictionary<int, EstadoMejora>();

		public EstadoEdificio Edificio(int id)
		{
			if (!Edificios.ContainsKey(id))
				Edificios[id] = new EstadoEdificio { UltimaObtencion = DateTime.Now };
			return Edificios[id];
		}

		public EstadoMejora Mejora(int id)
		{
			if (!Mejoras.ContainsKey(id))
				Mejoras[id] = new EstadoMejora();
			return Mejoras[id];
		}
	}

	public partial class Servidor
	{
		/// <summary>Seconds of the clocks' difference that a finish on the timer's end may come early.</summary>
		private const double MARGEN_FIN_SEGUNDOS = 5;

		partial void AccionesCiudad()
		{
			acciones["edificio_actions.php"] = AccionEdificio;
			acciones["mejoras_actions.php"] = AccionMejora;
			acciones["general_actions.php:" + (int)PeticionGeneral.PETICION_GENERAL_ACCION.UPDATE_SKIN] = CambiarSkin;
			acciones["general_actions.php:" + (int)PeticionGeneral.PETICION_GENERAL_ACCION.UPDATE_CONNECTED] = Conectado;
			alIniciarSesion.Add(DatosCiudad);
		}

		private static string FechaTexto(DateTime fecha)
		{
			return fecha.ToString(GameConfig.FORMAT_DATETIME, CultureInfo.InvariantCulture);
		}

		private void DatosCiudad(Jugador j, Dictionary<string, object> r)
		{
			// A new player's town centre stands already: its tier 0 costs nothing and takes no time,
			// and the first buildings the tutorial builds ask for it at tier 1.
			if (!j.Edificios.ContainsKey(0))
				j.Edificio(0).Tier = 1;
			int n = 0;
			foreach (KeyValuePair<int, EstadoEdificio> e in j.Edificios)
				r["edificio_" + n++] = e.Key + "_" + e.Value.Tier + "_" + FechaTexto(e.Value.InicioDesarrollo) + "_" + (e.Value.EnDesarrollo ? "1" : "0") + "_0_" + FechaTexto(e.Value.UltimaObtencion);
			n = 0;
			foreach (KeyValuePair<int, EstadoMejora> m in j.Mejoras)
				r["mejora_" + n++] = m.Key + "_" + m.Value.Tier + "_" + FechaTexto(m.Value.InicioDesarrollo) + "_" + (m.Value.EnDesarrollo ? "1" : "0");
		}

		private static Dictionary<string, object> Hecho(string debug, int total)
		{
			return new Dictionary<string, object> { { "debug_serv", debug }, { "total_mon", total.ToString() } };
		}

		/// <summary>Share of the time left, 0 to 1, as MathExtra.PorcentajeTiempoRestante measures it.</summary>
		private static float Restante(DateTime inicio, double segundos)
		{
			return Math.Clamp(MathExtra.PorcentajeTiempoRestante(inicio, inicio.AddSeconds(segundos), DateTime.Now), 0f, 1f);
		}

		/// <summary>The favours' factors while they last (GeneralConfig, DURACION_FAVOR_SEGUNDOS from the purchase).</summary>
		private static bool FavorActivo(DateTime compra)
		{
			return compra != DateTime.MinValue && compra.AddSeconds(GeneralConfig.DURACION_FAVOR_SEGUNDOS) > DateTime.Now;
		}

		private static float FactorDuracion(Jugador j)
		{
			return FavorActivo(j.FechaPtah) ? GeneralConfig.FACTOR_FAVOR_PTAH_DURACION : 1f;
		}

		private static float FactorProduccion(Jugador j)
		{
			return FavorActivo(j.FechaIsis) ? GeneralConfig.FACTOR_FAVOR_ISIS_PRODUCCION : 1f;
		}

		/// <summary>Gems to rush the rest of a build: the tier's price times the share of the time left, rounded up.</summary>
		public static int PrecioAcelerar(int precio, DateTime inicio, float segundos)
		{
			return (int)Math.Ceiling(precio * Restante(inicio, segundos));
		}

		/// <summary>The player's storage for a resource: each building's maximum at its tier (Usuario.MaximoMonedas).</summary>
		public static int Maximo(Jugador j, EdificioModelo.Mina recurso)
		{
			int maximo = 0;
			foreach (EdificioModelo edificio in AlmacenEdificios.edificios)
			{
				int[] tabla = recurso == EdificioModelo.Mina.MONEDAS ? edificio.MaximoMonedaTier : recurso == EdificioModelo.Mina.PIEDRAS ? edificio.MaximoPiedrasTier : edificio.MaximoVidasTier;
				if (tabla != null && tabla.Length > 0)
					maximo += tabla[Math.Min(j.Edificios.ContainsKey(edificio.Id) ? j.Edificios[edificio.Id].Tier : 0, tabla.Length - 1)];
			}
			return maximo;
		}

		/// <summary>
		/// What a mine has made since its last collection (RecoleccionRecursos): a whole second's
		/// ticks at its tier, up to the mine's own maximum, times the production favour, up to the
		/// room left in the player's storage.
		/// </summary>
		public static int Recolectado(Jugador j, EdificioModelo modelo, EstadoEdificio e, DateTime ahora)
		{
			if (e.EnDesarrollo || e.Tier == 0)
				return 0;
			long segundos = (long)Math.Floor(ahora.Subtract(e.UltimaObtencion).TotalSeconds);
			int recursos = Math.Max(0, (int)(segundos * modelo.RecursosPorTickTier[e.Tier]));
			int[] maximoMina = modelo.MaximoRecursosPorObtenerTier;
			if (modelo.TipoMina == EdificioModelo.Mina.VIDAS)
				return Math.Max(Math.Min(recursos, Maximo(j, EdificioModelo.Mina.VIDAS) - j.Vidas), 0);
			if (maximoMina != null && maximoMina[e.Tier] > 0)
				recursos = Math.Min(recursos, maximoMina[e.Tier]);
			recursos = (int)(recursos * FactorProduccion(j));
			int saldo = modelo.TipoMina == EdificioModelo.Mina.MONEDAS ? j.Oro : j.Piedra;
			return Math.Max(Math.Min(recursos, Maximo(j, modelo.TipoMina) - saldo), 0);
		}

		private Dictionary<string, object> AccionEdificio(Dictionary<string, string> p)
		{
			Jugador j = Buscar(Valor(p, "id_user"));
			EdificioModelo modelo = j == null ? null : AlmacenEdificios._GetEdificio(int.Parse(Valor(p, "id_edificio")));
			if (modelo == null)
				return Rechazo("NO_USER");
			EstadoEdificio e = j.Edificio(modelo.Id);
			PETICION_EDIFICIO_ACCION accion = (PETICION_EDIFICIO_ACCION)int.Parse(Valor(p, "action"));
			bool enOro = modelo.MonedasSubirTier != null;
			int[] costes = enOro ? modelo.MonedasSubirTier : modelo.PiedrasSubirTier;
			DateTime ahora = DateTime.Now;
			switch (accion)
			{
				case PETICION_EDIFICIO_ACCION.UPGRADE:
				{
					if (e.EnDesarrollo || e.Tier >= modelo.TiempoSubirTier.Length)
						return Rechazo("NO_UPGRADE");
					int coste = costes[e.Tier];
					if ((enOro ? j.Oro : j.Piedra) < coste)
						return Rechazo("NO_MONEY");
					if (enOro) j.Oro -= coste; else j.Piedra -= coste;
					e.EnDesarrollo = true;
					e.InicioDesarrollo = ahora;
					return Hecho("upgrade " + modelo.Id + " tier " + e.Tier + " coste " + coste, enOro ? j.Oro : j.Piedra);
				}
				case PETICION_EDIFICIO_ACCION.CANCEL_UPGRADE:
				{
					if (!e.EnDesarrollo)
						return Rechazo("NO_UPGRADE");
					int recuperado = (int)(costes[e.Tier] * Restante(e.InicioDesarrollo, (int)(modelo.TiempoSubirTier[e.Tier] * FactorDuracion(j))));
					if (enOro) j.Oro += recuperado; else j.Piedra += recuperado;
					e.EnDesarrollo = false;
					e.UltimaObtencion = ahora;
					return Hecho("cancel " + modelo.Id + " recuperado " + recuperado, enOro ? j.Oro : j.Piedra);
				}
				case PETICION_EDIFICIO_ACCION.FINISH_UPGRADE:
				{
					if (e.Tier >= modelo.TiempoSubirTier.Length)
						return Rechazo("NO_UPGRADE");
					if (e.EnDesarrollo)
					{
						DateTime fin = e.InicioDesarrollo.AddSeconds((int)(modelo.TiempoSubirTier[e.Tier] * FactorDuracion(j)));
						if (ahora.AddSeconds(MARGEN_FIN_SEGUNDOS) < fin)
							return Rechazo("NO_FINISHED");
						e.UltimaObtencion = e.InicioDesarrollo.AddSeconds(modelo.TiempoSubirTier[e.Tier]);
					}
					else
					{
						// Finished at once with the tier's whole price in gems (PeticionPagar, instant).
						int precio = modelo.MonedasPremiumSubirTier[e.Tier];
						if (Valor(p, "instant") != "1" || j.Gemas < precio)
							return Rechazo("NO_MONEY");
						j.Gemas -= precio;
						e.UltimaObtencion = ahora;
					}
					e.EnDesarrollo = false;
					e.Tier++;
					return Hecho("finish " + modelo.Id + " tier " + e.Tier, j.Gemas);
				}
				case PETICION_EDIFICIO_ACCION.ACEL_UPGRADE:
				{
					if (!e.EnDesarrollo)
						return Rechazo("NO_UPGRADE");
					// As EdificioControlador.Pagar prices it: the time left of the tier's time without the favour.
					int precio = PrecioAcelerar(modelo.MonedasPremiumSubirTier[e.Tier], e.InicioDesarrollo, modelo.TiempoSubirTier[e.Tier]);
					if (j.Gemas < precio)
						return Rechazo("NO_MONEY");
					j.Gemas -= precio;
					e.EnDesarrollo = false;
					e.Tier++;
					e.UltimaObtencion = ahora;
					return Hecho("acel " + modelo.Id + " tier " + e.Tier + " gemas " + precio, j.Gemas);
				}
				default:
				{
					EdificioModelo.Mina mina = accion == PETICION_EDIFICIO_ACCION.COBRAR_ORO ? EdificioModelo.Mina.MONEDAS : accion == PETICION_EDIFICIO_ACCION.COBRAR_PIEDRA ? EdificioModelo.Mina.PIEDRAS : EdificioModelo.Mina.VIDAS;
					if (modelo.TipoMina != mina)
						return Rechazo("NO_MINE");
					int recogido = Recolectado(j, modelo, e, ahora);
					e.UltimaObtencion = ahora;
					int total;
					if (mina == EdificioModelo.Mina.MONEDAS) total = j.Oro += recogido;
					else if (mina == EdificioModelo.Mina.PIEDRAS) total = j.Piedra += recogido;
					else total = j.Vidas += recogido;
					return Hecho("cobrar " + modelo.Id + " " + recogido, total);
				}
			}
		}

		private Dictionary<string, object> AccionMejora(Dictionary<string, string> p)
		{
			Jugador j = Buscar(Valor(p, "id_user"));
			MejoraModelo modelo = j == null ? null : AlmacenMejoras._GetMejora(int.Parse(Valor(p, "id_mejora")));
			if (modelo == null)
				return Rechazo("NO_USER");
			EstadoMejora m = j.Mejora(modelo.Id);
			if (m.Tier >= modelo.TiempoSubirTier.Length)
				return Rechazo("NO_UPGRADE");
			DateTime ahora = DateTime.Now;
			switch ((PETICION_MEJORA_ACCION)int.Parse(Valor(p, "action")))
			{
				case PETICION_MEJORA_ACCION.UPGRADE:
				{
					int coste = modelo.MonedasSubirTier[m.Tier];
					if (m.EnDesarrollo)
						return Rechazo("NO_UPGRADE");
					if (j.Oro < coste)
						return Rechazo("NO_MONEY");
					j.Oro -= coste;
					m.EnDesarrollo = true;
					m.InicioDesarrollo = ahora;
					return Hecho("upgrade mejora " + modelo.Id + " coste " + coste, j.Oro);
				}
				case PETICION_MEJORA_ACCION.CANCEL_UPGRADE:
				{
					if (!m.EnDesarrollo)
						return Rechazo("NO_UPGRADE");
					int recuperado = (int)(modelo.MonedasSubirTier[m.Tier] * Restante(m.InicioDesarrollo, (int)(modelo.TiempoSubirTier[m.Tier] * FactorDuracion(j))));
					j.Oro += recuperado;
					m.EnDesarrollo = false;
					return Hecho("cancel mejora " + modelo.Id + " recuperado " + recuperado, j.Oro);
				}
				case PETICION_MEJORA_ACCION.FINISH_UPGRADE:
				{
					if (m.EnDesarrollo)
					{
						DateTime fin = m.InicioDesarrollo.AddSeconds((int)(modelo.TiempoSubirTier[m.Tier] * FactorDuracion(j)));
						if (ahora.AddSeconds(MARGEN_FIN_SEGUNDOS) < fin)
							return Rechazo("NO_FINISHED");
					}
					else
					{
						// Researched at once with the tier's whole price in gems (GestionPeticionesMejora.PagarMejora).
						int precio = modelo.MonedasPremiumSubirTier[m.Tier];
						if (j.Gemas < precio)
							return Rechazo("NO_MONEY");
						j.Gemas -= precio;
					}
					m.EnDesarrollo = false;
					m.Tier++;
					return Hecho("finish mejora " + modelo.Id + " tier " + m.Tier, j.Gemas);
				}
				default:
				{
					if (!m.EnDesarrollo)
						return Rechazo("NO_UPGRADE");
					int precio = PrecioAcelerar(modelo.MonedasPremiumSubirTier[m.Tier], m.InicioDesarrollo, modelo.TiempoSubirTier[m.Tier]);
					if (j.Gemas < precio)
						return Rechazo("NO_MONEY");
					j.Gemas -= precio;
					m.EnDesarrollo = false;
					m.Tier++;
					return Hecho("acel mejora " + modelo.Id + " tier " + m.Tier + " gemas " + precio, j.Gemas);
				}
			}
		}

		private Dictionary<string, object> CambiarSkin(Dictionary<string, string> p)
		{
			Jugador j = Buscar(Valor(p, "id_user"));
			int skin;
			if (j == null || !int.TryParse(Valor(p, "skin"), out skin))
				return Rechazo("NO_USER");
			j.Skin = skin.ToString();
			return new Dictionary<string, object>();
		}

		private Dictionary<string, object> Conectado(Dictionary<string, string> p)
		{
			Jugador j = Buscar(Valor(p, "id_user"));
			if (j == null)
				return Rechazo("NO_USER");
			// The clans' and friends' "connected" (ServidorClanes) counts from it.
			j.VistoPorUltimaVez = DateTime.Now;
			return new Dictionary<string, object>();
		}
	}
}
