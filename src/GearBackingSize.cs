/*
 * Enlarges the object to 1.2 times its size on screens with aspect below 1.6.
 */
using UnityEngine;

public class GearBackingSize : MonoBehaviour {
	
	void Start () {
		if ((float)Screen.width/(float)Screen.height < 1.6f) {
			transform.localScale = new Vector3(1.2f, 1.2f, 1);
		}
	}
	
	void Update () {
	
	}
}
