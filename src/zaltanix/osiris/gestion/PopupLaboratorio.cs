/*
 * Laboratory popup that refreshes its technology widget together with the base construction view,
 * and marks that widget for reset when the popup closes.
 */
using UnityEngine;

using zaltanix.osiris.almacen;

namespace zaltanix.osiris.gestion
{
public class PopupLaboratorio : PopupConstruccion 
{
    public WidgetTecnologias tecnologias;

    public override void RefrescaAspecto()
    {
        // Without a building, neither the base refresh nor the technology widget runs.
        if (Edificio == null)
        {
            return;
        }
        base.RefrescaAspecto();

        tecnologias.Activar(Edificio);
    }

    protected override void Desactivar()
    {
        base.Desactivar();
        tecnologias.MarcarParaReinicio();
    }
}
}
