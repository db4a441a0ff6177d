/*
 * Holds one in-game notice: text, name, skin, analytics id, click callback, mode, type and an
 * immediate flag. All of them are set once by the constructor and exposed only through read-only
 * properties.
 */
namespace zaltanix.osiris {
    public class NotificacionIngame {
        /// <summary>
        /// Parameterless handler run when the notice is clicked; the notification classes pass
        /// their own methods here.
        /// </summary>
        public delegate void OnNotificationClick();

        public enum ModoNotificacion {
            GAMEPLAY,
            GESTION,
            TODO
        }

        public enum TipoNotificacion {
            FACEBOOK,
            TWITTER,
            AMIGO,
            LOGRO,
            RATEO
        }

        private string texto;
        private string nombre;
        private int skin;
        private string idAnalitica;
        private OnNotificationClick callback;
        private ModoNotificacion modo;
        private TipoNotificacion tipo;
        /// <summary>
        /// Only stored and exposed through Inmediato; nothing in this class reads it.
        /// </summary>
        private bool inmediato;

        /// <summary>
        /// Stores each argument as given, with no checks, so null text or a null callback is kept.
        /// </summary>
        public NotificacionIngame(string _texto, string _nombre, int _skin, string _idAnalitica, OnNotificationClick _callback, ModoNotificacion _modo, TipoNotificacion _tipo, bool _inmediato) {
            this.texto = _texto;
            this.nombre = _nombre;
            this.skin = _skin;
            this.idAnalitica = _idAnalitica;
            this.callback = _callback;
            this.modo = _modo;
            this.tipo = _tipo;
            this.inmediato = _inmediato;
        }

        public string Texto {
            get { return texto; }
        }

        public string Nombre {
            get { return nombre; }
        }

        public int Skin {
            get { return skin; }
        }

        public string IdAnalitica {
            get { return idAnalitica; }
        }

        public OnNotificationClick Callback {
            get { return callback; }
        }

        public ModoNotificacion Modo {
            get { return this.modo; }
        }

        public TipoNotificacion Tipo {
            get { return tipo; }
        }

        public bool Inmediato {
            get { return inmediato; }
        }
    }
}
