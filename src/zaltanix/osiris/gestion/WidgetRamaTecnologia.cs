using UnityEngine;


using zaltanix.osiris.almacen;

namespace zaltanix.osiris.gestion
{
//Widget que refleja una de las columnas de la lista de tecnologias (en modo secundario)
public class WidgetRamaTecnologia : zaltanix.util.MonoBehaviour 
{
    public UISprite marco;
    public UISprite icono;
    public UILabel titulo;
	
	
    /// <summary>
    /// Fills a technology column header from the category frame, the branch icon and the upgrade
    /// name, then shows it.
    /// </summary>
    public void Activar(MejoraModelo mejora)
    {
        marco.spriteName = AlmacenMejoras._GetSpriteCategoriaTecnologia(mejora.Categoria);

        icono.spriteName = AlmacenMejoras._GetSpriteRamaTecnologia(mejora.Id);

        titulo.text = AlmacenMejoras._GetNombreMejora(mejora.Id);

        gameObject.SetActive(true);
	}

    public void Desactivar()
    {
        gameObject.SetActive(false);
    }


}
}
