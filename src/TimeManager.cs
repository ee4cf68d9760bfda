using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Time.timeScale is the product of the scales added, or 0 while paused.
/// </summary>
public class TimeManager : Singleton<TimeManager> {

	private static List<TimeScale> scales = new List<TimeScale>();
	private static bool paused;

	void Start () {
		// Statics outlive scene loads, so each level starts at normal speed.
		scales.Clear();
		paused = false;
		Apply();
	}

	public static TimeScale AddScale(float scale) {
		TimeScale handle = new TimeScale(scale);
		scales.Add(handle);
		Apply();
		return handle;
	}

	public static void RemoveScale(TimeScale handle) {
		scales.Remove(handle);
		Apply();
	}

	public void Pause() {
		paused = true;
		Apply();
	}

	public void Resume() {
		paused = false;
		Apply();
	}

	static void Apply() {
		float product = 1f;
		foreach (TimeScale s in scales) {
			product *= s.scale;
		}
		Time.timeScale = paused ? 0f : product;
	}
}
