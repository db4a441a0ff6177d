/*
 * Shows one entry of the defence log, built from an underscore-separated replay string, and offers
 * replay and revenge actions. UpdateItem stores the string and fills the labels. MostrarReplay and
 * IniciarVenganza split the stored string again later, so UpdateItem must run before either of
 * them. MostrarReplay copies rival and loot data into CondicionesPartida and loads the Gameplay
 * scene. The revenge coroutine either opens the lives shop or sets attack and defence budgets and
 * connects to the rival.
 */
using System.Collections;
using UnityEngine;

namespace zaltanix.osiris.gestion
{
	public class FichaSaqueo : zaltanix.util.MonoBehaviour
	{
		public UISprite fondoVictoria;
		public UILabel textoResultadoVictoria, textoPorcentajeRobado, textoMonedas, textoPiedras, textoNombre, textoBotonRepeticion;
		public UISprite avatar;
		public UILabel textoNivelCiudad, textoFecha;
		public Color colorVictoria, colorDerrota;
		public GameObject oBotonRepeticion;
		public UILabel textoBotonVenganza;

		PopupRegistroDefensa popupRegistroDefensa;
		/// <summary>
		/// Makes Start run its setup once, whether Unity or UpdateItem calls it first.
		/// </summary>
		bool inicializado;
		string replay;
		
		void Start ()
		{
			if (inicializado) {return;}
			inicializado = true;

			popupRegistroDefensa = GameObject.Find ("PopupRegistroDefensa").GetComponent <PopupRegistroDefensa> ();
			textoBotonRepeticion.text = Language.Get ("GS_REPLAY", "GESTION");
			textoBotonVenganza.text = Language.Get ("GS_VENGEANCE", "GESTION");
		}

		public void UpdateItem (string _data)
		{
			// UpdateItem can arrive before Unity's Start, so the popup lookup and button texts are
			// done here on demand.
			if (!inicializado) { Start(); }
			replay = _data;
			// Fields read are 0 slot, 1 rival id, 2 nick, 3 city level, 4 coins, 5 stones, 6 "1"
			// when the defence failed, 7 replay data with its version before the first ';', 8
			// date, 9 percentage stolen, and 11 skin when present.
			string[] partesReplay = replay.Split ('_');

			if (partesReplay[6] == "1") {
				fondoVictoria.color = colorDerrota;
				textoResultadoVictoria.text = Language.Get ("GS_DEFENSE_FAILED", "GESTION");
			}
			else {
				fondoVictoria.color = colorVictoria;
				textoResultadoVictoria.text = Language.Get ("GS_DEFENSE_SUCCEEDED", "GESTION");
			}

			textoNombre.text = partesReplay[2];
			textoMonedas.text = partesReplay[4];
			textoPiedras.text = partesReplay[5];
			// The date is stored as UTC text, so it is marked as UTC and then converted to device
			// local time for display.
			System.DateTime fechaLocal = System.DateTime.ParseExact (partesReplay[8], "dd-MM-yyyy H:mm:ss", null);
			fechaLocal = System.DateTime.SpecifyKind(fechaLocal, System.DateTimeKind.Utc);
			textoFecha.text = fechaLocal.ToLocalTime().ToString ("dd-MM-yyyy H:mm:ss");
			textoPorcentajeRobado.text = partesReplay[9] + "%";
			textoNivelCiudad.text = partesReplay[3];

			// Strings with fewer than 12 parts have no skin field, and skin 0 is used instead.
			if (partesReplay.Length >= 12) {
				Debug.Log ("FichaSaqueo skin id: " + partesReplay[11]);
				avatar.spriteName = Usuario.CalcularSkin(int.Parse (partesReplay[11]));
			}
			else {
				Debug.Log ("FichaSaqueo skin NO ENCONTRADA");
				avatar.spriteName = Usuario.CalcularSkin(0);
			}

			string[] versionReplay = partesReplay[7].Split (';');
			// Invariant culture makes "1.8" parse the same under locales that use a comma as the
			// decimal mark.
			float versionInt = float.Parse(versionReplay[0], System.Globalization.CultureInfo.InvariantCulture);
			Debug.Log ("version replay: " + versionInt);
			
			// The replay button shows only for version exactly 0.1 or 1.8 and above. For example,
			// "1.5" hides it, while "0.1" and "2.0" show it.
			if (versionInt != 0.1f && versionInt < 1.8f) {
				oBotonRepeticion.SetActive (false);
			}
			else {
				oBotonRepeticion.SetActive (true);
			}
		}

		public void MostrarReplay ()
		{
			Debug.Log("MostrarReplay");
			Usuario.GetInstance().Actualizar();
			string[] partesReplay = replay.Split('_');
			CondicionesPartida.GetInstance().JugadorRival.Slot = partesReplay[0];
			CondicionesPartida.GetInstance().JugadorRival.Id = partesReplay[1];
			CondicionesPartida.GetInstance().JugadorRival.Nick = partesReplay[2];
			CondicionesPartida.GetInstance().JugadorRival.NivelCiudad = int.Parse(partesReplay[3]);
			// Same fallback to skin 0 as in UpdateItem.
			CondicionesPartida.GetInstance().JugadorRival.Skin = partesReplay.Length >= 12 ? int.Parse(partesReplay[11]) : 0;
			CondicionesPartida.GetInstance().ReplayOroSaqueado = int.Parse(partesReplay[4]);
			CondicionesPartida.GetInstance().ReplayPiedraSaqueada = int.Parse(partesReplay[5]);
			CondicionesPartida.GetInstance().ReplayPorcentajeSaqueado = int.Parse(partesReplay[9]);
			CondicionesPartida.GetInstance().ReplaySaqueo = partesReplay[7];
			CondicionesPartida.GetInstance().PreparaEscenarioReplaySaqueos();
			// The scene loads only after every replay value has been set on CondicionesPartida.
			WidgetCargando.GetInstance().CargarEscenaNombre("Gameplay", false);
		}

		public void IniciarVenganza ()
		{
			Debug.Log("IniciarVenganza");
			StartCoroutine ("DoIniciarVenganza");
		}

		IEnumerator DoIniciarVenganza ()
		{
			string[] partesReplay = replay.Split('_');
			string rivalId = partesReplay[1];
			// Tracked before the lives check, so the event is sent even when the shop opens
			// instead of a match.
			AnalyticsApi.GetInstance().EventoTrackJugarPartida ("SAQUEO");

			// With no lives, the shop popup opens instead of an attack. If the extra widgets are
			// still loading, a wait popup shows and the coroutine yields one frame at a time until
			// they are ready.
			if (Usuario.GetInstance().Vidas <= 0) {
				if (!InicializacionGestion.GetInstance().WidgetsAdicionalesCargados) {
					PopupEspera popupEspera = GameObject.Find ("PopupEspera").GetComponent <PopupEspera> ();
					popupEspera.ActivarEspera (Language.Get ("GS_LOADING_CITY", "GESTION"));
					while (!InicializacionGestion.GetInstance().WidgetsAdicionalesCargados) {
						yield return null;
					}
					popupEspera.Cerrar ();
				}
				
				PopupTiendaVidas popupTiendaVidas = GameObject.Find ("PopupTiendaVidas").GetComponent<PopupTiendaVidas>();
				popupTiendaVidas.Activar();
			}
			else {
				// Attack and defence budgets and the local tier all come from this building's
				// tier, set before connecting to the rival.
				EdificioModelo edificioSaqueos = almacen.AlmacenEdificios._GetEdificio (20);
				CondicionesPartida.GetInstance().PresupuestoAtaque = BalanceoGeneral.GetPresupuestoAtaque (edificioSaqueos.tier);
				CondicionesPartida.GetInstance().PresupuestoDefensa = BalanceoGeneral.GetPresupuestoDefensa (edificioSaqueos.tier);
				CondicionesPartida.GetInstance().JugadorLocal.TierEdificioSaqueo = edificioSaqueos.tier;

				WidgetVs.GetInstance().ConectarSaqueo (rivalId);
			}
		}
	}
}
