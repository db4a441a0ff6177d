// Stand-in for NGUI's containers and bars (plug-in, not available here): UIGrid and UITable (lay their active
// children out on Reposition), UIScrollView (back to its start on ResetPosition), UIProgressBar and UISlider
// (keep a 0..1 value).
using UnityEngine;

public abstract class UIWidgetContainer : MonoBehaviour { }

/// <summary>Lays its active children out in 200 x 200 cells, left to right and then down, maxPerLine to a
/// line (0: a single line).</summary>
public class UIGrid : UIWidgetContainer
{
	const float celda = 200f;
	public int maxPerLine;

	protected void Start() { Reposition(); }

	public void Reposition()
	{
		int x = 0, y = 0;
		foreach (Transform t in transform)
		{
			if (!t.gameObject.activeSelf) continue;
			t.localPosition = new Vector3(celda * x, -celda * y, t.localPosition.z);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
	}
}

/// <summary>Lays its active children out in a single row, each cell as wide as the widget in it.</summary>
public class UITable : UIWidgetContainer
{
	public void Reposition()
	{
		float x = 0f;
		foreach (Transform t in transform)
		{
			if (!t.gameObject.activeSelf) continue;
			t.localPosition = new Vector3(x, 0f, t.localPosition.z);
			UIWidget w = t.GetComponent<UIWidget>();
			if (w != null) x += w.width;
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
	public UIWidget foregroundWidget;
	float valor = 1f;

	public float value { get { return valor; } set { valor = Mathf.Clamp(value, 0f, 1f); } }
}

public class UISlider : UIProgressBar { }
