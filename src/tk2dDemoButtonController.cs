/*
 * Update turns the object about its local up axis at spinSpeed degrees per second, and SpinLeft,
 * SpinRight and StopSpinning set that speed to 4, -4 or 0.
 */
using UnityEngine;

[AddComponentMenu("2D Toolkit/Demo/tk2dDemoButtonController")]
public class tk2dDemoButtonController : MonoBehaviour
{
    private float spinSpeed = 0.0f;

    private void Update()
    {
        transform.Rotate(Vector3.up, spinSpeed * Time.deltaTime);
    }

    private void SpinLeft()
    {
        spinSpeed = 4.0f;
    }
    
    private void SpinRight()
    {
        spinSpeed = -4.0f;
    }

    private void StopSpinning()
    {
        spinSpeed = 0.0f;
    }

}
