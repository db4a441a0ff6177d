// Stand-in for the EasyTouch plug-in (not available here): only its global switch, which the game turns
// off to stop gestures while a result screen shows; no touch input reaches this build to raise gestures.
using UnityEngine;

public class EasyTouch : MonoBehaviour
{
	static bool habilitado = true;

	public static void SetEnabled(bool enable) { habilitado = enable; }
}
