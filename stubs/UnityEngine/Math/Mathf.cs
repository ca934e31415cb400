// Stand-in for UnityEngine's Mathf (Unity 4 API): real maths with Unity's formulas, computed as (float)Math.X((double)f).
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = 3.14159274f;
		public const float Infinity = float.PositiveInfinity;
		public const float NegativeInfinity = float.NegativeInfinity;
		public const float Deg2Rad = 0.0174532924f;
		public const float Rad2Deg = 57.29578f;
		public static readonly float Epsilon = float.Epsilon;

		public static float Sin(float f) { return (float)Math.Sin((double)f); }
		public static float Cos(float f) { return (float)Math.Cos((double)f); }
		public static float Tan(float f) { return (float)Math.Tan((double)f); }
		public static float Asin(float f) { return (float)Math.Asin((double)f); }
		public static float Acos(float f) { return (float)Math.Acos((double)f); }
		public static float Atan(float f) { return (float)Math.Atan((double)f); }
		public static float Atan2(float y, float x) { return (float)Math.Atan2((double)y, (double)x); }
		public static float Sqrt(float f) { return (float)Math.Sqrt((double)f); }
		public static float Pow(float f, float p) { return (float)Math.Pow((double)f, (double)p); }
		public static float Exp(float power) { return (float)Math.Exp((double)power); }
		public static float Log(float f) { return (float)Math.Log((double)f); }
		public static float Log(float f, float p) { return (float)Math.Log((double)f, (double)p); }
		public static float Floor(float f) { return (float)Math.Floor((double)f); }
		public static float Ceil(float f) { return (float)Math.Ceiling((double)f); }
		public static float Round(float f) { return (float)Math.Round((double)f); }
		public static int FloorToInt(float f) { return (int)Math.Floor((double)f); }
		public static int CeilToInt(float f) { return (int)Math.Ceiling((double)f); }

		// Math.Round rounds half to even, as Unity does.
		public static int RoundToInt(float f) { return (int)Math.Round((double)f); }

		public static float Abs(float f) { return Math.Abs(f); }
		public static int Abs(int value) { return Math.Abs(value); }
		public static float Sign(float f) { return f >= 0f ? 1f : -1f; }

		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }

		public static float Min(params float[] values)
		{
			if (values.Length == 0)
			{
				return 0f;
			}
			float m = values[0];
			for (int i = 1; i < values.Length; i++)
			{
				if (values[i] < m)
				{
					m = values[i];
				}
			}
			return m;
		}

		public static int Min(params int[] values)
		{
			if (values.Length == 0)
			{
				return 0;
			}
			int m = values[0];
			for (int i = 1; i < values.Length; i++)
			{
				if (values[i] < m)
				{
					m = values[i];
				}
			}
			return m;
		}

		public static float Max(params float[] values)
		{
			if (values.Length == 0)
			{
				return 0f;
			}
			float m = values[0];
			for (int i = 1; i < values.Length; i++)
			{
				if (values[i] > m)
				{
					m = values[i];
				}
			}
			return m;
		}

		public static int Max(params int[] values)
		{
			if (values.Length == 0)
			{
				return 0;
			}
			int m = values[0];
			for (int i = 1; i < values.Length; i++)
			{
				if (values[i] > m)
				{
					m = values[i];
				}
			}
			return m;
		}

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

		public static float InverseLerp(float from, float to, float value)
		{
			if (from < to)
			{
				if (value < from)
				{
					return 0f;
				}
				if (value > to)
				{
					return 1f;
				}
				return (value - from) / (to - from);
			}
			if (from <= to)
			{
				return 0f;
			}
			if (value < to)
			{
				return 1f;
			}
			if (value > from)
			{
				return 0f;
			}
			return 1f - (value - to) / (from - to);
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

		public static float DeltaAngle(float current, float target)
		{
			float delta = Repeat(target - current, 360f);
			if (delta > 180f)
			{
				delta -= 360f;
			}
			return delta;
		}

		public static float MoveTowards(float current, float target, float maxDelta)
		{
			if (Abs(target - current) <= maxDelta)
			{
				return target;
			}
			return current + Sign(target - current) * maxDelta;
		}
	}
}
