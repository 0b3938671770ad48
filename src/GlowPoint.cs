/*
 * Marks a world position for a glow particle, along with the size and colour it is drawn at.
 */
using UnityEngine;

public class GlowPoint : MonoBehaviour
{
	public float glowSize = 1.0f;
	public Color glowColor = Color.white;

	public Vector3 Position
	{
		get
		{
			return transform.position;
		}
		private set
		{
			transform.position = value;
		}
	}
}
