/*
 * Tries children in the order Utils.Shuffle returns, taken anew each time the node starts. It
 * resumes at currentNode while running. It returns the first result that is not failure and fails
 * once every child has failed.
 */
using System;
using UnityEngine;

namespace Lanvano.BehaviourTree
{
	public class RandomSelector : CompositeNode
	{
		public RandomSelector() : base()
		{
		}
		
		public RandomSelector(params Node[] argNodes) : base(argNodes)
		{
		}
		
		protected override void OnInitialize()
		{
			base.OnInitialize();
			nodes = Utils.Shuffle(nodes);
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
