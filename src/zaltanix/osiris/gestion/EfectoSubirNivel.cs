/*
 * Plays a level-up overlay: the level number is shown, six embers are swung from fixed starting
 * angles back to the poses they were given in the scene, and a sound is played. Start records
 * those scene poses as target angles and hides the overlay. Activar shows the panel, blocks clicks
 * and starts the Animar coroutine. Animar moves the embers in three staggered pairs and then snaps
 * them onto their targets. OnAnimacionAcabada hides everything again.
 */
using System.Collections;
using System.Collections.Generic;
using zaltanix.util;
using UnityEngine;


namespace zaltanix.osiris.gestion
{
    public class EfectoSubirNivel : zaltanix.util.MonoBehaviour
    {
        public Transform ascuaArribaIzquierda;
        public Transform ascuaArribaDerecha;
        public Transform ascuaCentroIzquierda;
        public Transform ascuaCentroDerecha;
        public Transform ascuaAbajoIzquierda;
        public Transform ascuaAbajoDerecha;
        public float segundosRotacionAscua;
        public float segundosRetardoEntreAscuas;
        public UILabel textoNivel;
        public UILabel textoExplicacion;
        public GameObject oContenedor;
        public GameObject oBloqueoClicks;
        public UIPlayTween playTween;
        
        /// <summary>
        /// Hard-coded start angles in degrees around Z. Left and right members of each pair mirror
        /// each other around 180 (200/160, 215/145, 230/130).
        /// </summary>
        private float anguloInicialAscuaArribaIzquierda = 200f;
        private float anguloInicialAscuaArribaDerecha = 160f;
        private float anguloInicialAscuaCentroIzquierda = 215f;
        private float anguloInicialAscuaCentroDerecha = 145f;
        private float anguloInicialAscuaAbajoIzquierda = 230f;
        private float anguloInicialAscuaAbajoDerecha = 130f;
        
        /// <summary>
        /// Target angles, read in Start from the rotation each ember has in the scene. They are
        /// used to compute the rotation speeds and to place the embers exactly at the end.
        /// </summary>
        private float anguloFinalAscuaArribaIzquierda;
        private float anguloFinalAscuaArribaDerecha;
        private float anguloFinalAscuaCentroIzquierda;
        private float anguloFinalAscuaCentroDerecha;
        private float anguloFinalAscuaAbajoIzquierda;
        private float anguloFinalAscuaAbajoDerecha;
        
        private bool estaMostrandose;
        private UIPanel panel;
        private bool inicializado;
        
        public bool EstaMostrandose { get { return estaMostrandose; } }
        
        /// <summary>
        /// Guarded by inicializado because Activar may call Start before Unity does. Without the
        /// guard, Unity's later call would hide the overlay while it is showing, and would re-read
        /// target angles from embers that are already rotated.
        /// </summary>
        private void Start ()
        {
            if (inicializado) return;
            
            inicializado = true;
            
            textoExplicacion.text = Language.Get("GS_LEVEL_UP_EFFECT_EXPLANATION", "GESTION");
            
            // Only the Z Euler angle is kept, in Unity's 0–360 range. OcultarAscuas and
            // MostrarAscuas rebuild rotations around Z alone.
            anguloFinalAscuaArribaIzquierda = ascuaArribaIzquierda.localRotation.eulerAngles.z;
			anguloFinalAscuaArribaDerecha = ascuaArribaDerecha.localRotation.eulerAngles.z;
			anguloFinalAscuaCentroIzquierda = ascuaCentroIzquierda.localRotation.eulerAngles.z;
			anguloFinalAscuaCentroDerecha = ascuaCentroDerecha.localRotation.eulerAngles.z;
			anguloFinalAscuaAbajoIzquierda = ascuaAbajoIzquierda.localRotation.eulerAngles.z;
			anguloFinalAscuaAbajoDerecha = ascuaAbajoDerecha.localRotation.eulerAngles.z;
			
			panel = GetComponent<UIPanel>();
			panel.enabled = false;
            oContenedor.SetActive(false);
        }

        /// <summary>
        /// Can be called before Unity has run Start on this object, so it initialises on demand
        /// first.
        /// </summary>
        public void Activar (int nivel)
        {
            if (!inicializado)
                Start();
            
            
            estaMostrandose = true;
            panel.enabled = true;
            oBloqueoClicks.SetActive(true);
			oContenedor.SetActive(true);
			textoNivel.text = nivel.ToString();
			// Started by name, so it can also be stopped by the same string.
			StartCoroutine("Animar");
        }
        
        /// <summary>
        /// Places every ember at its start angle. Animar calls this first so each run begins from
        /// the same pose, even after a previous run.
        /// </summary>
        private void OcultarAscuas ()
        {
            ascuaArribaIzquierda.localRotation = Quaternion.Euler(0f, 0f, this.anguloInicialAscuaArribaIzquierda);
			ascuaArribaDerecha.localRotation = Quaternion.Euler(0f, 0f, this.anguloInicialAscuaArribaDerecha);
			ascuaCentroIzquierda.localRotation = Quaternion.Euler(0f, 0f, this.anguloInicialAscuaCentroIzquierda);
			ascuaCentroDerecha.localRotation = Quaternion.Euler(0f, 0f, this.anguloInicialAscuaCentroDerecha);
			ascuaAbajoIzquierda.localRotation = Quaternion.Euler(0f, 0f, this.anguloInicialAscuaAbajoIzquierda);
			ascuaAbajoDerecha.localRotation = Quaternion.Euler(0f, 0f, this.anguloInicialAscuaAbajoDerecha);
        }
        
        /// <summary>
        /// Snaps every ember to its recorded target. Rotating by speed × deltaTime across frames
        /// does not land exactly on the target, so this removes the remaining error.
        /// </summary>
        private void MostrarAscuas ()
        {
            ascuaArribaIzquierda.localRotation = Quaternion.Euler(0f, 0f, this.anguloFinalAscuaArribaIzquierda);
			ascuaArribaDerecha.localRotation = Quaternion.Euler(0f, 0f, this.anguloFinalAscuaArribaDerecha);
			ascuaCentroIzquierda.localRotation = Quaternion.Euler(0f, 0f, this.anguloFinalAscuaCentroIzquierda);
			ascuaCentroDerecha.localRotation = Quaternion.Euler(0f, 0f, this.anguloFinalAscuaCentroDerecha);
			ascuaAbajoIzquierda.localRotation = Quaternion.Euler(0f, 0f, this.anguloFinalAscuaAbajoIzquierda);
			ascuaAbajoDerecha.localRotation = Quaternion.Euler(0f, 0f, this.anguloFinalAscuaAbajoDerecha);
            
            ToggleAscuas(true);
        }
        
        private void ToggleAscuas (bool enable)
        {
            ascuaArribaIzquierda.gameObject.SetActive(enable);
			ascuaArribaDerecha.gameObject.SetActive(enable);
			ascuaCentroIzquierda.gameObject.SetActive(enable);
			ascuaCentroDerecha.gameObject.SetActive(enable);
			ascuaAbajoIzquierda.gameObject.SetActive(enable);
			ascuaAbajoDerecha.gameObject.SetActive(enable);
        }
        
        private IEnumerator Animar ()
        {
            OcultarAscuas();
            ToggleAscuas(true);
            playTween.Play(true);
			
			yield return new WaitForSeconds(0.2f);
			
			AudioCollection._instance.Play("level_up");
			
			float tiempoTranscurrido = 0f;
			// Pairs start one delay apart and each rotates for segundosRotacionAscua. For example,
			// a delay of 0.2 and a rotation time of 1 give a total of 1.4 s: top pair 0–1, middle
			// pair 0.2–1.2, bottom pair 0.4–1.4.
			float tiempoTotal = this.segundosRetardoEntreAscuas * 2f + this.segundosRotacionAscua;
			// Speed is derived from the right ember of each pair and reused mirrored for the left
			// one. For example, a target of 100 against a start of 160 gives (360 − 60) /
			// segundosRotacionAscua degrees per second for the top pair. The bottom pair uses the
			// plain difference without subtracting from 360.
			float velocidadRotacionAscuaArriba = (360f - Mathf.Abs(this.anguloFinalAscuaArribaDerecha - this.anguloInicialAscuaArribaDerecha)) / this.segundosRotacionAscua;
			float velocidadRotacionAscuaCentro = (360f - Mathf.Abs(this.anguloFinalAscuaCentroDerecha - this.anguloInicialAscuaCentroDerecha)) / this.segundosRotacionAscua;
			float velocidadRotacionAscuaAbajo = Mathf.Abs(this.anguloFinalAscuaAbajoDerecha - this.anguloInicialAscuaAbajoDerecha) / this.segundosRotacionAscua;
			
			
            while (tiempoTranscurrido < tiempoTotal)
            {
                if (tiempoTranscurrido < this.segundosRotacionAscua)
                {
                    // Left embers turn around −Z and right embers around +Z, so each pair moves
                    // symmetrically.
                    ascuaArribaIzquierda.Rotate(Vector3.back * velocidadRotacionAscuaArriba * Time.deltaTime);
                    ascuaArribaDerecha.Rotate(Vector3.forward * velocidadRotacionAscuaArriba * Time.deltaTime);
                }        
                if (tiempoTranscurrido >= this.segundosRetardoEntreAscuas && tiempoTranscurrido < this.segundosRetardoEntreAscuas + this.segundosRotacionAscua)
                {
                    ascuaCentroIzquierda.Rotate(Vector3.back * velocidadRotacionAscuaCentro * Time.deltaTime);
                    ascuaCentroDerecha.Rotate(Vector3.forward * velocidadRotacionAscuaCentro * Time.deltaTime);
                }  
                // This window has no upper bound of its own. The loop limit tiempoTotal ends it
                // after segundosRotacionAscua seconds.
                if (tiempoTranscurrido >= this.segundosRetardoEntreAscuas * 2f)
                {
                    ascuaAbajoIzquierda.Rotate(Vector3.back * velocidadRotacionAscuaAbajo * Time.deltaTime);
                    ascuaAbajoDerecha.Rotate(Vector3.forward * velocidadRotacionAscuaAbajo * Time.deltaTime);
                }
                
                tiempoTranscurrido+= Time.deltaTime;
                yield return null;
            }
            
            MostrarAscuas();
        }
        
        /// <summary>
        /// Undoes everything Activar enabled, so the overlay disappears and clicks pass through
        /// again.
        /// </summary>
        public void OnAnimacionAcabada ()
        {
            estaMostrandose = false;
            panel.enabled = false;
            oBloqueoClicks.SetActive(false);
            oContenedor.SetActive(false);
        }
    }
}
