/*
 * Ticks children in order, resuming at currentNode across running ticks. It returns the first
 * result that is not failure and fails only after the last child fails.
 */
using UnityEngine;

namespace Lanvano.BehaviourTree
{
	public class Selector : CompositeNode
	{
		public Selector() : base()
		{
		}
		
		public Selector(params Node[] argNodes) : base(argNodes)
		{
		}
		
		protected override BEHAVE_STATE Update(Blackboard blackboard)
		{	
			BEHAVE_STATE state = BEHAVE_STATE.INVALID;
			
			while(true)
			{
				state = nodes[currentNode].Tick(blackboard);
				if(state != BEHAVE_STATE.FAILURE)
				{
					return state;
				}
				
				if(++currentNode == nodes.Count)
				{
					return BEHAVE_STATE.FAILURE;
				}
			}
		}
	}
}
