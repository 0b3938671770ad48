using UnityEngine;

public enum EASE_TYPE
{
	Linear,
	EaseInOut
}

/// <summary>
/// Easing curves over normalised time.
/// </summary>
public static class Easing
{
	/// <summary>
	/// start + change * curve(time / duration), with time / duration clamped to 0..1.
	/// </summary>
	public static Vector3 ApplyEasing(EASE_TYPE type, Vector3 start, Vector3 change, float time, float duration)
	{
		float t = duration > 0.0f ? Mathf.Clamp01(time / duration) : 1.0f;
		return start + change * Curve(type, t);
	}

	static float Curve(EASE_TYPE type, float t)
	{
		if(type == EASE_TYPE.EaseInOut)
		{
			// Sine in-out: slow at both ends, fastest in the middle.
			return 0.5f * (1.0f - Mathf.Cos(Mathf.PI * t));
		}
		return t;
	}
}
