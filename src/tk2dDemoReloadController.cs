using UnityEngine;

/// <summary>
/// Reloads the current scene.
/// </summary>
[AddComponentMenu("2D Toolkit/Demo/tk2dDemoReloadController")]
public class tk2dDemoReloadController : MonoBehaviour
{
	private void Reload() {
		// Loading the current scene index again restarts it with every object rebuilt.
		Application.LoadLevel(Application.loadedLevel);
	}
}
