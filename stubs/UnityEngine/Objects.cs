// Stand-in for Unity's object model: Object (with Unity's null), GameObject, Component, Behaviour,
// MonoBehaviour and Transform (2D: a z angle, position and scale through the parent chain).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Object {
		internal bool destroyed;
		string objectName;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		static bool Dead (Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		// A destroyed object compares equal to null and is false as a bool, as in the engine.
		public static bool operator == (Object a, Object b) { return Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b); }
		public static bool operator != (Object a, Object b) { return !(a == b); }
		public static implicit operator bool (Object o) { return !Dead(o); }
		/// <summary>
		/// This stub compares references only, so a destroyed object does not Equals null. Unity's
		/// Equals goes through its null-aware comparison.
		/// </summary>
		public override bool Equals (object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode () { return base.GetHashCode(); }
		public override string ToString () { return name + " (" + GetType().Name + ")"; }

		internal Object Copy () { return (Object)MemberwiseClone(); }

		public static void Destroy (Object o) { Host.Destroy(o, false); }
		public static void DestroyImmediate (Object o) { Host.Destroy(o, true); }

		public static void DontDestroyOnLoad (Object o) {
			GameObject go = o as GameObject ?? ((Component)o).gameObject;
			go.transform.root.gameObject.kept = true;
		}

		public static Object FindObjectOfType (Type type) { return Host.FindAll(type).FirstOrDefault(); }
		public static T FindObjectOfType<T> () where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static T[] FindObjectsOfType<T> () where T : Object { return Host.FindAll(typeof(T)).Cast<T>().ToArray(); }

		public static Object Instantiate (Object original) { return Host.Instantiate(original, null); }
		/// <summary>
		/// The rotation argument is ignored in this stub. Unity applies it to the new object.
		/// </summary>
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) { return Host.Instantiate(original, position); }
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		internal bool kept;

		public Transform transform { get; private set; }

		public GameObject (string name) {
			this.name = name;
			transform = (Transform)Host.Attach(this, new Transform());
			Host.objects.Add(this);
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive (bool value) {
			active = value;
			if (!value) {
				Host.StopInactiveCoroutines();
			}
		}

		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }

		public T AddComponent<T> () where T : Component { return (T)Host.Attach(this, (Component)Activator.CreateInstance(typeof(T))); }

		public T GetComponent<T> () where T : Component {
			foreach (Component c in components) {
				if (c is T && !c.destroyed) return (T)c;
			}
			return null;
		}

		public T GetComponentInChildren<T> () where T : Component { return GetComponentsInChildren<T>().FirstOrDefault(); }

		/// <summary>Self first, then children depth first; inactive objects are skipped.</summary>
		public T[] GetComponentsInChildren<T> () where T : Component {
			List<T> found = new List<T>();
			Collect(transform, found);
			return found.ToArray();
		}

		static void Collect<T> (Transform t, List<T> found) where T : Component {
			if (!t.gameObject.activeInHierarchy) return;
			found.AddRange(t.gameObject.components.OfType<T>().Where(c => !c.destroyed));
			foreach (Transform child in t.children) Collect(child, found);
		}

		/// <summary>Active objects only, oldest first.</summary>
		public static GameObject Find (string name) {
			// Only whole names are matched here. Unity's GameObject.Find also accepts a
			// slash-separated hierarchy path.
			return Host.objects.FirstOrDefault(g => !g.destroyed && g.name == name && g.activeInHierarchy);
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
		public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		public T GetComponent<T> () where T : Component { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T> () where T : Component { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T> () where T : Component { return gameObject.GetComponentsInChildren<T>(); }

		public void SendMessageUpwards (string methodName, object value) {
			for (Transform t = transform; t != null; t = t.parent) Host.Send(t.gameObject, methodName, value);
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;

		public Coroutine StartCoroutine (IEnumerator routine) { return Host.StartCoroutine(this, routine); }
		public Coroutine StartCoroutine (string methodName) { return StartCoroutine((IEnumerator)Host.Method(GetType(), methodName).Invoke(this, null)); }
		public void StopAllCoroutines () { Host.StopCoroutines(this); }
	}

	public sealed class Coroutine {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal Coroutine waitingFor;
		internal readonly List<Coroutine> waiters = new List<Coroutine>();
		internal int readyFrame;
		internal bool done;
	}

	public class Transform : Component {
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;

		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		internal float angle;

		/// <summary>Host side: setting the parent keeps the local values.</summary>
		public Transform parent {
			get { return parentTransform; }
			set {
				if (!ReferenceEquals(parentTransform, null)) parentTransform.children.Remove(this);
				parentTransform = value;
				if (!ReferenceEquals(value, null)) value.children.Add(this);
			}
		}

		public Transform root { get { return parent == null ? this : parent.root; } }

		float worldAngle { get { return angle + (parent == null ? 0 : parent.worldAngle); } }

		public Vector3 lossyScale {
			get {
				if (parent == null) return localScale;
				Vector3 s = parent.lossyScale;
				return new Vector3(s.x * localScale.x, s.y * localScale.y, s.z * localScale.z);
			}
		}

		public Vector3 position {
			get { return parent == null ? localPosition : parent.TransformPoint(localPosition); }
			set { localPosition = parent == null ? value : parent.InverseTransformPoint(value); }
		}

		public Vector3 eulerAngles {
			get { return new Vector3(0, 0, Mathf.Repeat(worldAngle, 360)); }
			set { angle = value.z - (parent == null ? 0 : parent.worldAngle); }
		}

		/// <summary>
		/// Only the z part of the axis is used, and only the stored z angle changes. Unity rotates
		/// about the full axis in 3D.
		/// </summary>
		public void Rotate (Vector3 axis, float degrees) { angle += axis.z * degrees; }

		public Transform FindChild (string name) { return children.FirstOrDefault(c => c.name == name); }

		public Vector3 TransformDirection (Vector3 d) {
			Vector2 r = Turn(d, worldAngle);
			return new Vector3(r.x, r.y, d.z);
		}

		Vector3 TransformPoint (Vector3 p) {
			Vector3 s = lossyScale;
			Vector3 o = position;
			Vector2 r = Turn(new Vector2(p.x * s.x, p.y * s.y), worldAngle);
			return new Vector3(o.x + r.x, o.y + r.y, o.z + p.z * s.z);
		}

		Vector3 InverseTransformPoint (Vector3 w) {
			Vector3 s = lossyScale;
			Vector3 o = position;
			Vector2 r = Turn(new Vector2(w.x - o.x, w.y - o.y), -worldAngle);
			return new Vector3(r.x / s.x, r.y / s.y, (w.z - o.z) / s.z);
		}

		internal float Reach (float length) { return length * Math.Max(Math.Abs(lossyScale.x), Math.Abs(lossyScale.y)); }

		static Vector2 Turn (Vector2 v, float degrees) {
			float a = degrees / Mathf.Rad2Deg;
			float c = Mathf.Cos(a), s = Mathf.Sin(a);
			return new Vector2(v.x * c - v.y * s, v.x * s + v.y * c);
		}
	}
}
