/*
 * Base for nodes with an ordered list of children. It lets callers add or remove children. It also
 * keeps currentNode, the index from which a subclass resumes across running ticks, and resets it
 * to 0 whenever the node starts fresh.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Lanvano.BehaviourTree
{
	public abstract class CompositeNode : Node
	{
		protected List<Node> nodes;
		protected short currentNode;
		
		public CompositeNode()
		{
			nodes = new List<Node>();
		}
		
		public CompositeNode(params Node[] argNodes)
		{
			nodes = new List<Node>(argNodes);
		}
	
		public bool AddNode(Node node)
		{
			// Null is rejected with an exception; otherwise the method always returns true.
			if(node == null)
			{
				throw new System.ArgumentNullException("node", "Parameter 'node' cannot be null!");
			}
			
			nodes.Add(node);
			return true;
		}

		public bool RemoveNode(Node node)
		{
			if(node == null)
			{
				throw new System.ArgumentNullException("node", "Parameter 'node' cannot be null!");
			}
			
			// Removing a child that is not present changes nothing and still returns true.
			if(nodes.Contains(node))
			{
				nodes.Remove(node);
			}
			return true;
		}

		public bool RemoveNodeAtIndex(int index)
		{
			if(index < 0 || index >= nodes.Count)
			{
				throw new System.ArgumentOutOfRangeException("index", "Invalid index parameter!");
			}
			
			nodes.RemoveAt(index);
			return true;
		}

		protected override void OnInitialize()
		{
			currentNode = 0;
		}
		
		protected override void OnTerminate(BEHAVE_STATE status)
		{
		}
	}
}
