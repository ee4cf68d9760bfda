/*
 * Enlarges itself on screens with aspect below 1.6, destroys itself after fadeAfter seconds plus a
 * one-second fade, and hides at once on any key press.
 */
using UnityEngine;

public class FadeAfter : MonoBehaviour {
	
	public float fadeAfter;
	
	void Start () {
		if ((float)Screen.width/(float)Screen.height < 1.6f) {
			transform.localScale = new Vector3(1.3f, 1.3f, 1);
		}
		StartCoroutine(GM.FadeAfterDuration(gameObject, fadeAfter, GetComponent<SpriteRenderer>()));
	}
	
	void Update () {
		if (Input.anyKeyDown) {
			gameObject.SetActive(false);
		}
	}
}
