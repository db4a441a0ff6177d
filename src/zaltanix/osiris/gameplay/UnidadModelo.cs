/*
 * Holds one unit's stats as loaded from the unit store, plus per-match state that spawn code and
 * effects set on it, such as side, lane, mirroring, freezing and slowdown. Velocidad and Coste
 * derive live values through player modifiers. Clone copies only the constructor fields, so a
 * clone starts with no player, default side and lane, and ralentizado and modificadorArmadura back
 * at 1.
 */
using UnityEngine;

namespace zaltanix.osiris.gameplay
{
	/* UnidadModelo
	 * 
	 * OBJETIVO: Almacenar datos sobre las Unidades que se cargan del AlmacenUnidades
	 * 
	 * FUNCIONES:
	 * 	- Clone: Clona el modelo
	 */
	public class UnidadModelo
	{
		/// <summary>
		/// CreaUnidad in ColaUnidades sets RIVAL when the sending player is the local player and
		/// LOCAL otherwise; DESCONICIDO is the default of a new model.
		/// </summary>
		public enum BandoUnidad
		{
			DESCONICIDO = 0,
			LOCAL = 1,
			RIVAL = 2
		}

		public enum enumColorSangre
		{
			NINGUNA= 0,
			ROJA = 1,
			VERDE = 2
		}

		public int ID;
		public int tipoUnidad;
		public int idTextos;
		public string spriteBoton;
		public string animacion;
		public float _velocidad;
		public int armaduraFisica;
		public int armaduraMagica;
		public JugadorControlador jugador;
		public float vidaInicial;
		public float vida;
		public int coste;
		public float fuerzaAtaque;
		public float velocidadAtaque;
		public bool voladora;
		public int consumeVidas;
		public int recompensa;
		public int costeSubirNivel;
		public int siguienteNivel;
		public int nivelActual;
		public string comportamientoExtra;
		public BandoUnidad bando;
		public int carril;
		public bool espejado;
		public bool congelado;
		public bool emparejado;
		public bool neutral;
		public enumColorSangre colorSangre;
		public float ajusteAltura;
		public float siguienteUnidad;
		public iJugadorCondicional condiciones;
		public string sonidoAlMorir;
		public int curacion;
		public float radioCuracion;
		public float tiempoCuracion;
		public bool kamikaze;
		public float kamikazeRadio;
		/// <summary>
		/// Speed multiplier used in Velocidad; 1 means unslowed, and EfectoHielo writes its slow
		/// factor here and restores 1 when it ends.
		/// </summary>
		public float ralentizado = 1f;
		public float modificadorArmadura = 1f;

		public string kamikazeExplosion = string.Empty;

		public UnidadModelo(int _ID, int _tipoUnidad,int _idTextos, string _spriteBoton, string _animacion, float _velocidad, int _armaduraFisica,
			int _armaduraMagica, float _vidaInicial, float _vida, int _coste, float _fuerzaAtaque, float _velocidadAtaque,
			bool _voladora, int _consumeVidas, int _recompensa, int _costeSubirNivel, int _siguienteNivel, int _nivelActual, string _comportamientoExtra, 
			enumColorSangre _colorSangre, float _ajusteAltura, float _siguienteUnidad, string _sonidoAlMorir, int _curacion = 0, float _radioCuracion = 0, float _tiempoCuracion = 0,
			bool _kamikaze = false, float _kamikazeRadio = 0f, string _kamikazeExplosion = "")
		{
			ID = _ID;
			idTextos = _idTextos;
			tipoUnidad = _tipoUnidad;
			spriteBoton = _spriteBoton;
			animacion = _animacion;
			this._velocidad = _velocidad;
			armaduraFisica = _armaduraFisica;
			armaduraMagica = _armaduraMagica;
			vidaInicial = _vidaInicial;
			vida = _vida;
			coste = _coste;
			fuerzaAtaque = _fuerzaAtaque;
			velocidadAtaque = _velocidadAtaque;
			voladora = _voladora;
			consumeVidas = _consumeVidas;
			recompensa = _recompensa;
			costeSubirNivel = _costeSubirNivel;
			siguienteNivel = _siguienteNivel;
			nivelActual = _nivelActual;
			comportamientoExtra = _comportamientoExtra;
			colorSangre = _colorSangre;
			ajusteAltura = _ajusteAltura;
			siguienteUnidad = _siguienteUnidad;
			sonidoAlMorir = _sonidoAlMorir;

			curacion = _curacion;
			radioCuracion = _radioCuracion;
			tiempoCuracion = _tiempoCuracion;

			kamikaze = _kamikaze;
			kamikazeRadio = _kamikazeRadio;
			kamikazeExplosion = _kamikazeExplosion;
		}

		public float Velocidad
		{
			get
			{
				// With no player assigned, as on a fresh clone, the raw base speed is returned and
				// freezing, pairing and slowdown are ignored.
				if (jugador == null)
					return _velocidad;

				// Frozen or paired units report zero speed before any modifier is consulted.
				if (congelado || emparejado)
					return 0;

				// Example: _velocidad 2 and ralentizado 0.5 give 1, which is written into the
				// player's speed modifier; the value that modifier then reports is the result.
				float pVel = _velocidad * ralentizado;

				jugador.modelo.modificadorVelocidadUnidades.Valor = pVel;

				return jugador.modelo.modificadorVelocidadUnidades.Valor;
			}
		}

		public int Coste
		{
			get 
			{
				// Always priced through the local player's cost modifier, whatever jugador holds;
				// the float result is truncated to int, and the setter stores the unmodified base.
				return (int)GameplayController._instance.jugadorLocal.modelo.modificadorCoste.Calcula(coste);
			}
			set
			{
				coste = value;
			}
		}

		public UnidadModelo Clone()
		{
			return new UnidadModelo(ID, tipoUnidad, idTextos, spriteBoton, animacion, _velocidad, armaduraFisica, armaduraMagica,
				vidaInicial, vida, coste, fuerzaAtaque, velocidadAtaque, voladora, consumeVidas, recompensa,
				costeSubirNivel, siguienteNivel, nivelActual, comportamientoExtra, colorSangre, ajusteAltura, siguienteUnidad, sonidoAlMorir, curacion, radioCuracion, tiempoCuracion,
				kamikaze, kamikazeRadio, kamikazeExplosion);
		}
	}
}
