// Stand-in for UnityEngine's legacy Animation (Unity 4 API): real state bookkeeping (time, speed, wrap modes, fades, clip events), no pose sampling.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Once = 1,
		Loop = 2,
		PingPong = 4,
		Default = 0,
		ClampForever = 8,
		Clamp = 1,
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	public class TrackedReference
	{
		/// <summary>
		/// Equality and the bool test here look only at the managed reference, whereas Unity
		/// compares the native object that each reference tracks.
		/// </summary>
		public static bool operator ==(TrackedReference x, TrackedReference y)
		{
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(TrackedReference x, TrackedReference y)
		{
			return !ReferenceEquals(x, y);
		}

		public static implicit operator bool(TrackedReference exists)
		{
			return !ReferenceEquals(exists, null);
		}

		public override bool Equals(object o)
		{
			return ReferenceEquals(this, o);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}

	// Called by name on the GameObject's scripts when the playing clip's time passes `time`.
	[Serializable]
	public class AnimationEvent
	{
		public float time;
		public string functionName;
		public string stringParameter;
		public float floatParameter;
		public int intParameter;
	}

	public class AnimationClip : Object
	{
		/// <summary>
		/// This is a writable field that stays 0 unless it is set; Unity's AnimationClip.length is
		/// read-only and comes from the clip's own data.
		/// </summary>
		public float length;
		public WrapMode wrapMode;
		public AnimationEvent[] events;
	}

	public class AnimationState : TrackedReference
	{
		public float time;
		public float speed = 1f;
		public WrapMode wrapMode;
		public bool enabled;
		public int layer;
		float m_Weight;
		bool m_Fading;
		bool m_StopWhenFaded;
		float m_FadeTarget;
		float m_FadeRate;

		public string name { get; internal set; }
		public AnimationClip clip { get; internal set; }

		public float length
		{
			get { return clip != null ? clip.length : 0f; }
		}

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}

		public float weight
		{
			get { return m_Weight; }
			set { m_Weight = value; m_Fading = false; }
		}

		internal void Stop()
		{
			enabled = false;
			time = 0f;
			m_Weight = 0f;
			m_Fading = false;
		}

		internal void FadeTo(float target, float fadeLength, bool stopWhenFaded)
		{
			if (fadeLength <= 0f || m_Weight == target)
			{
				weight = target;
				if (stopWhenFaded && target == 0f)
					Stop();
				return;
			}
			m_Fading = true;
			m_FadeTarget = target;
			m_FadeRate = Math.Abs(target - m_Weight) / fadeLength;
			m_StopWhenFaded = stopWhenFaded;
		}

		// One frame of the engine: fade the weight, move the time, apply the wrap mode, fire the events passed.
		internal void Advance(float dt, Animation owner)
		{
			if (m_Fading)
			{
				float step = m_FadeRate * dt;
				if (Math.Abs(m_FadeTarget - m_Weight) <= step)
				{
					m_Weight = m_FadeTarget;
					m_Fading = false;
					if (m_StopWhenFaded && m_FadeTarget == 0f)
					{
						Stop();
						return;
					}
				}
				else
					m_Weight += m_FadeTarget > m_Weight ? step : -step;
			}
			float from = time;
			time += dt * speed;
			float to = time;
			float len = length;
			bool loop = wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong;
			bool once = !loop && wrapMode != WrapMode.ClampForever;
			bool end = once && (speed > 0f && to >= len || speed < 0f && to <= 0f);
			if (end)
			{
				// Once (and Default) stops at either end and rewinds; the events at the end itself still fire.
				to = speed > 0f ? len : 0f;
				Stop();
			}
			if (clip == null || clip.events == null || from == to || loop && len <= 0f)
				return;
			bool forward = to > from;
			int k0 = 0, k1 = 0;
			if (loop)
			{
				k0 = (int)Math.Floor(Math.Min(from, to) / len);
				k1 = (int)Math.Floor(Math.Max(from, to) / len);
			}
			AnimationEvent[] events = clip.events;
			for (int i = 0; i <= k1 - k0; i++)
			{
				int k = forward ? k0 + i : k1 - i;
				for (int j = 0; j < events.Length; j++)
				{
					AnimationEvent e = events[forward ? j : events.Length - 1 - j];
					// Time of the event in this cycle; odd PingPong cycles run the clip backwards.
					float u = wrapMode == WrapMode.PingPong && (k & 1) != 0 ? (k + 1) * len - e.time : k * len + e.time;
					bool hit = forward ? u >= from && (u < to || end && u == to) : u <= from && (u > to || end && u == to);
					if (hit)
						owner.FireEvent(e);
				}
			}
		}
	}

	public partial class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;
		[SerializeField]
		List<AnimationClip> clips = new List<AnimationClip>();
		[NonSerialized]
		List<AnimationState> m_States;

		List<AnimationState> States
		{
			get
			{
				if (m_States == null)
				{
					m_States = new List<AnimationState>();
					foreach (AnimationClip c in clips)
						if (c != null)
							AddClip(c, c.name);
					if (clip != null && this[clip.name] == null)
						AddClip(clip, clip.name);
				}
				return m_States;
			}
		}

		public AnimationState this[string name]
		{
			get
			{
				foreach (AnimationState s in States)
					if (s.name == name)
						return s;
				return null;
			}
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in States)
					if (s.enabled)
						return true;
				return false;
			}
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = this[name];
			return s != null && s.enabled;
		}

		public bool Play()
		{
			if (clip == null)
				return false;
			if (this[clip.name] == null)
				AddClip(clip, clip.name);
			return Play(clip.name);
		}

		// Plays without rewinding (as Unity does); stops the other states of its layer.
		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			if (state == null)
				return false;
			foreach (AnimationState s in States)
				if (s != state && s.layer == state.layer)
					s.Stop();
			state.enabled = true;
			state.weight = 1f;
			return true;
		}

		public void Stop()
		{
			foreach (AnimationState s in States)
				s.Stop();
		}

		public void Stop(string name)
		{
			AnimationState s = this[name];
			if (s != null)
				s.Stop();
		}

		public void Rewind(string name)
		{
			AnimationState s = this[name];
			if (s != null)
				s.time = 0f;
		}

		// Poses are not applied by the stand-in.
		public void Sample()
		{
		}

		public void Blend(string animation, float targetWeight = 1f, float fadeLength = 0.3f)
		{
			AnimationState state = this[animation];
			if (state == null)
				return;
			state.enabled = true;
			state.FadeTo(targetWeight, fadeLength, false);
		}

		public void CrossFade(string animation, float fadeLength = 0.3f)
		{
			AnimationState state = this[animation];
			if (state == null)
				return;
			foreach (AnimationState s in States)
				if (s != state && s.layer == state.layer && s.enabled)
					s.FadeTo(0f, fadeLength, true);
			state.enabled = true;
			state.FadeTo(1f, fadeLength, false);
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState old = this[newName];
			if (old != null)
				m_States.Remove(old);
			AnimationState s = new AnimationState();
			s.clip = clip;
			s.name = newName;
			s.wrapMode = clip.wrapMode != WrapMode.Default ? clip.wrapMode : wrapMode;
			m_States.Add(s);
		}

		public AnimationClip GetClip(string name)
		{
			AnimationState s = this[name];
			return s != null ? s.clip : null;
		}

		public int GetClipCount()
		{
			return States.Count;
		}

		public IEnumerator GetEnumerator()
		{
			return States.GetEnumerator();
		}

		internal override void EngineEnable()
		{
			if (playAutomatically && clip != null)
				Play();
		}

		protected internal override void EngineUpdate()
		{
			float dt = Time.deltaTime;
			foreach (AnimationState s in States.ToArray())
				if (s.enabled)
					s.Advance(dt, this);
		}

		// The argument goes only to one-parameter methods: the string if set, else a non-zero float, else the int.
		internal void FireEvent(AnimationEvent e)
		{
			object arg;
			if (!string.IsNullOrEmpty(e.stringParameter))
				arg = e.stringParameter;
			else if (e.floatParameter != 0f)
				arg = e.floatParameter;
			else
				arg = e.intParameter;
			// Unity instead picks the argument by the receiving method's parameter type, and it
			// can also pass the event's object reference or the AnimationEvent itself.
			SendMessage(e.functionName, arg);
		}
	}

	public partial class GameObject
	{
		// Poses are not applied by the stand-in.
		public void SampleAnimation(AnimationClip clip, float time)
		{
		}
	}
}
