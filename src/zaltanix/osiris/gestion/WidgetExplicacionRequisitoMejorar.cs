/*
 * Explains why an upgrade is blocked and, where it applies, shows the upgrade price with an icon
 * coloured by whether the player can afford it. A price below 0 hides the price and the icon.
 */
using UnityEngine;
using zaltanix.util;
using zaltanix.osiris.almacen;

namespace zaltanix.osiris.gestion
{
    public class WidgetExplicacionRequisitoMejorar : zaltanix.util.MonoBehaviour
    {
        public UILabel textoExplicacion;
        public UILabel textoPrecio;
        public UISprite iconoPrecio;

        /// <summary>
        /// Stays true only while the price label was inactive at every call; once the label is seen
        /// active, the price is updated on every later call.
        /// </summary>
        bool precioEnEstadoInicial = true;
        
        public void Activar(string texto, int precio, string iconoRecurso)
        {
            textoExplicacion.text = texto;

            // If the label starts inactive, the price block is never touched and stays hidden.
            if ( !precioEnEstadoInicial ||
                (precioEnEstadoInicial && textoPrecio.cachedGameObject.activeSelf) )
            {                
                precioEnEstadoInicial = false;
                if (precio < 0)
                {
                    textoPrecio.cachedGameObject.SetActive(false);
                    iconoPrecio.cachedGameObject.SetActive(false);
                }
                else
                {    
                    textoPrecio.cachedGameObject.SetActive(true);

                    // Comprobamos que si es insuficiente para pintarlo rojo
                    if (iconoRecurso == "icono_moneda")
                    {
                        if (precio > Usuario.GetInstance().Monedas)
                        {
                            textoPrecio.color = GeneralConfig.colorRecursosInsuficientesFondoBlancoFill;
                            textoPrecio.effectColor = GeneralConfig.colorRecursosInsuficientesFondoBlancoOutline;
                        }
                        else
                        {
                            textoPrecio.color = GeneralConfig.colorOro;
                            textoPrecio.effectColor = GeneralConfig.colorOroOutline;
                        }
                    }
                    else
                    {
                        if (precio > Usuario.GetInstance().Piedras)
                        {
                            textoPrecio.color = GeneralConfig.colorRecursosInsuficientesFondoBlancoFill;
                            textoPrecio.effectColor = GeneralConfig.colorRecursosInsuficientesFondoBlancoOutline;
                        }
                        else
                        {
                            textoPrecio.color = GeneralConfig.colorPiedra;
                            textoPrecio.effectColor = GeneralConfig.colorPiedraOutline;
                        }
                    }

                    iconoPrecio.cachedGameObject.SetActive(true);
                    
                    textoPrecio.text = MiscExtra.CalcularPrecioConPuntos(precio);
                    iconoPrecio.spriteName = iconoRecurso;
                }
            }

            gameObject.SetActive(true);
        }
        
        public void Desactivar()
        {
            gameObject.SetActive(false);
        }
    }
}
