// Stand-in for Unity: legacy Animation, Animator and their clips. Nothing is animated: a clip
// plays for its length on the frame clock (a placeholder clip's length is 0) and then ends. A clip's
// .json file may list the objects its m_IsActive curves turn on (m_shows): they are on as it plays.
// An Animation that plays automatically starts its clip when it is enabled (Engine.Enable).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
	public enum AnimationBlendMode { Blend = 0, Additive = 1 }

	public partial class AnimationClip : Object
	{
		public float m_length;
		public WrapMode wrapMode;
		public bool legacy = true;
		public float frameRate = 30f;
		public string[] m_shows = new string[0];		// paths from the animated object

		public float length { get { return m_length; } }
	}

	public partial class AnimationState
	{
		internal Animation m_owner;
		internal float m_start_time;
		internal bool m_playing;

		public AnimationClip clip { get; internal set; }
		public string name { get; set; }
		public float speed = 1f;
		public float weight = 1f;
		public int layer;
		public WrapMode wrapMode;
		public AnimationBlendMode blendMode;
		public bool enabled
		{
			get { return m_playing; }
			set { if (value && !m_playing) { m_playing = true; m_start_time = Time.time; } else if (!value) m_playing = false; }
		}

		public float normalizedSpeed
		{
			get { return length <= 0f ? speed : speed / length; }
			set { speed = value * length; }
		}

		public float length { get { return clip == null ? 0f : clip.length; } }

		public float time
		{
			get { return m_playing ? (Time.time - m_start_time) * speed : 0f; }
			set { m_start_time = Time.time - (speed == 0f ? 0f : value / speed); }
		}

		// a placeholder clip (length 0) has ended: 1, growing past 1 with the time it plays on (as a clamped state's does)
		public float normalizedTime
		{
			get { return length <= 0f ? 1f + time : time / length; }
			set { time = value * length; }
		}

		internal bool IsPlaying
		{
			get
			{
				if (!m_playing) return false;
				WrapMode mode = wrapMode != WrapMode.Default ? wrapMode : m_owner.wrapMode;
				if (mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever) return true;
				if (speed >= 0f && time >= length || speed < 0f && time <= -length) m_playing = false;
				return m_playing;
			}
		}
	}

	public partial class Animation : Behaviour, IEnumerable
	{
		private List<AnimationState> m_states = new List<AnimationState>();

		public AnimationClip clip;
		public AnimationClip[] m_animations = new AnimationClip[0];
		public bool playAutomatically = true;
		public WrapMode wrapMode;
		public bool animatePhysics;

		private List<AnimationState> States
		{
			get
			{
				foreach (AnimationClip each in m_animations) AddState(each, each == null ? null : each.name);
				if (clip != null) AddState(clip, clip.name);
				return m_states;
			}
		}

		private AnimationState AddState(AnimationClip new_clip, string name)
		{
			if (new_clip == null) return null;
			AnimationState state = m_states.Find(s => s.name == name);
			if (state != null) return state;
			state = new AnimationState();
			state.m_owner = this;
			state.clip = new_clip;
			state.name = name;
			state.wrapMode = new_clip.wrapMode;
			m_states.Add(state);
			return state;
		}

		public AnimationState this[string name] { get { return States.Find(s => s.name == name); } }

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState state in States)
				{
					if (state.IsPlaying) return true;
				}
				return false;
			}
		}

		public bool IsPlaying(string name)
		{
			AnimationState state = this[name];
			return state != null && state.IsPlaying;
		}

		public int GetClipCount() { return States.Count; }

		public AnimationClip GetClip(string name)
		{
			AnimationState state = this[name];
			return state == null ? null : state.clip;
		}

		public void AddClip(AnimationClip new_clip, string newName) { AddState(new_clip, newName); }

		public void RemoveClip(string name) { m_states.RemoveAll(s => s.name == name); }

		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(PlayMode mode) { return Play(); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }

		public bool Play(string animation, PlayMode mode)
		{
			AnimationState state = this[animation];
			if (state == null) return false;
			// Every state is stopped whatever the mode, while Unity with StopSameLayer stops only
			// the states on the same layer.
			foreach (AnimationState other in m_states) other.m_playing = false;
			state.m_playing = true;
			state.m_start_time = Time.time;
			foreach (string path in state.clip.m_shows)
			{
				Transform shown = transform.Find(path);
				if (shown != null) shown.gameObject.SetActive(true);
			}
			return true;
		}

		public AnimationState PlayQueued(string animation) { return PlayQueued(animation, QueueMode.CompleteOthers); }

		public AnimationState PlayQueued(string animation, QueueMode queue)
		{
			if (queue == QueueMode.CompleteOthers && isPlaying)
			{
				// Plays once the others end; with no real animation they are ended here.
				Stop();
			}
			Play(animation);
			return this[animation];
		}

		public AnimationState PlayQueued(string animation, QueueMode queue, PlayMode mode) { return PlayQueued(animation, queue); }

		/// <summary>
		/// Each CrossFade switches at once here, ignoring fadeLength and mode, where Unity blends
		/// over fadeLength seconds.
		/// </summary>
		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation); }

		public void Stop() { foreach (AnimationState state in m_states) state.m_playing = false; }
		public void Stop(string name) { AnimationState state = this[name]; if (state != null) state.m_playing = false; }
		public void Sample() { }
		public void Rewind() { foreach (AnimationState state in m_states) state.m_start_time = Time.time; }
		public void Rewind(string name) { AnimationState state = this[name]; if (state != null) state.m_start_time = Time.time; }

		public IEnumerator GetEnumerator() { return States.ToArray().GetEnumerator(); }
	}

	public class RuntimeAnimatorController : Object
	{
		/// <summary>
		/// Always empty here, where Unity lists the clips the controller uses.
		/// </summary>
		public AnimationClip[] animationClips { get { return new AnimationClip[0]; } }
	}

	public class AnimationClipPair
	{
		public AnimationClip originalClip;
		public AnimationClip overrideClip;
	}

	public class AnimatorOverrideController : RuntimeAnimatorController
	{
		private Dictionary<string, AnimationClip> m_overrides = new Dictionary<string, AnimationClip>();

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		/// <summary>
		/// Lists only the names that were overridden, each with a new clip carrying just the name,
		/// where Unity lists every clip of the base controller, overridden or not, with the real
		/// original clip.
		/// </summary>
		public AnimationClipPair[] clips
		{
			get
			{
				List<AnimationClipPair> pairs = new List<AnimationClipPair>();
				foreach (KeyValuePair<string, AnimationClip> entry in m_overrides)
				{
					AnimationClipPair pair = new AnimationClipPair();
					pair.originalClip = new AnimationClip();
					pair.originalClip.name = entry.Key;
					pair.overrideClip = entry.Value;
					pairs.Add(pair);
				}
				return pairs.ToArray();
			}
			set
			{
				foreach (AnimationClipPair pair in value)
				{
					if (pair.originalClip != null) m_overrides[pair.originalClip.name] = pair.overrideClip;
				}
			}
		}

		public AnimationClip this[string name]
		{
			get { AnimationClip found; return m_overrides.TryGetValue(name, out found) ? found : null; }
			set { m_overrides[name] = value; }
		}

		public AnimationClip this[AnimationClip clip]
		{
			get { return this[clip.name]; }
			set { this[clip.name] = value; }
		}
	}

	public struct AnimatorStateInfo
	{
		internal string m_name;
		internal float m_normalized_time;

		public bool IsName(string name) { return m_name == name || m_name != null && m_name.EndsWith("." + name); }
		public float normalizedTime { get { return m_normalized_time; } }
		/// <summary>
		/// Length is always 0 and loop always false here, where Unity gives the state's length in
		/// seconds and whether it loops.
		/// </summary>
		public float length { get { return 0f; } }
		public bool loop { get { return false; } }
		public int nameHash { get { return m_name == null ? 0 : Animator.StringToHash(m_name); } }
	}

	public enum HumanBodyBones { Hips = 0, Spine = 7, Head = 10 }

	// Holds the parameters and the state asked for; a state is ended at once (normalizedTime 1, growing
	// past 1 with the time that passes, as a non-looping state's does in Unity).
	public partial class Animator : Behaviour
	{
		private Dictionary<string, object> m_parameters = new Dictionary<string, object>();
		private string m_state = "";
		private float m_state_time;

		public RuntimeAnimatorController runtimeAnimatorController;
		public float speed = 1f;
		public bool applyRootMotion;

		/// <summary>
		/// Uses string.GetHashCode, so its values differ from Unity's hashes and should not be
		/// compared with ones saved from Unity.
		/// </summary>
		public static int StringToHash(string name) { return name == null ? 0 : name.GetHashCode(); }

		public void Play(string stateName) { SetState(stateName); }
		public void Play(string stateName, int layer) { SetState(stateName); }
		/// <summary>
		/// Layer and normalizedTime are ignored here, where Unity uses them.
		/// </summary>
		public void Play(string stateName, int layer, float normalizedTime) { SetState(stateName); }
		public void CrossFade(string stateName, float transitionDuration) { SetState(stateName); }

		public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime) { SetState(stateName); }
		public void SetTrigger(string name) { m_parameters[name] = true; }
		public void ResetTrigger(string name) { m_parameters.Remove(name); }
		public void SetBool(string name, bool value) { m_parameters[name] = value; }
		public bool GetBool(string name) { object value; return m_parameters.TryGetValue(name, out value) && (bool)value; }
		public void SetInteger(string name, int value) { m_parameters[name] = value; }
		public int GetInteger(string name) { object value; return m_parameters.TryGetValue(name, out value) ? (int)value : 0; }
		public void SetFloat(string name, float value) { m_parameters[name] = value; }
		public float GetFloat(string name) { object value; return m_parameters.TryGetValue(name, out value) ? (float)value : 0f; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			AnimatorStateInfo info = new AnimatorStateInfo();
			info.m_name = m_state;
			info.m_normalized_time = 1f + (Time.time - m_state_time);
			return info;
		}

		private void SetState(string stateName)
		{
			m_state = stateName;
			m_state_time = Time.time;
		}

		/// <summary>
		/// Any bone answers the animator's own transform here, where Unity gives that bone's
		/// transform, or null on a non-humanoid rig.
		/// </summary>
		public Transform GetBoneTransform(HumanBodyBones humanBoneId) { return transform; }
		/// <summary>
		/// Update and Rebind do nothing here, unlike Unity, which advances and rebinds the
		/// animator.
		/// </summary>
		public void Update(float deltaTime) { }
		public void Rebind() { }
	}

	public struct Keyframe
	{
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;

		public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = 0f; outTangent = 0f; }
		public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
	}

	// Evaluates its keys with Hermite interpolation, as Unity does.
	[System.Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys = new Keyframe[0];

		public AnimationCurve() { }
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		public int length { get { return keys.Length; } }

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
		}

		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
		}

		public float Evaluate(float time)
		{
			if (keys.Length == 0) return 0f;
			if (time <= keys[0].time) return keys[0].value;
			if (time >= keys[keys.Length - 1].time) return keys[keys.Length - 1].value;
			for (int i = 0; i < keys.Length - 1; i++)
			{
				Keyframe a = keys[i];
				Keyframe b = keys[i + 1];
				if (time > b.time) continue;
				float span = b.time - a.time;
				float t = span <= 0f ? 0f : (time - a.time) / span;
				float t2 = t * t;
				float t3 = t2 * t;
				return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * span * a.outTangent
					+ (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * span * b.inTangent;
			}
			return keys[keys.Length - 1].value;
		}

		/// <summary>
		/// A key at a time that already has one is added as a duplicate here, whereas Unity refuses
		/// it and returns -1.
		/// </summary>
		public int AddKey(float time, float value)
		{
			List<Keyframe> list = new List<Keyframe>(keys);
			list.Add(new Keyframe(time, value));
			list.Sort((x, y) => x.time.CompareTo(y.time));
			keys = list.ToArray();
			return list.FindIndex(k => k.time == time);
		}
	}
}
