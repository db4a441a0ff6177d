/*
 * Carries one player's match conditions (identity, Elo, city level, skin and per-upgrade unit and
 * tower multipliers) and converts them to and from a single underscore-separated string.
 * Serializar writes id, nick, Elo, city level, skin, the two comma-joined multiplier lists and a
 * version number, and Deserializar reads them back by the same positions. The multiplier arrays
 * are sized by the constructor, so Deserializar relies on an instance built through it. Only those
 * eight fields travel in the string; the other properties are set directly.
 */
using System;
using System.Globalization;
using zaltanix.osiris.almacen;
using zaltanix.osiris;
using ExitGames.Client.Photon;
using Debug = UnityEngine.Debug;

namespace zaltanix.osiris
{
	public class CondicionesJugadorPartida
	{
		private string id = string.Empty;
		public string Id{
			get{
				return id;
			}
			set{
				id = value;
			}
		}
		private string nick = string.Empty;
		public string Nick{
			get{
				return nick;
			}
			set{
				nick = value;
			}
		}
		private int elo;
		public int Elo{
			get{
				return elo;
			}
			set{
				elo = value;
			}
		}

		protected int[] cambioElo = new int[2];
		public int[] CambioElo{
			get{
				return cambioElo;
			}
			set{
				cambioElo = value;
			}
		}

		private int nivelCiudad;
		public int NivelCiudad{
			get{
				return nivelCiudad;
			}
			set{
				nivelCiudad = value;
			}
		}

		private int skin;
		public int Skin{
			get{
				return skin;
			}
			set{
				skin = value;
			}
		}

		private string defensas = string.Empty;
		public string Defensas{
			get{
				return defensas;
			}
			set{
				defensas = value;
			}
		}

		private int tierEdificioSaqueo = 0;
		public int TierEdificioSaqueo{
			get{
				return tierEdificioSaqueo;
			}
			set{
				tierEdificioSaqueo=value;
			}
		}

		private int oro=0;
		public int Oro{
			get{
				return oro;
			}
			set{
				oro = value;
			}
		}

		private int piedra=0;
		public int Piedra{
			get{
				return piedra;
			}
			set{
				piedra = value;
			}
		}

		private string slot=string.Empty;
		public string Slot{
			get{
				return slot;
			}
			set{
				slot = value;
			}
		}

		private float[] beneficiosUnidades;
		public float[] BeneficiosUnidades{
			get{
				return beneficiosUnidades;
			}
			set{
				beneficiosUnidades = value;
			}
		}
		private float[] beneficiosTorres;
		public float[] BeneficiosTorres{
			get{
				return beneficiosTorres;
			}
			set{
				beneficiosTorres = value;
			}
		}

		private float versionCliente = 1.1f;
		public float VersionCliente{
			get{
				return versionCliente;
			}
			set{
				versionCliente=value;
			}
		}

		private string idioma;
		public string Idioma{
			get{
				return idioma;
			}
			set{
				idioma=value;
			}
		}
		/// <summary>
		/// Both multiplier arrays are sized from AlmacenMejoras for technology categories 0 and 1
		/// and filled with 1, so a deserialized string with fewer entries leaves the remaining
		/// slots at 1.
		/// </summary>
		public CondicionesJugadorPartida ()
		{
			this.id = "0";
			this.nick = "JUGADOR";
			this.elo = 1000;
			this.nivelCiudad=1;
			this.skin=1;

			int num = AlmacenMejoras._GetNumeroMejoras (PETICION_MEJORA_TIPO.TECNOLOGIA, 0);
			this.beneficiosUnidades = new float[num];

			for (int i = 0; i < this.beneficiosUnidades.Length; i++) {
				beneficiosUnidades[i] = 1;
			}

			int num2 = AlmacenMejoras._GetNumeroMejoras (PETICION_MEJORA_TIPO.TECNOLOGIA, 1);
			beneficiosTorres = new float[num2];
			for (int j = 0; j < this.beneficiosTorres.Length; j++) {
				beneficiosTorres[j] = 1;
			}
		}

		/// <summary>
		/// Fields are read by position after splitting on '_', so a nick containing '_' shifts
		/// every later field. At least seven parts are needed or indexing throws, and a non-numeric
		/// Elo, level or skin makes Int32.Parse throw FormatException.
		/// </summary>
		public void Deserializar (string texto)
		{
			Debug.Log ("Texto a deserializar: " + texto);
			string[] array = texto.Split (new char[] {
				'_'
			});

			this.id = array [0];
			this.nick = array [1];
			this.elo = Int32.Parse (array [2]);
			this.nivelCiudad = Int32.Parse(array[3]);
			this.skin= Int32.Parse(array[4]);

			string[] array2 = array [5].Split (new char[] {
				','
			});

			// Math.Min drops surplus list entries and leaves array slots without a matching entry
			// unchanged.
			int numUnidades = Math.Min (array2.Length, this.beneficiosUnidades.Length);
			for (int j = 0; j < numUnidades; j++) {
				// float.Parse and the float-to-text conversion in Serializar both use the invariant
				// culture, so the decimal separator never collides with the ',' list delimiter.
				this.beneficiosUnidades [j] = float.Parse(array2[j], CultureInfo.InvariantCulture);
			}

			string[] array3 = array [6].Split (new char[] {
				','
			});

			int numTorres = Math.Min (array3.Length, this.beneficiosTorres.Length);
			for (int i = 0; i < numTorres; i++) {
				this.beneficiosTorres [i] = float.Parse(array3[i], CultureInfo.InvariantCulture);
			}

			// The version part is optional; without it VersionCliente keeps its current value, 1.1
			// for a fresh instance.
			if(array.Length>7){
				this.VersionCliente = float.Parse (array [7], CultureInfo.InvariantCulture);
			}

		}

		public string Serializar ()
		{
			string text = string.Empty;
			string text2=string.Empty;
			for (int i = 0; i < this.beneficiosUnidades.Length; i++) {
				if(i>0)text2+=",";
				text2+=this.beneficiosUnidades[i].ToString(CultureInfo.InvariantCulture);
			}

			string text3=string.Empty;
			for (int j = 0; j < this.beneficiosTorres.Length; j++) {
				if(j>0)text3+=",";
				text3+=this.beneficiosTorres[j].ToString(CultureInfo.InvariantCulture);
			}


			// With two entries per list and default values this yields
			// "0_JUGADOR_1000_1_1_1,1_1,1_3.1"; the last part is always the constant 3.1, not
			// VersionCliente.
			text = this.id + "_" + this.nick + "_" + this.elo +"_"+this.nivelCiudad+"_"+this.skin+ "_" +text2+"_"+text3+"_"+3.1f.ToString(CultureInfo.InvariantCulture);


			Debug.Log ("Texto serializado: " + text);
			return text;
		}
	}
}
