/*
 * Sends the NavMeshAgent to a randomly chosen waypoint of the path. Starting the node picks the
 * waypoint and sets it as the destination. Each tick stays running until no path is pending and
 * the agent is within its stopping distance.
 */
using UnityEngine;

namespace Lanvano.BehaviourTree
{
	public class Wander : Node
	{
		private NavigationPath travelPath;
		private PathNavigator pathNavigator;
		private NavigationWaypoint currentTarget;
		private NavMeshAgent agent;
		
		public Vector3 CurrentTargetLocation
		{
			get {
				return currentTarget.position;
			}
		}
		
		public Wander(NavMeshAgent argAgent, NavigationPath argPath) : base()
		{
			agent = argAgent;
			travelPath = argPath;
			pathNavigator = new PathNavigator(argPath);
		}
		
		protected override void OnInitialize()
		{
			// The navigator avoids repeating the current waypoint whenever the path has more than
			// one.
			currentTarget = pathNavigator.GetRandomWaypoint();
			agent.SetDestination(currentTarget.position);
			agent.Resume(); // an interrupted AgentTimer may have left the agent stopped
		}
		
		protected override BEHAVE_STATE Update(Blackboard blackboard)
		{
			if(IsStopping())
			{
				return BEHAVE_STATE.SUCCESS;
			}
			return BEHAVE_STATE.RUNNING;
		}
		
		private bool IsStopping()
		{
			return !agent.pathPending && agent.remainingDistance <= agent.stoppingDistance;
		}
	}
}
