using UnityEngine;

/// <summary>
/// A thrown or dropped sword. Flying, it slows to a stop and then lies as a pickup; a boomerang
/// sword turns back to its thrower, who catches it.
/// </summary>
public class ThrownWeapon : MonoBehaviour {

	public int killsRemaining;
	public bool boomerang;
	public Player thrower;
	public SpriteRenderer graphic;
	public bool deflected;
	// Keeps a fresh throw from being caught by its own thrower at once.
	public float pickupTimer = 0.3f;

	private float drag = 2f;
	private float returnForce = 40f;
	private float maxSpeed = 18f;

	void Update () {
		pickupTimer -= Time.deltaTime;

		if (boomerang && thrower != null) {
			Vector2 home = thrower.transform.position - transform.position;
			rigidbody2D.velocity += home.normalized * returnForce * Time.deltaTime;
			if (rigidbody2D.velocity.magnitude > maxSpeed) {
				rigidbody2D.velocity = rigidbody2D.velocity.normalized * maxSpeed;
			}
		} else {
			rigidbody2D.velocity = Vector2.Lerp(rigidbody2D.velocity, Vector2.zero, drag * Time.deltaTime);
			// Below 2 units/s it hurts no one and can be picked up, so it comes to rest.
			if (rigidbody2D.velocity.magnitude < 2f) {
				rigidbody2D.velocity = Vector2.zero;
				rigidbody2D.angularVelocity = 0;
			}
		}
	}

	/// <summary>
	/// Sends the sword back harmless and ends a boomerang throw.
	/// </summary>
	public void Deflect(bool playSound) {
		deflected = true;
		rigidbody2D.velocity = -rigidbody2D.velocity;
		if (boomerang) {
			boomerang = false;
			thrower.BoomerangDeflected();
		}
		if (playSound) {
			SoundManager.SwordHit();
		}
	}
}
