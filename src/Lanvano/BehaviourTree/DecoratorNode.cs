/*
 * Wraps one child node and reshapes the result of its tick. The parent then sees success, failure
 * or running according to the decorator's rule rather than the child's own.
 */
using UnityEngine;

namespace Lanvano.BehaviourTree
{
	/// <summary>
	/// A node with a single child, which the subclasses tick and whose result they change.
	/// </summary>
	public abstract class DecoratorNode : Node
	{
		protected Node node;
		
		public DecoratorNode() : base()
		{
		}
		
		public DecoratorNode(Node child) : base()
		{
			node = child;
		}
	}
	
	public sealed class Inverter : DecoratorNode
	{
		public Inverter() : base()
		{
		}
		
		public Inverter(Node child) : base(child)
		{
		}
		
		protected override BEHAVE_STATE Update (Blackboard blackboard)
		{
			BEHAVE_STATE childStatus = node.Tick(blackboard);
			// Running and any other state pass through unchanged.
			if(childStatus == BEHAVE_STATE.SUCCESS)
				childStatus = BEHAVE_STATE.FAILURE;
			else if(childStatus == BEHAVE_STATE.FAILURE)
				childStatus = BEHAVE_STATE.SUCCESS;
			return childStatus;
		}
	}
	
	public sealed class Succeeder : DecoratorNode
	{
		public Succeeder() : base()
		{
		}
		
		public Succeeder(Node child) : base(child)
		{
		}
		
		protected override BEHAVE_STATE Update (Blackboard blackboard)
		{
			// The child's result is ignored, so even a failure reports success.
			node.Tick(blackboard);
			return BEHAVE_STATE.SUCCESS;
		}
	}
	
	public sealed class Repeater : DecoratorNode
	{
		public Repeater() : base()
		{
		}
		
		public Repeater(Node child) : base(child)
		{
		}
		
		protected override BEHAVE_STATE Update (Blackboard blackboard)
		{
			// Because this node always reports RUNNING, it never terminates. Its child is
			// restarted each time the child finishes.
			node.Tick(blackboard);
			return BEHAVE_STATE.RUNNING;
		}
	}
	
	public sealed class UntilFail : DecoratorNode
	{
		public UntilFail() : base()
		{
		}
		
		public UntilFail(Node child) : base(child)
		{
		}
		
		protected override BEHAVE_STATE Update (Blackboard blackboard)
		{
			BEHAVE_STATE childStatus = node.Tick(blackboard);
			// A child success also counts as running, so the child is re-ticked and restarted
			// until its first failure.
			if(childStatus == BEHAVE_STATE.FAILURE)
				return BEHAVE_STATE.SUCCESS;
			return BEHAVE_STATE.RUNNING;
		}
	}
}
