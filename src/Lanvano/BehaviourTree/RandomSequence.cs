using System;
using UnityEngine;

namespace Lanvano.BehaviourTree
{
	public class RandomSequence : CompositeNode
	{
		public RandomSequence() : base()
		{
		}
		
		public RandomSequence(params Node[] argNodes) : base(argNodes)
		{
		}
		
		protected override BEHAVE_STATE Update(Blackboard blackboard)
		{	
			BEHAVE_STATE state = BEHAVE_STATE.INVALID;
			// Reshuffled every tick, so the child at currentNode may change between ticks.
			nodes = Utils.Shuffle(nodes);
			while(true)
			{
				// Throws if there are no children.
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
