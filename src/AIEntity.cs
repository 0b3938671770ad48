/*
 * Patrols a looping route through the assigned waypoint transforms. Start copies their positions
 * into a circular path whose radius is the NavMeshAgent's stopping distance. Update then asks that
 * path for the next waypoint each frame and passes it to the CharacterAgent.
 */
using UnityEngine;
using Lanvano.SteeringBehaviours;

[RequireComponent(typeof(UnityEngine.NavMeshAgent))]
public class AIEntity : MonoBehaviour 
{
	public float minWaitValue;
	public float maxWaitValue = 1.0f;
	public Transform[] pathWaypoints;
	public bool running;
	private NavMeshAgent agent;
	private CharacterAgent cAgent;
	private Path path = new Path();
	private float timeLastSet;
	private float randomWaitTime;
	
	void Start () 
	{
		agent = GetComponent<NavMeshAgent>();
		cAgent = GetComponent<CharacterAgent>();
		for(int i=0;i<pathWaypoints.Length;i++)
			path.AddPoint(pathWaypoints[i].position);
		path.circular = true;
		path.radius = agent.stoppingDistance;
	}
	
	void Update() 
	{
		if(path.IsEmpty())
			return;
		Vector3 targetWayPoint = path.GetNextWaypoint(1.0f, transform.position);
		// A new destination is sent only when the waypoint differs from the agent's current one
		// and the random wait since the last send has passed. With the defaults 0 and 1, that wait
		// is at most one second.
		if(targetWayPoint != agent.destination && Time.time - timeLastSet > randomWaitTime)
		{
			cAgent.SetDestination(targetWayPoint, running);
			timeLastSet = Time.time;
			randomWaitTime = Random.Range(minWaitValue,maxWaitValue);
		}
	}
}
