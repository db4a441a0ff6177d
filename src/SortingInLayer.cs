/*
 * At start, applies the chosen sorting layer and order to the particle renderer.
 */
using UnityEngine;

public class SortingInLayer : MonoBehaviour 
{
	public int orderInLayer;
	public string sortingLayerName = "Default";
	
	void Start()
	{
		particleSystem.renderer.sortingLayerName = sortingLayerName;
		particleSystem.renderer.sortingOrder = orderInLayer;
	}
}
