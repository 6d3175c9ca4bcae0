using UnityEngine;

public class CameraAssign : MonoBehaviour {

	public Canvas Canvas;

	// Use this for initialization
	void Start () {
		// Read once at Start, so a later change of the main camera is not picked up.
		Canvas.worldCamera = Camera.main;
	}
}
