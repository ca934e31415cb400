// Stand-in for UnityEngine's Random (Unity 4 API): a fixed-seed generator with Unity's range rules.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random s_Rng = new System.Random(0);

		// In [0, 1], both ends included (23-bit steps, like Unity's generator).
		public static float value
		{
			get { return s_Rng.Next(0, 0x800000) * (1f / 8388607f); }
		}

		// Both ends included.
		public static float Range(float min, float max)
		{
			float t = value;
			return min + (max - min) * t;
		}

		// Maximum excluded; min when equal; for min > max, a value in (max, min], as Unity does.
		public static int Range(int min, int max)
		{
			if (min < max)
			{
				return s_Rng.Next(min, max);
			}
			if (min > max)
			{
				return min - s_Rng.Next(0, min - max);
			}
			return min;
		}
	}
}
