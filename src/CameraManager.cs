/*
 * Eases the rig toward cameraTarget on the X and Y axes each physics step once the level has
 * started, keeping its own depth. A shake coroutine then resets the main camera to the local
 * position it had at Start.
 */
using UnityEngine;
using System.Collections;

public class CameraManager : MonoBehaviour {
	
	public Transform cameraTarget;
	public float lerpRate;
	private Vector3 basePos;
	private LevelManager lm;
	
	void Start() {
		//Cache the components that will be used in the game.
		lm = GameObject.Find("LevelManager").GetComponent<LevelManager>();
		basePos = Camera.main.transform.localPosition;
	}
	
	void FixedUpdate() {
		if(lm.started) {
			// The lerp factor is applied per step, so with lerpRate 0.1 the rig covers a tenth of
			// the remaining gap each step.
			Vector2 lp = Vector2.Lerp(new Vector2(transform.position.x, transform.position.y), new Vector2(cameraTarget.position.x, cameraTarget.position.y), lerpRate);
			transform.position = new Vector3(lp.x, lp.y, transform.position.z);
		}
	}
	
	public IEnumerator CameraShake(float amount, float duration) {
		yield return StartCoroutine(Auto.Shake(Camera.main.transform, amount, duration));
		Camera.main.transform.localPosition = basePos;
	}
}
