// Stand-in for Unity's static services: Time, Application, Screen, Input, PlayerPrefs, Random, Debug
// and WWW.EscapeURL. Host sets what the device would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;

namespace UnityEngine {
	public static class Time {
		public static float timeScale = 1;
		public static float fixedDeltaTime = 0.02f;
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
	}

	public static class Application {
		public static int targetFrameRate;
		public static string loadedLevelName { get; internal set; }

		/// <summary>The load happens at the end of the frame.</summary>
		public static void LoadLevel (string name) { Host.pendingLevel = name; }

		/// <summary>
		/// The URL is recorded in Host.Urls and printed, never opened, unlike Unity, which hands it
		/// to the system.
		/// </summary>
		public static void OpenURL (string url) {
			Host.Urls.Add(url);
			Host.Say("Opened URL: " + url);
		}

		/// <summary>
		/// This stub only sets a flag and prints. Unity ends the player.
		/// </summary>
		public static void Quit () {
			Host.QuitRequested = true;
			Host.Say("Quit");
		}
	}

	public static class Screen {
		public static bool showCursor = true;
		public static int width { get; internal set; }
		public static int height { get; internal set; }
		public static float dpi { get; internal set; }
	}

	public enum KeyCode { Return, Escape, UpArrow, DownArrow, LeftArrow, RightArrow, Q, U, L }

	public enum TouchPhase { Began, Moved, Stationary, Ended }

	public struct Touch {
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	/// <summary>
	/// Keys and buttons share one set of held names. The mouse follows the first finger, as the
	/// device's mouse emulation does, so touches count for anyKey too.
	/// </summary>
	public static class Input {
		internal static HashSet<string> held = new HashSet<string>(), wasHeld = new HashSet<string>();
		internal static Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static string[] joystickNames = new string[0];
		internal static List<Touch> fingers = new List<Touch>();

		public static bool GetKeyDown (KeyCode key) { return GetButtonDown(key.ToString()); }
		public static bool GetKeyUp (KeyCode key) { return GetButtonUp(key.ToString()); }
		public static bool GetButton (string name) { return held.Contains(name); }
		public static bool GetButtonDown (string name) { return held.Contains(name) && !wasHeld.Contains(name); }
		public static bool GetButtonUp (string name) { return !held.Contains(name) && wasHeld.Contains(name); }

		public static float GetAxisRaw (string name) {
			float v;
			return axes.TryGetValue(name, out v) ? v : 0;
		}

		public static bool anyKey { get { return held.Count > 0 || GetMouseButton(0); } }
		public static bool anyKeyDown { get { return held.Any(n => !wasHeld.Contains(n)) || GetMouseButtonDown(0); } }

		public static string[] GetJoystickNames () { return (string[])joystickNames.Clone(); }

		public static Touch[] touches { get { return fingers.ToArray(); } }

		public static Vector3 mousePosition { get { return fingers.Count > 0 ? (Vector3)fingers[0].position : Vector3.zero; } }
		public static bool GetMouseButton (int button) { return button == 0 && fingers.Count > 0 && fingers[0].phase != TouchPhase.Ended; }
		public static bool GetMouseButtonDown (int button) { return button == 0 && fingers.Count > 0 && fingers[0].phase == TouchPhase.Began; }
		public static bool GetMouseButtonUp (int button) { return button == 0 && fingers.Count > 0 && fingers[0].phase == TouchPhase.Ended; }

		internal static void NextFrame () {
			wasHeld = new HashSet<string>(held);
			fingers.RemoveAll(t => t.phase == TouchPhase.Ended);
			for (int i = 0; i < fingers.Count; i++) {
				Touch t = fingers[i];
				t.phase = TouchPhase.Stationary;
				fingers[i] = t;
			}
		}
	}

	/// <summary>In memory; written to Host's file on every change when Host names one.</summary>
	public static class PlayerPrefs {
		internal static Dictionary<string, string> values = new Dictionary<string, string>();
		internal static string file;

		public static bool HasKey (string key) { return values.ContainsKey(key); }

		public static int GetInt (string key, int defaultValue = 0) {
			string v;
			int i;
			return values.TryGetValue(key, out v) && int.TryParse(v, out i) ? i : defaultValue;
		}

		public static string GetString (string key, string defaultValue = "") {
			string v;
			return values.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static void SetInt (string key, int value) { SetString(key, value.ToString()); }

		public static void SetString (string key, string value) {
			values[key] = value;
			if (file != null) File.WriteAllLines(file, values.Select(p => p.Key + "=" + p.Value));
		}

		internal static void Load (string path) {
			file = path;
			values.Clear();
			if (path == null || !File.Exists(path)) return;
			foreach (string line in File.ReadAllLines(path)) {
				int i = line.IndexOf('=');
				if (i > 0) values[line.Substring(0, i)] = line.Substring(i + 1);
			}
		}
	}

	public static class Random {
		static System.Random rng = new System.Random();

		public static int seed {
			set { rng = new System.Random(value); }
		}

		public static float value { get { return (float)rng.NextDouble(); } }

		/// <summary>
		/// value comes from NextDouble, which never returns 1, so max is never reached here.
		/// Unity's float Range and value include the top of the range.
		/// </summary>
		public static float Range (float min, float max) { return min + value * (max - min); }

		/// <summary>The max is excluded.</summary>
		public static int Range (int min, int max) { return max <= min ? min : rng.Next(min, max); }

		public static Vector2 insideUnitCircle {
			get {
				Vector2 v;
				do {
					v = new Vector2(value * 2 - 1, value * 2 - 1);
				} while (v.sqrMagnitude > 1);
				return v;
			}
		}
	}

	public static class Debug {
		public static void Log (object message) { Console.Error.WriteLine(message); }
		public static void LogError (object message) { Console.Error.WriteLine("Error: " + message); }
	}

	public static class WWW {
		public static string EscapeURL (string s) { return WebUtility.UrlEncode(s); }
	}
}
