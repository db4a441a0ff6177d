/*
 * Fills a Unity UI panel with a tower's stats for a chosen specialization, either alone or next to
 * the stats of the tower it would become. Activar stores the two tower models and the
 * specialization index, then calls one routine per tower type. That routine writes rows into the
 * caracteristicas slots in order, using a running index, and hides the slots it did not use.
 * Activar then sets the effect icon and text, the specialization icon, the level label and the
 * icon's layout, and shows the panel last. Bar fractions come from dividing each stat by global
 * limits read from AlmacenTorres.
 */
using UnityEngine;
using zaltanix.osiris.almacen;
using zaltanix.osiris.gestion;
using zaltanix.osiris.gameplay;
using zaltanix.util;

namespace zaltanix.osiris.gestion
{
	/// <summary>
	/// Reusable panel: each Activar call overwrites all of its shown state, so the same instance
	/// can show any tower.
	/// </summary>
	public class WidgetCaracteristicaEspecializacion : zaltanix.util.MonoBehaviour
	{
		public UIGrid grid;

		/// <summary>
		/// Row slots filled from index 0 upward. Projectile and soldier towers need at least three
		/// slots and farm towers at least two, because indexing past the array end throws. Slots
		/// past the last used index are deactivated.
		/// </summary>
		public WidgetCaracteristica[]	caracteristicas;

		public UISprite iconoEfecto;
		public UILabel	textoEfecto;
		public UILabel	textoNivel;

		public UISprite iconoEspecializacion;

		string textoTorreNoConstruida = "---";

		/// <summary>
		/// Set by Activar and read by the Mostrar routines, so Activar must assign these three
		/// fields before it dispatches.
		/// </summary>
		private TorreModelo	torreActual;
		private TorreModelo	torreSiguiente;
		private int			especializacion;

		/// <summary>
		/// Set true only once, so the icon's original X is captured before anything moves it. The
		/// branch with no next tower moves the icon onto iconoEfecto's X. Without this saved value,
		/// a later call that has a next tower could not put the icon back.
		/// </summary>
		bool 	inicializado;
		float	posicionOriginalIconoEspecializacionX;
		
		/// <summary>
		/// nuevaTorreActual is dereferenced right away, so it must not be null. A null
		/// nuevaTorreSiguiente switches every routine to the one-column layout that shows only
		/// current values.
		/// </summary>
		public void Activar( TorreModelo nuevaTorreActual, TorreModelo nuevaTorreSiguiente, int nuevaEspecializacion )
		{
			if( !inicializado )
			{
				inicializado = true;

				posicionOriginalIconoEspecializacionX = iconoEspecializacion.cachedTransform.localPosition.x;
			}

			this.torreActual 		= nuevaTorreActual;
			this.torreSiguiente 	= nuevaTorreSiguiente;
			this.especializacion	= nuevaEspecializacion;

			// For a base tower no stat routine runs after the assert call. The slots keep whatever
			// an earlier call wrote, and the icon, effect and level setup below still runs.
			if( torreActual.tipoTorre == (int)AlmacenTorres.TIPO_TORRE.TORRE_BASE )
			{
				DebugExtra.ASSERT( false, "El widget de caracteristicas con nuevas especializaciones no tiene una configuracion para este tipo de edificio" );
			}
			else
			{
				// The three projectile tower types share one routine, because all of them read
				// their stats from a ProyectilModelo.
				switch( torreActual.tipoTorre )
				{
					case (int)AlmacenTorres.TIPO_TORRE.TORRE_FLECHAS:
						MostrarCaracteristicasTorreProyectiles();
						break;

					case (int)AlmacenTorres.TIPO_TORRE.TORRE_BOMBAS:
						MostrarCaracteristicasTorreProyectiles();
						break;

					case (int)AlmacenTorres.TIPO_TORRE.TORRE_MAGICA:
						MostrarCaracteristicasTorreProyectiles();
						break;
					
					case (int)AlmacenTorres.TIPO_TORRE.TORRE_FARMEO:
						MostrarCaracteristicasTorreFarmeo();
						break;

					case (int)AlmacenTorres.TIPO_TORRE.TORRE_SOLDADOS:
						MostrarCaracteristicasTorreSoldados();
						break;
					
					default:
						DebugExtra.ASSERT( false, "El widget de caracteristicas no tiene una configuracion para el tipo de torre " + torreActual.tipoTorre );
						break;
				}
			}
			
			// The effect sprite and text are looked up by the pair of tower type and
			// specialization index, not by the tower model itself.
			iconoEfecto.spriteName = AlmacenTorres._GetSpriteEfectoTorreEspecializacion( torreActual.tipoTorre, especializacion );
			iconoEfecto.MakePixelPerfect();

			textoEfecto.text	   = AlmacenTorres._GetTextoEfectoTorreEspecializacion( torreActual.tipoTorre, especializacion );

			string icono	= AlmacenTorres._GetSpriteIconoTorreEspecializacion( torreActual.tipoTorre, especializacion );
			
			// An empty sprite name from the lookup hides the specialization icon. Otherwise the
			// icon is sized to 80x80 before it is shown.
			if( icono.Length == 0 )
			{
				iconoEspecializacion.cachedGameObject.SetActive(false);
			}
			else
			{
				iconoEspecializacion.spriteName = icono;
				iconoEspecializacion.width 		= 80;
				iconoEspecializacion.height 	= 80;

				iconoEspecializacion.cachedGameObject.SetActive(true);
			}

			// When there is a next tower, the level label shows its level through a localized
			// format string. The icon returns to its cached X at scale 0.4.
			if( torreSiguiente != null )
			{
				textoNivel.text = string.Format( Language.Get("GS_LEVEL","GESTION"), torreSiguiente.nivel );
				textoNivel.cachedGameObject.SetActive(true);

				iconoEspecializacion.cachedTransform.localPosition = new Vector3( posicionOriginalIconoEspecializacionX,
				                		 										  iconoEspecializacion.cachedTransform.localPosition.y,
				                		 										  iconoEspecializacion.cachedTransform.localPosition.z );

				iconoEspecializacion.cachedTransform.localScale = new Vector3( 0.4f, 0.4f, 0.4f );
			}
			else
			{
				// With no next tower the level label is hidden. The icon moves onto the effect
				// icon's X and grows to scale 0.7, so it takes the effect icon's horizontal place.
				textoNivel.cachedGameObject.SetActive(false);

				iconoEspecializacion.cachedTransform.localPosition = new Vector3( iconoEfecto.cachedTransform.localPosition.x, 
				                		 										  iconoEspecializacion.cachedTransform.localPosition.y,
				                		 										  iconoEspecializacion.cachedTransform.localPosition.z );
				                		 										  
				iconoEspecializacion.cachedTransform.localScale = new Vector3( 0.7f, 0.7f, 0.7f );
			}

			// The panel is shown only after every field and row has been written.
			base.gameObject.SetActive(true);
		}

		/// <summary>
		/// Only hides the panel. The stored towers and cached position stay as they are for the
		/// next Activar.
		/// </summary>
		public void Desactivar()
		{
			base.gameObject.SetActive(false);
		}

		/// <summary>
		/// Builds three rows for projectile towers, always in this order: damage, fire rate, range.
		/// </summary>
		private void MostrarCaracteristicasTorreProyectiles()
		{
			ProyectilModelo proyectil;
			string 		nombreAtaque;
			string 		iconoAtaque;
            string 		textoAtaque;
			float		porcentajeAtaqueActual;
			float		ataqueActual;

			string		nombreLanzamiento;
			string		iconoLanzamiento;
			string		textoLanzamiento;
			float		porcentajeLanzamientoActual;

			string		nombreAlcance;
			string		iconoAlcance;
			string		textoAlcance;
			float		porcentajeAlcanceActual;
			float		alcanceActual;

			int			indiceCaracteristica = 0;
			

			//--- CARACTRIITICA: ATAQUE ---

			proyectil					= AlmacenProyectiles._GetProyectil( this.torreActual.tipoProyectil );

			nombreAtaque				= Language.Get("GS_DAMAGE","GESTION");
			// The damage icon depends only on the projectile's damage type: magic gets one sprite,
			// and every other type gets the physical one.
			iconoAtaque					= proyectil.tipoDano == ProyectilModelo.enumTipoDano.MAGICO? "icono_ataque_magico" : "icono_ataque_fisico";
			float ataqueMaximo			= AlmacenTorres._GetAtaqueMaximo();

			ataqueActual				= proyectil.ataque;
			textoAtaque					= ataqueActual.ToString( );
			// Damage is measured from zero, unlike the other two rows. For example, attack 30 with
			// a maximum of 120 gives 30/120 = 0.25.
			porcentajeAtaqueActual		= ataqueActual / ataqueMaximo;

			//--- CARACTERISTICA: LANZAMIENTOS POR SEGUNDO ---

			nombreLanzamiento			= Language.Get("GS_SPEED","GESTION");
			iconoLanzamiento			= "icono_tiempo";

			float intervaloProyectilesMinimo		= AlmacenTorres._GetIntervaloProyectilesMinimo();
			float intervaloProyectilesMaximo		= AlmacenTorres._GetIntervaloProyectilesMaximo();
			float intervaloProyectilesActual		= this.torreActual.intervaloProyectiles;
							
			textoLanzamiento				= AlmacenTorres._GetTextoLanzamiento( this.torreActual );
			// Inverted because a shorter interval means faster firing. With min 0.5, max 2.5 and
			// current 1.0: 1 - (1.0-0.5)/(2.5-0.5) = 0.75. This expects the maximum to be greater
			// than the minimum.
			porcentajeLanzamientoActual		= 1.0f - (intervaloProyectilesActual - intervaloProyectilesMinimo) / (intervaloProyectilesMaximo - intervaloProyectilesMinimo);

			//--- CARACTRIITICA: ALCANCE ---

			nombreAlcance				= Language.Get("GS_RANGE","GESTION");
			iconoAlcance				= "icono_radio";

			float alcanceMinimo				= AlmacenTorres._GetAlcanceMinimo();
			float alcanceMaximo				= AlmacenTorres._GetAlcanceMaximo();
			alcanceActual					= this.torreActual.alcance;

			textoAlcance				= AlmacenTorres._GetTextoAlcance( this.torreActual );
			// Range is normalized between the global minimum and maximum. With min 100, max 300
			// and current 150: (150-100)/200 = 0.25.
			porcentajeAlcanceActual		= (alcanceActual - alcanceMinimo) / (alcanceMaximo - alcanceMinimo);

			if( this.torreSiguiente != null )
			{
				// proyectil is replaced by the next tower's projectile. ataqueActual was already
				// copied, so the difference below still uses the current value.
				proyectil				= AlmacenProyectiles._GetProyectil( torreSiguiente.tipoProyectil );

				float ataqueSiguiente	= proyectil.ataque;
				// The damage row shows the signed difference as its new-value text. For example,
				// 45 - 30 gives "15", and a lower next attack gives a negative number.
				string textoAtaqueMejora = (ataqueSiguiente - ataqueActual).ToString();

				float porcentajeAtaqueSiguiente		= ataqueSiguiente / ataqueMaximo;		
				
				
				float intervaloProyectilesSiguiente		= torreSiguiente.intervaloProyectiles;
				
				string textoLanzamientoMejora		= AlmacenTorres._GetTextoLanzamiento( torreSiguiente );
				float porcentajeLanzamientoSiguiente	= 1.0f - (intervaloProyectilesSiguiente - intervaloProyectilesMinimo) / (intervaloProyectilesMaximo - intervaloProyectilesMinimo);
				// The flag is true when the next fire rate is equal or faster. The new-value text
				// is the next tower's full formatted rate, not a difference. The range row follows
				// the same rule.
				bool lanzamientoMejor					= porcentajeLanzamientoSiguiente >= porcentajeLanzamientoActual;
				
				float alcanceSiguiente				= torreSiguiente.alcance;
				string textoAlcanceMejora			= AlmacenTorres._GetTextoAlcance( this.torreSiguiente );
				float porcentajeAlcanceSiguiente 	= (alcanceSiguiente - alcanceMinimo) / (alcanceMaximo - alcanceMinimo);
				bool alcanceMejor						= porcentajeAlcanceSiguiente >= porcentajeAlcanceActual;
				
				// The post-increment passes 0, 1 and 2 in turn, so the row order fixes which slot
				// each stat uses.
				MostrarCaracteristicaConProgreso( indiceCaracteristica++, nombreAtaque, iconoAtaque, textoAtaque, porcentajeAtaqueActual, textoAtaqueMejora, porcentajeAtaqueSiguiente );
				MostrarCaracteristicaDescriptivaNueva( indiceCaracteristica++, nombreLanzamiento, iconoLanzamiento, porcentajeLanzamientoActual, textoLanzamientoMejora, porcentajeLanzamientoSiguiente, lanzamientoMejor );
				MostrarCaracteristicaDescriptivaNueva( indiceCaracteristica++, nombreAlcance, iconoAlcance, porcentajeAlcanceActual, textoAlcanceMejora, porcentajeAlcanceSiguiente, alcanceMejor );
			}
			else
			{
				// With no next tower, each row shows only the current value and its fraction.
				MostrarCaracteristicaConProgresoFinal( indiceCaracteristica++, nombreAtaque, iconoAtaque, textoAtaque, porcentajeAtaqueActual );
				MostrarCaracteristicaDescriptivaActual( indiceCaracteristica++, nombreLanzamiento, iconoLanzamiento, textoLanzamiento, porcentajeLanzamientoActual );
				MostrarCaracteristicaDescriptivaActual( indiceCaracteristica++, nombreAlcance, iconoAlcance, textoAlcance, porcentajeAlcanceActual );
			}

			// Hides the slots this routine did not write, so rows left from an earlier tower type
			// are not shown.
			for (int i = indiceCaracteristica; i < caracteristicas.Length; i++) 
			{
				caracteristicas[i].Desactivar();
			}
		}

		/// <summary>
		/// Builds damage, health and range rows for soldier towers from the defender model named by
		/// the tower.
		/// </summary>
		private void MostrarCaracteristicasTorreSoldados()
		{
			DefensorModelo defensor;


			string 	textoFuerza;
			float	porcentajeFuerzaActual;
			float	fuerzaActual;
			
			string 	textoVida;
			float	porcentajeVidaActual;
			float	vidaActual;
			
			string	textoAlcance;
			float	porcentajeAlcanceActual;
			float	alcanceActual;

			int		indiceCaracteristica = 0;


			//--- CARACTRIITICA: FUERZA ---

			defensor			= AlmacenDefensores._GetDefensor( this.torreActual.defensoresTipo );
			
			string nombreFuerza		= Language.Get("GS_DAMAGE","GESTION");
			string iconoFuerza		= "icono_ataque_fisico";
			
			float fuerzaMaxima			= AlmacenTorres._GetFuerzaMaximaDefensor();
			fuerzaActual				= defensor.fuerza;
			textoFuerza					= fuerzaActual.ToString();
			porcentajeFuerzaActual		= fuerzaActual / fuerzaMaxima;
			
			//--- CARACTRIITICA: VIDA ---

			string nombreVida		= Language.Get("GS_HEALTH","GESTION");
			string iconoVida		= "icono_corazon";
			
			float vidaMaxima			= AlmacenTorres._GetVidaMaximaDefensor();
			vidaActual					= defensor.vidaInicial;
			textoVida					= vidaActual.ToString();
			porcentajeVidaActual		= vidaActual / vidaMaxima;

			//--- CARACTRIITICA: ALCANCE ---
			
			string nombreAlcance	= Language.Get("GS_RANGE","GESTION");
			string iconoAlcance		= "icono_radio";

			float alcanceMaximo				= AlmacenTorres._GetAlcanceMaximo();
			alcanceActual					= torreActual.alcance;
			textoAlcance					= alcanceActual.ToString();
			// Here range is measured from zero, not between the minimum and maximum used for
			// projectile towers. Range 150 with a maximum of 300 gives 0.5 here, but 0.25 for a
			// projectile tower with minimum 100. The text is the raw number rather than
			// _GetTextoAlcance.
			porcentajeAlcanceActual			= alcanceActual / alcanceMaximo;
			
			if( this.torreSiguiente != null )
			{
				// Reloads the defender for the next tower. The current values are already stored,
				// so the differences stay correct.
				defensor			= AlmacenDefensores._GetDefensor( this.torreSiguiente.defensoresTipo );
				
				float fuerzaSiguiente		= defensor.fuerza;
				string textoFuerzaMejora 	= (fuerzaSiguiente - fuerzaActual).ToString();
				float porcentajeFuerzaSiguiente	= fuerzaSiguiente / fuerzaMaxima;

				//--- CARACTRIITICA: VIDA ---
				
				float vidaSiguiente				= defensor.vidaInicial;
				string textoVidaMejora 			= (vidaSiguiente-vidaActual).ToString();
				float porcentajeVidaSiguiente	= vidaSiguiente / vidaMaxima;

				//--- CARACTRIITICA: ALCANCE ---
				
				float alcanceSiguiente			= torreSiguiente.alcance;
				// All three new-value texts are signed differences. For example, range 180 against
				// 150 gives "30".
				string textoAlcanceMejora		= (alcanceSiguiente - alcanceActual).ToString();
				float porcentajeAlcanceSiguiente	= alcanceSiguiente / alcanceMaximo;
				
				// All soldier rows use the progress style, so none of them gets a better-or-worse
				// flag.
				MostrarCaracteristicaConProgreso( indiceCaracteristica++, nombreFuerza, iconoFuerza, textoFuerza, porcentajeFuerzaActual, textoFuerzaMejora, porcentajeFuerzaSiguiente  );
				MostrarCaracteristicaConProgreso( indiceCaracteristica++, nombreVida, iconoVida, textoVida, porcentajeVidaActual, textoVidaMejora, porcentajeVidaSiguiente  );
				MostrarCaracteristicaConProgreso( indiceCaracteristica++, nombreAlcance, iconoAlcance, textoAlcance, porcentajeAlcanceActual, textoAlcanceMejora, porcentajeAlcanceSiguiente  );
			}
			else
			{
				MostrarCaracteristicaConProgresoFinal( indiceCaracteristica++, nombreFuerza, iconoFuerza, textoFuerza, porcentajeFuerzaActual );
				MostrarCaracteristicaConProgresoFinal( indiceCaracteristica++, nombreVida, iconoVida, textoVida, porcentajeVidaActual );
				MostrarCaracteristicaConProgresoFinal( indiceCaracteristica++, nombreAlcance, iconoAlcance, textoAlcance, porcentajeAlcanceActual );
			}
			
			for (int i = indiceCaracteristica; i < caracteristicas.Length; i++) 
			{
				caracteristicas[i].Desactivar();
			}
		}
		
		/// <summary>
		/// Builds two rows for farm towers: resource amount per cycle and cycle period.
		/// </summary>
		private void MostrarCaracteristicasTorreFarmeo()
		{
			string 	textoOro;
			float	porcentajeOroActual;
			int		oroActual;

			string	textoTiempoOroActual;
		    

			int		indiceCaracteristica = 0;

			
			//--- CARACTRIITICA: GENERACION DE ORO ---

			string nombreCaracteristica		= Language.Get("GS_PRODUCTION","GESTION");
			string icono					= "icono_poder_divino";
			
			int generacionMaxima			= AlmacenTorres._GetGeneracionRecursosMaxima();
			oroActual						= this.torreActual.generaRecursos;
			textoOro						= oroActual.ToString();
			// Both operands are cast to float to avoid integer division. For example, 5/20 gives
			// 0.25 instead of 0.
			porcentajeOroActual				= (float)oroActual / (float)generacionMaxima;

			//--- CARACTRIITICA: FRECUENCIA DE ORO ---
			
			string nombreTiempo		= Language.Get("GS_PERIOD","GESTION");
			string iconoTiempo		= "icono_tiempo";
			
			// The period text is a localized format string filled with the tower's tiempoRecursos.
			textoTiempoOroActual			= string.Format( Language.Get("GS_PRAYER_TOWER_TIME_UNIT","GESTION"), this.torreActual.tiempoRecursos);

			if( this.torreSiguiente != null )
			{
				int generacionSiguiente			= torreSiguiente.generaRecursos;
				// The production row shows the signed difference. For example, generating 8
				// against 5 gives "3".
				string textoOroMejora			= (generacionSiguiente - oroActual).ToString();
				float porcentajeOroSiguiente	= (float)generacionSiguiente / (float)generacionMaxima;

				string textoTiempoOroSiguiente				= string.Format( Language.Get("GS_PRAYER_TOWER_TIME_UNIT","GESTION"), torreSiguiente.tiempoRecursos.ToString());
				
				MostrarCaracteristicaConProgreso( indiceCaracteristica++, nombreCaracteristica, icono, textoOro, porcentajeOroActual, textoOroMejora, porcentajeOroSiguiente  );
				// The period row always passes 1.0 on both sides, so its bars stay full and only
				// the text changes. The new text is the next tower's full period, not a
				// difference.
				MostrarCaracteristicaConProgreso( indiceCaracteristica++, nombreTiempo, iconoTiempo, textoTiempoOroActual, 1.0f, textoTiempoOroSiguiente, 1.0f  );	
			}
			else
			{
				MostrarCaracteristicaConProgresoFinal( indiceCaracteristica++, nombreCaracteristica, icono, textoOro, porcentajeOroActual );
				MostrarCaracteristicaConProgresoFinal( indiceCaracteristica++, nombreTiempo, iconoTiempo, textoTiempoOroActual, 1.0f );
			}



			for (int i = indiceCaracteristica; i < caracteristicas.Length; i++) 
			{
				caracteristicas[i].Desactivar();
			}
		}



		/// <summary>
		/// Shows the current value and bar next to the new text and bar in the given slot.
		/// </summary>
		private void MostrarCaracteristicaConProgreso( int indice, string nombreCaracteristica, string icono, string valorActual, float porcentajeActual, string valorNuevo, float porcentajeNuevo )
		{
			WidgetCaracteristica caracteristica = caracteristicas[indice];
			caracteristica.ActivarCaracteristicaConProgreso( nombreCaracteristica, icono, valorActual, porcentajeActual, valorNuevo, porcentajeNuevo );
		}

		/// <summary>
		/// Reuses the comparison call with an empty new text and a new fraction of 0 for the
		/// single-column layout.
		/// </summary>
		private void MostrarCaracteristicaConProgresoFinal( int indice, string nombreCaracteristica, string icono, string valorActual, float porcentajeActual )
		{
			WidgetCaracteristica caracteristica = caracteristicas[indice];
			caracteristica.ActivarCaracteristicaConProgreso( nombreCaracteristica, icono, valorActual, porcentajeActual, string.Empty, 0 );
		}
		
		private void MostrarCaracteristicaSinProgreso( int indice, string nombreCaracteristica, string icono, string valorActual, string valorNuevo )
		{
			WidgetCaracteristica caracteristica = caracteristicas[indice];
			caracteristica.ActivarCaracteristicaSinProgreso( nombreCaracteristica, icono, valorActual, valorNuevo );
		}
		
		private void MostrarCaracteristicaSinProgresoFinal( int indice, string nombreCaracteristica, string icono, string valorActual )
		{
			MostrarCaracteristicaSimple( indice, nombreCaracteristica, icono, valorActual );
		}
		
		private void MostrarCaracteristicaSimple( int indice, string nombreCaracteristica, string icono, string valorActual )
		{
			WidgetCaracteristica caracteristica = caracteristicas[indice];
			caracteristica.ActivarCaracteristicaSimple( nombreCaracteristica, icono, valorActual );
		}
		
		/// <summary>
		/// Sends no current text, only the current fraction. The new text and the flag say whether
		/// the next value is equal or better.
		/// </summary>
		private void MostrarCaracteristicaDescriptivaNueva( int indice, string nombreCaracteristica, string icono, float porcentajeActual, string valorNuevo, float porcentajeNuevo, bool valorMejor )
		{
			WidgetCaracteristica caracteristica = caracteristicas[indice];
			caracteristica.ActivarCaracteristicaDescriptivaNueva( nombreCaracteristica, icono, porcentajeActual, valorNuevo, porcentajeNuevo, valorMejor );
		}

		/// <summary>
		/// Shows only the current formatted text and its bar for the last level, with no
		/// comparison.
		/// </summary>
		private void MostrarCaracteristicaDescriptivaActual( int indice, string nombreCaracteristica, string icono, string valorActual, float porcentajeActual )
		{
			WidgetCaracteristica caracteristica = caracteristicas[indice];
			caracteristica.ActivarCaracteristicaDescriptivaActual( nombreCaracteristica, icono, valorActual, porcentajeActual );
		}		
	}
}
