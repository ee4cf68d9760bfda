// Stand-in for Unity's physics, rendering and sound components: they keep state only; Host moves
// bodies and reports trigger contacts, and nothing is drawn or played.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Rigidbody2D : Component {
		public Vector2 velocity;
		public float angularVelocity;
		public float mass = 1;

		public void AddForce (Vector2 force) { velocity += force / mass * Time.fixedDeltaTime; }
	}

	public struct Bounds {
		public Vector3 center;
	}

	public class Collider2D : Behaviour {
		public Bounds bounds { get { return new Bounds { center = transform.position }; } }
	}

	public class CircleCollider2D : Collider2D {
		public float radius = 0.5f;
	}

	/// <summary>Holds its link only: joints are not simulated.</summary>
	public class HingeJoint2D : Behaviour {
		public Rigidbody2D connectedBody;
	}

	public class Sprite : Object {
	}

	public class AudioClip : Object {
	}

	public class Renderer : Component {
		public bool enabled = true;
	}

	public class SpriteRenderer : Renderer {
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class TextMesh : Component {
		public string text = "";
		public Color color = Color.white;
	}

	/// <summary>Keeps the parameters it is given; no animation plays, so no animation event fires.</summary>
	public class Animator : Behaviour {
		internal Dictionary<string, object> values = new Dictionary<string, object>();

		public void SetBool (string name, bool value) { values[name] = value; }
		public bool GetBool (string name) { object v; return values.TryGetValue(name, out v) && (bool)v; }
		public void SetTrigger (string name) { values[name] = true; }
		public void ResetTrigger (string name) { values[name] = false; }
		public void SetFloat (string name, float value) { values[name] = value; }
	}

	/// <summary>Plays nothing; Host.Sounds lists the one-shot clips.</summary>
	public class AudioSource : Behaviour {
		public float volume = 1;
		public bool isPlaying { get; private set; }

		public void Play () { isPlaying = true; }
		public void Pause () { isPlaying = false; }
		public void PlayOneShot (AudioClip clip, float volumeScale = 1) { Host.Sounds.Add(clip == null ? "" : clip.name); }
	}

	/// <summary>Orthographic, looking down z at the screen that Host sets.</summary>
	public class Camera : Behaviour {
		public float orthographicSize = 5;

		public static Camera main { get { return FindObjectOfType<Camera>(); } }

		float width { get { return 2 * orthographicSize * Screen.width / Screen.height; } }

		public Vector3 ViewportToWorldPoint (Vector3 v) {
			Vector3 p = transform.position;
			return new Vector3(p.x + (v.x - 0.5f) * width, p.y + (v.y - 0.5f) * 2 * orthographicSize, p.z + v.z);
		}

		public Vector3 ScreenToWorldPoint (Vector3 s) {
			return ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));
		}

		public Vector3 WorldToScreenPoint (Vector3 w) {
			Vector3 p = transform.position;
			return new Vector3(((w.x - p.x) / width + 0.5f) * Screen.width, ((w.y - p.y) / (2 * orthographicSize) + 0.5f) * Screen.height, w.z - p.z);
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute {
	}
}
