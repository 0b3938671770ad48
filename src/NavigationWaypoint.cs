using UnityEngine;

/// <summary>
/// A point of a NavigationPath; a position within radius of it counts as reaching it.
/// </summary>
public class NavigationWaypoint : MonoBehaviour
{
	public float radius = 1.0f;

	public Vector3 position
	{
		get
		{
			return transform.position;
		}
	}

	public float SqrRadius
	{
		get
		{
			return radius * radius;
		}
	}
}
