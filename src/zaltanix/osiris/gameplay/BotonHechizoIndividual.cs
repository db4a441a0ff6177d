/*
 * Spell button with an optional two-step confirmation. A click within 0.3 s of the previous one is
 * ignored unless the button already shows the confirm sprite, and a locked spell only plays an
 * error sound. With doubleCheck on, the first click switches to the confirm sprite and shows the
 * spell description through the shared BotonHechizos controller, and the next click casts. Casting
 * calls the controller method for the spell, then RestableceSprite redraws the button as locked or
 * normal according to the local player's conditions.
 */
using UnityEngine;
using System;

namespace zaltanix.osiris.gameplay
{
    public class BotonHechizoIndividual : zaltanix.util.MonoBehaviour
    {
        public String originalSprite;


        public enum tipoHechizo
        {
            PAZ,
            ECLIPSE,
            CONGELAR,
            METEORITOS,
            TORMETA,
            VELOCIDAD,
            REGATEO,
            ARMADURA
        }

        public UISprite sprite;
        public BotonHechizos controladorHechizos;
        protected float lastTimeClick = 0;
        public tipoHechizo hechizo;
        public Boolean doubleCheck = true;

        /// <summary>
        /// Maps tipoHechizo order to the index PuedeLanzarMagia expects: ECLIPSE (1) checks 5 and
        /// TORMETA (4) checks 6. RetosController.ParseaJson fills hechizos with the same mapping.
        /// </summary>
        private int[] correspondenciaGestion = new int[] { 0, 5, 1, 4, 6, 3, 2, 7 };

        void Start()
        {
            // Keeps the inspector sprite so it can be put back after the lock or confirm sprite
            // has been shown.
            originalSprite = sprite.spriteName;

            RestableceSprite();
        }

        public void RestableceSprite()
        {
            // Captures the current sprite if this is called while originalSprite is still unset.
            if (originalSprite == String.Empty)
            {
                originalSprite = sprite.spriteName;
            }

            // Without match conditions, the button shows its normal sprite.
            if (GameplayController._instance.jugadorLocal.condiciones == null)
            {
                sprite.spriteName = originalSprite;
                return;
            }


            if (!GameplayController._instance.jugadorLocal.condiciones.PuedeLanzarMagia(correspondenciaGestion[(int)hechizo]))
            {
                sprite.spriteName = "boton_torre_candado";
            }
            else
            {
                sprite.spriteName = originalSprite;
            }
        }

        public void OnClick()
        {
            // realtimeSinceStartup ignores Time.timeScale, so the 0.3 s window holds while the
            // game is slowed or paused. The confirm state is exempt so that the confirming click
            // is not dropped.
            if (Time.realtimeSinceStartup - lastTimeClick < 0.3f && sprite.spriteName != "boton_magia_confirmar")
            {
                return;
            }

            lastTimeClick = Time.realtimeSinceStartup;

            if (sprite.spriteName == "boton_torre_candado")
            {
                zaltanix.util.AudioCollection._instance.Play("gui_error");
                return;
            }
            zaltanix.util.AudioCollection._instance.Play("gui_click");

            // The button's state lives in its sprite name: "boton_magia_confirmar" means armed and
            // "boton_torre_candado" means locked.
            if (!doubleCheck || sprite.spriteName == "boton_magia_confirmar")
            {
                LanzarHechizo();
                return;
            }

            sprite.spriteName = "boton_magia_confirmar";
            controladorHechizos.MostrarInformacion(getMensajeHechizo());
            controladorHechizos.RestablecerBotones(this.gameObject);
        }


        public String getMensajeHechizo()
        {
            switch (hechizo)
            {
                case tipoHechizo.PAZ:
                    return Language.Get("GP_HECHIZO_PAZ_DESCRIPCION", "GAMEPLAY");
                case tipoHechizo.ECLIPSE:
                    return Language.Get("GP_HECHIZO_ECLIPSE_DESCRIPCION", "GAMEPLAY");
                case tipoHechizo.CONGELAR:
                    return Language.Get("GP_HECHIZO_CONGELAR_DESCRIPCION", "GAMEPLAY");
                case tipoHechizo.METEORITOS:
                    return Language.Get("GP_HECHIZO_METEORITO_DESCRIPCION", "GAMEPLAY");
                case tipoHechizo.TORMETA:
                    return Language.Get("GP_HECHIZO_TORMENTA_ARENA_DESCRIPCION", "GAMEPLAY");
                case tipoHechizo.VELOCIDAD:
                    return Language.Get("GP_HECHIZO_VELOCIDAD_DESCRIPCION", "GAMEPLAY");
                case tipoHechizo.REGATEO:
                    return Language.Get("GP_HECHIZO_REGATEO_DESCRIPCION", "GAMEPLAY");
                case tipoHechizo.ARMADURA:
                    return Language.Get("GP_HECHIZO_ARMADURA_DESCRIPCION", "GAMEPLAY");
                // Any value outside the eight listed returns "-".
                default:
                    return "-";
            }
        }

        private void LanzarHechizo()
        {
            switch (hechizo)
            {
                case tipoHechizo.PAZ:
                    controladorHechizos.OcultarInformacion();
                    controladorHechizos.OnClickHechizo1();
                    break;
                case tipoHechizo.ECLIPSE:
                    controladorHechizos.OcultarInformacion();
                    controladorHechizos.OnClickHechizo2();
                    break;
                case tipoHechizo.CONGELAR:
                    controladorHechizos.OcultarInformacion();
                    controladorHechizos.OnClickHechizo3();
                    break;
                // Meteors keep the description visible and move the info panel, while the other
                // spells hide it.
                case tipoHechizo.METEORITOS:
                    controladorHechizos.MostrarInformacion(getMensajeHechizo());
                    controladorHechizos.MoverPanelInformacion();
                    controladorHechizos.OnClickHechizo4();
                    break;
                case tipoHechizo.TORMETA:
                    controladorHechizos.OcultarInformacion();
                    controladorHechizos.OnClickHechizoAtaque1();
                    break;
                case tipoHechizo.VELOCIDAD:
                    controladorHechizos.OcultarInformacion();
                    controladorHechizos.OnClickHechizoAtaque2();
                    break;
                case tipoHechizo.REGATEO:
                    controladorHechizos.OcultarInformacion();
                    controladorHechizos.OnClickHechizoAtaque3();
                    break;
                case tipoHechizo.ARMADURA:
                    controladorHechizos.OcultarInformacion();
                    controladorHechizos.OnClickHechizoAtaque4();
                    break;
            }
            // Casting leaves the confirm sprite in place. This puts back the original sprite or
            // the lock sprite.
            RestableceSprite();
        }
    }
}
