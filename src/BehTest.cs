/*
 * Tests a small behaviour tree in which this object walks toward targetPos while an obstacle check
 * runs alongside. A parallel that needs both children to succeed holds Avoid and a
 * Walk-then-Finish sequence.
 */
using UnityEngine;
using Lanvano.BehaviourTree;

public class BehTest : MonoBehaviour 
{
	public Transform targetPos;
	
	private BehaviourTree bt;
	
	void Start () 
	{
		Sequence seq = new Sequence();
		Walk walk = new Walk();
		walk.target = transform;
		walk.targetPos = targetPos;
		Avoid avoid = new Avoid();
		avoid.parent = transform;
		seq.AddNode(walk);
		seq.AddNode(new Finish());
		Parallel para = new Parallel(RETURN_POLICY.REQUIRE_ALL,RETURN_POLICY.REQUIRE_ALL);
		para.AddNode(avoid);
		para.AddNode(seq);
		bt = new BehaviourTree();
		bt.SetRoot(para);
	}
	
	void Update () 
	{
		bt.Tick();
	}
	
	public class Walk : Node
	{
		public Transform target;
		public Transform targetPos;
		
		protected override BEHAVE_STATE Update(Blackboard blackboard)
		{
			if(target == null || targetPos == null)
				return BEHAVE_STATE.FAILURE;
			// Moves toward the target at 3 units per second until it is within 0.5 units, then
			// succeeds.
			if(Vector3.Distance(target.position, targetPos.position) > 0.5f)
			{
				target.LookAt(targetPos);
				target.position += (targetPos.position - target.position).normalized * 3f * Time.deltaTime;
				return BEHAVE_STATE.RUNNING;
			}
			else
				return BEHAVE_STATE.SUCCESS;
		}
	}
	
	public class Avoid : Node
	{
		public Transform parent;
		
		protected override BEHAVE_STATE Update(Blackboard blackboard)
		{
			// When something lies within 2 units ahead, it moves left if the right side is
			// blocked. It moves right if only the left is blocked, and backward otherwise. It
			// stays RUNNING until the way ahead is clear.
			if(Physics.Raycast(parent.position, parent.forward, 2f))
			{
				Vector3 moveDir = Vector3.zero;
				if(Physics.Raycast(parent.position, parent.right, 2f))
					moveDir = -parent.right;
				else if(Physics.Raycast(parent.position, -parent.right, 2f))
					moveDir = parent.right;
				else
					moveDir = -parent.forward;
				parent.transform.position += moveDir * Time.deltaTime;
				return BEHAVE_STATE.RUNNING;
			}
			else
				return BEHAVE_STATE.SUCCESS;
		}
	}
	
	public class Finish : Node
	{
		protected override BEHAVE_STATE Update(Blackboard blackboard)
		{
			return BEHAVE_STATE.SUCCESS;
		}
	}
}
