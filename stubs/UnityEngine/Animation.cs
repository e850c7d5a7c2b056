// Stands in for the Unity engine: Animation, AnimationClip, AnimationState, Animator and AnimationCurve (nothing moves; play state and its clock follow the frame loop's time; curves evaluate for real).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Animation keeps one AnimationState per name, and Play turns every other state off, restarts
	/// the chosen one's clock at zero and takes its wrap mode from its clip, or else from the
	/// component, so IsPlaying can compare that clock with the clip length. Animator keeps only the
	/// current state's name, when it started and its parameters.
	/// </summary>
	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum AnimationCullingType { AlwaysAnimate = 0, BasedOnRenderers = 1 }

	public sealed class AnimationClip : Object
	{
		public float length { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }
	}

	public sealed class AnimationState
	{
		internal AnimationState(AnimationClip clip, string name) { this.clip = clip; this.name = name; }
		public AnimationClip clip { get; private set; }
		public string name { get; set; }
		public bool enabled { get; set; }
		public float weight { get; set; }
		public float speed { get; set; } = 1f;
		float baseTime, startedAt;
		// While enabled the state's clock runs with the frame loop's time.
		public float time
		{
			get { return enabled ? baseTime + (Time.time - startedAt) * speed : baseTime; }
			set { baseTime = value; startedAt = Time.time; }
		}
		internal bool Finished { get { return wrapMode != WrapMode.Loop && wrapMode != WrapMode.PingPong && wrapMode != WrapMode.ClampForever && time >= length; } }
		public float normalizedTime { get { return length == 0f ? 0f : time / length; } set { time = value * length; } }
		public float length { get { return clip == null ? 0f : clip.length; } }
		public WrapMode wrapMode { get; set; }
		public int layer { get; set; }
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> states = new List<AnimationState>();
		string playing;

		public AnimationClip clip { get; set; }
		public WrapMode wrapMode { get; set; }
		public AnimationCullingType cullingType { get; set; }

		public AnimationState this[string name] { get { return states.FirstOrDefault(s => s.name == name); } }
		public IEnumerator GetEnumerator() { return states.ToList().GetEnumerator(); }

		public void AddClip(AnimationClip clip, string newName)
		{
			states.RemoveAll(s => s.name == newName);
			states.Add(new AnimationState(clip, newName));
		}
		public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame) { AddClip(clip, newName); }

		public bool isPlaying { get { return playing != null && IsPlaying(playing); } }
		public bool IsPlaying(string name)
		{
			var s = this[name];
			return playing == name && s != null && s.enabled && !s.Finished;
		}
		public bool Play() { return clip != null ? Play(clip.name) : states.Count > 0 && Play(states[0].name); }
		public bool Play(PlayMode mode) { return Play(); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
		/// <summary>
		/// Unlike Unity, the play mode is ignored and every state is stopped, not only those on the
		/// same layer.
		/// </summary>
		public bool Play(string animation, PlayMode mode)
		{
			var s = this[animation];
			if (s == null && clip != null && clip.name == animation) { AddClip(clip, animation); s = this[animation]; }
			if (s == null) return false;
			foreach (var o in states) o.enabled = false;
			s.time = 0f;
			s.enabled = true;
			if (s.wrapMode == WrapMode.Default) s.wrapMode = s.clip != null && s.clip.wrapMode != WrapMode.Default ? s.clip.wrapMode : wrapMode;
			s.weight = 1f;
			playing = animation;
			return true;
		}
		/// <summary>
		/// Unity blends over fadeLength, but this stub switches at once, as Play does.
		/// </summary>
		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation, mode); }
		public void Stop() { playing = null; foreach (var s in states) { s.enabled = false; s.time = 0f; } }
		public void Stop(string name) { var s = this[name]; if (s != null) { s.enabled = false; s.time = 0f; } if (playing == name) playing = null; }
		/// <summary>
		/// This stub's body is empty, while Unity samples the current state onto the object.
		/// </summary>
		public void Sample() { }
	}

	public class RuntimeAnimatorController : Object
	{
	}

	public struct AnimatorStateInfo
	{
		internal int hash;
		internal float time;
		// States have no clips here; each lasts one second.
		public int nameHash { get { return hash; } }
		public float normalizedTime { get { return time; } }
		public float length { get { return 1f; } }
		public bool IsName(string name) { return Animator.StringToHash(name) == hash || Animator.StringToHash("Base Layer." + name) == hash; }
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		string state = "";
		float playedAt;

		public int layerCount { get { return 1; } }
		public float speed { get; set; } = 1f;

		/// <summary>
		/// Unity computes this hash another way, so these values don't match Unity's. They only
		/// agree with IsName and GetCurrentAnimatorStateInfo here.
		/// </summary>
		public static int StringToHash(string name) { unchecked { int h = 17; foreach (var c in name ?? "") h = h * 31 + c; return h; } }

		public void Play(string stateName) { Play(stateName, -1, 0f); }
		public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
		public void Play(string stateName, int layer, float normalizedTime) { state = stateName; playedAt = Time.time - normalizedTime; }
		public void Play(int stateNameHash) { state = "#" + stateNameHash; playedAt = Time.time; }
		public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }
		public void CrossFade(string stateName, float transitionDuration, int layer) { Play(stateName); }
		public void SetTrigger(string name) { parameters[name] = true; }
		public void SetBool(string name, bool value) { parameters[name] = value; }
		public bool GetBool(string name) { object v; return parameters.TryGetValue(name, out v) && v is bool && (bool)v; }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public float GetFloat(string name) { object v; return parameters.TryGetValue(name, out v) && v is float ? (float)v : 0f; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo { hash = state.StartsWith("#") ? int.Parse(state.Substring(1)) : StringToHash(state), time = (Time.time - playedAt) * speed };
		}
	}

	[Serializable]
	public struct Keyframe
	{
		public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = 0f; outTangent = 0f; }
		public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
		public float time { get; set; }
		public float value { get; set; }
		public float inTangent { get; set; }
		public float outTangent { get; set; }
	}

	[Serializable]
	public class AnimationCurve
	{
		List<Keyframe> keyList = new List<Keyframe>();
		public AnimationCurve() { }
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		public Keyframe[] keys { get { return keyList.ToArray(); } set { keyList = (value ?? new Keyframe[0]).OrderBy(k => k.time).ToList(); } }
		public int length { get { return keyList.Count; } }
		public Keyframe this[int index] { get { return keyList[index]; } }

		// Hermite between keys with their tangents, as the engine does.
		public float Evaluate(float time)
		{
			if (keyList.Count == 0) return 0f;
			if (keyList.Count == 1 || time <= keyList[0].time) return keyList[0].value;
			var last = keyList[keyList.Count - 1];
			if (time >= last.time) return last.value;
			for (int i = 0; i < keyList.Count - 1; i++)
			{
				var a = keyList[i];
				var b = keyList[i + 1];
				if (time > b.time) continue;
				float dt = b.time - a.time;
				if (dt <= 0f) return b.value;
				float t = (time - a.time) / dt;
				float m0 = a.outTangent * dt, m1 = b.inTangent * dt;
				if (float.IsInfinity(m0) || float.IsInfinity(m1)) return a.value;
				float t2 = t * t, t3 = t2 * t;
				return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * m0 + (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * m1;
			}
			return last.value;
		}

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float tangent = timeEnd == timeStart ? 0f : (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
		}
	}
}
