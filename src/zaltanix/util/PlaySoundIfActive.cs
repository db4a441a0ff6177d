using UnityEngine;
using zaltanix.osiris;
using zaltanix.osiris.almacen;

namespace zaltanix.util
{
    /// <summary>
    /// Element to control music and controlar si sólo sonará si el usuario lo ha activado dentro del juego
    /// </summary>
    public class PlaySoundIfActive : MonoBehaviour
    {
        /// <summary>
        /// Define si queremos inciar el sonido al arrancar
        /// y no tenerlo que hacer a mano
        /// </summary>
        public bool playOnAwake = true;

        /// <summary>
        /// With playOnAwake false, nothing plays until Play is called by hand.
        /// </summary>
        void Start()
        {
            if (playOnAwake)
            {
                Play();
            }
        }

        /// <summary>
        /// Comprueba si este sonido está activado y lo reproduce
        /// </summary>
        public void Play()
        {
            // The setting is read at the moment of the call, so a sound skipped here does not
            // start later if music is enabled afterwards.
            if (GeneralConfig.MusicaHabilitada)
            {
                audio.Play();
            }
        }

    }
}
