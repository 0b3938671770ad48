/*
 * Walks a NavigationPath by keeping a current index into it. Callers can step in a direction, step
 * only once the current waypoint is reached, jump to a random or nearest waypoint, or test for the
 * end. hasPath is fixed when the path is set, so later changes to the path's length do not update
 * it.
 */
using UnityEngine;

public class PathNavigator
{
	private int currentIndex;
	private NavigationPath navigationPath;
	private bool hasPath;

	public PathNavigator()
	{  
	}
	
	public PathNavigator(NavigationPath navPath)
	{    
		this.navigationPath = navPath;
		hasPath = navPath != null && !this.navigationPath.IsEmpty();
	}

	public bool HasPath
	{
		get { return hasPath; }
	}
	
	public void SetPath(NavigationPath newPath)
	{
		this.navigationPath = newPath;
		hasPath = newPath != null && !this.navigationPath.IsEmpty();
		currentIndex = 0;
	}
	
	public NavigationWaypoint GetNextWaypoint(int direction)
	{
		if(!hasPath)
			return null;

		if(navigationPath.circular)
		{
			// Wraps at both ends, e.g. index 4 on a 5-point path gives 0, and a negative direction
			// from 0 gives 4.
			currentIndex = (currentIndex + direction + navigationPath.Length) % navigationPath.Length;
		}
		// If not circular, (don't loop path) check the current index is within bounds and that we are going in the path direction
		else if((direction > 0 && currentIndex < navigationPath.Length - 1) || ( direction < 0 && currentIndex > 0 ))
		{
			// On an open path the index stops at either end, so repeated calls keep returning the
			// end waypoint. For example, index 4 of 5 with direction 1 stays 4.
			currentIndex += direction;
		}

		return navigationPath.GetWaypoint(currentIndex);
	}
	
	public NavigationWaypoint GetNextWaypoint(int direction, Vector3 targetPoint)
	{
		if(!hasPath)
			return null;

		NavigationWaypoint currentWaypoint = navigationPath.GetWaypoint(currentIndex);
		// The index advances only once the given point is inside the current waypoint's radius.
		// Calling this every frame therefore steps along the path as the point arrives at each
		// waypoint.
		if((currentWaypoint.position - targetPoint).sqrMagnitude < currentWaypoint.SqrRadius)
		{
			if(navigationPath.circular)
			{
				currentIndex = (currentIndex + direction + navigationPath.Length) % navigationPath.Length;
			}
			else if((direction > 0 && currentIndex < navigationPath.Length - 1) || ( direction < 0 && currentIndex > 0 ))
			{
				currentIndex += direction;
			}
		}
		return navigationPath.GetWaypoint(currentIndex);
	}
	
	public NavigationWaypoint GetRandomWaypoint()
	{
		if(!hasPath)
			return null;

		int randomIndex = Random.Range(0, navigationPath.Length);
		// Redraws until the index differs from the current one, unless the path has a single
		// waypoint. Random.Range's integer upper bound is exclusive, so every valid index can come
		// up.
		while(randomIndex == currentIndex && navigationPath.Length > 1)
		{ 
			randomIndex = Random.Range(0, navigationPath.Length); 
		}
		currentIndex = randomIndex;
		return navigationPath.GetWaypoint(currentIndex);
	}

	public NavigationWaypoint NearestWaypoint(Vector3 target)
	{
		if(!hasPath)
			return null;

		float shortestSqrDistance = float.MaxValue;
		NavigationWaypoint nearestWaypoint = null;
		
		for(int i = 0; i < navigationPath.Length; i++)
		{
			NavigationWaypoint waypoint = navigationPath.GetWaypoint(i);
			float sqrDistance = (target - waypoint.position).sqrMagnitude;
			if(sqrDistance < shortestSqrDistance)
			{
				// The nearest waypoint also becomes current, so later steps continue from there.
				// Ties keep the earlier index, since only a strictly shorter distance replaces it.
				currentIndex = i;
				shortestSqrDistance = sqrDistance;
				nearestWaypoint = waypoint;
			}
		}
		return nearestWaypoint;
	}
	
	public NavigationWaypoint CurrentWaypoint()
	{
		if(!hasPath)
			return null;
		return navigationPath.GetWaypoint(currentIndex); 
	}
	
	public bool AtLastWaypoint(int direction)
	{
		// With no path, both directions count as already at the end.
		if(!hasPath)
			return true;

		if(direction > 0)
		{
			// A circular path never reports being at its last waypoint.
			return !navigationPath.circular && currentIndex == navigationPath.Length - 1;
		}
		else
		{
			return !navigationPath.circular && currentIndex == 0;
		}
	}

	public void ResetWaypoint()
	{
		currentIndex = 0;
	}
	
	public void ResetPath()
	{
		navigationPath = null;
		hasPath = false;
	}
}
