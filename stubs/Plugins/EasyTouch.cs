// Stand-in for the EasyTouch plug-in (not available here): only its global switch, which the game turns
// off to stop gestures while a result screen shows; no touch input reaches this build to raise gestures,
// so there is none to stop.
using UnityEngine;

public class EasyTouch : MonoBehaviour
{
	public static void SetEnabled(bool enable) { }
}
