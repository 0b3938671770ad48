using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Small helpers shared by the scripts: shuffling, ray hit sorting, angles, logging, colours, curves.
/// </summary>
public static class Utils
{
	/// <summary>
	/// Orders RaycastHits by distance, nearest first.
	/// </summary>
	public class RayDistanceComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			return ((RaycastHit)x).distance.CompareTo(((RaycastHit)y).distance);
		}
	}

	/// <summary>
	/// Puts the list in random order (in place, Fisher-Yates) and returns it.
	/// </summary>
	public static List<T> Shuffle<T>(List<T> list)
	{
		for(int i = list.Count - 1; i > 0; i--)
		{
			int j = Random.Range(0, i + 1);
			T tmp = list[i];
			list[i] = list[j];
			list[j] = tmp;
		}
		return list;
	}

	/// <summary>
	/// Signed angle in radians from v1 to v2 about the axis n.
	/// </summary>
	public static float AngleSigned(Vector3 v1, Vector3 v2, Vector3 n)
	{
		float perpDot = Vector3.Dot(n, Vector3.Cross(v1, v2));
		float dot = Vector3.Dot(v1, v2);
		return Mathf.Atan2(perpDot, dot);
	}

	public static void DebugLog(GameObject go, string msg)
	{
		Debug.Log(go.name + ": " + msg);
	}

	public static void DebugLogWarning(GameObject go, string msg)
	{
		Debug.LogWarning(go.name + ": " + msg);
	}

	/// <summary>
	/// The colour as RRGGBBAA hex.
	/// </summary>
	public static string ColorToHex(Color color)
	{
		return ToByte(color.r).ToString("X2") + ToByte(color.g).ToString("X2")
			+ ToByte(color.b).ToString("X2") + ToByte(color.a).ToString("X2");
	}

	/// <summary>
	/// Reads RRGGBBAA hex (RRGGBB gives an opaque colour).
	/// </summary>
	public static Color HexToColor(string hex)
	{
		float r = HexByte(hex, 0);
		float g = HexByte(hex, 2);
		float b = HexByte(hex, 4);
		float a = hex.Length >= 8 ? HexByte(hex, 6) : 1.0f;
		return new Color(r, g, b, a);
	}

	/// <summary>
	/// Point at t (0..1) on the quadratic Bezier curve from p0 to p2 with control point p1.
	/// </summary>
	public static Vector3 BezierPoint3D(Vector3 p0, Vector3 p1, Vector3 p2, float t)
	{
		float u = 1.0f - t;
		return (u * u) * p0 + (2.0f * u * t) * p1 + (t * t) * p2;
	}

	static int ToByte(float value)
	{
		return Mathf.RoundToInt(Mathf.Clamp01(value) * 255.0f);
	}

	static float HexByte(string hex, int index)
	{
		return System.Convert.ToInt32(hex.Substring(index, 2), 16) / 255.0f;
	}
}
