/*
 * Displays one characteristic row in one of five layouts. These are progress bars with current and
 * new values; text-only current plus added value; current value only; and two descriptive variants
 * that show bars with a single descriptive text. Each Activar method sets the icon and name, fills
 * its own labels, turns on its container and turns off the others, then activates the widget. The
 * progress layouts share GetTextoValorNuevo, which formats the change text, and
 * ActualizarColorProgreso, which turns the row red when the new percentage is lower than the
 * current one.
 */
using zaltanix.osiris.almacen;
using UnityEngine;

namespace zaltanix.osiris.gestion
{
    public class WidgetCaracteristica : zaltanix.util.MonoBehaviour
	{
		/// <summary>
		/// Sprite names swapped onto the two slider foregrounds by ActualizarColorProgreso.
		/// </summary>
		private const string SPRITE_BARRA_VERDE_NORMAL = "barra_verde_normal";
		private const string SPRITE_BARRA_VERDE_MEJORA = "barra_verde_mejora";
		private const string SPRITE_BARRA_ROJA_MEJORA = "barra_roja_mejora";
		
		public UISprite icono;
		
		public GameObject oCaracteristicaConProgreso;
		public UILabel textoConProgresoValorActual;
		public UILabel textoConProgresoValorNuevo;
		public UISlider progresoActual;
		public UISlider progresoNuevo;
		
		public GameObject oCaracteristicaSinProgreso;
		public UILabel textoSinProgresoValorActual;
		public UILabel textoSinProgresoValorNuevo;
		
		public GameObject oCaracteristicasSimple;
		public UILabel textoSimpleValorActual;
		
		public UILabel textoCaracteristica;
		public UILabel textoValorDescriptivoActual;
		public UILabel textoValorDescriptivoNuevo;
		
		/// <summary>
		/// Each colour pair is used as label colour (fill) and effectColor (outline).
		/// </summary>
		private Color COLOR_OUTLINE_VERDE = new Color( 51f/255f,  87f/255f,  2f/255f);
		private Color COLOR_FILL_VERDE = new Color(183f/255f, 251f/255f, 90f/255f);
		
		private Color COLOR_OUTLINE_ROJO = new Color( 91f/255f,  24f/255f, 10f/255f);
		private Color COLOR_FILL_ROJO = new Color( 254f/255f,  131f/255f, 96f/255f);

		private float escalaOriginalIcono;
		/// <summary>
		/// The new bar's depth is captured once, on the first colour update, so repeated updates
		/// restore it instead of adding 2 on top of an earlier +2.
		/// </summary>
		private bool depthOriginalInicializada;
		private int depthOriginal;

		private void SetIcono(string nombreIcono){
			if(escalaOriginalIcono <= 0f){
	        	escalaOriginalIcono = this.icono.cachedTransform.localScale.x;
			}
			
            this.icono.spriteName = nombreIcono;
            this.icono.MakePixelPerfect();
		    // SetDimensions runs after MakePixelPerfect, so every icon ends up 35x35 whatever its
		    // sprite's native size.
		    this.icono.SetDimensions(35, 35);
		}

        public void ActivarCaracteristicaConProgreso(string nombreCaracteristica, string nombreIcono, string valorActual, float porcentajeActual, string valorNuevo, float porcentajeNuevo){
			SetIcono(nombreIcono);
			this.textoCaracteristica.text = nombreCaracteristica;
			
            this.textoConProgresoValorActual.text = valorActual;
            this.progresoActual.value = porcentajeActual;
			
			this.textoConProgresoValorNuevo.text = GetTextoValorNuevo(porcentajeActual, porcentajeNuevo, valorNuevo);
			this.progresoNuevo.value = porcentajeNuevo;
			
			ActualizarColorProgreso(porcentajeActual, porcentajeNuevo);
			
			this.textoConProgresoValorActual.gameObject.SetActive (true);
			this.textoConProgresoValorNuevo.gameObject.SetActive (true);
			this.oCaracteristicaConProgreso.SetActive(true);
            this.oCaracteristicaSinProgreso.SetActive(false);
            this.oCaracteristicasSimple.SetActive(false);			
	    	this.textoValorDescriptivoActual.gameObject.SetActive(false);
            this.textoValorDescriptivoNuevo.gameObject.SetActive(false);
            this.gameObject.SetActive(true);
        }

		/// <summary>
		/// Returns empty for null, empty or "0". When the new percentage is lower, it drops the
		/// first character and prefixes "- ", so "-5" becomes "- 5". Otherwise it prefixes "+ ", so
		/// "5" becomes "+ 5".
		/// </summary>
		private string GetTextoValorNuevo(float porcentajeActual, float porcentajeNuevo, string valorNuevo) {
			string textoValorNuevo = string.Empty;
			if(!string.IsNullOrEmpty(valorNuevo) && valorNuevo!="0"){
				if(porcentajeNuevo < porcentajeActual){
					textoValorNuevo = "- " + valorNuevo.Substring(1);
				}else{
					textoValorNuevo = "+ " + valorNuevo;
				}
			}
			
			return textoValorNuevo;
		}
		
		private void ActualizarColorProgreso(float porcentajeActual, float porcentajeNuevo) {
			UISprite barraActual = this.progresoActual.foregroundWidget.GetComponent<UISprite>();
            UISprite barraNuevo = this.progresoNuevo.foregroundWidget.GetComponent<UISprite>();
            
            if(!depthOriginalInicializada) {
				depthOriginalInicializada = true;
            	depthOriginal = barraNuevo.depth;
            }
            
            // A decrease to exactly 0 is not treated as a loss and keeps the green styling. For
            // example, 0.8 to 0.5 is red, but 0.8 to 0 is green.
            if(porcentajeNuevo < porcentajeActual && porcentajeNuevo != 0f){
                barraActual.spriteName = SPRITE_BARRA_ROJA_MEJORA;
                barraNuevo.spriteName = SPRITE_BARRA_VERDE_NORMAL;
                // The higher depth makes NGUI draw the new bar above the red current bar.
                barraNuevo.depth = depthOriginal + 2;
                this.textoConProgresoValorNuevo.color = COLOR_FILL_ROJO;
                this.textoConProgresoValorNuevo.effectColor = COLOR_OUTLINE_ROJO;
            }else{
                barraActual.spriteName = SPRITE_BARRA_VERDE_NORMAL;
                barraNuevo.spriteName = SPRITE_BARRA_VERDE_MEJORA;
                barraNuevo.depth = depthOriginal;
                this.textoConProgresoValorNuevo.color = COLOR_FILL_VERDE;
                this.textoConProgresoValorNuevo.effectColor = COLOR_OUTLINE_VERDE;
            }
		}
        
        public void ActivarCaracteristicaSinProgreso(string nombreCaracteristica, string nombreIcono, string valorActual, string valorNuevo){
            SetIcono(nombreIcono);
            this.textoCaracteristica.text = nombreCaracteristica;
            
            this.textoSinProgresoValorActual.text = valorActual;
            // This layout has no percentages, so any non-zero value is shown as an increase with
            // "+ ".
            this.textoSinProgresoValorNuevo.text = (!string.IsNullOrEmpty(valorNuevo) && valorNuevo != "0") ? "+ " + valorNuevo : string.Empty;
            this.oCaracteristicaConProgreso.SetActive(false);
            this.oCaracteristicaSinProgreso.SetActive(true);
            this.oCaracteristicasSimple.SetActive(false);
	        this.textoValorDescriptivoActual.gameObject.SetActive(false);
            this.textoValorDescriptivoNuevo.gameObject.SetActive(false);
            this.gameObject.SetActive(true);
        }
		
		public void ActivarCaracteristicaSimple(string nombreCaracteristica, string nombreIcono, string valorActual){
            SetIcono(nombreIcono);
            this.textoCaracteristica.text = nombreCaracteristica;
            
            this.textoSimpleValorActual.text = valorActual;
            this.oCaracteristicaConProgreso.SetActive(false);
            this.oCaracteristicaSinProgreso.SetActive(false);
            this.oCaracteristicasSimple.SetActive(true);
	        this.textoValorDescriptivoActual.gameObject.SetActive(false);
            this.textoValorDescriptivoNuevo.gameObject.SetActive(false);
            this.gameObject.SetActive(true);
        }
		
		/// <summary>
		/// Descriptive current-value layout: the new bar is set to 0 and both numeric labels are
		/// hidden. Only the descriptive text for the current value is shown.
		/// </summary>
		public void ActivarCaracteristicaDescriptivaActual(string nombreCaracteristica, string nombreIcono, string valorActual, float porcentajeActual){
			SetIcono(nombreIcono);
			this.textoCaracteristica.text = nombreCaracteristica;
			
            this.progresoActual.value = porcentajeActual;
			this.progresoNuevo.value = 0f;
			
			this.textoConProgresoValorActual.gameObject.SetActive(false);
			this.textoConProgresoValorNuevo.gameObject.SetActive(false);
			
			// Passing 1f as the new percentage selects the green branch for any porcentajeActual
			// up to 1.
			ActualizarColorProgreso(porcentajeActual, 1f);
			
			this.oCaracteristicaConProgreso.SetActive(true);
            this.oCaracteristicaSinProgreso.SetActive(false);
            this.oCaracteristicasSimple.SetActive(false);
            
            this.textoValorDescriptivoActual.text = valorActual;
	        this.textoValorDescriptivoActual.gameObject.SetActive(true);
            this.textoValorDescriptivoNuevo.gameObject.SetActive(false);
	        this.gameObject.SetActive(true);
	    }
		
        /// <summary>
        /// Descriptive new-value layout: the bars use both percentages for colouring, but the
        /// numeric labels stay hidden. Only the descriptive new text is shown.
        /// </summary>
        public void ActivarCaracteristicaDescriptivaNueva(string nombreCaracteristica, string nombreIcono, float porcentajeActual, string valorNuevo, float porcentajeNuevo, bool valorMejor){
			SetIcono(nombreIcono);
			this.textoCaracteristica.text = nombreCaracteristica;

	        this.progresoActual.value = porcentajeActual;
			// The change text is still filled in, although the label is hidden a few steps below.
			this.textoConProgresoValorNuevo.text = GetTextoValorNuevo(porcentajeActual, porcentajeNuevo, valorNuevo);
	        this.progresoNuevo.value = porcentajeNuevo;
			this.textoConProgresoValorActual.gameObject.SetActive(false);
			this.textoConProgresoValorNuevo.gameObject.SetActive(false);
			
			ActualizarColorProgreso(porcentajeActual, porcentajeNuevo);
			
            this.oCaracteristicaConProgreso.SetActive(true);
            this.oCaracteristicaSinProgreso.SetActive(false);
            this.oCaracteristicasSimple.SetActive(false);
            
            this.textoValorDescriptivoNuevo.text = valorNuevo;
	        this.textoValorDescriptivoActual.gameObject.SetActive(false);
            this.textoValorDescriptivoNuevo.gameObject.SetActive(true);
            // The descriptive text's colour follows valorMejor alone, independently of the bar
            // colours chosen from the percentages.
            if(valorMejor) {
                this.textoValorDescriptivoNuevo.color = COLOR_FILL_VERDE;
                this.textoValorDescriptivoNuevo.effectColor = COLOR_OUTLINE_VERDE;
            } else {
                this.textoValorDescriptivoNuevo.color = COLOR_FILL_ROJO;
                this.textoValorDescriptivoNuevo.effectColor = COLOR_OUTLINE_ROJO;
            }
            this.gameObject.SetActive(true);
        }
        
        public void Desactivar(){
	        this.gameObject.SetActive(false);
        }
	}
}
