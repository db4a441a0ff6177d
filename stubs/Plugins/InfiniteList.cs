// Stand-in for the "infinite list" NGUI add-on (not available here): InfiniteListPopulator makes one row
// from its item prefab for each data entry, under its grid, and hands each row its entry through
// InfiniteItem.UpdateItem; InitTableView and Clear remove the rows made before.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InfiniteListPopulator : MonoBehaviour
{
	public UIGrid grid;
	public Transform itemPrefab;

	readonly List<Transform> filas = new List<Transform>();

	/// <summary>Shows the entries from startIndex on, one row each, in order.</summary>
	public void InitTableView(ArrayList inDataList, int inStartIndex)
	{
		Clear();
		ArrayList datos = inDataList ?? new ArrayList();
		Transform padre = grid != null ? grid.transform : transform;
		for (int i = inStartIndex; i < datos.Count; i++)
		{
			Transform fila = (Transform)Instantiate(itemPrefab);
			fila.name = "Item" + i;
			fila.parent = padre;
			fila.localPosition = Vector3.zero;
			fila.localScale = Vector3.one;
			fila.gameObject.SetActive(true);
			filas.Add(fila);
			InfiniteItem item = fila.GetComponent<InfiniteItem>();
			if (item != null) item.UpdateItem(datos[i]);
		}
	}

	public void Clear()
	{
		foreach (Transform fila in filas)
		{
			if (fila == null) continue;
			fila.parent = null;
			Destroy(fila.gameObject);
		}
		filas.Clear();
	}
}

/// <summary>A row of an InfiniteListPopulator, told which data entry it shows.</summary>
public class InfiniteItem : MonoBehaviour
{
	public virtual void UpdateItem(object _data) { }
}
