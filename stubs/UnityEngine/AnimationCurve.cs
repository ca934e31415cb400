// Stand-in for UnityEngine's AnimationCurve and Keyframe (Unity 4 API): real Hermite evaluation, as the game computes poses with it.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Keyframe
	{
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;

		public Keyframe(float time, float value)
			: this(time, value, 0f, 0f)
		{
		}

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}
	}

	[Serializable]
	public class AnimationCurve
	{
		/// <summary>
		/// A public field here, so changing keys[i] changes the curve; in Unity keys is a property
		/// whose getter returns a copy of the array.
		/// </summary>
		public Keyframe[] keys;
		public WrapMode preWrapMode = WrapMode.ClampForever;
		public WrapMode postWrapMode = WrapMode.ClampForever;

		public AnimationCurve()
		{
			keys = new Keyframe[0];
		}

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = keys;
		}

		public float Evaluate(float time)
		{
			if (keys == null || keys.Length == 0)
				return 0f;
			Keyframe first = keys[0], last = keys[keys.Length - 1];
			float span = last.time - first.time;
			if (time < first.time || time > last.time)
			{
				WrapMode mode = time < first.time ? preWrapMode : postWrapMode;
				if (span > 0f && mode == WrapMode.Loop)
					time = first.time + Repeat(time - first.time, span);
				else if (span > 0f && mode == WrapMode.PingPong)
				{
					float t = Repeat(time - first.time, span * 2f);
					time = first.time + (t > span ? span * 2f - t : t);
				}
				else
					return time < first.time ? first.value : last.value;
			}
			int i = 0;
			while (i < keys.Length - 2 && time > keys[i + 1].time)
				i++;
			Keyframe k0 = keys[i], k1 = keys[Math.Min(i + 1, keys.Length - 1)];
			float dt = k1.time - k0.time;
			if (dt <= 0f || float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
				return k0.value;
			float s = (time - k0.time) / dt;
			float s2 = s * s, s3 = s2 * s;
			float m0 = k0.outTangent * dt, m1 = k1.inTangent * dt;
			return (2f * s3 - 3f * s2 + 1f) * k0.value + (s3 - 2f * s2 + s) * m0 + (-2f * s3 + 3f * s2) * k1.value + (s3 - s2) * m1;
		}

		static float Repeat(float t, float length)
		{
			return t - (float)Math.Floor(t / length) * length;
		}
	}
}
