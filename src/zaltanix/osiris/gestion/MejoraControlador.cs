/*
 * Drives the upgrade ("tier") lifecycle of one MejoraModelo: starting an upgrade, cancelling it,
 * paying premium currency to finish it, and completing it, plus scheduling a reminder when it will
 * end. Instance methods send requests through GestionPeticionesMejora, and the static
 * "SinPeticion" methods apply the same effects directly to the player, model, progress bar and
 * popups. The popup and player references are static and shared by every instance. They are looked
 * up lazily only once InicializacionGestion reports the extra widgets loaded, and cleared when any
 * instance is destroyed. Reminder ids persist in PlayerPrefs between sessions.
 */
using UnityEngine;
using System;
using zaltanix.osiris.almacen;
using zaltanix.osiris.estadisticas;
using zaltanix.util;


namespace zaltanix.osiris.gestion{
	public class MejoraControlador : zaltanix.util.MonoBehaviour {

		/// <summary>
		/// PlayerPrefs key prefix; the upgrade id is appended, so id 7 is stored under
		/// "Mejora_IdRecordatorio7".
		/// </summary>
		private const string KEY_ID_RECORDATORIO = "Mejora_IdRecordatorio";
		public MejoraModelo modelo;
		private static JugadorControlador jugador;
		private EdificioControlador edificio;

		private static PopupCuartel popupCuartel;
		private static PopupTemplo popupTemplo;
		private static PopupLaboratorio popupLaboratorio;
		private static PopupUnidad popupUnidad;
		private static PopupHechizo popupHechizo;
		private static PopupTecnologia popupTecnologia;

		private static PopupPagarGemas popupPagarGemas;

		/// <summary>
		/// Holds the arguments of the static Pagar across the asynchronous gem purchase, because
		/// the static callback PagarConDatosTemporales gets only a bool; a second Pagar before the
		/// purchase finishes overwrites them.
		/// </summary>
		private static MejoraModelo modeloTemporal;
		private static EdificioControlador controladorTemporal;

		/// <summary>
		/// Returns -1 when no reminder id has been stored for this upgrade, which
		/// CancelarRecordatorio treats as "nothing to cancel".
		/// </summary>
		public static int GetIdRecordatorio( int id ) {
			return PlayerPrefs.GetInt( KEY_ID_RECORDATORIO + id, -1 );
		}

		public static void SetIdRecordatorio( int id, int valor ) {
			PlayerPrefs.SetInt( KEY_ID_RECORDATORIO + id, valor );
		}

		/// <summary>
		/// If the resource interface object is absent it logs and leaves every reference null, so
		/// the next caller's null check retries the lookup.
		/// </summary>
		private static void InicializarReferenciasPopups() {
			GameObject jugadorTemp = GameObject.Find("InterfazRecursos");
			if(jugadorTemp == null) {
				AnalyticsApi.GetInstance().RegistrarError("NullReferenceException de jugador en InicializarReferenciasPopups de MejoraControlador");
				return;
			}
			jugador = jugadorTemp.GetComponent<JugadorControlador>();
			popupCuartel = GameObject.Find("PopupCuartel").GetComponent<PopupCuartel>();
			popupTemplo = GameObject.Find("PopupTemplo").GetComponent<PopupTemplo>();
			popupLaboratorio = GameObject.Find("PopupLaboratorio").GetComponent<PopupLaboratorio>();
			popupUnidad = GameObject.Find("PopupUnidad").GetComponent<PopupUnidad>();
			popupHechizo = GameObject.Find("PopupHechizo").GetComponent<PopupHechizo>();
			popupTecnologia = GameObject.Find("PopupTecnologia").GetComponent<PopupTecnologia>();
			popupPagarGemas = GameObject.Find( "PopupPagarGemas" ).GetComponent<PopupPagarGemas>();
		}

		private static void LimpiarReferenciasPopups() {
			jugador = null;
			popupCuartel = null;
			popupTemplo = null;
			popupLaboratorio = null;
			popupUnidad = null;
			popupHechizo = null;
			popupTecnologia = null;
			popupPagarGemas = null;
		}

		/// <summary>
		/// Clears the shared static references for all instances; the next call that checks
		/// popupCuartel looks the objects up again.
		/// </summary>
		void OnDestroy(){
			LimpiarReferenciasPopups();
		}

		public void setModelo(MejoraModelo nuevoModelo, EdificioControlador nuevoEdificio)
		{
			// Without the extra widgets the method returns before assigning, so modelo and
			// edificio keep their previous values (possibly null).
			if( popupCuartel == null ) {
				if( InicializacionGestion.GetInstance().WidgetsAdicionalesCargados ) {
					InicializarReferenciasPopups();
				}
				else {
					return;
				}
			}

			modelo = nuevoModelo;
			edificio = nuevoEdificio;

			// Clamps an out-of-range tier to the last index, e.g. a table of length 3 with tier 5
			// becomes tier 2, so later table lookups stay in range.
			if (modelo.BeneficioSubirTier != null && modelo.tier >= modelo.BeneficioSubirTier.Length){
				modelo.tier = modelo.BeneficioSubirTier.Length-1;
			}
		}


		public void IniciarSubidaTier()
		{
			// Starting again while an upgrade is running is ignored.
			if( modelo.EnDesarrollo )
			{
				return;
			}

			int monedasActuales = Usuario.GetInstance().Monedas;
			int monedasNecesariasEntrenar = modelo.MonedasSubirTier[modelo.tier];
			// With 600 coins and 1000 needed, the popup offers the 400 missing coins for the gem
			// price GeneralConfig derives from 400.
			if( monedasActuales < monedasNecesariasEntrenar ) {
				int faltanMonedas = monedasNecesariasEntrenar - Usuario.GetInstance().Monedas;
				
				string goldName = Language.Get( "GS_GOLD", "GESTION" );
				string titulo = string.Format( Language.Get( "GS_PAY_RESOURCES_WITH_GEMS_POPUP_TITLE", "GESTION" ), goldName );
				string mensaje = string.Format( Language.Get( "GS_PAY_RESOURCES_WITH_GEMS_POPUP_DESCRIPTION", "GESTION" ), faltanMonedas, goldName );
				int coste = GeneralConfig.ConvertirRecursosEnGemas( faltanMonedas );

				// PagarOroConGemas receives the missing amount when the player accepts, buys
				// exactly that gold, and OnCompraRecursos then retries this method.
				popupPagarGemas.Activar( faltanMonedas, coste, titulo, mensaje, this.PagarOroConGemas );
			}
			else {
				// Peticion a gestion.
				GestionPeticionesMejora.Instancia.IniciarSubidaTierMejora(modelo.Id, edificio);
			}
		}

		public void PagarOroConGemas( int recursosQueFaltan ) {
			string justificacion = "Comprar exacta de Oro";
			GestionPeticionesComprar.Instancia.ComprarOro( recursosQueFaltan, justificacion, this.OnCompraRecursos );
		}

		/// <summary>
		/// Retries only after a successful purchase; the popup is closed whether the purchase
		/// succeeded or failed.
		/// </summary>
		private void OnCompraRecursos( bool result ) {
			if( result ) {
				this.IniciarSubidaTier();
			}
			popupPagarGemas.Cerrar();
		}

		//local
		public static void IniciarSubidaTierSinPeticion(MejoraModelo modelo, EdificioControlador controlador){
			if( popupCuartel == null ) {
				if( InicializacionGestion.GetInstance().WidgetsAdicionalesCargados ) {
					InicializarReferenciasPopups();
				}
				else {
					return;
				}
			}

			int monedasNecesarias = modelo.MonedasSubirTier[modelo.tier];
			// Applies the coin cost and the start of development locally; the progress bar is then
			// started from the same start time and the tier's duration.
			jugador.RestarMonedas(monedasNecesarias);

			UILabel texto = GameObject.Find("TextoDebugPeticion").GetComponent<UILabel>();
			texto.text = "\nLOCAL coste: "+ modelo.MonedasSubirTier[modelo.tier] + ", balance usuario: " + Usuario.GetInstance().Monedas;

			modelo.EnDesarrollo = true;

			modelo.fechaInicioDesarrollo = GameConfig.GetFechaActual();

			RefrescarPopup(modelo);

			controlador.progreso.ActivarMejora(modelo.fechaInicioDesarrollo, modelo.TiempoSubirTier[modelo.tier], modelo);			
		}


		public static void CrearRecordatorio( MejoraModelo modelo ) {
			// Skips the reminder when the tier has no entry in the duration table, e.g. at the
			// final tier.
			if( modelo.tier >= modelo.TiempoSubirTier.Length ) {
				return;
			}

			string nombreEdificio = AlmacenMejoras._GetNombreMejora(modelo.Id);
			string titulo = "Empires of Sand";
			string mensaje = string.Format( Language.Get("GS_UPGRADE_RESEARCH_REMINDER_TITLE" ,"GESTION" ), nombreEdificio );
			string ticker = string.Format( Language.Get( "GS_UPGRADE_RESEARCH_REMINDER_TICKER", "GESTION" ), nombreEdificio );
			string data = "mejora subida";

			// The returned reminder id is stored so CancelarRecordatorio can remove this reminder
			// later.
			int oldId = Recordatorios.GetInstance().CrearRecordatorio( titulo, mensaje, ticker, data, modelo.TiempoSubirTier[modelo.tier] );
			SetIdRecordatorio( modelo.Id, oldId );
		}

		public static void CancelarRecordatorio( MejoraModelo modelo ) {
			int oldId = GetIdRecordatorio( modelo.Id );
			// Resets the stored id to -1 after removal so a repeated cancel does nothing.
			if( oldId != -1 ) {
				Recordatorios.GetInstance().EliminarRecordatorio( oldId );
				SetIdRecordatorio( modelo.Id, -1 );
			}
		}


		public void CancelarSubidaTier()
		{
			// Peticion a gestion.
			GestionPeticionesMejora.Instancia.CancelarSubidaTierMejora(modelo.Id, edificio);
		}


		//local
		public static void CancelarSubidaTierSinPeticion(MejoraModelo modelo, EdificioControlador controlador){
			if( popupCuartel == null ) {
				if( InicializacionGestion.GetInstance().WidgetsAdicionalesCargados ) {
					InicializarReferenciasPopups();
				}
				else {
					return;
				}
			}

			// The end time scales the tier duration by the bonus factor and truncates to whole
			// seconds before computing the share of time still left.
			DateTime fechaFin = modelo.fechaInicioDesarrollo.AddSeconds( (int)(modelo.TiempoSubirTier[modelo.tier] * GeneralConfig.GetFactorBonusDuracionMejora()) );
			float porcentajeMejoraNoSubida = MathExtra.PorcentajeTiempoRestante(modelo.fechaInicioDesarrollo, fechaFin, GameConfig.GetFechaActual());
			// The refund is the coin cost times the remaining fraction, e.g. 1000 coins with 25%
			// left returns 250; the "#" format then shows "25%".
			int monedasRecuperadas = (int)(modelo.MonedasSubirTier[modelo.tier]*porcentajeMejoraNoSubida);
			jugador.SumarMonedas(monedasRecuperadas);

			UILabel texto = GameObject.Find("TextoDebugPeticion").GetComponent<UILabel>();
			texto.text = "\nLOCAL recuperado: "+ monedasRecuperadas + ", porcentajeRestante: " + ( porcentajeMejoraNoSubida * 100 ).ToString("#" )+"%";

			modelo.EnDesarrollo = false;

			controlador.progreso.Desactivar();

			RefrescarPopup(modelo);
		}



		public bool SubiendoTier()
		{
			return modelo.EnDesarrollo;
		}

		public void SubirTier()
		{
			// Peticion a gestion.
			GestionPeticionesMejora.Instancia.SubirTierMejora(modelo.Id);
		}


		public static void SubirTierMejora(int id)
		{
			// Peticion a gestion.
			GestionPeticionesMejora.Instancia.SubirTierMejora(id);
		}


		//local
		public static void SubirTierSinPeticion(MejoraModelo modelo)
		{
			// Unity's bool conversion of an Object also treats a destroyed popup as missing, so a
			// destroyed reference triggers a new lookup.
			if( !popupCuartel ) {
				if( InicializacionGestion.GetInstance().WidgetsAdicionalesCargados ) {
					InicializarReferenciasPopups();
				}
				else {
					return;
				}
			}

			// The lookup can return early without finding the player, so the player and the model
			// are checked before use.
			if( jugador == null ) {
				AnalyticsApi.GetInstance().RegistrarError("NullReferenceException de jugador en SubirTierSinPeticion de MejoraControlador");
				return;
			} else if( modelo == null ) {
				AnalyticsApi.GetInstance().RegistrarError("NullReferenceException de modelo en SubirTierSinPeticion de MejoraControlador");
				return;
			}

			jugador.SubirTierMejora(modelo.Id);
			
			UILabel texto = GameObject.Find("TextoDebugPeticion").GetComponent<UILabel>();
			texto.text = "\nLOCAL nivel ciudad: "+ Usuario.GetInstance().Nivel;
			
			// Development ends only after the player has raised the tier; statistics and both the
			// upgrade and building popups are refreshed afterwards.
			modelo.EnDesarrollo = false;
			
			Estadisticas.AddMejoraSubida(modelo);

			// Refrescamos los popup abiertos:
			RefrescarPopup(modelo);

			// Refrescar el edificio a partir del cual se investigo la mejora.
			EdificioControlador.RefrescarPopup(AlmacenEdificios._GetEdificioConMejora(modelo.Id));
		}

		/// <summary>
		/// Each upgrade type refreshes its detail popup and the popup of the building that hosts
		/// it; any other type fails the assertion and refreshes nothing.
		/// </summary>
		private static void RefrescarPopup(MejoraModelo modelo)
		{
			if( popupCuartel == null ) {
				if( InicializacionGestion.GetInstance().WidgetsAdicionalesCargados ) {
					InicializarReferenciasPopups();
				}
				else {
					return;
				}
			}

			switch (modelo.Tipo)
			{
				case PETICION_MEJORA_TIPO.UNIDAD:
					popupUnidad.RefrescaAspecto();
					popupCuartel.RefrescaAspecto();
					break;
				case PETICION_MEJORA_TIPO.TECNOLOGIA:
					popupTecnologia.RefrescaAspecto();
					popupLaboratorio.RefrescaAspecto();
					break;
				case PETICION_MEJORA_TIPO.MAGIA:
					popupHechizo.RefrescaAspecto();
					popupTemplo.RefrescaAspecto();
					break;
				default:
					DebugExtra.ASSERT(false, "No hay un popup asignado a esta mejora");
					break;
			}
		}


		/// <summary>
		/// Used as the callback of the gem purchase as well, so the cost is recomputed from the
		/// current time on every attempt, and another purchase is requested while gems are still
		/// short.
		/// </summary>
		public void Pagar(bool result) { 
			if(result) {
				int coste = modelo.MonedasPremiumSubirTier[modelo.tier];

				if( modelo.EnDesarrollo ) {
					DateTime fechaFin = modelo.fechaInicioDesarrollo.AddSeconds(modelo.TiempoSubirTier[modelo.tier]);
					float porcentajeMejoraNoSubida = MathExtra.PorcentajeTiempoRestante(modelo.fechaInicioDesarrollo, fechaFin, GameConfig.GetFechaActual());
					// During development the premium cost is scaled by the remaining fraction and
					// rounded up, e.g. 50 gems with 31% left gives 15.5, charged as 16; unlike
					// cancelling, no bonus factor is applied to the end time.
					coste = Mathf.CeilToInt( coste * porcentajeMejoraNoSubida );
				}

				if( Usuario.GetInstance().MonedasPremium < coste) {
					GestionPeticionesComprar.Instancia.ComprarGemasNecesarias( coste, this.Pagar );
				}
				else {
					GestionPeticionesMejora.Instancia.PagarMejora(modelo.Id, edificio);
				}
			}
		}

		/// <summary>
		/// Repeats the Pagar(bool) calculation on the stored model and controller, passing itself
		/// as the callback again until enough gems are held.
		/// </summary>
		public static void PagarConDatosTemporales(bool result){
			
			if(result)
			{
				int coste = modeloTemporal.MonedasPremiumSubirTier[modeloTemporal.tier];
				
				if( modeloTemporal.EnDesarrollo ) {
					DateTime fechaFin = modeloTemporal.fechaInicioDesarrollo.AddSeconds(modeloTemporal.TiempoSubirTier[modeloTemporal.tier]);
					float porcentajeMejoraNoSubida = MathExtra.PorcentajeTiempoRestante(modeloTemporal.fechaInicioDesarrollo, fechaFin, GameConfig.GetFechaActual());
					coste = Mathf.CeilToInt( coste * porcentajeMejoraNoSubida );
				}

				if( Usuario.GetInstance().MonedasPremium < coste)
				{
					GestionPeticionesComprar.Instancia.ComprarGemasNecesarias( coste, PagarConDatosTemporales ); 
					return;
				}
				
				GestionPeticionesMejora.Instancia.PagarMejora(modeloTemporal.Id, controladorTemporal);
				
			}
			
		}
			
			
		
		/// <summary>
		/// Without enough gems it stores the model and controller statically and defers the payment
		/// until the purchase callback runs.
		/// </summary>
		public static void Pagar(MejoraModelo modelo, EdificioControlador controlador){


			if( !popupCuartel ) {
				if( InicializacionGestion.GetInstance().WidgetsAdicionalesCargados ) {
					InicializarReferenciasPopups();
				}
				else {
					return;
				}
			}

			int coste = modelo.MonedasPremiumSubirTier[modelo.tier];

			if( modelo.EnDesarrollo ) {
				DateTime fechaFin = modelo.fechaInicioDesarrollo.AddSeconds(modelo.TiempoSubirTier[modelo.tier]);
				float porcentajeMejoraNoSubida = MathExtra.PorcentajeTiempoRestante(modelo.fechaInicioDesarrollo, fechaFin, GameConfig.GetFechaActual());
				coste = Mathf.CeilToInt( coste * porcentajeMejoraNoSubida );
			}
			
			if(Usuario.GetInstance().MonedasPremium < coste)
			{
				modeloTemporal = modelo;
				controladorTemporal = controlador;
				GestionPeticionesComprar.Instancia.ComprarGemasNecesarias( coste, PagarConDatosTemporales);
				return;
			}
			
			GestionPeticionesMejora.Instancia.PagarMejora(modelo.Id, controlador);
		}


		//local
		public static void PagarSinPeticion(MejoraModelo modelo, EdificioControlador controlador){
			if( !popupCuartel ) {
				if( InicializacionGestion.GetInstance().WidgetsAdicionalesCargados ) {
					InicializarReferenciasPopups();
				}
				else {
					return;
				}
			}

			int coste = modelo.MonedasPremiumSubirTier[modelo.tier];

			UILabel texto = GameObject.Find("TextoDebugPeticion").GetComponent<UILabel>();

			if( modelo.EnDesarrollo ) {
				DateTime fechaFin = modelo.fechaInicioDesarrollo.AddSeconds(modelo.TiempoSubirTier[modelo.tier]);
				float porcentajeMejoraNoSubida = MathExtra.PorcentajeTiempoRestante(modelo.fechaInicioDesarrollo, fechaFin, GameConfig.GetFechaActual());
				coste = Mathf.CeilToInt( coste * porcentajeMejoraNoSubida );



				// Writes the balance after the charge, the remaining percentage and the cost to
				// the label named "TextoDebugPeticion".
				texto.text = "\nLOCAL balance usuario: "+ (Usuario.GetInstance().MonedasPremium-coste) + ", porcentaje progreso: "+ porcentajeMejoraNoSubida*100+"% , coste total: "+coste;
			}else{
				texto.text = "\nLOCAL balance usuario: " + (Usuario.GetInstance().MonedasPremium-coste) + ", coste total: "+ coste;
			}

			jugador.RestarMonedasPremium(coste);
			controlador.progreso.Desactivar();

			SubirTierSinPeticion(modelo);
		}


		/// <summary>
		/// A click starts the upgrade, going through the coin check in IniciarSubidaTier.
		/// </summary>
		public void OnClick()
		{
            Debug.Log("MejoraControlador OnClick");
			IniciarSubidaTier();
		}

	}

}
