// Stand-in for the Unify wiki's Mathfx: the interpolations the tiles use, with t clamped to 0..1.
using UnityEngine;

public static class Mathfx
{
	public static Vector3 Lerp(Vector3 start, Vector3 end, float t)
	{
		return Mix(start, end, Mathf.Clamp01(t));
	}

	/// <summary>
	/// Springs past the end value and wobbles back, settling on end at t = 1.
	/// </summary>
	public static Vector3 Berp(Vector3 start, Vector3 end, float t)
	{
		t = Mathf.Clamp01(t);
		float f = 1f - Mathf.Cos(t * Mathf.PI * 2.5f) * (1f - t) * (1f - t);
		return Mix(start, end, f);
	}

	/// <summary>
	/// Eases out: fast at first, slowing to a stop at end.
	/// </summary>
	public static Vector3 Sinerp(Vector3 start, Vector3 end, float t)
	{
		t = Mathf.Clamp01(t);
		return Mix(start, end, Mathf.Sin(t * Mathf.PI * 0.5f));
	}

	/// <summary>
	/// A signed swing that starts at 0, makes the given number of full waves and decays to 0 at x = 1.
	/// </summary>
	public static float Bounce(float x, float bumps)
	{
		x = Mathf.Clamp01(x);
		return Mathf.Sin(x * Mathf.PI * 2f * bumps) * (1f - x) * (1f - x);
	}

	private static Vector3 Mix(Vector3 start, Vector3 end, float f)
	{
		return start + (end - start) * f;
	}
}
