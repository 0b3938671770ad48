/*
 * Ticks children in order, resuming at currentNode across running ticks. It returns the first
 * result that is not success and succeeds only after the last child succeeds.
 */
using UnityEngine;

namespace Lanvano.BehaviourTree
{
	public class Sequence : CompositeNode
	{
		public Sequence() : base()
		{
		}
		
		public Sequence(params Node[] argNodes) : base(argNodes)
		{
		}
	
		protected override BEHAVE_STATE Update(Blackboard blackboard)
		{	
			BEHAVE_STATE state = BEHAVE_STATE.INVALID;
			
			while(true)
			{
				state = nodes[currentNode].Tick(blackboard);
				if(state != BEHAVE_STATE.SUCCESS)
				{
					return state;
				}
				
				if(++currentNode == nodes.Count)
				{
					return BEHAVE_STATE.SUCCESS;
				}
			}
		}
	}
}
