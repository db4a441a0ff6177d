using UnityEngine;
using zaltanix.osiris.estadisticas;

namespace zaltanix.osiris.gestion
{
    /// <summary>
    /// Los botones de los tier a los que se accede desde el interior de PopupLogros.
    /// </summary>
    public class BotonTierLogro : MonoBehaviour
    {
        public UILabel texto;
        public Color colorBotonNormal;
        public Color colorBotonSeleccionado;
        public TweenPosition tween;
        public GameObject oIconoNotificaciones;
        public UILabel textoNotificaciones;

        private Logro.TipoTier tier;
        private PopupLogros popupLogros;
        private bool seleccionado;

        /// <summary>
        /// Inicializa este botón de cambiar de pestaña.
        /// </summary>
        /// <param name="_tier">Tier de este botón de pestaña.</param>
        public void Activar(Logro.TipoTier _tier) {
            // Activar sets the tier and must run before RefrescarNotificaciones or Seleccionar,
            // which both depend on it.
            Debug.Log("Activar, tier: " + _tier.ToString());
            this.tier = _tier;
            // The label key is built from the enum name, so renaming a tier needs a matching
            // localisation key.
            texto.text = Language.Get("GS_ACHIEVEMENT_TIER_" + this.tier.ToString(), "GESTION");
            texto.color = colorBotonNormal;
            RefrescarNotificaciones();
        }

        public void RefrescarNotificaciones() {
            int cantidadTier = Logros.GetInstance().CalcularLogrosPorCobrarTier(this.tier);
            if (cantidadTier > 0)
            {
                textoNotificaciones.text = cantidadTier.ToString();
                oIconoNotificaciones.SetActive(true);
            }
            else
            {
                oIconoNotificaciones.SetActive(false);
            }
        }

        /// <summary>
        /// Cuando el panel seleccionado para mostrar es éste.
        /// </summary>
        public void Seleccionar() {
            Debug.Log("BotonTierLogro tier " + this.tier.ToString() + " Seleccionar");
            // Selecting a button that is already selected does nothing, so the tween does not play
            // again and the tier is not changed twice.
            if (this.seleccionado) {
                return;
            }
            this.seleccionado = true;
            this.texto.color = this.colorBotonSeleccionado;
            this.tween.PlayForward();
            // PopupLogros is found on first use, since the buttons may be set up before it exists.
            if (this.popupLogros == null) {
                this.popupLogros = GameObject.Find("PopupLogros").GetComponent<PopupLogros>();
            }
            this.popupLogros.CambiarTier(this.tier);
        }

        /// <summary>
        /// Cuando el panel seleccionado deja de ser este.
        /// </summary>
        public void Deseleccionar() {
            // Like Seleccionar, this guard keeps the reverse tween from playing when the button is
            // already deselected.
            if (!this.seleccionado) {
                return;
            }
            this.seleccionado = false;
            this.texto.color = this.colorBotonNormal;
            this.tween.PlayReverse();
        }
    }
}
