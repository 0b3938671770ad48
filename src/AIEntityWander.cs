/*
 * Moves a character over a NavigationPath, with a behaviour tree choosing destinations and the
 * Animator's root motion doing the moving. The tree first tries a Hunger-then-Eating sequence. If
 * that fails, it runs a move-then-wait sequence and a Greeting side by side. Each frame the
 * agent's desired velocity becomes a speed and signed turn angle for the animator. OnAnimatorMove
 * feeds the animation's motion back into the agent's velocity.
 */
using UnityEngine;
using Lanvano.SteeringBehaviours;
using Lanvano.BehaviourTree;

[RequireComponent(typeof(Animator), typeof(NavMeshAgent))]
public class AIEntityWander : MonoBehaviour 
{
	const float walkSpeed = 0.6f;
	const float runSpeed = 4f;
	
	public bool linear;
	public bool running;
	public NavigationPath path;
	public AudioSource audioSrc;
	public AudioClip[] clips;
	
	private Animator animator;
	private NavMeshAgent agent;
	private AIEntityLocomotion locomotion;
	private BehaviourTree behaviourTree;
	private Greeting greetingNode;
	
	void Start () 
	{
		agent = (NavMeshAgent)GetComponent(typeof(NavMeshAgent));
		animator = (Animator)GetComponent(typeof(Animator));
		locomotion = new AIEntityLocomotion(animator);
		
		Node moveNode = null;
		if(linear)
			moveNode = new Travel(agent, path);
		else
			moveNode = new Wander(agent, path);
		
		AgentTimer wanderTimer = new AgentTimer(0,5,agent);
		
		Sequence eat = new Sequence(new Hunger(), new Eating(animator));
		Sequence wander = new Sequence(moveNode, wanderTimer);
		// The parallel succeeds as soon as either child succeeds. It fails only when both children
		// fail in the same tick.
		Parallel para = new Parallel(RETURN_POLICY.REQUIRE_ONE, RETURN_POLICY.REQUIRE_ALL);
		para.AddNode(wander);
		greetingNode = new Greeting(transform);
		greetingNode.SetAudio(audioSrc, clips);
		para.AddNode(greetingNode);
		Selector selector = new Selector(eat, para);
		
		behaviourTree = new BehaviourTree();
		behaviourTree.SetRoot(selector);
	}
	
	void Update()
	{
		if(!agent)
			return;
		
		behaviourTree.Tick();
		float speed = 0f, rotAngle = 0f; 
		if(!IsStopping())
		{
			float runModeSpeed = running ? runSpeed : walkSpeed;
			// Speed is capped at the walk or run limit, so a walking agent with desired speed 3
			// reports 0.6.
			speed = Mathf.Clamp(agent.desiredVelocity.magnitude, 0, runModeSpeed);
			rotAngle = AngleSigned(transform.forward, agent.desiredVelocity, transform.up);
		}
		locomotion.Motion(speed, rotAngle, false);
	}
	
	void OnAnimatorMove()
	{
		if(Time.deltaTime != 0)
		{
			agent.velocity = animator.deltaPosition / Time.deltaTime;
			transform.rotation = animator.rootRotation;
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
		if(other.tag == "Player")
		{
			greetingNode.SetTarget(other.transform);
		}
	}
	
	public bool IsStopping()
	{
		return !agent.pathPending && agent.remainingDistance <= agent.stoppingDistance;
	}
	
	private static float AngleSigned(Vector3 v1, Vector3 v2, Vector3 n)
	{
		float sign = Vector3.Dot(n, Vector3.Cross(v1, v2));
		float dot = Vector3.Dot(v1, v2);
		// The atan2 of the cross product projected on n and the dot product gives a signed angle
		// from -pi to pi in radians. The factor then converts it to degrees.
		return Mathf.Atan2(sign, dot) * 57.29578f;
	}
}
