/*
 * Shows a description in a label and plays its tween forward once, reversing it on hide; the
 * mostrado flag keeps calls paired.
 */
using UnityEngine;

public class PanelInfoHechizo : MonoBehaviour
{
	protected bool mostrado = false;
	public UITweener animacion;

	public UILabel texto;

	public void Mostrar(string descripcion)
	{
		texto.text = descripcion;
		if(!mostrado)
		{
			animacion.PlayForward();
			mostrado = true;
		}
	}

	public void Ocultar()
	{
		if(mostrado)
		{
			animacion.PlayReverse();
			mostrado = false;
		}
	}
}
