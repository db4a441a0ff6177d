/*
 * Sends upgrade requests for a mejora to the server and gives immediate local feedback. Each
 * public method starts a coroutine that builds a PeticionMejora, applies the matching change to
 * the local model through MejoraControlador, and then waits on WaitEjecucion. If the request
 * fails, it plays the error sound and restarts the scene through InicializacionGestion. On
 * success, it adds a line to the front of the TextoDebugPeticion label and creates or cancels the
 * upgrade's reminder. Access goes through the static Instancia, which an instance claims in Awake
 * or OnEnable when it is empty and releases when disabled or destroyed.
 */
using System.Collections;
using UnityEngine;
using zaltanix.osiris.almacen;
using zaltanix.util;


namespace zaltanix.osiris.gestion
{

	public class GestionPeticionesMejora : UnityEngine.MonoBehaviour
	{
		/// <summary>
		/// An instance claims this only when it is empty, and only the holder releases it, so
		/// re-enabling the holder after a disable restores it.
		/// </summary>
		static GestionPeticionesMejora instancia;
		
		public static GestionPeticionesMejora Instancia
		{
			get
			{
				return instancia;
			}
		}
		void Awake()
		{
			if(instancia == null){
				instancia = this;
			}
		}
		
		void OnEnable()
		{
			if(instancia == null){
				instancia = this;
			}
		}
		
		void OnDisable()
		{
			if(instancia == this){
				instancia = null;
			}
		}
		
		void OnDestroy()
		{
			if(instancia == this){
				instancia = null;
			}
		}
		
		public void IniciarSubidaTierMejora(int id, EdificioControlador edificio)
		{
			StartCoroutine(PeticionIniciarSubidaTierMejora(id, edificio));
		}
		IEnumerator PeticionIniciarSubidaTierMejora(int id, EdificioControlador edificio)
		{
			// The request, including AlmacenMejoras._GetPeticionMejoraTipo(id), is evaluated
			// before the local change below is applied.
			PeticionMejora peticionMejora = new PeticionMejora(PETICION_MEJORA_ACCION.UPGRADE, id, AlmacenMejoras._GetPeticionMejoraTipo(id), false);
			
			// feedback inmediato
			MejoraModelo modelo = AlmacenMejoras._GetMejora(id);
			MejoraControlador.IniciarSubidaTierSinPeticion(modelo, edificio);

			yield return StartCoroutine(peticionMejora.WaitEjecucion());
			
			if(!(peticionMejora.resultadoOk))
			{
				Debug.Log ("Fallo en el envio de la peticion para iniciar la subida de tier de la mejora");
				AudioCollection._instance.Play("gui_error");
				// The local model was already changed before the wait, so on failure the scene is
				// restarted instead of the change being undone here.
				InicializacionGestion.GetInstance().ReiniciarEscena();
				yield break;
			}
				
			// GameObject.Find returns null when no active object has this name, which would throw
			// here after the request had already succeeded. The new line goes in front of the
			// existing text.
			UILabel textoDebugPeticion = GameObject.Find("TextoDebugPeticion").GetComponent<UILabel>();
            textoDebugPeticion.text = "UPGRADE mejora "+modelo.Id+" debugServer: "+peticionMejora.debugServer + textoDebugPeticion.text;
			
			MejoraControlador.CrearRecordatorio(modelo);
		}
		
		
		
		public void CancelarSubidaTierMejora(int id, EdificioControlador edificio)
		{
			StartCoroutine(PeticionCancelarSubidaTierMejora(id, edificio));
		}
		IEnumerator PeticionCancelarSubidaTierMejora(int id, EdificioControlador edificio)
		{
			PeticionMejora peticionMejora = new PeticionMejora(PETICION_MEJORA_ACCION.CANCEL_UPGRADE, id, AlmacenMejoras._GetPeticionMejoraTipo(id), false);
			
			// feedback inmediato
			MejoraModelo modelo = AlmacenMejoras._GetMejora(id);
			MejoraControlador.CancelarSubidaTierSinPeticion(modelo, edificio);
			
			yield return StartCoroutine(peticionMejora.WaitEjecucion());
			
			if(!(peticionMejora.resultadoOk))
			{
				Debug.Log ("Fallo en el envio de la peticion para iniciar la subida de tier de la mejora");
				AudioCollection._instance.Play("gui_error");
				InicializacionGestion.GetInstance().ReiniciarEscena();
				yield break;
			}
			
			UILabel textoDebugPeticion = GameObject.Find("TextoDebugPeticion").GetComponent<UILabel>();
            textoDebugPeticion.text = "CANCEL_UPGRADE mejora "+modelo.Id+" debugServer: "+peticionMejora.debugServer + textoDebugPeticion.text;
			
			MejoraControlador.CancelarRecordatorio(modelo);
		}
		
		public void SubirTierMejora(int id)
		{
			// Esta peticion se hace automatica dentro de popupmejora
			StartCoroutine("PeticionSubirTierMejora", id);
		} 
		/// <summary>
		/// Started by name, unlike the other three requests, but with the same immediate local
		/// update and failure handling. On success it cancels the mejora's reminder.
		/// </summary>
		IEnumerator PeticionSubirTierMejora(int id)
		{
			PeticionMejora peticionMejora = new PeticionMejora(PETICION_MEJORA_ACCION.FINISH_UPGRADE, id, AlmacenMejoras._GetPeticionMejoraTipo(id), false);
			
			// feedback inmediato
			MejoraModelo modelo = AlmacenMejoras._GetMejora(id);
			MejoraControlador.SubirTierSinPeticion(modelo);
			
			yield return StartCoroutine(peticionMejora.WaitEjecucion());
			
			if(!(peticionMejora.resultadoOk))
			{
				Debug.Log ("Fallo en el envio de la peticion para iniciar la subida de tier de la mejora");
				AudioCollection._instance.Play("gui_error");
				InicializacionGestion.GetInstance().ReiniciarEscena();
				yield break;
			}
			
			UILabel textoDebugPeticion = GameObject.Find("TextoDebugPeticion").GetComponent<UILabel>();
            textoDebugPeticion.text = "FINISH_UPGRADE mejora "+modelo.Id+" debugServer: "+peticionMejora.debugServer + textoDebugPeticion.text;
			
			MejoraControlador.CancelarRecordatorio(modelo);
		}
		
		public void PagarMejora(int id, EdificioControlador edificio)
		{
			StartCoroutine(PeticionPagarMejora(id, edificio));
		}
		IEnumerator PeticionPagarMejora(int id, EdificioControlador edificio)
		{
			// Pagar con puntos premium
			MejoraModelo modelo = AlmacenMejoras._GetMejora(id);
			// Read before PagarSinPeticion runs, so any change that call makes to the model does
			// not affect which action is sent or which debug text is written. The action is
			// ACEL_UPGRADE while the mejora is in development and FINISH_UPGRADE otherwise.
			bool enDesarrollo = modelo.EnDesarrollo;
			int costeFinal = modelo.MonedasPremiumSubirTier[modelo.tier];
			
			PETICION_MEJORA_ACCION peticionAccion = (enDesarrollo ? PETICION_MEJORA_ACCION.ACEL_UPGRADE : PETICION_MEJORA_ACCION.FINISH_UPGRADE);
			PeticionMejora peticionMejora = new PeticionMejora(peticionAccion, id, AlmacenMejoras._GetPeticionMejoraTipo(id), false);
			
			// feedback inmediato
			MejoraControlador.PagarSinPeticion(modelo, edificio);
			
			yield return StartCoroutine(peticionMejora.WaitEjecucion());
			
			if(!(peticionMejora.resultadoOk))
			{
				Debug.Log ("Fallo en el envio de la peticion para iniciar la subida de tier de la mejora");
				AudioCollection._instance.Play("gui_error");
				InicializacionGestion.GetInstance().ReiniciarEscena();
				yield break;
			}
			
			UILabel textoDebugPeticion = GameObject.Find("TextoDebugPeticion").GetComponent<UILabel>();
			
			if(enDesarrollo){
            	textoDebugPeticion.text = "ACEL_UPGRADE mejora "+modelo.Id+" debugServer: "+peticionMejora.debugServer + textoDebugPeticion.text;
			}else{
				textoDebugPeticion.text = "FINISH_UPGRADE con moneda premium mejora "+modelo.Id+" debugServer: "+peticionMejora.debugServer + textoDebugPeticion.text;
			}
			
			MejoraControlador.CancelarRecordatorio(modelo);
		}
		
	}
}
