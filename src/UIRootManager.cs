using UnityEngine;

/// <summary>
/// Limita el valor del minimun height del UIRoot ya que por alguna extraña razón manualHeigth 
/// se pierde al poner al complilar
/// </summary>
public class UIRootManager : MonoBehaviour {
	public int minimumHeight;
	public int maximumHeight;
	
	public bool forzarHDa640;
	public bool forzarIpadManual;
	public void Awake()
	{
		Debug.Log("RESOLUTION: "+Screen.width+","+Screen.height);
		UIRoot root = GetComponent<UIRoot>();
		// For screens wider than about 1.48 times their height, when the flag is set, the height
		// is pinned to 640 and both the clamp and the iPad override are skipped.
		if (Screen.height * 1.479592f < Screen.width && forzarHDa640)
		{ // Es HD
			root.manualHeight = 640;
		}
		else
		{
			if (Screen.height<minimumHeight){
				root.manualHeight = minimumHeight;
                // Among screens shorter than the minimum, those 800 pixels wide get 670 instead of
                // the minimum.
                if (Screen.width == 800)
                {
                    root.manualHeight = 670;
                }
            }
			else if (Screen.height>maximumHeight)
			{
				root.manualHeight = maximumHeight;
			}
			else
			{
				root.manualHeight = Screen.height;
			}
            // This runs after clamping, so it applies whenever the result is exactly 768, whether
            // from the screen or from a limit.
            if (root.manualHeight == 768 && forzarIpadManual){
                root.manualHeight = 850;
            }
		}
	}
}
