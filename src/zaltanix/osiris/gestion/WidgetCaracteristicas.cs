using UnityEngine;
using zaltanix.osiris.almacen;
using zaltanix.osiris.gameplay;

namespace zaltanix.osiris.gestion
{
	/// <summary>
	/// Esta clase centraliza las caracteristicas que queremos pintar en la ventana de gestion (Resumen y Mejoras).
	/// </summary>
	public class WidgetCaracteristicas : zaltanix.util.MonoBehaviour
	{
	
		/// <summary>
		/// This text is shown for the current value while the building or unit has no level (tier
		/// 0).
		/// </summary>
		private string textoTorreNoConstruida = "---";
	
		//-------------------------
		public UIGrid grid;
		public WidgetCaracteristica[] caracteristicas;
		public UILabel tierSiguiente;
		public UILabel textoCoste;
		public UILabel textoExplicacionCruzarCamino;
		public UILabel textoQuitaVidas;
		public UILabel textoCantidadVidas;
		public UILabel textoGanaFavorDivino;
		public UILabel textoCantidadFavorDivino;
		
		/// <summary>
		/// Active las caracteristicas a mostrar para la mejora recibida como parametro.
		/// </summary>
		/// <param name="modelo">Mejora cuyas caracteristicas hay que mostrar.</param>
		public void ActivarMejora(MejoraModelo modelo)
		{
			switch (modelo.Tipo)
			{
				case PETICION_MEJORA_TIPO.UNIDAD:
				{
					textoExplicacionCruzarCamino.text = Language.Get("GS_UNIT_CROSS_PATH_EXPLANATION","GESTION");
					textoQuitaVidas.text = Language.Get("GS_UNIT_TAKES_LIVES","GESTION");
					textoGanaFavorDivino.text = Language.Get("GS_UNIT_GIVES_DIVINE_FAVOR","GESTION");
					
					MostrarCaracteristicasUnidad(modelo);
					break;
				}
				default:
				{
					zaltanix.util.DebugExtra.ASSERT(false,"El widget de caracteristicas no tiene una configuracion para el tipo de mejora "+modelo.Tipo.ToString());
					break;
				}	
			}
		
			// The widget is shown even after the assert for an unknown type. It then keeps
			// whatever rows it had before.
			gameObject.SetActive(true);
		}
	
		/// <summary>
		/// Activar las caracteristicas a mostrar para el edificio recibido como parametro.
		/// </summary>
		/// <param name="modelo">
		/// El edificio cuyas caracteristicas hay que mostrar.
		/// </param>
		public void ActivarEdificio (EdificioModelo modelo)
		{
			if (modelo.tipoTorre == AlmacenTorres.TIPO_TORRE.TORRE_BASE)
			{
				// The order of checks decides the building kind: storage is tested first, then
				// life source, then mine. A building with several of these arrays set is shown as
				// the first one that matches.
				if (modelo.MaximoMonedaTier != null || modelo.MaximoPiedrasTier != null)
					this.MostrarCaracteristicasAlmacen (modelo);
				else if (modelo.MaximoVidasTier != null)
					this.MostrarCaracteristicasFuenteVida(modelo);
				else if (modelo.RecursosPorTickTier != null)
					this.MostrarCaracteristicasMina (modelo);
				else
					zaltanix.util.DebugExtra.ASSERT (false, "El widget de caracteristicas no tiene una configuracion para este tipo de edificio");
			}
			else
			{
				switch ((AlmacenTorres.TIPO_TORRE) modelo.tipoTorre)
				{
					case AlmacenTorres.TIPO_TORRE.TORRE_FLECHAS:
					{
						this.MostrarCaracteristicasTorreProyectiles(modelo);
						break;
					}
					case AlmacenTorres.TIPO_TORRE.TORRE_MAGICA:
					{
						this.MostrarCaracteristicasTorreProyectiles(modelo);
						break;
					}
					case AlmacenTorres.TIPO_TORRE.TORRE_BOMBAS:
					{
						this.MostrarCaracteristicasTorreProyectiles(modelo);
						break;
					}
					case AlmacenTorres.TIPO_TORRE.TORRE_FARMEO:
					{
						this.MostrarCaracteristicasTorreFarmeo(modelo);
						break;
					}
					case AlmacenTorres.TIPO_TORRE.TORRE_SOLDADOS:
					{
						this.MostrarCaracteristicasTorreSoldados(modelo);
						break;
					}
					default:
					{
						zaltanix.util.DebugExtra.ASSERT (false, "El widget de caracteristicas no tiene una configuracion para el tipo de torre "+
							modelo.tipoTorre.ToString());
						break;
					}
				}	
			}
	
			// The grid is repositioned after the rows are filled or hidden, so hidden slots leave
			// no gaps. ActivarMejora doesn't make this call.
			grid.Reposition();
	
			gameObject.SetActive(true);
		}
	
		/// <summary>
		/// Desactivar los widgets de caracteristicas.
		/// </summary>
		public void Desactivar ()
		{
			this.gameObject.SetActive (false);
		}
		
		//---------------------
		//--- Accesos privados
		
		/// <summary>
		/// Mostrar las caracteristicas de la unidad indicada.
		/// </summary>
		/// <param name='mejora'>
		/// Mejora actual de la unidad.
		/// </param>
		private void MostrarCaracteristicasUnidad (MejoraModelo mejora)
		{
			int indiceCaracteristica = 0;
	
			// DAÑO
			var tituloDamage = Language.Get("GS_DAMAGE","GESTION");
			var iconoFisico   = "icono_ataque_fisico";
			string damageActual     = this.textoTorreNoConstruida;
			float damageActualMax   = AlmacenUnidades._GetFuerzaAtaqueMaxima ();
			float damageActualPorc  = 0.0f;
			float damageActualMejor = 0.0f;
			
			// ARMADURA
			var tituloArmor    = Language.Get("GS_ARMOR","GESTION");
			var iconoEscudoNeutral  = "icono_escudo_neutral";
			string armorActual     = this.textoTorreNoConstruida;
			float armorActualMax   = AlmacenUnidades._GetArmaduraMaxima ();
			float armorActualPorc  = 0.0f;
			bool  armorActualTipoFisico    = true;
			float armorActualMejor = 0.0f;
	
			
			//VIDA
			var tituloLife     = Language.Get("GS_HEALTH","GESTION");
			var iconoVida     = "icono_corazon";
			string vidaActual     = this.textoTorreNoConstruida;
			float vidaActualPorc  = 0.0f;
			float vidaActualMax   = AlmacenUnidades._GetVidaMaxima ();
			float vidaActualMejor = 0.0f;
			
			//VELOCIDAD
			var speedTitle   = Language.Get("GS_SPEED","GESTION");
			var iconoVelecidad  = "icono_velocidad";
			string speedActual     = this.textoTorreNoConstruida;
			float speedActualPorc  = 0.0f;
			float speedActualMejor = AlmacenUnidades._GetVelocidadMaxima ();
			
			// CURACION
			var tituloHealing   = "";
			var iconoCruz  = "icono_curacion";
			string healingActual     = this.textoTorreNoConstruida;
			float healingActualPorc  = 0.0f;
			int healingActualMax = AlmacenUnidades._GetCuracionMaxima ();
	
			// Resumen
			int healingActualMejor=0;
			// -1 marks "not yet read". The block at the next level checks it, so tier 0 still
			// shows the data of the level it unlocks.
			int coste=-1;
			int vidas=-1;
			int gold=-1;
				
			UnidadModelo modelo=null;
			
			// estadisticas de la unidad en su nivel actual
			if (mejora.tier > 0)
			{
				modelo = AlmacenUnidades._GetUnidad(mejora.IdDentroDeCategoria,mejora.tier);
				
				damageActualMejor = modelo.fuerzaAtaque;
				damageActual      = damageActualMejor.ToString();
				damageActualPorc  = damageActualMejor/damageActualMax;
				
				armorActualMejor  = modelo.armaduraFisica;
				armorActual      = armorActualMejor.ToString();
				armorActualPorc  = (float)armorActualMejor/(float)armorActualMax;
				
				// The icon and values switch to magic armour only when the unit has magic armour
				// and no physical armour. A unit with both keeps the neutral icon and shows
				// physical armour.
				if (modelo.armaduraFisica > 0 && modelo.armaduraMagica==0)
				{
					iconoEscudoNeutral = "icono_escudo_fisico";
				
				}else if(modelo.armaduraMagica > 0 && modelo.armaduraFisica==0)
				{
					iconoEscudoNeutral = "icono_escudo_magico";
					armorActualMejor  = modelo.armaduraMagica;
					armorActual      = armorActualMejor.ToString();
					armorActualPorc  = (float)armorActualMejor/(float)armorActualMax;
					armorActualTipoFisico = false;
				}
				
				vidaActualMejor = modelo.vidaInicial;
				vidaActual      = vidaActualMejor.ToString("0");
				vidaActualPorc  = (float)vidaActualMejor/(float)vidaActualMax;
				speedActual      = AlmacenUnidades._GetTextoVelocidad(modelo);
				// speedActualMejor holds the maximum speed, not a current value. The bar is speed
				// over maximum, e.g. 3 / 6 = 0.5.
				speedActualPorc  = modelo.Velocidad/speedActualMejor;
				
				healingActualMejor  = modelo.curacion;
				healingActual      = healingActualMejor.ToString();
				healingActualPorc  = (float) healingActualMejor/ (float)healingActualMax;
				
				coste = modelo.coste;
				vidas = modelo.consumeVidas;
				gold = modelo.recompensa;
			}
			
			// estadisticas de la unidad en su nivel siguiente
			if (mejora.TiempoSubirTier.Length > mejora.tier)
			{
				var modeloNuevo = AlmacenUnidades._GetUnidad (mejora.IdDentroDeCategoria, mejora.tier+1);
				
				// daño
				if (modelo ==null || modelo.voladora==false)
				{
					float damageMejor = modeloNuevo.fuerzaAtaque;
					float damagePorc  =  damageMejor/damageActualMax;
					string damageDiff = ( damageMejor - damageActualMejor ).ToString();
					
					MostrarCaracteristicaConProgreso (indiceCaracteristica++, tituloDamage, iconoFisico, damageActual, damageActualPorc, damageDiff, damagePorc);
			  	}

				// armadura
				if (modeloNuevo.armaduraFisica > 0 && modeloNuevo.armaduraMagica==0)
				{
					iconoEscudoNeutral = "icono_escudo_fisico";
					
				}else if(modeloNuevo.armaduraMagica > 0 && modeloNuevo.armaduraFisica==0)
				{
					iconoEscudoNeutral = "icono_escudo_magico";
					armorActualTipoFisico = false;
				}

				// The gain is the next value minus the current one. The current value is 0 at tier
				// 0, so there the gain equals the whole next value.
				float armorMejor  = (armorActualTipoFisico) ? modeloNuevo.armaduraFisica : modeloNuevo.armaduraMagica;
				float armorPorc  = armorMejor/armorActualMax;
				
				string armorDiff = ( armorMejor - armorActualMejor ).ToString();
				MostrarCaracteristicaConProgreso (indiceCaracteristica++, tituloArmor, iconoEscudoNeutral, armorActual, armorActualPorc, armorDiff, armorPorc);
				
				//  Vida
				float vidaMejor  = modeloNuevo.vidaInicial;
				float vidaPorc   = vidaMejor/vidaActualMax;
					
				string vidaDif = ( vidaMejor - vidaActualMejor ).ToString("0");
				MostrarCaracteristicaConProgreso (indiceCaracteristica++, tituloLife, iconoVida, vidaActual, vidaActualPorc, vidaDif, vidaPorc);
				
				// Velocidad
				float speedPorc = modeloNuevo.Velocidad/speedActualMejor;
				
				// Speed shows its next-level value only when the unit is not yet unlocked. For any
				// later level, only the current speed is shown, with no gain.
				if (mejora.tier == 0)
				{													
					MostrarCaracteristicaConProgreso (indiceCaracteristica++, speedTitle, iconoVelecidad, speedActual,speedActualPorc, AlmacenUnidades._GetTextoVelocidad(modeloNuevo),speedPorc);
		
				}else
				{
					MostrarCaracteristicaConProgresoFinal (indiceCaracteristica++, speedTitle, iconoVelecidad, speedActual,speedActualPorc);
				}
				
				float healingMejor = modeloNuevo.curacion;
				string healingDif = ( healingMejor - healingActualMejor ).ToString();
				float healingPorc  =  healingMejor/healingActualMax;
				Debug.Log("valorCuracionActual: "+healingActualMejor+", valorCuracionNuevo: "+healingMejor);
				// The healing row appears only when the current or the next healing is positive.
				// Units that never heal get no row and use one slot less.
				if (healingActualMejor>0 || healingMejor > 0)
				{
					MostrarCaracteristicaConProgreso (indiceCaracteristica++, tituloHealing, iconoCruz, healingActual, healingActualPorc, healingDif, healingPorc);
		 		}
		 		
		 		// The label shows the next level number, which is NivelMejora + 1.
		 		this.tierSiguiente.text = string.Format(Language.Get("GS_LEVEL","GESTION"),(mejora.NivelMejora+1) );
		    	tierSiguiente.cachedGameObject.SetActive(true);

				// A cost still at -1 means there was no current-level model (tier 0). Cost, lives
				// and reward are then taken from the next level.
				if (coste < 0)
				{
					coste = modeloNuevo.coste;
					vidas = modeloNuevo.consumeVidas;
					gold = modeloNuevo.recompensa;
			    }
			}
			else
			{
				if (modelo.voladora==false)
				{
					MostrarCaracteristicaConProgresoFinal (indiceCaracteristica++, tituloDamage, iconoFisico, damageActual,damageActualPorc);
				}
				MostrarCaracteristicaConProgresoFinal (indiceCaracteristica++, tituloArmor, iconoEscudoNeutral, armorActual, armorActualPorc);
				MostrarCaracteristicaConProgresoFinal (indiceCaracteristica++, tituloLife, iconoVida, vidaActual, vidaActualPorc);
				MostrarCaracteristicaConProgresoFinal (indiceCaracteristica++, speedTitle, iconoVelecidad, speedActual,speedActualPorc);
				if(healingActualMejor > 0)
				{
					MostrarCaracteristicaConProgresoFinal (indiceCaracteristica++, tituloHealing, iconoCruz, healingActual,healingActualPorc);
			    }
			    
			    // At the last level the next-level label is hidden, since no gain is shown.
			    this.tierSiguiente.cachedGameObject.SetActive(false);
			}
			
			// Slots not filled in this call are hidden, so rows left from an earlier selection
			// don't show. caracteristicas must hold at least as many slots as the largest number
			// of rows filled here, which is five for a unit.
			for (int i=indiceCaracteristica; i<this.caracteristicas.Length; i++)
			{
			    caracteristicas[i].Desactivar();
		    }

			this.textoCoste.text = string.Format(Language.Get("GS_UNIT_COST","GESTION"),coste);
			
			this.textoCantidadVidas.text = vidas.ToString();
			this.textoCantidadFavorDivino.text = "+"+gold;
		}
		
		/// <summary>
		/// Mostrar las caracteristicas de la mina indicada.
		/// </summary>
		/// <param name='edificio'>
		/// Edificio mina cuyas caracteristicas hay que mostrar.
		/// </param>
		private void MostrarCaracteristicasMina (EdificioModelo edificio)
		{
			int indiceCaracteristica=0;

			// PRDUCCION
			var tituloProduccion = Language.Get("GS_PRODUCTION","GESTION");
			
			// tipo de produccion
			var iconoProduccion = (edificio.TipoMina== EdificioModelo.Mina.MONEDAS)? "icono_moneda" :"icono_piedra";
			string produccionActual     = this.textoTorreNoConstruida;
			// The bar maximum is the value of the last tier, so the highest level fills the bar.
			// For example, a per-tick value of 2 with a last-tier value of 8 gives 0.25.
			float produccionActualMax   = edificio.RecursosPorTickTier[edificio.RecursosPorTickTier.Length-1];
			float produccionActualPorc  = 0.0f;
			float produccionMejor       = 0.0f;
			
			// ALMACEN
			var tituloAlmacen = Language.Get("GS_CAPACITY","GESTION");

			// Tipo de almacen
			var iconoAlmacen = (edificio.TipoMina== EdificioModelo.Mina.MONEDAS)? "icono_almacen_monedas" :"icono_almacen_piedras";
			string almacenActual     = this.textoTorreNoConstruida;
			// The capacity bar is scaled against the capacity of the last tier.
			int almacenActualMax   = edificio.MaximoRecursosPorObtenerTier[edificio.MaximoRecursosPorObtenerTier.Length - 1];
			float almacenActualPorc  = 0.0f;
			int almacenMejor       = 0;
			
			
			// MEJORA EN CURSO
			if (edificio.tier > 0)
			{
				// PRODUCCION
				produccionMejor = edificio.RecursosPorTickTier[edificio.tier];
				// The per-tick value is multiplied by 3600 and cut to an int. For example, 0.5
				// gives 1800.
				produccionActual      = ((int)(produccionMejor*3600)).ToString();
				produccionActualPorc  = produccionMejor/produccionActualMax;
				
				// ALMACEN
				almacenMejor = edificio.MaximoRecursosPorObtenerTier[edificio.tier];
				almacenActual      = almacenMejor.ToString();
				almacenActualPorc  = (float)almacenMejor/(float)almacenActualMax; 
			}
			
			// MEJORA TRAS LA EN CURSO
			if (edificio.TiempoSubirTier.Length > edificio.tier)
			{
				// PRODUCCION
				float produccionNueva = edificio.RecursosPorTickTier[edificio.tier + 1];
				float produccionDiff  = produccionNueva - produccionMejor;
				// The gain is converted with the same 3600 factor as the current value, so both
				// numbers use the same unit.
				string produccionDiffTexto = ((int)(produccionDiff*3600)).ToString();
				float produccionNuevaPorc  = produccionNueva/produccionActualMax;
				
				// ALMACEN
				int almacenNuevo  = edificio.MaximoRecursosPorObtenerTier[edificio.tier + 1];
				string almacenDiff  = (almacenNuevo - almacenMejor).ToString();
				float almacenNuevoPorc    = (float)almacenNuevo/(float)almacenActualMax;
				
				this.MostrarCaracteristicaConProgreso(indiceCaracteristica++, tituloProduccion, iconoProduccion, produccionActual, produccionActualPorc, produccionDiffTexto, produccionNuevaPorc);
				this.MostrarCaracteristicaConProgreso(indiceCaracteristica++, tituloAlmacen,   iconoAlmacen, almacenActual, almacenActualPorc, almacenDiff,  almacenNuevoPorc);
				
				this.tierSiguiente.text   = string.Format(Language.Get("GS_LEVEL","GESTION"),(edificio.NivelEdificio+1) );
			    this.tierSiguiente.cachedGameObject.SetActive(true);
			}
			else
			{
				this.MostrarCaracteristicaConProgresoFinal(indiceCaracteristica++, tituloProduccion, iconoProduccion, produccionActual, produccionActualPorc);
				this.MostrarCaracteristicaConProgresoFinal(indiceCaracteristica++, tituloAlmacen,   iconoAlmacen, almacenActual, almacenActualPorc);
				
				this.tierSiguiente.cachedGameObject.SetActive(false);
			}
			
			// Oculta el resto de caracteristicas
			for (int i=indiceCaracteristica; i<this.caracteristicas.Length; i++)
			{
			    caracteristicas[i].Desactivar();
		    }
		}
		
			/// <summary>
		/// Mostrar las caracteristicas de la fuente de vida indicada.
		/// </summary>
		/// <param name='edificio'>
		/// Edificio fuente de vida cuyas caracteristicas hay que mostrar.
		/// </param>
		private void MostrarCaracteristicasFuenteVida (EdificioModelo edificio)
		{
			int indiceCaracteristica=0;

			// PRDUCCION
			var tituloProduccion = Language.Get("GS_PRODUCTION","GESTION");

			// tipo de produccion
			var iconoProduccion   = "icono_vidas";
			string produccionActual     = this.textoTorreNoConstruida;
			// The maximum comes from the last tier, so the top level gives a full bar.
			float produccionActualMax   = edificio.RecursosPorTickTier[edificio.RecursosPorTickTier.Length - 1];
			float produccionActualPorc  = 0.0f;
			float produccionMejor       = 0.0f;

			// ALMACEN
			var tituloAlmacen = Language.Get("GS_CAPACITY","GESTION");

			// Tipo de almacen
			var iconoAlmacen     = "icono_almacen_vidas";
			string almacenActual     = this.textoTorreNoConstruida;
			int almacenActualMax   = edificio.MaximoVidasTier[edificio.MaximoVidasTier.Length - 1];
			float almacenActualPorc  = 0.0f;
			int almacenMejor       = 0;


			// MEJORA EN CURSO
			if (edificio.tier > 0)
			{
				// PRODUCCION
				produccionMejor = edificio.RecursosPorTickTier[edificio.tier];
				// Same 3600 factor as the mine, but here the text carries a " / H" suffix.
				produccionActual      = (int)((produccionMejor*3600))+" / H";
				produccionActualPorc  = produccionMejor/produccionActualMax;
			
				// ALMACEN
				almacenMejor = edificio.MaximoVidasTier[edificio.tier];
				almacenActual      = almacenMejor.ToString();
				almacenActualPorc  = (float)almacenMejor/(float)almacenActualMax; 
			}
			
			// MEJORA TRAS LA EN CURSO
			if (edificio.TiempoSubirTier.Length > edificio.tier)
			{
				// PRODUCCION
				float produccionNueva = edificio.RecursosPorTickTier[edificio.tier + 1];
				float productionDiff  = produccionNueva - produccionMejor;
				// The gain text uses the same factor and suffix as the current value.
				string productionDiffTexto = (int)((productionDiff*3600))+" / H";
				float productionNew    = produccionNueva/produccionActualMax;
				
				// ALMACEN
				int almacenNuevo  = edificio.MaximoVidasTier[edificio.tier + 1];
				string almacenDiff  = (almacenNuevo - almacenMejor).ToString();
				float almacenNuevoPorc    = (float)almacenNuevo/(float)almacenActualMax;
				
				this.MostrarCaracteristicaConProgreso(indiceCaracteristica++, tituloProduccion, iconoProduccion, produccionActual, produccionActualPorc, productionDiffTexto,  productionNew);
				this.MostrarCaracteristicaConProgreso(indiceCaracteristica++, tituloAlmacen,   iconoAlmacen, almacenActual, almacenActualPorc, almacenDiff, almacenNuevoPorc);
				
				this.tierSiguiente.text   = string.Format(Language.Get("GS_LEVEL","GESTION"),(edificio.NivelEdificio+1) );
			    this.tierSiguiente.cachedGameObject.SetActive(true);
			}
			else
			{
				this.MostrarCaracteristicaConProgresoFinal(indiceCaracteristica++, tituloProduccion, iconoProduccion, produccionActual, produccionActualPorc);
				this.MostrarCaracteristicaConProgresoFinal(indiceCaracteristica++, tituloAlmacen,   iconoAlmacen, almacenActual, almacenActualPorc);
				
				this.tierSiguiente.cachedGameObject.SetActive(false);
			}
			
			// Oculta el resto de caracteristicas
			for (int i=indiceCaracteristica; i<this.caracteristicas.Length; i++)
			{
			    caracteristicas[i].Desactivar();
		    }
		}

		/// <summary>
		/// Mostrar las caracteristicas del almacen del recurso indicado.
		/// </summary>
		/// <param name='edificio'>
		/// Edificio de tipo almacen de recursos cuyas caracteristicas hay que mostrar.
		/// </param>
		private void MostrarCaracteristicasAlmacen (EdificioModelo edificio)
		{
			int indiceCaracteristica = 0;
			
			
			// WidgetCaracteristica de ALMACEN
			var tituloAlmacen = Language.Get("GS_CAPACITY","GESTION");
			// Icono del almacen (moneda o piedra)
			var icono     = edificio.MaximoMonedaTier!=null ? "icono_almacen_monedas" : "icono_almacen_piedras";
			
			// Coin capacity takes priority; the stone array is used only when the coin array is
			// null.
			int[] maximoAlmacen = edificio.MaximoMonedaTier!=null ? edificio.MaximoMonedaTier : edificio.MaximoPiedrasTier;
			
			int almacenActualMax   = maximoAlmacen[maximoAlmacen.Length - 1];
			int almacenMejor       = 0;
			string almacenActual      = this.textoTorreNoConstruida;
			float almacenActualPorc  = 0.0f;
			
			// MEJORA EN CURSO
			if (edificio.tier > 0)
			{
				// ALMACEN
				almacenMejor = maximoAlmacen[edificio.tier];
				// This value is overwritten a few lines below with the real capacity.
				almacenActual      = this.textoTorreNoConstruida;
				almacenActualPorc  = (float)almacenMejor/(float)almacenActualMax;
				
				almacenActual = almacenMejor.ToString();
			}
			
			// MEJORA TRAS LA EN CURSO
			if (edificio.TiempoSubirTier.Length > edificio.tier)
			{
				int almacenNuevo  = maximoAlmacen[edificio.tier + 1];
				float almacenNewPorcentaje = (float)almacenNuevo/(float)almacenActualMax;
				string almacenDiff  = (almacenNuevo - almacenMejor).ToString();
				
				MostrarCaracteristicaConProgreso(indiceCaracteristica++, tituloAlmacen, icono, almacenActual, almacenActualPorc, almacenDiff, almacenNewPorcentaje);
				
				tierSiguiente.text   = string.Format(Language.Get("GS_LEVEL","GESTION"),(edificio.NivelEdificio+1) );
			    tierSiguiente.cachedGameObject.SetActive(true);
			}
			else
			{
				MostrarCaracteristicaConProgresoFinal(indiceCaracteristica++, tituloAlmacen, icono, almacenActual, almacenActualPorc);
				
				this.tierSiguiente.cachedGameObject.SetActive(false);
			}
			
			// Oculta el resto de caracteristicas
			for (int i=indiceCaracteristica; i<this.caracteristicas.Length; i++)
			{
			    this.caracteristicas[i].Desactivar();
		    }
		}
	
		/// <summary>
		/// Mostrar las caracteristicas de la torre de proyectiles indicada.
		/// </summary>
		/// <param name='edificio'>
		/// Edificio de tipo torre de proyectiles cuyas caracteristicas hay que mostrar.
		/// En concreto, de las torres de flechas, las torres magicas y las torres de bombas
		/// </param>
		private void MostrarCaracteristicasTorreProyectiles (EdificioModelo edificio)
		{
			int indiceCaracteristica=0;

			// WidgetCaracteristica de ataque
			var tituloDamage = Language.Get("GS_DAMAGE","GESTION");
			var iconoCaracteristica    = "icono_ataque_fisico";

			string damageActual           =  this.textoTorreNoConstruida;
			float damageActualMax         =  AlmacenTorres._GetAtaqueMaximo();

			float damageActualPorc        = 0.0f;
			float damageActualMejor       = 0.0f;

			// WidgetCaracteristica de velocidad
			var tituloVelocidad    = Language.Get("GS_SPEED","GESTION");
			var iconoVelocidad     = "icono_tiempo";
			string velocidadActual        =  this.textoTorreNoConstruida;
			float velocidadActualMin      =  AlmacenTorres._GetIntervaloProyectilesMinimo();
			float velocidadActualMax      =  AlmacenTorres._GetIntervaloProyectilesMaximo();
			float velocidadActualPorc     = 0.0f;
			float velocidadActualMejor    = 0.0f;

			// WidgetCaracteristica de alcance
			var tituloAlcance     = Language.Get("GS_RANGE","GESTION");
			var iconoAlcance      = "icono_radio";
			string alcanceActual         =  this.textoTorreNoConstruida;
			float alcanceActualMin       =  AlmacenTorres._GetAlcanceMinimo();
			float alcanceActualMax       =  AlmacenTorres._GetAlcanceMaximo();
			float alcanceActualPorc      = 0.0f;
			float alcanceActualMejor     = 0.0f;

			TorreModelo torreModelo = null;
			ProyectilModelo proyectilModelo = null;

			// para cada caracteristica, primero cuidamos por las actuales, luego por las nuevas y las diferencias
			// CARACTERISTICAS ACTUALES
			if (edificio.tier > 0)
			{
				torreModelo     = AlmacenTorres._GetModelo((int)edificio.tipoTorre, edificio.tier);
				// The current-level damage comes from the projectile assigned to the tower model,
				// not from the tower itself.
				proyectilModelo = AlmacenProyectiles._GetProyectil(torreModelo.tipoProyectil);

				damageActualMejor = proyectilModelo.ataque;
				damageActual      = damageActualMejor.ToString();
				damageActualPorc  = damageActualMejor/damageActualMax;

				velocidadActualMejor = torreModelo.intervaloProyectiles;
				velocidadActual      = AlmacenTorres._GetTextoLanzamiento(torreModelo);
				// The bar is inverted so that a shorter interval gives a fuller bar. With min 0.5,
				// max 2.5 and an interval of 1: 1 - (0.5 / 2) = 0.75.
				velocidadActualPorc  = 1 - ((velocidadActualMejor - velocidadActualMin)/(velocidadActualMax - velocidadActualMin));

				alcanceActualMejor = torreModelo.alcance;
				alcanceActual      = AlmacenTorres._GetTextoAlcance(torreModelo);
				// Range is normalised between the minimum and the maximum. With min 2, max 6 and a
				// range of 3: (3 - 2) / 4 = 0.25.
				alcanceActualPorc  = (alcanceActualMejor - alcanceActualMin)/(alcanceActualMax - alcanceActualMin);
			}

			// CARACTERISTICAS TRAS LA ACTUAL
			if (edificio.TiempoSubirTier.Length > edificio.tier)
			{
				TorreModelo nuevaTorreModelo         = AlmacenTorres._GetModelo((int)edificio.tipoTorre,edificio.tier + 1);
				ProyectilModelo nuevaProyectilModelo = AlmacenProyectiles._GetProyectil(nuevaTorreModelo.tipoProyectil);

				// Magica
				iconoCaracteristica = (nuevaProyectilModelo.tipoDano==ProyectilModelo.enumTipoDano.MAGICO)? "icono_ataque_magico" :"icono_ataque_fisico";

				float damageMejor     = nuevaProyectilModelo.ataque;
				string damageDiff      = ( damageMejor - damageActualMejor ).ToString();
				float damagePorc  = damageMejor/damageActualMax;

				float velocidadMejor     =  nuevaTorreModelo.intervaloProyectiles;
				float velocidadDiff      =  velocidadMejor - velocidadActualMejor;
				string velocidadNew       =  AlmacenTorres._GetTextoLanzamiento(nuevaTorreModelo);
				float velocidadPorc  =  1 - ((velocidadMejor - velocidadActualMin)/(velocidadActualMax - velocidadActualMin));
				// A row counts as improved when its bar does not shrink. Because the interval bar
				// is inverted, a shorter interval counts as better.
				bool velocidadMejorado = velocidadPorc >= velocidadActualPorc;

				float alcanceMejor     =  nuevaTorreModelo.alcance;
				string alcanceNew       =  AlmacenTorres._GetTextoAlcance(nuevaTorreModelo);
				float alcancePorc  =  (alcanceMejor - alcanceActualMin )/(alcanceActualMax - alcanceActualMin);
				Debug.Log ("(valorAlcanceNuevo - alcanceMinimo): "+(alcanceMejor - alcanceActualMin)+", (alcanceMaximo - alcanceMinimo): "+
					(alcanceActualMax - alcanceActualMin)+", alcanceMaximo: "+alcanceActualMax+", alcanceMinimo: "+alcanceActualMin+
					", valorAlcanceNuevo: "+alcanceMejor+", valorAlcanceActual: "+alcanceActualMejor);
				// An equal range also counts as improved, because the test is >=.
				bool alcanceMejorado = alcancePorc >= alcanceActualPorc;

				MostrarCaracteristicaConProgreso(indiceCaracteristica++, tituloDamage, 			iconoCaracteristica,  damageActual,    damageActualPorc, 		damageDiff,   damagePorc   );
				MostrarCaracteristicaDescriptivaNueva(indiceCaracteristica++, tituloVelocidad, 	iconoVelocidad,		  velocidadActualPorc, 		velocidadNew, velocidadPorc, velocidadMejorado);
				MostrarCaracteristicaDescriptivaNueva(indiceCaracteristica++, tituloAlcance, 	iconoAlcance,		  alcanceActualPorc,		alcanceNew,   alcancePorc,   alcanceMejorado  );

				tierSiguiente.text   = string.Format(Language.Get("GS_LEVEL","GESTION"),(edificio.NivelEdificio+1) );
			    tierSiguiente.cachedGameObject.SetActive(true);
			}
			// NO HAY MAS MEJORAS
			else
			{
				MostrarCaracteristicaConProgresoFinal(indiceCaracteristica++,    tituloDamage,    iconoCaracteristica, damageActual,    damageActualPorc);
				
				MostrarCaracteristicaDescriptivaActual(indiceCaracteristica++, tituloVelocidad, iconoVelocidad, velocidadActual,    velocidadActualPorc);
				MostrarCaracteristicaDescriptivaActual(indiceCaracteristica++, tituloAlcance,   iconoAlcance,   alcanceActual, alcanceActualPorc);

				tierSiguiente.cachedGameObject.SetActive(false);
			}
			
			for (int i=indiceCaracteristica; i<this.caracteristicas.Length; i++)
			{
			    this.caracteristicas[i].Desactivar();
		    }
		}
		
		 /// <summary>
		/// Mostrar las caracteristicas de la torre de soldados indicada.
		/// </summary>
		/// <param name='edificio'>
		/// Edificio de tipo torre de soldados cuyas caracteristicas hay que mostrar.
		/// </param>
		private void MostrarCaracteristicasTorreSoldados (EdificioModelo edificio)
		{
			int indiceCaracteristica=0;

			// WidgetCaracteristica de ataque
			var tituloDamage = Language.Get("GS_DAMAGE","GESTION");
			var iconoCaracteristica    = "icono_ataque_fisico";

			string damageActual           =  this.textoTorreNoConstruida;
			float damageActualPorc        = 0.0f;
			float damageActualMax         =  AlmacenTorres._GetFuerzaMaximaDefensor();
			float damageActualMejor       = 0.0f;

			// WidgetCaracteristica de vida
			var tituloLife     = Language.Get("GS_HEALTH","GESTION");
			var iconoVida     = "icono_corazon";
			string vidaActual     = this.textoTorreNoConstruida;
			float vidaActualPorc  = 0.0f;
			float vidaActualMax   = AlmacenTorres._GetVidaMaximaDefensor ();
			float vidaActualMejor = 0.0f;
			
			// WidgetCaracteristica de alcance
			var tituloAlcance     = Language.Get("GS_RANGE","GESTION");
			var iconoAlcance      = "icono_radio";
			string alcanceActual         =  this.textoTorreNoConstruida;
			float alcanceActualPorc      = 0.0f;
			float alcanceActualMin       =  AlmacenTorres._GetAlcanceMinimo();
			float alcanceActualMax       =  AlmacenTorres._GetAlcanceMaximo();
			float alcanceActualMejor     = 0.0f;

			TorreModelo torreModelo = null;
			DefensorModelo defensorModelo = null;

			// para cada caracteristica, primero cuidamos por las actuales, luego por las nuevas y las diferencias
			// CARACTERISTICAS ACTUALES
			if (edificio.tier > 0)
			{
				torreModelo     = AlmacenTorres._GetModelo((int)edificio.tipoTorre, edificio.tier);
				defensorModelo = AlmacenDefensores._GetDefensor(torreModelo.defensoresTipo);
				
				damageActualMejor = defensorModelo.fuerza;
				// The "#.##" format prints at most two decimals. A value of 0 prints as an empty
				// string, and so does a difference of 0.
				damageActual      = damageActualMejor.ToString("#.##");
				damageActualPorc  = damageActualMejor/damageActualMax;
				
				vidaActualMejor = defensorModelo.vidaInicial;
				vidaActual      = vidaActualMejor.ToString("#.##");
				vidaActualPorc  = vidaActualMejor/vidaActualMax;
				
				alcanceActualMejor = torreModelo.alcance;
				alcanceActual      = AlmacenTorres._GetTextoAlcance(torreModelo);
				// The range bar uses the same min/max scale as the projectile towers, so rows are
				// comparable across tower kinds.
				alcanceActualPorc  = (alcanceActualMejor - alcanceActualMin)/(alcanceActualMax - alcanceActualMin);
			}

			// CARACTERISTICAS TRAS LA ACTUAL
			if (edificio.TiempoSubirTier.Length > edificio.tier)
			{
				TorreModelo torreModeloNueva     = AlmacenTorres._GetModelo((int)edificio.tipoTorre, edificio.tier + 1);
				DefensorModelo defensorModeloNueva = AlmacenDefensores._GetDefensor(torreModeloNueva.defensoresTipo);
				
				float damageMejor = defensorModeloNueva.fuerza;
				float damagePorc  = damageMejor/damageActualMax;
				// The gain uses the same format, so a level with no change shows no number.
				string damageDiff = ( damageMejor - damageActualMejor ).ToString("#.##");
				MostrarCaracteristicaConProgreso(indiceCaracteristica++, tituloDamage,    iconoCaracteristica, damageActual,    damageActualPorc, damageDiff,  damagePorc);
				
				float vidaMejor = defensorModeloNueva.vidaInicial;
				float vidaPorc  = vidaMejor/vidaActualMax;
				string vidaDif = ( vidaMejor - vidaActualMejor ).ToString("#.##");
				MostrarCaracteristicaConProgreso(indiceCaracteristica++, tituloLife, iconoVida, vidaActual, vidaActualPorc, vidaDif, vidaPorc);

				float alcanceMejor     =  torreModeloNueva.alcance;
				string alcanceNew       =  AlmacenTorres._GetTextoAlcance(torreModeloNueva);
				float alcancePorc  =  (alcanceMejor - alcanceActualMin )/(alcanceActualMax - alcanceActualMin);
				bool alcanceMejorado = alcancePorc >= alcanceActualPorc;
				MostrarCaracteristicaDescriptivaNueva(indiceCaracteristica++, tituloAlcance, iconoAlcance,		  alcanceActualPorc, alcanceNew,   alcancePorc,   alcanceMejorado  );
				
				tierSiguiente.text   = string.Format(Language.Get("GS_LEVEL","GESTION"),(edificio.NivelEdificio+1) );
			    tierSiguiente.cachedGameObject.SetActive(true);
			}
			// NO HAY MAS MEJORAS
			else
			{
				MostrarCaracteristicaConProgresoFinal(indiceCaracteristica++,    tituloDamage,    iconoCaracteristica, damageActual,    damageActualPorc);
				MostrarCaracteristicaConProgresoFinal(indiceCaracteristica++, tituloLife, iconoVida, vidaActual, vidaActualPorc);
				MostrarCaracteristicaDescriptivaActual(indiceCaracteristica++, tituloAlcance,   iconoAlcance,   alcanceActual, alcanceActualPorc);

				tierSiguiente.cachedGameObject.SetActive(false);
			}
			
			for (int i=indiceCaracteristica; i<this.caracteristicas.Length; i++)
			{
			    this.caracteristicas[i].Desactivar();
		    }
		}
		
		/// <summary>
		/// Mostrar las caracteristicas de la torre de farmeo indicada.
		/// </summary>
		/// <param name='edificio'>
		/// Edificio de tipo torre de farmeo cuyas caracteristicas hay que mostrar.
		/// </param>
		private void MostrarCaracteristicasTorreFarmeo (EdificioModelo edificio)
		{
			int indiceCaracteristica=0;

			// WidgetCaracteristica de produccion
			var titulo = Language.Get("GS_PRODUCTION","GESTION");
			var iconoFarmeo    = "icono_poder_divino";

			string produccionActual       =  this.textoTorreNoConstruida;
			float produccionActualMax     =  AlmacenTorres._GetGeneracionRecursosMaxima();

			float produccionActualPorc    = 0.0f;
			int produccionActualMejor   = 0;
	
			// WidgetCaracteristica de periodo
			var tituloTiempos    = Language.Get("GS_PERIOD","GESTION");
			var iconoTiempos     = "icono_tiempo";
			string periodoActual          =  this.textoTorreNoConstruida;
			float periodoActualMin        =  AlmacenTorres._GetTiempoRecursosMinimo();
			float periodoActualMax        =  AlmacenTorres._GetTiempoRecursosMaximo();
			float periodoActualPorc       = 0.0f;
			float periodoActualMejor      = 0.0f;
			
			TorreModelo torreModelo = null;

			// para cada caracteristica, primero cuidamos por las actuales, luego por las nuevas y las diferencias
			// CARACTERISTICAS ACTUALES
			if (edificio.tier > 0)
			{
				torreModelo = AlmacenTorres._GetModelo((int)edificio.tipoTorre, edificio.tier);
				
				produccionActualMejor = torreModelo.generaRecursos;
				produccionActual      = produccionActualMejor.ToString();
				// Production is an int, so both operands are cast to float. Otherwise the division
				// would truncate to 0 or 1.
				produccionActualPorc  = (float)produccionActualMejor/(float)produccionActualMax;
								
				periodoActualMejor = torreModelo.tiempoRecursos;
				periodoActual      = string.Format(Language.Get("GS_PRAYER_TOWER_TIME_UNIT","GESTION"),periodoActualMejor.ToString());
				// The period bar is inverted like the launch interval, so a shorter period gives a
				// fuller bar.
				periodoActualPorc  = 1 - ((periodoActualMejor - periodoActualMin)/(periodoActualMax - periodoActualMin));

			}

			// CARACTERISTICAS TRAS LA ACTUAL
			if (edificio.TiempoSubirTier.Length > edificio.tier)
			{
				TorreModelo torreModeloNueva = AlmacenTorres._GetModelo((int)edificio.tipoTorre, edificio.tier + 1);

				int produccionMejor = torreModeloNueva.generaRecursos;
				float produccionNewPorcentaje = (float)produccionMejor/(float)produccionActualMax;
				
				string produccionDiff = (produccionMejor - produccionActualMejor).ToString();
				
				MostrarCaracteristicaConProgreso(indiceCaracteristica++, titulo, iconoFarmeo, produccionActual, produccionActualPorc, produccionDiff,  produccionNewPorcentaje);
				
				float periodoMejor     =  torreModeloNueva.tiempoRecursos;
				string periodoNew       =  string.Format(Language.Get("GS_PRAYER_TOWER_TIME_UNIT","GESTION"),periodoMejor.ToString());
				float periodoPorc  =  1 - ( ( periodoMejor - periodoActualMin ) / ( periodoActualMax - periodoActualMin ));
				// The period counts as better when its inverted bar does not shrink.
				bool periodoMejorado = periodoPorc >= periodoActualPorc;

				MostrarCaracteristicaDescriptivaNueva(indiceCaracteristica++, tituloTiempos, iconoTiempos, periodoActualPorc, periodoNew, periodoPorc, periodoMejorado);

		
				tierSiguiente.text   = string.Format(Language.Get("GS_LEVEL","GESTION"),(edificio.NivelEdificio+1) );
			    tierSiguiente.cachedGameObject.SetActive(true);
			}
			// NO HAY MAS MEJORAS
			else
			{	
				MostrarCaracteristicaConProgresoFinal(indiceCaracteristica++,    titulo,    iconoFarmeo, produccionActual,    produccionActualPorc);
				
				// At the last level the period bar is drawn full, not from periodoActualPorc.
				MostrarCaracteristicaDescriptivaActual(indiceCaracteristica++, tituloTiempos, iconoTiempos, periodoActual, 1.0f);

				tierSiguiente.cachedGameObject.SetActive(false);
			}
			
			for (int i=indiceCaracteristica; i<this.caracteristicas.Length; i++)
			{
			    caracteristicas[i].Desactivar();
		    }
		}


		/// <summary>
		/// Mostrar la caracteristica actual y su nuevo valor una vez aplicada la mejora recibida.
		/// </summary>
		/// <param name='indice'>
		/// Indice de la caracteristica.
		/// </param>
		/// <param name='nombreCaracteristica'>
		/// Nombre de la caracteristica a mustrar.
		/// </param>
		/// <param name='icono'>
		/// Spriteworld asociado a la caracteristica.
		/// </param>
		/// <param name='valorActual'>
		/// Valor actual de la caracteristica.
		/// </param>
		/// <param name='porcentajeActual'>
		/// Porcentaje de la barra con respecto a su valor maximo.
		/// </param>
		/// <param name='valorNuevo'>
		/// Valor de la caracteristica en la configuracion nueva.
		/// </param>
		/// <param name='porcentajeNuevo'>
		///Porcentaje de la barra con respecto a su valor maximo en la configuracion nueva.
		/// </param>
		private void MostrarCaracteristicaConProgreso (int indice, string nombreCaracteristica, string icono, string valorActual, float porcentajeActual, string valorNuevo, float porcentajeNuevo)
		{
			// indice must be below caracteristicas.Length, or the array access throws.
			WidgetCaracteristica caracteristica = this.caracteristicas[indice];
			caracteristica.ActivarCaracteristicaConProgreso (nombreCaracteristica, icono, valorActual, porcentajeActual, valorNuevo, porcentajeNuevo);
		}
		
		/// <summary>
		/// Mostrar la caracteristica que no tiene mejoras en progreso.
		/// </summary>
		/// <param name='indice'>
		/// Indice de la caracteristica.
		/// </param>
		/// <param name='nombreCaracteristica'>
		/// Nombre de la caracteristica a mostrar.
		/// </param>
		/// <param name='icono'>
		/// Spriteworld asociado a la caracteristica.
		/// </param>
		/// <param name='valorActual'>
		/// Valor de la caracteristica.
		/// </param>
		/// <param name='porcentajeActual'>
		/// Porcentaje de la barra con respecto a su valor maximo.
		/// </param>
		private void MostrarCaracteristicaConProgresoFinal (int indice, string nombreCaracteristica, string icono, string valorActual, float porcentajeActual)
		{
			WidgetCaracteristica caracteristica = this.caracteristicas[indice];
			// A row with no next level passes an empty new value and a new bar of 0 to the same
			// slot method.
			caracteristica.ActivarCaracteristicaConProgreso (nombreCaracteristica, icono, valorActual, porcentajeActual, string.Empty, 0);
		}
	
		/// <summary>
		/// Mostrar la caracteristica actual y su nuevo valor una vez aplicada la mejora recibida de la que
		/// solo se muestra su valor y su nombre, no una barra graduable.
		/// </summary>
		/// <param name='indice'>
		/// Indice de la caracteristica.
		/// </param>
		/// <param name='nombreCaracteristica'>
		/// Nombre de la caracteristica a mustrar.
		/// </param>
		/// <param name='icono'>
		/// Spriteworld asociado a la caracteristica.
		/// </param>
		/// <param name='porcentajeActual'>
		/// Porcentaje de la barra con respecto a su valor maximo.
		/// </param>
		/// <param name='valorNuevo'>
		/// Valor de la caracteristica en la configuracion nueva.
		/// </param>
		/// <param name='porcentajeNuevo'>
		///Porcentaje de la barra con respecto a su valor maximo en la configuracion nueva.
		/// </param>
		/// <param name='valorMejor'>
		/// Si estamos mejorando o no con esta actualizacion.
		/// </param>
		private void MostrarCaracteristicaDescriptivaNueva (int indice, string nombreCaracteristica, string icono, float porcentajeActual, string valorNuevo, float porcentajeNuevo, bool valorMejor)
		{
			WidgetCaracteristica caracteristica = this.caracteristicas[indice];
			caracteristica.ActivarCaracteristicaDescriptivaNueva (nombreCaracteristica, icono, porcentajeActual, valorNuevo, porcentajeNuevo, valorMejor);
		}
		
		/// <summary>
		/// Mostrar el valor actual de una caracteristica de la que
		/// solo se muestra su valor y su nombre, no una barra graduable.
		/// </summary>
		/// <param name='indice'>
		/// Indice de la caracteristica.
		/// </param>
		/// <param name='nombreCaracteristica'>
		/// Nombre de la caracteristica a mustrar.
		/// </param>
		/// <param name='icono'>
		/// Spriteworld asociado a la caracteristica.
		/// </param>
		/// <param name='valorActual'>
		/// Valor actual de la caracteristica.
		/// </param>
		/// <param name='porcentajeActual'>
		/// Porcentaje de la barra con respecto a su valor maximo.
		/// </param>
		private void MostrarCaracteristicaDescriptivaActual (int indice, string nombreCaracteristica, string icono, string valorActual, float porcentajeActual)
		{
			WidgetCaracteristica caracteristica = this.caracteristicas[indice];
			caracteristica.ActivarCaracteristicaDescriptivaActual (nombreCaracteristica, icono, valorActual, porcentajeActual);
		}
			
		/// <summary>
		/// Mostrar la caracteristica que no tiene mejoras en progreso.
		/// </summary>
		/// <param name='indice'>
		/// Indice de la caracteristica.
		/// </param>
		/// <param name='nombreCaracteristica'>
		/// Nombre de la caracteristica a mostrar.
		/// </param>
		/// <param name='icono'>
		/// Spriteworld asociado a la caracteristica.
		/// </param>
		/// <param name='valorActual'>
		/// Valor de la caracteristica.
		/// </param>
		private void MostrarCaracteristicaSinProgresoFinal (int indice, string nombreCaracteristica, string icono, string valorActual)
		{
			// This only forwards to MostrarCaracteristicaSimple, with the same arguments.
			this.MostrarCaracteristicaSimple (indice, nombreCaracteristica, icono, valorActual);
		}
				
		/// <summary>
		/// Mostrar la caracteristica que no tiene mejoras en progreso.
		/// </summary>
		/// <param name='indice'>
		/// Indice de la caracteristica.
		/// </param>
		/// <param name='nombreCaracteristica'>
		/// Nombre de la caracteristica a mostrar.
		/// </param>
		/// <param name='icono'>
		/// Spriteworld asociado a la caracteristica.
		/// </param>
		/// <param name='valorActual'>
		/// Valor de la caracteristica.
		/// </param>
		private void MostrarCaracteristicaSimple (int indice, string nombreCaracteristica, string icono, string valorActual)
		{
			WidgetCaracteristica caracteristica = this.caracteristicas[indice];
			caracteristica.ActivarCaracteristicaSimple (nombreCaracteristica, icono, valorActual);
		}

	}
}
