using UnityEngine;

/// <summary>
/// Sends the NavMeshAgent to a destination at walking or running speed.
/// </summary>
[RequireComponent(typeof(UnityEngine.NavMeshAgent))]
public class CharacterAgent : MonoBehaviour
{
	public float walkSpeed = 0.6f;
	public float runSpeed = 4.0f;

	private NavMeshAgent agent;

	void Awake()
	{
		agent = GetComponent<NavMeshAgent>();
	}

	public void SetDestination(Vector3 destination, bool running)
	{
		agent.speed = running ? runSpeed : walkSpeed;
		agent.SetDestination(destination);
	}
}
