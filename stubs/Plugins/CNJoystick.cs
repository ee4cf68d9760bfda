// Stand-in for the third-party on-screen joystick: the finger that touches down within radius
// world units of it drags the stick until it lifts.
using UnityEngine;

public class CNJoystick : MonoBehaviour {

	public float radius = 1.5f;

	/// <summary>
	/// Each frame while its finger is down: the drag from the centre over the radius, at most 1 long.
	/// </summary>
	public event System.Action<Vector3> JoystickMovedEvent;
	public event System.Action FingerLiftedEvent;

	private int finger = -1;

	void Update () {
		foreach (Touch touch in Input.touches) {
			Vector3 drag = (Camera.main.ScreenToWorldPoint(touch.position) - transform.position) / radius;
			drag.z = 0;
			if (finger < 0 && touch.phase == TouchPhase.Began && drag.magnitude <= 1) {
				finger = touch.fingerId;
			}
			if (touch.fingerId != finger) {
				continue;
			}
			if (touch.phase == TouchPhase.Ended) {
				finger = -1;
				if (FingerLiftedEvent != null) FingerLiftedEvent();
			} else if (JoystickMovedEvent != null) {
				JoystickMovedEvent(drag.magnitude > 1 ? drag / drag.magnitude : drag);
			}
		}
	}
}
