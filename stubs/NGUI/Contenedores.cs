// Stand-in for NGUI's containers and bars (plug-in, not available here): UIGrid and UITable (lay their active
// children out on Reposition), UIScrollView (back to its start on ResetPosition), UIProgressBar and UISlider
// (keep a 0..1 value and run their onChange delegates when it changes).
using System.Collections.Generic;
using UnityEngine;

public abstract class UIWidgetContainer : MonoBehaviour { }

/// <summary>Lays its active children out in cells, maxPerLine to a line (0: a single line).</summary>
public class UIGrid : UIWidgetContainer
{
	public enum Arrangement { Horizontal, Vertical }
	public enum Sorting { None, Alphabetic }

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public int maxPerLine;
	public float cellWidth = 200f, cellHeight = 200f;
	public bool hideInactive = true;
	public bool repositionNow;

	protected void Start() { Reposition(); }

	protected void Update()
	{
		if (!repositionNow) return;
		repositionNow = false;
		Reposition();
	}

	public void Reposition()
	{
		List<Transform> hijos = new List<Transform>();
		foreach (Transform t in transform) if (!hideInactive || t.gameObject.activeSelf) hijos.Add(t);
		if (sorting == Sorting.Alphabetic) hijos.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		int x = 0, y = 0;
		foreach (Transform t in hijos)
		{
			float z = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, -cellHeight * y, z)
				: new Vector3(cellWidth * y, -cellHeight * x, z);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
	}
}

/// <summary>Lays its active children out in a table, `columns` to a row (0: a single row), each cell as big
/// as the largest widget of its column and row, plus padding.</summary>
public class UITable : UIWidgetContainer
{
	public int columns;
	public Vector2 padding = Vector2.zero;
	public bool hideInactive = true;

	public void Reposition()
	{
		List<Transform> hijos = new List<Transform>();
		foreach (Transform t in transform) if (!hideInactive || t.gameObject.activeSelf) hijos.Add(t);
		int cols = columns > 0 ? columns : Mathf.Max(hijos.Count, 1);
		int filas = (hijos.Count + cols - 1) / cols;
		float[] ancho = new float[cols], alto = new float[filas];
		for (int i = 0; i < hijos.Count; ++i)
		{
			UIWidget w = hijos[i].GetComponent<UIWidget>();
			if (w == null) continue;
			ancho[i % cols] = Mathf.Max(ancho[i % cols], w.width);
			alto[i / cols] = Mathf.Max(alto[i / cols], w.height);
		}
		float y = 0f;
		for (int f = 0; f < filas; ++f)
		{
			float x = 0f;
			for (int c = 0; c < cols && f * cols + c < hijos.Count; ++c)
			{
				Transform t = hijos[f * cols + c];
				t.localPosition = new Vector3(x + padding.x, y - padding.y, t.localPosition.z);
				x += ancho[c] + padding.x * 2f;
			}
			y -= alto[f] + padding.y * 2f;
		}
	}
}

/// <summary>A scrolled panel: ResetPosition brings the content back to where it started.</summary>
public class UIScrollView : MonoBehaviour
{
	Vector3 inicio;
	bool guardado;

	protected void Awake() { Guardar(); }
	void Guardar() { if (!guardado) { inicio = transform.localPosition; guardado = true; } }

	public void ResetPosition()
	{
		Guardar();
		transform.localPosition = inicio;
	}
}

public class UIProgressBar : UIWidgetContainer
{
	/// <summary>The bar whose onChange delegates are running.</summary>
	public static UIProgressBar current;

	public UIWidget foregroundWidget;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	float valor = 1f;

	public float value
	{
		get { return valor; }
		set
		{
			float v = Mathf.Clamp(value, 0f, 1f);
			if (v == valor) return;
			valor = v;
			if (current != null) return;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = null; }
		}
	}
}

public class UISlider : UIProgressBar { }
