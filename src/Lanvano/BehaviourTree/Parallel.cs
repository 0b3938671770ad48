/*
 * Ticks each child on every tick and combines their results by two policies. A REQUIRE_ONE policy
 * ends the tick at the first child reporting that result. Otherwise every child must report it in
 * the same tick. Any other mix is running.
 */
using System;
using UnityEngine;

namespace Lanvano.BehaviourTree
{
	public class Parallel : CompositeNode
	{
		protected RETURN_POLICY successPolicy;
		protected RETURN_POLICY failurePolicy;
	
		public Parallel(RETURN_POLICY succPolicy, RETURN_POLICY failPolicy) : base()
		{
			successPolicy = succPolicy;
			failurePolicy = failPolicy;
		}
		
		public Parallel(RETURN_POLICY succPolicy, RETURN_POLICY failPolicy, params Node[] argNodes) : base(argNodes)
		{
			successPolicy = succPolicy;
			failurePolicy = failPolicy;
		}
		
		protected override BEHAVE_STATE Update(Blackboard blackboard)
		{
			int succ_t = 0;
			int fail_t = 0;
			
			// Children after an early return are not ticked that time. For example, with
			// REQUIRE_ONE success, a first child that succeeds means the second is never reached.
			foreach(Node node in nodes)
			{
				BEHAVE_STATE state = node.Tick(blackboard);
				if(state == BEHAVE_STATE.SUCCESS)
				{
					succ_t++;
					if(successPolicy == RETURN_POLICY.REQUIRE_ONE)
					{
						return BEHAVE_STATE.SUCCESS;
					}
				}
				else if(state == BEHAVE_STATE.FAILURE)
				{
					fail_t++;
					if(failurePolicy == RETURN_POLICY.REQUIRE_ONE)
					{
						return BEHAVE_STATE.FAILURE;
					}
				}
			}
			
			if(succ_t == nodes.Count)
				return BEHAVE_STATE.SUCCESS;
			else if(fail_t == nodes.Count)
				return BEHAVE_STATE.FAILURE;
			
			return BEHAVE_STATE.RUNNING;
		}
		
		/// <summary>
		/// On finishing, any child still running is terminated so it starts fresh next time.
		/// </summary>
		protected override void OnTerminate(BEHAVE_STATE status)
		{
			foreach(Node node in nodes)
			{
				if(node.IsRunning())
				{
					node.Terminate();
				}
			}
		}
	}
}
