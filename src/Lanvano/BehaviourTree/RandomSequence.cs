/*
 * Runs children in the order Utils.Shuffle returns, taken anew each time the node starts. It
 * resumes at currentNode while running. It returns the first result that is not success and
 * succeeds once every child has succeeded.
 */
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
