/*
 * Shows one past challenge winner, with avatar sprite, position and name, or hides the whole
 * entry.
 */
using UnityEngine;

namespace zaltanix.osiris.gestion
{
public class WidgetUltimoGanador : zaltanix.util.MonoBehaviour
{
    public UISprite avatar;
    public UILabel textoPosicion;
    public UILabel textoNombre;

    public void Activar(string _avatar, int _posicion, string _nombre)
    {
        // The object is activated before its labels are set.
        gameObject.SetActive(true);

        avatar.spriteName = _avatar;
        textoPosicion.text = _posicion.ToString();
        textoNombre.text = _nombre;
    }

    public void Desactivar()
    {
        gameObject.SetActive(false);
    }
}
}
