using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The fighter's blade, a child of the fighter. The fighter turns it toward its facing and scales
/// it by attack size; at rest it points up.
/// </summary>
public class Weapon : MonoBehaviour {

	public float critChance;
	private float reach = 1.5f;

	/// <summary>
	/// The swing's hit: every living, standing fighter of the other side within reach in front of the
	/// blade is struck, if its collider is on (not still walking in from its gate), and the other
	/// side's flying swords there are turned back.
	/// </summary>
	public void Attack() {
		Player owner = transform.parent.GetComponent<Player>();
		// The backup controller's blade is always a player's.
		bool isPlayer = owner == null || owner.isPlayer;

		foreach (Player p in new List<Player>(GM.enemies)) {
			if (p.isPlayer != isPlayer && !p.dead && p.downCount == 0 && p.collider2D.enabled && InReach(p.transform.position)) {
				Strike(p, isPlayer);
			}
		}

		foreach (ThrownWeapon t in FindObjectsOfType<ThrownWeapon>()) {
			if (t.thrower != null && t.thrower.isPlayer != isPlayer && !t.deflected && t.rigidbody2D.velocity.magnitude > 2f && InReach(t.transform.position)) {
				t.Deflect(true);
			}
		}
	}

	/// <summary>
	/// The swing covers the blade's length around a point half a blade in front, so a foe standing
	/// on the fighter is struck too.
	/// </summary>
	bool InReach(Vector3 target) {
		float length = reach * Mathf.Abs(transform.lossyScale.y);
		float angle = transform.eulerAngles.z / Mathf.Rad2Deg;
		Vector2 middle = (Vector2)transform.position + new Vector2(-Mathf.Sin(angle), Mathf.Cos(angle)) * (length/2);
		return Vector2.Distance(target, middle) < length;
	}

	void Strike(Player target, bool byPlayer) {
		if (target.playerNumber == -6 && !target.IsExecuting && FacesAttacker(target)) {
			// Giants can only be attacked from behind.
			target.ShieldBlock();
		} else if (Random.value < target.dodgeChance) {
			target.ShieldBlock();
		} else if (Random.value < critChance) {
			if (byPlayer) {
				foreach (Mission m in InventoryManager.Instance.currentMissions) {
					if (GM.hardMode || m.scope == MissionScope.allTime || m.scope == MissionScope.singleGame) {
						if (m.type == MissionType.crit) {
							m.progress += 1;
						}
					}
				}
			}
			target.KillInstantly();
		} else {
			// A struck executioner lets its victim go (Player.Fall).
			target.Fall();
		}
	}

	/// <summary>
	/// Same sides as the giant's throw block in Player, with 0.4 units of overlap.
	/// </summary>
	bool FacesAttacker(Player giant) {
		float x = transform.position.x - giant.transform.position.x;
		float facing = giant.animator.transform.localScale.x;
		return (facing < 0 && x > -.4f) || (facing > 0 && x < .4f);
	}
}
