/*
 * Drives a Rigidbody character from a move direction and jump flag, with Move expected to be
 * called every frame. Move turns toward the input, runs GroundCheck and then the look-ahead
 * JumpSlopeCheck, chooses a friction material, sets velocity and feeds CharacterLocomotion. While
 * grounded, OnAnimatorMove then swaps horizontal velocity for the animator's root motion.
 */
using System;
using System.Collections;
using UnityEngine;

public class CharacterAgentEx : MonoBehaviour {

	public PhysicMaterial zeroFrictionMat;
	public PhysicMaterial highFrictionMat;

	public LayerMask groundCheckMask;

	private Rigidbody rigidbody;
	private Collider collider;

	private Animator animator;
	private CharacterLocomotion locomotion;
	
	private CharacterClimbTrigger climbTrigger;

	private Vector3 velocity;

	private float moveSpeed;

	private float timeLastJump;

	public float playerHeight = 1.2f;
	public float playerRadius = 0.2f;

	public float jumpPower = 3f;

	public float maxSpeed = 10f;

	public float groundStickPower = 5f;

	private bool onGround = true;

	private float jumpDelay = 0.5f;

	/// <summary>
	/// Sorts RaycastAll hits so GroundCheck examines the nearest ground first.
	/// </summary>
	private IComparer rayComparer;
	
	void Awake() {
		
		rigidbody = GetComponent<Rigidbody>();
		collider = GetComponent<Collider>();

		animator = GetComponent<Animator>();
		locomotion = new CharacterLocomotion( animator );

		rayComparer = new Utils.RayDistanceComparer();

		// Awake needs a CharacterClimbTrigger on this object or a child, and passes it this
		// character's transform and size.
		climbTrigger = ( CharacterClimbTrigger )GetComponentInChildren( typeof( CharacterClimbTrigger ));
		climbTrigger.player = transform;
		climbTrigger.playerHeight = playerHeight;
		climbTrigger.playerRadius = playerRadius;
	}

	public void Move( Vector3 moveDir, bool jump ) {

		// Caps input length at 1, so moveSpeed runs from 0 to maxSpeed; (1,0,1) becomes about
		// (0.71,0,0.71).
		if( moveDir.magnitude > 1.0f ) {

			moveDir = moveDir.normalized;
		}
	
		velocity = rigidbody.velocity;

		// AngleSigned gives radians, so the turn this frame is rotation*720*deltaTime degrees: a
		// 90 degree target (1.571) at 60 fps turns about 18.8 degrees.
		float rotation = AngleSigned( transform.forward, moveDir, transform.up );

		transform.Rotate( 0.0f, rotation * 4.0f * 180.0f * Time.deltaTime, 0.0f);

		moveSpeed = moveDir.magnitude * maxSpeed;

		// Must precede JumpSlopeCheck, which returns early unless onGround is set.
		GroundCheck();

		float slope;
		bool slopeJump;

		JumpSlopeCheck( out slopeJump, out slope );

		// A drop ahead detected by JumpSlopeCheck forces a jump while moving toward it.
		jump |= slopeJump && moveSpeed > 0.0f;

		if( onGround ) {

			// Slope is dot(forward, normal)*90, so below -70 means the surface ahead faces
			// strongly back toward the character, as on a steep rise, and high friction is used
			// there.
			if( slope < -70.0f ) {

				collider.sharedMaterial = highFrictionMat;

			} else {

				collider.sharedMaterial = zeroFrictionMat;
			}

			// Vertical speed is zeroed because GroundCheck turns gravity off and snaps the body
			// down instead.
			velocity.y = 0.0f;

			if( moveSpeed == 0.0f ) {

				velocity.x = 0.0f;
				velocity.z = 0.0f;

				collider.sharedMaterial = highFrictionMat;
			}

			// GroundCheck refreshes timeLastJump on every airborne frame, so jumpDelay counts from
			// landing.
			if( jump && Time.time > timeLastJump + jumpDelay ) {

				onGround = false;

				velocity.y = jumpPower;
			}

		} else {

			// Gravity is still enabled in the air, so adding 3g minus g gives a net fall of three
			// times gravity.
			rigidbody.AddForce( Physics.gravity * 3.0f - Physics.gravity );
		}

		locomotion.Motion( moveSpeed, rotation, false, climbTrigger.QueryClimbData());

		rigidbody.velocity = velocity;
	}

	private void JumpSlopeCheck( out bool jump, out float slope ) {
		
		slope = 0f;

		jump = false;

		if( !onGround ) {

			return;
		}

		float playerHalfHeight = playerHeight * 0.5f;

		float rayForward = playerRadius * 2.0f;

		Vector3 desiredVec = transform.forward * rayForward;

		Vector3 start = transform.position + transform.up * playerHalfHeight + desiredVec;
		Vector3 end = transform.position + desiredVec;

		Ray ray = new Ray( start, end - start );

		RaycastHit hit;

		if( Physics.Raycast( ray, out hit, Mathf.Infinity, groundCheckMask )) {

			// A hit more than playerHeight below the feet means a drop ahead, which Move turns
			// into a jump.
			if( transform.position.y - hit.point.y > playerHeight ) {

				jump = true;

			} else {

				slope = Vector3.Dot( transform.forward, hit.normal ) * 90f;
			}
		}
	}

	private void GroundCheck() {

		Ray ray = new Ray( transform.position + Vector3.up * 0.5f, -Vector3.up );

		RaycastHit[] hits= Physics.RaycastAll( ray, 1f, groundCheckMask );

		// Sort RaycastHit array by proximity
		Array.Sort( hits, rayComparer );

		// Ground is only sought while not rising fast, below half of jumpPower (1.5 by default); a
		// fresh jump therefore stays airborne.
		if( velocity.y < jumpPower * 0.5f ) {

			onGround = false;

			rigidbody.useGravity = true;

			// Takes the nearest non-trigger hit; the ray starts 0.5 above the feet and is 1 long,
			// so it reaches 0.5 below them.
			for( int i = 0; i < hits.Length; i++ ) {

				RaycastHit hit = hits[ i ];

				if( hit.collider.isTrigger ) {

					continue;
				}

				if( velocity.y <= 0 ) {

					// Pulls the body toward the ground at groundStickPower units per second, and
					// only while it is not moving up.
					rigidbody.position = Vector3.MoveTowards( rigidbody.position, hit.point, groundStickPower * Time.deltaTime );
				}

				onGround = true;

				rigidbody.useGravity = false;

				break;
			}
		}

		if( !onGround ) {

			timeLastJump = Time.time;
		}
	}

	private void OnAnimatorMove() {
		
		if( onGround && Time.deltaTime != 0f ) {
			
			// Turns this frame's root motion into a velocity while keeping the Rigidbody's own
			// vertical speed.
			velocity = animator.deltaPosition / Time.deltaTime;

			velocity.y = rigidbody.velocity.y;

			rigidbody.velocity = velocity;
		}

		// Facing always follows the animator, in the air as well.
		rigidbody.rotation = animator.rootRotation;
	}

	/// <summary>
	/// Positive when v2 lies to the right of v1 with n as up, matching the positive yaw that Rotate
	/// applies in Move.
	/// </summary>
	private static float AngleSigned( Vector3 v1, Vector3 v2, Vector3 n ) {

		float perpDot = Vector3.Dot( n, Vector3.Cross( v1, v2 ));
		float dot = Vector3.Dot( v1, v2 );

		return Mathf.Atan2( perpDot, dot );
	}

	/// <summary>
	/// Nullify resets all three fields to zero; the constructor copies another value field by
	/// field.
	/// </summary>
	public struct ClimbData {

		public Vector3 ledgePoint;

		public float height;

		public float width;

		public ClimbData( ClimbData other ) {
			
			this.ledgePoint = other.ledgePoint;
			this.height = other.height;
			this.width = other.width;
		}

		public void Nullify() {

			ledgePoint = Vector3.zero;
			height = 0.0f;
			width = 0.0f;
		}

		public override string ToString() {

			return string.Format("[ClimbData: LedgePoint: {0}; Height: {1}; Width: {2}]", ledgePoint, height, width);
		}
	}
}
