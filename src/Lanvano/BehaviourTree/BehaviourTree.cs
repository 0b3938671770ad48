/*
 * Holds a root node and a blackboard, and Tick runs the root once against that blackboard. A root
 * must be set before Tick. The copy constructor shares the other tree's root but starts an empty
 * blackboard.
 */
using UnityEngine;
using Lanvano.BehaviourTree;

namespace Lanvano.BehaviourTree
{
	public class BehaviourTree
	{
		private Node root;
		private Blackboard blackboard;
		
		public BehaviourTree()
		{
			blackboard = new Blackboard();
		}
		
		public BehaviourTree(BehaviourTree tree)
		{
			root = tree.root;
			blackboard = new Blackboard();
		}
	
		public void SetRoot(Node node)
		{
			root = node;
		}
		
		public BEHAVE_STATE Tick()
		{
			return root.Tick(blackboard);	
		}
	}
}
