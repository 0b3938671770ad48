/*
 * Keeps a character standing in place and greeting the player. Each frame it ticks a tree whose
 * only node is a Greeting and gives the animator zero speed and zero turn. Any collider tagged
 * Player that enters the trigger becomes the greeting's target.
 */
using UnityEngine;
using Lanvano.SteeringBehaviours;
using Lanvano.BehaviourTree;

[RequireComponent(typeof(Animator))]
public class AIEntityStand : MonoBehaviour 
{
	public AudioSource audioSrc;
	public AudioClip[] clips;
	
	private Animator animator;
	private AIEntityLocomotion locomotion;
	private BehaviourTree behaviourTree;
	private Greeting greetingNode;
	
	void Start () 
	{
		animator = (Animator)GetComponent(typeof(Animator));
		locomotion = new AIEntityLocomotion(animator);
		greetingNode = new Greeting(transform);
		greetingNode.SetAudio(audioSrc, clips);
		behaviourTree = new BehaviourTree();
		behaviourTree.SetRoot(greetingNode);
	}
	
	void Update()
	{
		behaviourTree.Tick();
		locomotion.Motion(0, 0, false);
	}
	
	void OnAnimatorMove()
	{
		transform.rotation = animator.rootRotation;
	}
	
	void OnTriggerEnter(Collider other)
	{
		if(other.tag == "Player")
		{
			greetingNode.SetTarget(other.transform);
		}
	}
}
