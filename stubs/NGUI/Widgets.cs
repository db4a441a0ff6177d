// Stand-in for NGUI's widgets (plug-in, not available here): UIRect, UIWidget, UISprite, UILabel, UITexture,
// UIPanel, UIRoot, UIAtlas/UIFont, UISpriteAnimation, UIDrawCall and NGUIText. Nothing is drawn: a widget keeps
// what it is given (text, sprite, colour, alpha, size, depth, anchors) for the game and the host to read.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>Something with an alpha, a cached transform and four anchors.</summary>
public abstract class UIRect : MonoBehaviour
{
	/// <summary>A side's anchor: the target it follows and the pixel offset from it.</summary>
	[System.Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public int absolute;
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint();
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint();

	public GameObject cachedGameObject { get { return gameObject; } }
	public Transform cachedTransform { get { return transform; } }
	public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
	public Color color = Color.white;
	public int depth;
	int ancho = 100, alto = 100;

	public override float alpha { get { return color.a; } set { color.a = value; } }
	public int width { get { return ancho; } set { ancho = Mathf.Max(value, 2); } }
	public int height { get { return alto; } set { alto = Mathf.Max(value, 2); } }
	public void SetDimensions(int w, int h) { width = w; height = h; }
	/// <summary>Asks for the geometry to be rebuilt; nothing is drawn here, so there is none to rebuild.</summary>
	public void MarkAsChanged() { }

	/// <summary>Rounds the position to whole pixels (a sprite also takes its atlas size).</summary>
	public virtual void MakePixelPerfect()
	{
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3((float)System.Math.Round(p.x), (float)System.Math.Round(p.y), p.z);
	}
}

/// <summary>A sprite of an atlas: its name and size in pixels.</summary>
[System.Serializable]
public class UISpriteData
{
	public string name = "Sprite";
	public int width, height;
}

/// <summary>A texture atlas: its sprites, or another atlas standing in for it (HD/SD swap).</summary>
public class UIAtlas : MonoBehaviour
{
	public List<UISpriteData> spriteList = new List<UISpriteData>();
	UIAtlas sustituto;

	public UIAtlas replacement
	{
		get { return sustituto; }
		set { sustituto = value == this ? null : value; }
	}

	public UISpriteData GetSprite(string name)
	{
		if (sustituto != null) return sustituto.GetSprite(name);
		if (string.IsNullOrEmpty(name)) return null;
		foreach (UISpriteData s in spriteList) if (s.name == name) return s;
		return null;
	}
}

public class UIFont : MonoBehaviour
{
	UIFont sustituto;
	public UIFont replacement { get { return sustituto; } set { sustituto = value == this ? null : value; } }
}

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	string nombre;

	public string spriteName { get { return nombre; } set { nombre = value; } }

	/// <summary>The atlas data of the current sprite, or null if the atlas lacks it.</summary>
	public UISpriteData GetAtlasSprite() { return atlas != null ? atlas.GetSprite(nombre) : null; }

	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		UISpriteData d = GetAtlasSprite();
		if (d != null) SetDimensions(d.width, d.height);
	}
}

public class UILabel : UIWidget
{
	public enum Effect { None, Outline = 2 }

	string texto = "";
	public Effect effectStyle = Effect.None;
	public Color effectColor = Color.black;
	public Vector2 effectDistance = new Vector2(1f, 1f);

	public string text { get { return texto; } set { texto = value ?? ""; } }

	/// <summary>Sets NGUIText up to print this label; nothing is printed here, so there is nothing to set.</summary>
	public void UpdateNGUIText() { }
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UIPanel : UIRect
{
	float alfa = 1f;
	public int depth;
	public override float alpha { get { return alfa; } set { alfa = Mathf.Clamp(value, 0f, 1f); } }
}

/// <summary>The UI's root: the virtual screen height the UI is laid out for.</summary>
public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;
}

/// <summary>NGUI's draw call cache. Nothing is rendered here, so there are never draw calls to release.</summary>
public static class UIDrawCall
{
	public static void ReleaseInactive() { }
}

public static class NGUIText
{
	static readonly Regex simbolos = new Regex(@"\[(-|/?[bisuc]|/?su[bp]|/?url(=[^\]]*)?|[0-9a-fA-F]{6}([0-9a-fA-F]{2})?)\]");

	/// <summary>The text without NGUI's markup: colours [rrggbb], [-], [b], [i], [u], [s], [sub], [sup], [url=].</summary>
	public static string StripSymbols(string text) { return text == null ? null : simbolos.Replace(text, ""); }
}

/// <summary>Plays the atlas sprites on the sprite of its object in name order, 30 a second, in a loop.</summary>
public class UISpriteAnimation : MonoBehaviour
{
	const int framesPerSecond = 30;
	bool activa = true;
	int indice;
	float tiempo;

	public bool isPlaying { get { return activa; } }

	List<string> Fotogramas(UISprite s)
	{
		List<string> l = new List<string>();
		UIAtlas a = s != null ? s.atlas : null;
		while (a != null && a.replacement != null) a = a.replacement;
		if (a != null) foreach (UISpriteData d in a.spriteList) l.Add(d.name);
		l.Sort(System.StringComparer.Ordinal);
		return l;
	}

	public void Reset()
	{
		activa = true;
		indice = 0;
		tiempo = 0f;
		UISprite s = GetComponent<UISprite>();
		List<string> l = Fotogramas(s);
		if (l.Count > 0) { s.spriteName = l[0]; s.MakePixelPerfect(); }
	}

	protected void Update()
	{
		if (!activa) return;
		UISprite s = GetComponent<UISprite>();
		List<string> l = Fotogramas(s);
		if (l.Count < 2) { activa = false; return; }  // nothing to animate: over at once
		tiempo += Time.deltaTime;
		float paso = 1f / framesPerSecond;
		while (tiempo >= paso)
		{
			tiempo -= paso;
			if (++indice >= l.Count) indice = 0;
		}
		s.spriteName = l[indice];
		s.MakePixelPerfect();
	}
}
