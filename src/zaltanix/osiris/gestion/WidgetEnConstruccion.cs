/*
 * Shows an upgrade in progress: a live countdown and a finish-now price that shrinks as time
 * passes, with cancel and finish actions routed to callbacks supplied by the owning popup. Activar
 * stores the price, start date, duration and callbacks, then starts the HacerCuentaAtras coroutine
 * by name so that PararCuentaAtras and Desactivar can stop it. Tutorial state gates Cancelar and
 * Terminar and can make them close the owner through the close callback.
 */
using UnityEngine;
using System.Collections;
using zaltanix.util;
using zaltanix.osiris.almacen;

namespace zaltanix.osiris.gestion
{
    public class WidgetEnConstruccion : zaltanix.util.MonoBehaviour
    {        
        //btn
        public UILabel tituloCancelar;                
        public UILabel tituloTerminar;
        
        //lbl
        public UILabel textoPrecio;
        public UILabel textoTiempoRestante;

        //callbacks
        public delegate void OnCancelar();
        /// <summary>
        /// The callbacks are replaced on each Activar and cleared in OnDestroy.
        /// </summary>
        private OnCancelar onCancelar;

        public delegate void OnTerminar();
        private OnTerminar onTerminar;

        public delegate void OnCerrar();
        private OnCerrar onCerrar;

        //calculo del tiempo restante
        private System.DateTime fechaInicioDesarrollo;
        /// <summary>
        /// Becomes seconds once multiplied by the duration bonus factor in HacerCuentaAtras.
        /// </summary>
        private float duracionDesarrollo;
        /// <summary>
        /// Price at the moment of Activar; each tick scales it by the remaining share of time.
        /// </summary>
        private int precioInicial;

        void Start ()
        {            
            tituloCancelar.text = Language.Get("GS_CANCEL", "GESTION");
            tituloTerminar.text = Language.Get("GS_FINISH", "GESTION");
        }
        
        void OnDestroy()
        {
            onCancelar = null;
            onTerminar = null;
            onCerrar = null;
        }
        
        public void ActivarEdificio (EdificioModelo modelo, OnCancelar callbackCancelar, OnTerminar callbackTerminar, OnCerrar callbackCerrar)
        {
            int precio = modelo.MonedasPremiumSubirTier[modelo.tier];
            System.DateTime fechaInicio = modelo.fechaInicioDesarrollo;
            float duracion = modelo.TiempoSubirTier[modelo.tier];
            
            // Buildings always use the long time format; ActivarMejora lets the caller choose.
            Activar(precio, fechaInicio, duracion, callbackCancelar, callbackTerminar, callbackCerrar, true);
        }

		public void ActivarMejora (MejoraModelo modelo, OnCancelar callbackCancelar, OnTerminar callbackTerminar, OnCerrar callbackCerrar, bool tiempoLargo)
        {
            int precio = modelo.MonedasPremiumSubirTier[modelo.tier];
            System.DateTime fechaInicio = modelo.fechaInicioDesarrollo;
            float duracion = modelo.TiempoSubirTier[modelo.tier];
            Activar(precio, fechaInicio, duracion, callbackCancelar, callbackTerminar, callbackCerrar, tiempoLargo);
        }

        private void Activar (int precio, System.DateTime fechaInicio, float duracion, OnCancelar callbackCancelar, OnTerminar callbackTerminar, OnCerrar callbackCerrar, bool tiempoLargo)
        {
            onCancelar = callbackCancelar;
            onTerminar = callbackTerminar;
            onCerrar = callbackCerrar;
            
            precioInicial = precio;
            ActualizarTextoPrecio(precioInicial);
            
            fechaInicioDesarrollo = fechaInicio;
            duracionDesarrollo = duracion;
            
            gameObject.SetActive(true);
            
            // SetActive(true) does not help when a parent is inactive, and Unity cannot start a
            // coroutine then, so the case is reported to analytics and no countdown runs.
            if (!gameObject.activeInHierarchy)
            {
                AnalyticsApi.GetInstance().RegistrarError("Corutina HacerCuentaAtras de WidgetEnConstruccion iniciada en game object inactivo, popup=" + transform.parent.name);
            }
            else
            {
                // Starting the coroutine by string name is what lets
                // StopCoroutine("HacerCuentaAtras") stop it.
                StartCoroutine("HacerCuentaAtras", tiempoLargo);
            }
        }
        
        public void PararCuentaAtras ()
        {
            StopCoroutine("HacerCuentaAtras");
        }
        
        public void Desactivar ()
        {
            if (TutorialControlador.Instance != null 
                && TutorialControlador.Instance.EstaMostrandose
                && gameObject.activeSelf)
            {
                // In the tutorial, hiding an active widget while paying or closing is allowed
                // advances the tutorial and closes the owning popup.
                if (TutorialControlador.Instance.BotonPagarHabilitado || TutorialControlador.Instance.BotonCerrarHabilitado)
                {
                    TutorialControlador.Instance.Continuar();
                    if (onCerrar != null) { onCerrar();}   
                }
            }
          
            StopCoroutine("HacerCuentaAtras");
            
            gameObject.SetActive(false);
        }
        
        private void ActualizarTextoPrecio (int precio)
        {
            textoPrecio.text = MiscExtra.CalcularPrecioConPuntos(precio);
        }
        
        IEnumerator HacerCuentaAtras (bool tiempoLargo)
        {
            // The end date is the start date plus duration times the bonus factor, truncated to
            // whole seconds; 600 with a factor of 0.9 ends 540 seconds after the start.
            System.DateTime fechaFinDesarrollo = fechaInicioDesarrollo.AddSeconds((int)(duracionDesarrollo * GeneralConfig.GetFactorBonusDuracionMejora()));
            
            // The loop ends once the current time passes the end date, and the last text written
            // stays on screen.
            while (GameConfig.GetFechaActual() <= fechaFinDesarrollo)
            {
                System.DateTime fechaActual = GameConfig.GetFechaActual();
                System.TimeSpan tiempoTranscurrido = fechaActual.Subtract(fechaInicioDesarrollo);
                System.TimeSpan tiempoRestante = fechaFinDesarrollo.Subtract(fechaActual);
                
                textoTiempoRestante.text = (tiempoLargo) ? MiscExtra.CalcularTextoTiempoRestanteLargo(tiempoRestante) : MiscExtra.CalcularTextoTiempoRestanteCorto(tiempoRestante);                    
                
                float porcentajeRestante = MathExtra.PorcentajeTiempoRestante(fechaInicioDesarrollo, fechaFinDesarrollo, GameConfig.GetFechaActual());                    
                // The cost is rounded up, so any remaining fraction of a positive price costs at
                // least 1; 23.4 becomes 24.
                int costeFinal = Mathf.CeilToInt(precioInicial * porcentajeRestante);
                
                ActualizarTextoPrecio(costeFinal);

                yield return new WaitForSeconds(1.0f);

                //Actualizamos los valores por si ha habido una modificacion en el servidor (pero sin corrupcion del reloj)
                fechaFinDesarrollo = fechaInicioDesarrollo.AddSeconds((int)(duracionDesarrollo * GeneralConfig.GetFactorBonusDuracionMejora()));
            }
        }
        
        private void Cancelar ()
        {
            Debug.Log("Cancelar");
            
            // Cancelling is ignored entirely while the tutorial is showing.
            if (TutorialControlador.Instance != null && TutorialControlador.Instance.EstaMostrandose)
            {
                return;
            }
            
            if (onCancelar != null) { onCancelar();}            
        }
        
        private void Terminar ()
        {
            Debug.Log("Terminar");            
           
            // In the tutorial, finishing is allowed only when the pay button is enabled, and the
            // tutorial advances before the callback runs.
            if (TutorialControlador.Instance != null && TutorialControlador.Instance.EstaMostrandose)
            {
                
                if (TutorialControlador.Instance.BotonPagarHabilitado)                
                {                    
                    TutorialControlador.Instance.Continuar();
                }
                else
                {
                    return;
                }
            }

            if (onTerminar != null) { onTerminar(); } 
            
            // After paying during the tutorial, the owning popup is also closed.
            if (TutorialControlador.Instance != null && TutorialControlador.Instance.EstaMostrandose && onCerrar != null) {onCerrar();}  
        }
    }   
}
