using UnityEngine;

/// <summary>
/// Lista larga con pocas filas: sus hijos Item se reciclan segun se desplaza el panel que la
/// contiene (el padre de este objeto), asi que solo hay tantas filas como caben, mas una. Cada
/// fila recibe su indice por Item.UpdateItem. fondo ocupa el largo de la lista entera para que el
/// scroll view sepa hasta donde se puede desplazar.
/// </summary>
public class DietScroller : MonoBehaviour
{
	public float altoElemento = 100f;
	public UIWidget fondo;

	private Item[] items;
	private int numElementos;
	private bool activo;
	private int primero = -1;

	void Awake()
	{
		items = GetComponentsInChildren<Item>(true);
	}

	public void Enable(int nuevoNumElementos)
	{
		numElementos = nuevoNumElementos;
		activo = true;
		if (fondo != null)
			fondo.height = Mathf.Max(1, (int)(numElementos * altoElemento));
		primero = -1;
		Colocar(true);
	}

	public void Disable()
	{
		activo = false;
		numElementos = 0;
		foreach (Item item in items)
			item.gameObject.SetActive(false);
	}

	void Update()
	{
		if (activo)
			Colocar(false);
	}

	/// <summary>
	/// The rows form a ring: row k shows index primero + k, and the ring turns as the panel moves
	/// down by whole rows.
	/// </summary>
	private void Colocar(bool forzar)
	{
		float desplazamiento = transform.parent.localPosition.y;
		int nuevoPrimero = Mathf.Clamp(Mathf.FloorToInt(desplazamiento / altoElemento), 0, Mathf.Max(0, numElementos - items.Length));
		if (!forzar && nuevoPrimero == primero)
			return;
		primero = nuevoPrimero;

		for (int k = 0; k < items.Length; k++)
		{
			int indice = primero + k;
			Item item = items[indice % items.Length];
			bool visible = indice < numElementos;
			item.gameObject.SetActive(visible);
			if (!visible)
				continue;
			item.transform.localPosition = new Vector3(item.transform.localPosition.x, -indice * altoElemento, item.transform.localPosition.z);
			if (forzar || item.CurrentIndex != indice)
				item.UpdateItem(indice);
		}
	}
}
