// Stand-in for the Unity engine: legacy Animation playing blank clips. A clip's time advances with
// the frames by its speed; nothing is posed. Also AnimationCurve.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2 }

	public sealed class AnimationClip : Object
	{
		// Set by the host: a blank clip has no curves to take its length from.
		public float length;
		public WrapMode wrapMode;
	}

	public sealed class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float speed = 1f, time;
		public WrapMode wrapMode;
		public bool enabled;
		public float length { get { return clip.length; } }
	}

	public class Animation : Behaviour
	{
		List<AnimationState> states = new List<AnimationState>();
		List<string> queued = new List<string>();
		public AnimationClip clip;

		public AnimationState this[string name] { get { return states.FirstOrDefault(s => s.name == name); } }

		public void AddClip(AnimationClip clip, string newName)
		{
			states.RemoveAll(s => s.name == newName);
			states.Add(new AnimationState { name = newName, clip = clip, wrapMode = clip.wrapMode });
		}

		public bool Play() { return clip != null && Play(clip.name); }

		// Stops the others; a clip already playing goes on from where it is.
		public bool Play(string name)
		{
			AnimationState state = this[name];
			if (state == null)
			{
				Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!");
				return false;
			}
			foreach (AnimationState s in states)
				if (s != state) Stop(s);
			if (!state.enabled)
			{
				state.enabled = true;
				if (state.speed < 0 && state.time == 0f) state.time = state.length;
			}
			return true;
		}

		// No blend weights are kept: the cross-fade switches at once.
		public void CrossFade(string name) { Play(name); }

		// Starts once all other clips have stopped.
		public AnimationState CrossFadeQueued(string name)
		{
			queued.Add(name);
			return this[name];
		}

		public void Stop() { foreach (AnimationState s in states) Stop(s); }
		public void Stop(string name) { if (this[name] != null) Stop(this[name]); }

		static void Stop(AnimationState s)
		{
			s.enabled = false;
			s.time = 0f;
		}

		public void Rewind(string name)
		{
			if (this[name] != null) this[name].time = 0f;
		}

		public bool IsPlaying(string name) { return this[name] != null && this[name].enabled; }

		internal void Advance(float deltaTime)
		{
			foreach (AnimationState s in states.Where(s => s.enabled))
			{
				s.time += deltaTime * s.speed;
				if (s.wrapMode == WrapMode.Loop)
					s.time = s.length > 0 ? Mathf.Repeat(s.time, s.length) : 0f;
				else if (s.time >= s.length || s.time <= 0f)
					Stop(s);
			}
			if (queued.Count > 0 && !states.Any(s => s.enabled))
			{
				string next = queued[0];
				queued.RemoveAt(0);
				Play(next);
			}
		}

		internal override void CopyFrom(Component source, Dictionary<Object, Object> map)
		{
			var a = (Animation)source;
			enabled = a.enabled;
			clip = a.clip;
			foreach (AnimationState s in a.states)
				states.Add(new AnimationState { name = s.name, clip = s.clip, speed = s.speed, wrapMode = s.wrapMode });
		}
	}

	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;

		public Keyframe(float time, float value) : this(time, value, 0f, 0f) {}

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}
	}

	[System.Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys;

		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		// Hermite segments between the keys, held flat outside them.
		public float Evaluate(float time)
		{
			if (keys.Length == 0) return 0f;
			if (time <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
			{
				Keyframe a = keys[i - 1], b = keys[i];
				if (time > b.time) continue;
				float span = b.time - a.time, t = (time - a.time) / span, t2 = t * t, t3 = t2 * t;
				return (2 * t3 - 3 * t2 + 1) * a.value + (t3 - 2 * t2 + t) * span * a.outTangent
					+ (-2 * t3 + 3 * t2) * b.value + (t3 - t2) * span * b.inTangent;
			}
			return keys[keys.Length - 1].value;
		}
	}
}
