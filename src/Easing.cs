using System;
using UnityEngine;

/// <summary>
/// Easing curves from start to end; t is the progress from 0 to 1 (a loop may pass 1 by a frame,
/// so it is held at 1).
/// </summary>
public class Easing
{
	public static float Linear(float start, float end, float t)
	{
		return start + (end - start) * Mathf.Clamp01(t);
	}

	public static float EaseInSine(float start, float end, float t)
	{
		return end - (end - start) * Mathf.Cos(Mathf.Clamp01(t) * Mathf.PI / 2f);
	}

	public static float EaseOutSine(float start, float end, float t)
	{
		return start + (end - start) * Mathf.Sin(Mathf.Clamp01(t) * Mathf.PI / 2f);
	}

	public static float EaseInQuad(float start, float end, float t)
	{
		t = Mathf.Clamp01(t);
		return start + (end - start) * t * t;
	}

	public static float EaseOutQuad(float start, float end, float t)
	{
		t = Mathf.Clamp01(t);
		return start - (end - start) * t * (t - 2f);
	}

	public static Func<float, float, float, float> GetEasingFunction(Ease ease)
	{
		switch (ease)
		{
			case Ease.EaseInSine:
				return EaseInSine;
			case Ease.EaseOutSine:
				return EaseOutSine;
			default:
				return Linear;
		}
	}
}
