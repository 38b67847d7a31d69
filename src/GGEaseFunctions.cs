/*
 * Stateless easing curves, each a pure function of progress t. Ease-in starts slow, ease-out ends
 * slow, and the in-out forms join the two halves at t = 0.5.
 */
using UnityEngine;

/// <summary>
/// Easing curves: each maps progress 0-1 to 0-1, with exact ends.
/// </summary>
public static class GGEaseFunctions
{
	public static float Linear(float p_t) { return p_t; }

	public static float QuadraticEaseIn(float p_t) { return p_t * p_t; }
	/// <summary>
	/// Expanded form of 1 - (1 - t)^2; t = 0.5 gives 0.75.
	/// </summary>
	public static float QuadraticEaseOut(float p_t) { return -p_t * (p_t - 2f); }
	public static float QuadraticEaseInOut(float p_t)
	{
		// The second branch is 1 - 2(1 - t)^2, so both branches give 0.5 at t = 0.5.
		return p_t < 0.5f ? 2f * p_t * p_t : -2f * p_t * p_t + 4f * p_t - 1f;
	}

	public static float CubicEaseIn(float p_t) { return p_t * p_t * p_t; }
	public static float CubicEaseOut(float p_t) { float l_f = p_t - 1f; return l_f * l_f * l_f + 1f; }
	public static float CubicEaseInOut(float p_t)
	{
		if (p_t < 0.5f)
			return 4f * p_t * p_t * p_t;
		// f runs from -1 to 0, and t = 0.5 gives 0.5, matching the first branch's 4 * 0.125.
		float l_f = 2f * p_t - 2f;
		return 0.5f * l_f * l_f * l_f + 1f;
	}

	public static float QuarticEaseIn(float p_t) { return p_t * p_t * p_t * p_t; }
	public static float QuarticEaseOut(float p_t) { float l_f = p_t - 1f; return 1f - l_f * l_f * l_f * l_f; }

	public static float ExponentialEaseIn(float p_t)
	{
		// Pow alone would give about 0.001 at t = 0, so the start is forced to exactly 0.
		return p_t <= 0f ? 0f : Mathf.Pow(2f, 10f * (p_t - 1f));
	}
	public static float ExponentialEaseOut(float p_t)
	{
		return p_t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * p_t);
	}
	public static float ExponentialEaseInOut(float p_t)
	{
		if (p_t <= 0f || p_t >= 1f)
			return Mathf.Clamp01(p_t);
		if (p_t < 0.5f)
			return 0.5f * Mathf.Pow(2f, 20f * p_t - 10f);
		return 1f - 0.5f * Mathf.Pow(2f, -20f * p_t + 10f);
	}

	public static float CircularEaseInOut(float p_t)
	{
		if (p_t < 0.5f)
			return 0.5f * (1f - Mathf.Sqrt(1f - 4f * p_t * p_t));
		// Max keeps Sqrt from receiving a negative value, which would return NaN.
		return 0.5f * (Mathf.Sqrt(Mathf.Max(0f, -(2f * p_t - 3f) * (2f * p_t - 1f))) + 1f);
	}

	public static float SinusoidalEaseInOut(float p_t)
	{
		return 0.5f * (1f - Mathf.Cos(p_t * Mathf.PI));
	}
}
