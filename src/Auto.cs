using UnityEngine;
using System.Collections;

/// <summary>
/// Coroutines to run with StartCoroutine. They count game time, so they stop while paused.
/// </summary>
public static class Auto {

	public static IEnumerator Wait(float duration) {
		while (duration > 0) {
			yield return null;
			duration -= Time.deltaTime;
		}
	}

	/// <summary>
	/// Jitters localPosition around where it was; the caller puts it back.
	/// </summary>
	public static IEnumerator Shake(Transform target, float amount, float duration) {
		Vector3 start = target.localPosition;
		while (duration > 0) {
			target.localPosition = start + (Vector3)(Random.insideUnitCircle * amount);
			yield return null;
			duration -= Time.deltaTime;
		}
	}

	public static IEnumerator MoveTo(Transform target, Vector3 to, float duration, EaseType ease) {
		return Tween(target.localPosition, to, duration, ease, v => target.localPosition = v);
	}

	/// <summary>
	/// Goes from the given scale back to the scale the target has now.
	/// </summary>
	public static IEnumerator ScaleFrom(Transform target, Vector3 from, float duration, EaseType ease) {
		return Tween(from, target.localScale, duration, ease, v => target.localScale = v);
	}

	static IEnumerator Tween(Vector3 from, Vector3 to, float duration, EaseType ease, System.Action<Vector3> apply) {
		for (float t = 0; t < duration; t += Time.deltaTime) {
			apply(from + (to - from) * Ease(ease, t / duration));
			yield return null;
		}
		apply(to);
	}

	static float Ease(EaseType ease, float t) {
		if (ease == EaseType.ElasticOut) {
			return Mathf.Pow(2, -10 * t) * Mathf.Sin((t - 0.075f) * 2 * Mathf.PI / 0.3f) + 1;
		}
		return (1 - Mathf.Cos(Mathf.PI * t)) / 2;
	}
}
