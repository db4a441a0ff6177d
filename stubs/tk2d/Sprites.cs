// Stand-in for 2D Toolkit's sprites (plug-in, not available here): tk2dSpriteCollectionData, tk2dBaseSprite,
// tk2dSprite, tk2dSlicedSprite, tk2dClippedSprite, tk2dTextMesh and tk2dCamera. Nothing is drawn: a sprite
// keeps its sprite id, colour, scale, flip and sorting order; its bounds come from its collection's data.
using System.Collections.Generic;
using UnityEngine;

/// <summary>A sprite's name and bounds (centre and size, trimmed and untrimmed) in its collection.</summary>
[System.Serializable]
public class tk2dSpriteDefinition
{
	public string name;
	public Vector3[] boundsData = { Vector3.zero, Vector3.zero };
	public Vector3[] untrimmedBoundsData = { Vector3.zero, Vector3.zero };
}

/// <summary>The sprites of a collection. No collection asset is loaded here, so a name asked for that the
/// collection lacks is added to it (with empty bounds): ids stay stable and sprites keep their names.</summary>
public class tk2dSpriteCollectionData : Object
{
	internal static readonly tk2dSpriteCollectionData comun = new tk2dSpriteCollectionData { name = "tk2d shared collection" };

	public List<tk2dSpriteDefinition> spriteDefinitions = new List<tk2dSpriteDefinition>();

	public int GetSpriteIdByName(string name)
	{
		for (int i = 0; i < spriteDefinitions.Count; ++i) if (spriteDefinitions[i].name == name) return i;
		spriteDefinitions.Add(new tk2dSpriteDefinition { name = name });
		return spriteDefinitions.Count - 1;
	}
}

public abstract class tk2dBaseSprite : MonoBehaviour
{
	public tk2dSpriteCollectionData Collection = tk2dSpriteCollectionData.comun;
	int id;
	Color colorSprite = Color.white;
	Vector3 escala = Vector3.one;
	int orden;

	public int spriteId { get { return id; } set { id = value; } }
	public Color color { get { return colorSprite; } set { colorSprite = value; } }
	public Vector3 scale { get { return escala; } set { escala = value; } }
	/// <summary>Flipped in x: the sign of scale.x.</summary>
	public bool FlipX
	{
		get { return escala.x < 0f; }
		set { escala.x = value ? -Mathf.Abs(escala.x) : Mathf.Abs(escala.x); }
	}
	/// <summary>The renderer's sorting order when it has one.</summary>
	public int SortingOrder
	{
		get { Renderer r = renderer; return r != null ? r.sortingOrder : orden; }
		set { orden = value; Renderer r = renderer; if (r != null) r.sortingOrder = value; }
	}

	tk2dSpriteCollectionData Datos { get { return Collection ?? tk2dSpriteCollectionData.comun; } }

	public int GetSpriteIdByName(string name) { return Datos.GetSpriteIdByName(name); }
	public bool SetSprite(string spriteName) { spriteId = GetSpriteIdByName(spriteName); return true; }

	/// <summary>The sprite's local bounds, scaled.</summary>
	public Bounds GetBounds() { return Escalar(Definicion()?.boundsData); }
	public Bounds GetUntrimmedBounds() { return Escalar(Definicion()?.untrimmedBoundsData); }

	tk2dSpriteDefinition Definicion()
	{
		List<tk2dSpriteDefinition> l = Datos.spriteDefinitions;
		return id >= 0 && id < l.Count ? l[id] : null;
	}
	Bounds Escalar(Vector3[] b)
	{
		if (b == null) return new Bounds(Vector3.zero, Vector3.zero);
		Vector3 s = Vector3.Scale(b[1], escala);
		return new Bounds(Vector3.Scale(b[0], escala), new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
	}
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dSlicedSprite : tk2dBaseSprite
{
	/// <summary>Size of the sliced sprite in pixels.</summary>
	public Vector2 dimensions = new Vector2(50f, 50f);
}

public class tk2dClippedSprite : tk2dBaseSprite
{
	/// <summary>The part of the sprite shown, in 0..1 of its size.</summary>
	public Rect ClipRect = new Rect(0f, 0f, 1f, 1f);
}

public class tk2dTextMesh : MonoBehaviour
{
	string texto = "";
	public Color color = Color.white;
	int orden;

	public string text { get { return texto; } set { texto = value ?? ""; } }
	public int SortingOrder
	{
		get { Renderer r = renderer; return r != null ? r.sortingOrder : orden; }
		set { orden = value; Renderer r = renderer; if (r != null) r.sortingOrder = value; }
	}
}

public class tk2dCamera : MonoBehaviour
{
	/// <summary>Zoom over the native resolution (2 shows half as much).</summary>
	public float ZoomFactor = 1f;
}
