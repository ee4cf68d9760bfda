using UnityEngine;

/// <summary>
/// An on-screen button whose hit area is width × height world units around its position. The
/// answers are worked out from Input when asked, so the order in which scripts update does not
/// matter; an inactive button answers false.
/// </summary>
public class TouchButton : MonoBehaviour {

	public float width = 1f;
	public float height = 1f;

	public bool MouseOver {
		get { return gameObject.activeInHierarchy && Inside(Input.mousePosition); }
	}

	public bool ButtonPressed {
		get { return Touched(TouchPhase.Began) || (Input.GetMouseButtonDown(0) && MouseOver); }
	}

	public bool ButtonHeld {
		get { return Touched(TouchPhase.Began) || Touched(TouchPhase.Moved) || Touched(TouchPhase.Stationary) || (Input.GetMouseButton(0) && MouseOver); }
	}

	public bool ButtonReleased {
		get { return Touched(TouchPhase.Ended) || (Input.GetMouseButtonUp(0) && MouseOver); }
	}

	bool Touched(TouchPhase phase) {
		if (gameObject.activeInHierarchy) {
			foreach (Touch touch in Input.touches) {
				if (touch.phase == phase && Inside(touch.position)) {
					return true;
				}
			}
		}
		return false;
	}

	bool Inside(Vector3 screenPoint) {
		Vector3 p = Camera.main.ScreenToWorldPoint(screenPoint);
		return Mathf.Abs(p.x - transform.position.x) <= width/2 && Mathf.Abs(p.y - transform.position.y) <= height/2;
	}
}
