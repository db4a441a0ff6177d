// Stand-in for iTween's iTweenPath (not available here): a named list of points set on a scene object,
// known by its name (in any case) while the object is enabled, for iTween's "path" argument.
using System.Collections.Generic;
using UnityEngine;

public class iTweenPath : MonoBehaviour
{
	public string pathName = "";
	public List<Vector3> nodes = new List<Vector3>();

	static readonly Dictionary<string, iTweenPath> paths = new Dictionary<string, iTweenPath>();

	void OnEnable() { paths[pathName.ToLowerInvariant()] = this; }
	void OnDisable()
	{
		if (paths.TryGetValue(pathName.ToLowerInvariant(), out iTweenPath p) && p == this) paths.Remove(pathName.ToLowerInvariant());
	}

	/// <summary>The points of the enabled path of that name, or null (with an error) when there is none.</summary>
	public static Vector3[] GetPath(string requestedName)
	{
		if (requestedName != null && paths.TryGetValue(requestedName.ToLowerInvariant(), out iTweenPath p) && p != null) return p.nodes.ToArray();
		Debug.Log("No path with that name (" + requestedName + ") exists! Are you sure you wrote it correctly?");
		return null;
	}

	public static Vector3[] GetPathReversed(string requestedName)
	{
		Vector3[] l = GetPath(requestedName);
		if (l != null) System.Array.Reverse(l);
		return l;
	}
}
