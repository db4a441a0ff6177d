/*
 * Serializable pairing of a Unity camera with a GUI-use flag.
 */
using UnityEngine;

[System.Serializable]
public class ECamera  {
	public Camera camera;
	public bool guiCamera;
	
	public ECamera (Camera cam, bool gui)
	{
		camera = cam;
		guiCamera = gui;
	}
	
}
