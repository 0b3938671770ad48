/*
 * Scene component storing waypoints and a radius. In the editor its gizmos draw each waypoint as a
 * red sphere and join consecutive waypoints with cyan lines.
 */
using UnityEngine;

public class Route : MonoBehaviour {
	public bool debug = true;
	/// <summary>
	/// The point count, returned as a float.
	/// </summary>
	public float Length { get { return waypoints.Length; }}
	public Vector3[] waypoints = new Vector3[0];
	public float pathRadius = 0.5f;

	public Vector3 GetWaypoint(int index)
	{
		// An out-of-range index throws.
		return waypoints[index]; 
	}

	private void OnDrawGizmos()
	{
		if (!debug)
			return;

		// The index advances inside the loop through ++i, so each inner point is drawn twice.
		for(int i=0; i<waypoints.Length-1; ) {
			Gizmos.color = Color.red;
			Gizmos.DrawSphere(waypoints[i], 0.2f);
			Gizmos.color = Color.cyan;
			Gizmos.DrawLine(waypoints[i], waypoints[++i]);
			Gizmos.color = Color.red;
			Gizmos.DrawSphere(waypoints[i], 0.2f);
		}
	}
}
