/*
 * Shrinks this object and the touch areas of its child TouchButtons on wider screens: over 5
 * inches to 0.7, over 7 inches to 0.5; a dpi of 0 changes nothing.
 */
using UnityEngine;

public class ScaleTablet : MonoBehaviour {

	private float scale;

	// Use this for initialization
	void Start () {
		if(Screen.dpi != 0) {
			float screenSizeInInches = Screen.width / Screen.dpi;
			
			if(screenSizeInInches > 5) scale = 0.7f;
			if(screenSizeInInches > 7) scale = 0.5f;
		
			if(screenSizeInInches > 5) {
				transform.localScale = new Vector3(scale, scale, scale);
				
				foreach(TouchButton button in gameObject.GetComponentsInChildren<TouchButton>()) {
					button.width = button.width * scale;
					button.height = button.height * scale;
				}
			}
		}
	}
}
