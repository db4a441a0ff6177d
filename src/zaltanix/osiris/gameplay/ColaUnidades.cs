/*
 * Buffers spawn requests and releases them one at a time per queue once the match has started.
 * AddUnidad sorts each request into the player-0 queue, the other player's queue or one of
 * TOTAL_COLAS_UNIDADES neutral queues. Start launches one endless coroutine per queue, so every
 * queue drains independently. Each coroutine dequeues a unit, builds it through CreaUnidad and
 * waits that unit type's siguienteUnidad. CreaUnidad clones the stored model, applies mode and
 * difficulty health changes, targets it at the opposing player and sends it through a portal.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using zaltanix.util;
using zaltanix.osiris.almacen;

namespace zaltanix.osiris.gameplay
{
	public class ColaUnidades : util.MonoBehaviour
	{
		/// <summary>
		/// One pending spawn request; its fields are copied into the built model or decide which
		/// queue and portal it uses.
		/// </summary>
		public class Unidad
		{
			public JugadorControlador jugador;
			public string nombre;
			public int unidadId;
			public int carril;
			public bool neutral;
			public int portalNeutral;
			public iJugadorCondicional condiciones;

			public Unidad(JugadorControlador _jugador, string _nombre, int _unidadId, int _carril,
				bool _neutral, int _portalNeutral, iJugadorCondicional _condiciones)
			{
				jugador = _jugador;
				nombre = _nombre;
				unidadId = _unidadId;
				carril = _carril;
				neutral = _neutral;
				portalNeutral = _portalNeutral;
				condiciones = _condiciones;
			}
		}

		protected int TOTAL_COLAS_UNIDADES = 20;

		protected Queue<Unidad> colaUnidades = new Queue<Unidad>();
		protected Queue<Unidad> colaUnidadesRivales = new Queue<Unidad>();

		/// <summary>
		/// Filled in Start, so a neutral AddUnidad before Start runs, or with colaNeutral outside 0
		/// to 19, throws from the List indexer.
		/// </summary>
		protected List<Queue<Unidad>> listaColaUnidadesNeutrales = new List<Queue<Unidad>>();

		private void Start()
		{
			StartCoroutine(CrearUnidades(colaUnidades));
			StartCoroutine(CrearUnidades(colaUnidadesRivales));

			for (var i = 0; i < TOTAL_COLAS_UNIDADES; i++)
			{
				listaColaUnidadesNeutrales.Add(new Queue<Unidad>());
				StartCoroutine(CrearUnidades(listaColaUnidadesNeutrales[i]));
			}
		}

		public void ClearAll()
		{
			colaUnidades.Clear();
			colaUnidadesRivales.Clear();

			foreach (var colaNeutral in listaColaUnidadesNeutrales)
			{
				colaNeutral.Clear();
			}
		}

		/// <summary>
		/// Both player queues are counted; units still in the neutral queues never count toward
		/// the total.
		/// </summary>
		public int GetUnidadesPendientes(int numplayer)
		{
			var i = 0;
			foreach (var ud in colaUnidades)
			{
				if (ud.jugador.modelo.numPlayer == numplayer)
					++i;
			}
			foreach (var ud in colaUnidadesRivales)
			{
				if (ud.jugador.modelo.numPlayer == numplayer)
					++i;
			}
			return i;
		}

		public void AddUnidad(JugadorControlador _jugador, string _nombre, int _unidadId, int _carril, bool _neutral, 
			int _portalNeutral, iJugadorCondicional _condiciones, int colaNeutral)
		{
			// The neutral flag wins over the player number; other requests go by numPlayer, 0 to
			// colaUnidades and any other number to colaUnidadesRivales.
			if (_neutral)
			{
				listaColaUnidadesNeutrales[colaNeutral].Enqueue(new Unidad(_jugador, _nombre, _unidadId, _carril,
					_neutral, _portalNeutral, _condiciones));
			}
			else if (_jugador.modelo.numPlayer == 0)
			{
				colaUnidades.Enqueue(new Unidad(_jugador, _nombre, _unidadId, _carril,
					_neutral, _portalNeutral, _condiciones));
			}
			else
			{
				colaUnidadesRivales.Enqueue(new Unidad(_jugador, _nombre, _unidadId, _carril,
					_neutral, _portalNeutral, _condiciones));
			}
		}

		/// <summary>
		/// The parameter hides the field of the same name, so each coroutine drains only the queue
		/// it was given.
		/// </summary>
		private IEnumerator CrearUnidades(Queue<Unidad> colaUnidades)
		{
			while (true)
			{
				// Until GameplayController.Comenzado is set, and whenever the queue is empty, the
				// loop polls every 0.05 s.
				if (GameplayController.Comenzado)
				{
					if (colaUnidades.Count > 0)
					{
						var ud = colaUnidades.Dequeue();
						CreaUnidad(ud);

						// The gap comes from the stored unit definition, not from the model built
						// for this spawn.
						yield return new WaitForSeconds(AlmacenUnidades._GetUnidad(ud.unidadId).siguienteUnidad);
					}
					else
					{
						yield return new WaitForSeconds(0.05f);
					}
				}
				else
				{
					yield return new WaitForSeconds(0.05f);
				}
			}
		}

		protected void CreaUnidad(Unidad ud)
		{
			JugadorControlador jugadorOrigen;
			UnidadModelo modelo;

			// Neutral units use a plain clone of the stored definition and are skipped silently
			// for an unknown id; player units come from _GetUnidadGameplay with the request's
			// conditions.
			if (ud.neutral)
			{
				var m = AlmacenUnidades._GetUnidad(ud.unidadId);

				if(m == null)
					return;

				modelo = m.Clone();
			}
			else
			{
				modelo = AlmacenUnidades._GetUnidadGameplay(ud.unidadId, ud.condiciones);
			}

			modelo.neutral = ud.neutral;
			modelo.carril = ud.carril;

			// At most one of the four health adjustments applies, since each needs a different
			// match type or difficulty, and only units sent by player 0 get them. Example: vida
			// 100 becomes 110 on SUPERDIFICIL, 90 on FACIL and 105 on DIFICIL, the last two only
			// when SoloDificultadNormal is set.
			if(CondicionesPartida.GetInstance().TipoPartida == CondicionesPartida.enumTipoPartida.CAMPAIGN && CondicionesPartida.GetInstance().NivelDificultad == CondicionesPartida.enumNivelDificultad.SUPERDIFICIL && ud.jugador.modelo.numPlayer == 0)
			{
				modelo.vida *= 1.1f;
				modelo.vidaInicial *= 1.1f;
			}

			if (CondicionesPartida.GetInstance().TipoPartida == CondicionesPartida.enumTipoPartida.CAMPAIGN && CondicionesPartida.GetInstance().NivelDificultad == CondicionesPartida.enumNivelDificultad.FACIL && ud.jugador.modelo.numPlayer == 0 && GameplayController._instance.SoloDificultadNormal)
			{
				modelo.vida *= 0.9f;
				modelo.vidaInicial *= 0.9f;
			}

			if (CondicionesPartida.GetInstance().TipoPartida == CondicionesPartida.enumTipoPartida.CAMPAIGN && CondicionesPartida.GetInstance().NivelDificultad == CondicionesPartida.enumNivelDificultad.DIFICIL && ud.jugador.modelo.numPlayer == 0 && GameplayController._instance.SoloDificultadNormal)
			{
				modelo.vida *= 1.05f;
				modelo.vidaInicial *= 1.05f;
			}

			if (CondicionesPartida.GetInstance().TipoPartida == CondicionesPartida.enumTipoPartida.RETO && ud.jugador.modelo.numPlayer == 0 )
			{
				modelo.vida *= CondicionesPartida.GetInstance().Reto.ModificadorVida;
				modelo.vidaInicial *= CondicionesPartida.GetInstance().Reto.ModificadorVida;
				modelo._velocidad *= CondicionesPartida.GetInstance().Reto.ModificadorVelocidad;
			}

			modelo.espejado = ud.jugador.modelo.caminoEspejado;

			// The model's jugador is the opponent of the sending player, and jugadorOrigen records
			// the sender.
			if (ud.jugador == GameplayController._instance.jugadores[0])
			{
				modelo.jugador = GameplayController._instance.jugadores[1];
				jugadorOrigen = GameplayController._instance.jugadores[0];
			}
			else
			{
				modelo.jugador = GameplayController._instance.jugadores[0];
				jugadorOrigen = GameplayController._instance.jugadores[1];
			}

			GameObject unidad = GameObjectPool._instance.getObject((int)TiposObjeto.TIPO_UNIDAD);
			unidad.name = ud.nombre;
			UnidadControlador uc = unidad.GetComponent<UnidadControlador>();
			uc.setModelo(modelo);

			if (ud.jugador == GameplayController._instance.jugadorLocal)
				modelo.bando = UnidadModelo.BandoUnidad.RIVAL;
			else
				modelo.bando = UnidadModelo.BandoUnidad.LOCAL;

			if (ud.neutral == false)
			{
				// Player units enter through the opponent's initial portal; the spawn effect
				// appears at the first point of its first path, mirrored as the model is.
				PortalControlador portal = modelo.jugador.modelo.portalInicial;
				portal.Entrar(uc);

				if (portal.modelo.efectoSalidaUnidades)
				{
					UIGeneral._instance.EfectoAparecerUnidad(portal.modelo.caminos[0].getPoint(0, modelo.espejado));
				}
			}
			else
			{
				GameplayController._instance.portalNeutral[ud.portalNeutral].Entrar(uc);

				if (GameplayController._instance.portalNeutral[ud.portalNeutral].modelo.efectoSalidaUnidades)
				{
					UIGeneral._instance.EfectoAparecerUnidad(GameplayController._instance.portalNeutral[ud.portalNeutral].modelo.caminos[0].getPoint(0, jugadorOrigen.modelo.caminoEspejado));
				}
			}
		}
	}
}
