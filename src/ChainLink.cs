/*
 * Tracks each link's speed every physics step and fades any red tint back toward white. Links
 * flagged suppressTrip report zero speed and ignore GoRed.
 */
using UnityEngine;

public class ChainLink : MonoBehaviour {

	private Vector2 previousPos;
	public float currentVelocity;
	private SpriteRenderer spriteRenderer;
	
	public bool suppressTrip;
	
	void Start () {
		previousPos = transform.position;
		spriteRenderer = GetComponentInChildren<SpriteRenderer>();
	}
	
	void FixedUpdate () {
		if (!suppressTrip) {
			//Calculate current velocity
			currentVelocity = Vector2.Distance(previousPos, transform.position) / Time.fixedDeltaTime;
			previousPos = transform.position;
			
			spriteRenderer.color = Color.Lerp(spriteRenderer.color, Color.white, 0.1f);
		} else {
			currentVelocity = 0;
		}
	}
	
	public void GoRed() {
		if (!suppressTrip) {
			spriteRenderer.color = Color.red;
		}
	}
}
