using UnityEngine;

/// <summary>
/// On the fighter's hitbox child: hands its trigger contacts to the fighter.
/// </summary>
public class Hitbox : MonoBehaviour {

	void OnTriggerStay2D (Collider2D other) {
		SendMessageUpwards("HitboxTriggerStay2D", other);
	}
}
