/*
 * Sets orthographic size 6 when the screen aspect is below 1.6, such as 4:3.
 */
using UnityEngine;

public class CameraSize : MonoBehaviour {
	
	void Start () {
		if ((float)Screen.width/(float)Screen.height < 1.6f) {
			camera.orthographicSize = 6;
		}
	}
	
	void Update () {
	
	}
}
