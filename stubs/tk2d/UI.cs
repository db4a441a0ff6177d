// Stand-in for 2D Toolkit's UI (plug-in, not available here): tk2dUICamera and tk2dUIManager (switched on and
// off by the game), tk2dUIItem (a clickable item: a SimulateClick message or a touch (OnClick) clicks it,
// which sends its message to sendMessageTarget), tk2dUIProgressBar, tk2dUITextInput and tk2dUIDropDownMenu,
// which keep their values.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Marks a camera whose view takes UI touches.</summary>
public class tk2dUICamera : MonoBehaviour { }

/// <summary>Dispatches touches to the UI items while enabled.</summary>
public class tk2dUIManager : MonoBehaviour { }

public class tk2dUIItem : MonoBehaviour
{
	public GameObject sendMessageTarget;
	public string SendMessageOnClickMethodName = "";
	/// <summary>Editor settings of the collider fit: children left out, objects added.</summary>
	public Transform[] editorIgnoreBounds = new Transform[0];
	public Transform[] editorExtraBounds = new Transform[0];

	/// <summary>A click on the item (only while the UI manager, if there is one, is enabled).</summary>
	public void SimulateClick()
	{
		tk2dUIManager m = FindObjectOfType<tk2dUIManager>();
		if (m != null && !m.enabled) return;
		if (sendMessageTarget != null && !string.IsNullOrEmpty(SendMessageOnClickMethodName))
			sendMessageTarget.SendMessage(SendMessageOnClickMethodName, this, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>A touch on the item, as the host sends it.</summary>
	void OnClick() { SimulateClick(); }
}

public class tk2dUIProgressBar : MonoBehaviour
{
	float valor;
	/// <summary>Fill of the bar, 0..1.</summary>
	public float Value { get { return valor; } set { valor = Mathf.Clamp(value, 0f, 1f); } }
}

public class tk2dUITextInput : MonoBehaviour
{
	string texto = "";
	public string Text { get { return texto; } set { texto = value ?? ""; } }
}

/// <summary>A drop-down list: its items and the one selected (Index).</summary>
public class tk2dUIDropDownMenu : MonoBehaviour
{
	List<string> items = new List<string>();
	int indice;

	public List<string> ItemList { get { return items; } }
	public int Index { get { return indice; } set { indice = value; } }
	/// <summary>The selected item, or "" when the index is out of the list.</summary>
	public string SelectedItem { get { return indice >= 0 && indice < items.Count ? items[indice] : ""; } }

	/// <summary>Rebuilds the list from ItemList, keeping the index within it.</summary>
	public void UpdateList()
	{
		if (indice >= items.Count) indice = Mathf.Max(items.Count - 1, 0);
		SetSelectedItem();
	}

	/// <summary>Shows the selected item as the menu's caption; nothing is drawn here.</summary>
	public void SetSelectedItem() { }
}
