using UnityEngine;

/// <summary>
/// Sorts a sprite by height as Player.Update sorts the fighters: lower on screen draws in front.
/// </summary>
public class ZOrder : MonoBehaviour {

	void Update () {
		transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.y*100);
	}
}
