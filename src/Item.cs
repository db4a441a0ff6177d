/*
 * Unity component that caches its parent DietScroller and grandparent panel in Start, and records
 * an index through UpdateItem, passing it on to any subscribed delegate.
 */
using UnityEngine;

public class Item : MonoBehaviour {

	Transform tr;

	[HideInInspector]
	public bool on;

	DietScroller scroller;
	public DietScroller Scroller {get{return scroller;}}
	Transform panel;

	/** Delegate function when item is updated */
	public OnUpdateItem onUpdateItem;

	public delegate void OnUpdateItem (int index);

	int currentIndex = 0;

	public int CurrentIndex {get{return currentIndex;}}

	public float min = -100;
	public float max = 500;
	
	// Use this for initialization
	void Start () {
		tr = transform;
		scroller = transform.parent.GetComponent<DietScroller>();
		// Start needs both a parent and a grandparent transform, or these lookups throw.
		panel = transform.parent.parent;
	}

	public void UpdateItem (int index) {
		currentIndex = index;
		if (onUpdateItem != null) {
			onUpdateItem (index);
		}
	}

	void OnOutside () {
		// Removes the whole GameObject, not just this component.
		GameObject.Destroy (gameObject);
	}
	
	// Update is called once per frame
	void Update () {

		Vector3 pos = tr.localPosition+panel.localPosition;
	
	}
}
