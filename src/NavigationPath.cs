/*
 * Stores an ordered, serialized list of waypoints for navigators to walk. Path hands out a new
 * list, so callers cannot reorder the stored one through it. GetWaypoint returns null for any
 * index out of range.
 */
using UnityEngine;
using System.Collections.Generic;

public class NavigationPath : MonoBehaviour
{
	public bool circular; // If circular the path is treated as a loop.
	[SerializeField]
	private List<NavigationWaypoint> pathWaypoints = new List<NavigationWaypoint>();

	public List<NavigationWaypoint> Path 
	{
		get
		{
			return new List<NavigationWaypoint>(pathWaypoints);
		}
	}
	
	public int Length
	{
		get { return pathWaypoints.Count; }
	}
	
	public void AddWaypoint(NavigationWaypoint point)
	{
		pathWaypoints.Add(point);
	}
	
	public void RemoveWaypoint(int index)
	{
		// Out-of-range indices are ignored instead of throwing.
		if(index >= pathWaypoints.Count) return;
		if(index < 0) return;
		pathWaypoints.RemoveAt(index);
	}

	public void RemoveWaypoint(NavigationWaypoint point)
	{
		if(!pathWaypoints.Contains(point)) return;
		pathWaypoints.Remove(point);
	}
	
	public NavigationWaypoint GetFirstWaypoint()
	{
		// Unlike GetWaypoint, the first and last accessors index directly and throw on an empty
		// path.
		return pathWaypoints[0];
	}
	
	public NavigationWaypoint GetLastWaypoint()
	{
		return pathWaypoints[pathWaypoints.Count - 1];
	}

	public NavigationWaypoint GetWaypoint(int index)
	{
		if(index < 0 || index >= pathWaypoints.Count) return null;
		return pathWaypoints[index];
	}
	
	public bool IsEmpty()
	{
		return pathWaypoints == null || pathWaypoints.Count == 0;
	}
}
