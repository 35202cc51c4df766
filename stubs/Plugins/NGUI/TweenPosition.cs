// Stand-in for the NGUI plug-in's TweenPosition: moves its object's localPosition from where it is
// to a target over a duration, shaped by animationCurve.
using UnityEngine;

public class TweenPosition : MonoBehaviour {
	// Linear by default: slopes of 1 at both keys (Keyframe(time, value) alone would ease in and out).
	public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(1f, 1f, 1f, 1f));
	public Vector3 from;
	public Vector3 to;
	public float duration = 1f;

	float time;

	/// <summary>
	/// Reuses the tween already on go, or adds one, and restarts it from go's current localPosition.
	/// </summary>
	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos) {
		TweenPosition tween = go.GetComponent<TweenPosition>();
		if (tween == null)
			tween = go.AddComponent<TweenPosition>();
		tween.from = go.transform.localPosition;
		tween.to = pos;
		tween.duration = duration;
		tween.time = 0f;
		tween.enabled = true;
		return tween;
	}

	void Update() {
		time += Time.deltaTime;
		// A duration of zero or less jumps straight to the end.
		float t = duration > 0f ? Mathf.Clamp01(time / duration) : 1f;
		float f = animationCurve != null ? animationCurve.Evaluate(t) : t;
		transform.localPosition = f == 1f ? to : from + (to - from) * f;
		if (t >= 1f)
			enabled = false;
	}
}
