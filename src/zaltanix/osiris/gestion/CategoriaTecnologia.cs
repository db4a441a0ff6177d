/*
 * Sets up one category button in the technology list. On start it finds WidgetTecnologias on its
 * parent and sets its localized title. A click asks that widget to switch to this category, and
 * Seleccionar or Deseleccionar play the tween and recolour the title.
 */
using UnityEngine;

namespace zaltanix.osiris.gestion
{
public class CategoriaTecnologia : zaltanix.util.MonoBehaviour 
{
    public int categoria;
    public UILabel titulo;

    private WidgetTecnologias tecnologias;
    public UITweener tween;

    public Color colorBotonNormal;
    public Color colorBotonSeleccionado;

	// Use this for initialization
	void Start () 
	{
        tecnologias = transform.parent.GetComponent<WidgetTecnologias>();
        // categoria is zero-based while the key is one-based, so category 0 reads
        // GS_TECHNOLOGY_CATEGORY_1.
        titulo.text = Language.Get("GS_TECHNOLOGY_CATEGORY_" + (categoria+1), "GESTION");
	}

    private void OnClick()
    {
        Debug.Log("CategoriaTecnologia OnClick");

        tecnologias.CambiarCategoria(categoria);
    }

    public void Seleccionar()
    {
        tween.PlayForward();
        titulo.color = colorBotonSeleccionado;
    }

    public void Deseleccionar()
    {
        tween.PlayReverse();
        titulo.color = colorBotonNormal;
    }
	
}
}
