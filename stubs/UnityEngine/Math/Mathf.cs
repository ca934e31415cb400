// Stand-in for UnityEngine's Mathf (Unity 4 API): real maths with Unity's formulas, computed as (float)Math.X((double)f).
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = 3.14159274f;
		public const float Infinity = float.PositiveInfinity;
		public const float Deg2Rad = 0.0174532924f;
		public const float Rad2Deg = 57.29578f;
		public static readonly float Epsilon = float.Epsilon;

		public static float Sin(float f) { return (float)Math.Sin((double)f); }
		public static float Cos(float f) { return (float)Math.Cos((double)f); }
		public static float Tan(float f) { return (float)Math.Tan((double)f); }
		public static float Acos(float f) { return (float)Math.Acos((double)f); }
		public static float Atan2(float y, float x) { return (float)Math.Atan2((double)y, (double)x); }
		public static float Sqrt(float f) { return (float)Math.Sqrt((double)f); }
		public static float Floor(float f) { return (float)Math.Floor((double)f); }
		public static float Ceil(float f) { return (float)Math.Ceiling((double)f); }
		public static int FloorToInt(float f) { return (int)Math.Floor((double)f); }
		public static int CeilToInt(float f) { return (int)Math.Ceiling((double)f); }

		// Math.Round rounds half to even, as Unity does.
		public static int RoundToInt(float f) { return (int)Math.Round((double)f); }

		public static float Abs(float f) { return Math.Abs(f); }

		public static float Min(float a, float b) { return a < b ? a : b; }
		public static float Max(float a, float b) { return a > b ? a : b; }

		public static float Clamp(float value, float min, float max)
		{
			if (value < min)
			{
				value = min;
			}
			else if (value > max)
			{
				value = max;
			}
			return value;
		}

		public static int Clamp(int value, int min, int max)
		{
			if (value < min)
			{
				value = min;
			}
			else if (value > max)
			{
				value = max;
			}
			return value;
		}

		public static float Clamp01(float value)
		{
			if (value < 0f)
			{
				return 0f;
			}
			if (value > 1f)
			{
				return 1f;
			}
			return value;
		}

		public static float Lerp(float from, float to, float t)
		{
			return from + (to - from) * Clamp01(t);
		}

		public static float LerpAngle(float a, float b, float t)
		{
			float delta = Repeat(b - a, 360f);
			if (delta > 180f)
			{
				delta -= 360f;
			}
			return a + delta * Clamp01(t);
		}

		public static float SmoothStep(float from, float to, float t)
		{
			t = Clamp01(t);
			t = -2f * t * t * t + 3f * t * t;
			return to * t + from * (1f - t);
		}

		public static bool Approximately(float a, float b)
		{
			return Abs(b - a) < Max(1E-06f * Max(Abs(a), Abs(b)), Epsilon * 8f);
		}

		public static float Repeat(float t, float length)
		{
			return t - Floor(t / length) * length;
		}

		public static float PingPong(float t, float length)
		{
			t = Repeat(t, length * 2f);
			return length - Abs(t - length);
		}
	}
}
