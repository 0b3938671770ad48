/*
 * Serializable waypoint position with a flag that Disable and Enable set.
 */
using UnityEngine;

[System.Serializable]
public class RoutePoint 
{
	public Vector3 position;
	public bool disabled;
	public void Disable()
	{
		disabled = true;
	}

	public void Enable()
	{
		disabled = false;
	}
}
