/*
 * Probes for a climbable ledge whenever a solid collider on collisionMask enters this trigger.
 * OnTriggerEnter casts a sphere upward for headroom, raises a capsule until it fits, casts down
 * onto the top surface, and then steps back to the edge. The ledge point, its height above the
 * player's feet and, for low ledges, the width go into climbData. The agent pulls that data
 * through QueryClimbData. The player, playerHeight and playerRadius fields must be set by the
 * agent before any entry, and testPhase, start, end and testJumpLocation only feed OnDrawGizmos.
 */
using UnityEngine;
using System;
using System.Collections;

public class CharacterClimbTrigger : MonoBehaviour 
{
    private enum JUMPTEST_PHASE { None, CheckUp, CheckForward, FixForward, MoveBack}

	public LayerMask collisionMask;

	[HideInInspector]
	public Transform player;
	[HideInInspector]
	public float playerHeight;
	[HideInInspector]
	public float playerRadius;

	/// <summary>
	/// The step size for both the upward capsule search and the step back from the ledge. Smaller
	/// steps are finer but cost more physics queries.
	/// </summary>
	private const float stepUp 		= 0.018f;
	private const float stepBack 	= 0.018f;
	/// <summary>
	/// With the agent's default height of 1.2 this allows ledges up to 3.6 above the feet.
	/// </summary>
	private float maxClimbHeightMultiplier = 3.0f;
	private IComparer rayDistanceComparer;

	private Vector3 start;
	private Vector3 end;

	private JUMPTEST_PHASE testPhase = JUMPTEST_PHASE.None;
	private Vector3 testJumpLocation;

	private CharacterAgentEx.ClimbData climbData = new CharacterAgentEx.ClimbData();

	void Start ()
	{
		rayDistanceComparer = new Utils.RayDistanceComparer();
		
	}

	void OnTriggerEnter(Collider other)
	{
		if(other.isTrigger) return;
        // Only colliders whose layer bit is set in collisionMask are probed.
        if ((collisionMask.value & (1 << other.gameObject.layer)) <= 0) return;
        
        start = player.position + Vector3.up * (playerHeight - playerRadius);
		float fullRadius = playerRadius * 2;
		float minCeilingDistance = playerHeight * 2;
		float maxClimbHeight = playerHeight * maxClimbHeightMultiplier;

		Vector3 ledgePoint = transform.position;
		// One below the feet means no ledge was found. The check further down treats any height at
		// or below the feet as none.
		ledgePoint.y = player.position.y - 1;

		testPhase = JUMPTEST_PHASE.CheckUp;
		RaycastHit[] hits = Physics.SphereCastAll(start, playerRadius, Vector3.up, maxClimbHeight, collisionMask);
		Array.Sort(hits, rayDistanceComparer);
		for(int i = 0; i < hits.Length; i++)
		{
			if(hits[i].collider.isTrigger) continue;
			
			// Any solid hit within twice the player height above ends the probe, leaving climbData
			// as it was.
			if(hits[i].distance < minCeilingDistance)
			{
				Utils.DebugLog(gameObject, "Ceiling is too low!");
				return;
			}
		}

		testPhase = JUMPTEST_PHASE.CheckForward;
		start = transform.position - Vector3.up * fullRadius;
		end = transform.position + Vector3.up * (playerHeight - fullRadius);
		Vector3 stepVec = transform.up * stepUp;
		// The capsule, with a radius of two player radii, rises 0.018 per step until it no longer
		// overlaps. That takes at most about 3.6 / 0.018 = 200 checks with default sizes, and the
		// first free start height becomes the ledge height.
		while(start.y - player.position.y <= maxClimbHeight)
		{
			if(Physics.CheckCapsule(start, end, fullRadius, collisionMask))
			{
				start += stepVec;
				end += stepVec;
			}
			else
			{
				ledgePoint.y = start.y;
				break;
			}
		}

        // This catches both an exhausted search and a capsule that was already free at or below
        // the feet.
        if (ledgePoint.y <= player.position.y)
        {
            Utils.DebugLog(gameObject, "Climb not necessary!");
            return;
        }

		testPhase = JUMPTEST_PHASE.FixForward;
		Ray fixRay = new Ray(start + new Vector3(0, (end.y - start.y) * 0.5f, 0), Vector3.down);
		RaycastHit fixHit;
		// Casts down from the capsule's middle so the ledge sits on the real top surface; on a
		// miss, the stepped height at the trigger's x and z is kept.
		if(Physics.SphereCast(fixRay, fullRadius, out fixHit, maxClimbHeight, collisionMask))
		{
			ledgePoint = fixHit.point;
		}
		testJumpLocation = ledgePoint;

		testPhase = JUMPTEST_PHASE.MoveBack;
		// Width is recorded only for low ledges. It is the collider's bounds projected onto
		// forward: the one under the ledge point, or the entering one when the cast met none.
		if(ledgePoint.y - player.position.y <= playerHeight * 0.5f)
		{
            Vector3 bound = (fixHit.collider != null ? fixHit.collider : other).bounds.size;
            Vector3 fwrd = transform.forward;
			// Example: bounds (2, 1, 0.5) with forward (0, 0, 1) give width 0.5.
			bound.x *= fwrd.x;
            bound.y *= fwrd.y;
            bound.z *= fwrd.z;
            climbData.width = Mathf.Sqrt(bound.x * bound.x + bound.y * bound.y + bound.z * bound.z); 
		}

		Vector3 stepBackVec = -transform.forward * stepBack;
		while(Physics.CheckSphere(ledgePoint, playerRadius, collisionMask))
		{
			ledgePoint += stepBackVec;
		}

		ledgePoint += transform.forward * playerRadius;
		testJumpLocation = ledgePoint;
		climbData.ledgePoint = ledgePoint;
		// The height is measured from the player's feet and is what ClimbStateCheck tests.
		climbData.height = ledgePoint.y - player.position.y;
	}

	public CharacterAgentEx.ClimbData QueryClimbData()
	{
		// The caller gets a copy while the stored data is cleared, so a ledge is reported once.
		CharacterAgentEx.ClimbData copy = new CharacterAgentEx.ClimbData(climbData);
		climbData.Nullify();
		return copy;
	}

	void OnDrawGizmos()
	{
		// The gizmo shows the last phase reached, so an early return leaves that earlier phase
		// displayed.
		switch (testPhase)
		{
			case JUMPTEST_PHASE.CheckForward:
				Gizmos.color = Color.blue;
				Gizmos.DrawSphere(start, 0.05f);
				Gizmos.DrawSphere(end, 0.05f);
				break;
			case JUMPTEST_PHASE.CheckUp:
				Gizmos.color = Color.yellow;
				Gizmos.DrawSphere(start, playerRadius);
				break;
			case JUMPTEST_PHASE.FixForward:
				Gizmos.color = Color.cyan;
				Gizmos.DrawSphere(testJumpLocation, 0.05f);
				break;
			case JUMPTEST_PHASE.MoveBack:
				Gizmos.color = Color.magenta;
				Gizmos.DrawSphere(testJumpLocation, 0.05f);
				break;
			default:
				break;
		}
	}
}
