/*
 * Adds periodic hops to wandering. After a random wait of 7 to 60 seconds, the boid moves along
 * Utils.BezierPoint3D through its start, a raised midpoint and a landing point, for about one
 * second. When it lands, it goes back to the base wandering update.
 */
using UnityEngine;

public class JumpingWanderingBoid : WanderingBoid 
{
	public Transform target;
	public float jumpSpeed = 0.5f;
	public float targetRadius = 0.5f;

	private float t;
	private bool inMidAir;
	private bool canJumpAgain;
	private float lastTimeDidJump;
	private float randomWaitTime;

	private Vector3 startPos;
	private Vector3 midPos;
	private Vector3 targetPos;

	private void Start()
	{
		randomWaitTime = Random.Range(7f, 60f);
	}

	private void Update()
	{	
		// The wait is counted from the last jump and is checked only while the boid is on the
		// ground.
		if (!canJumpAgain && 
			!inMidAir && 
			Time.time - lastTimeDidJump > randomWaitTime)
		{
			canJumpAgain = true;
		}

		if ( inMidAir )
		{
			t += Time.deltaTime;
			// t grows by the frame time, so the arc takes about one second whatever the frame
			// rate.
			if ( t <= 1f )
			{
				Vector3 arcPoint = Utils.BezierPoint3D (startPos, midPos, targetPos, t);
				transform.rotation = Quaternion.LookRotation(arcPoint - transform.position);
				transform.position = arcPoint;
			}
			else
			{
				inMidAir = false; 
				transform.position = targetPos;
				transform.rotation = Quaternion.identity;
				t = 0f;
			}
		}
		else if ( canJumpAgain )
		{
			t = 0f;
			startPos = transform.position;
			// The landing point is twice the velocity ahead, so a velocity of (1,0,0) lands 2
			// units further along x, with the midpoint 0.5 up.
			targetPos = startPos + Velocity * 2f;
			midPos = startPos + (targetPos - startPos) * 0.5f + Vector3.up * 0.5f;
			lastTimeDidJump = Time.time;
			randomWaitTime = Random.Range(7f, 60f);
			canJumpAgain = false;
			inMidAir = true;
		}
		else
		{
			base.Update ();
		}
	}
	
}
