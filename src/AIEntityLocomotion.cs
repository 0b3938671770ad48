/*
 * Drives an Animator's speed and turning parameters from a requested speed and turn angle. The
 * constructor hashes the parameter and state names once. Each call reads the current state on
 * layer 0 to decide how much each value is damped.
 */
using UnityEngine;

public class AIEntityLocomotion 
{
	private int param_SpeedHash;
	private int param_RotAngleHash;
	private int param_RotDirection;
	private int param_ObstacleHeightHash;
	private int param_ObstacleWidthHash;
	
	private int state_WalkRunHash;
	private int state_TurnOnSpotHash;
	private int state_RunJumpOverHash;
	
	private Animator animator;
	
	private const string machine_IdleTag = "Idle";
	private const string machine_ClimbTag = "Climb";
	
	public float speedDampTime = 0.2f;
	public float rotationDampTime = 0.1f;
	
	public AIEntityLocomotion(Animator anim)
	{
		animator = anim;
		
		param_SpeedHash = Animator.StringToHash("Speed");
		param_RotAngleHash = Animator.StringToHash("RotationAngle");
		param_RotDirection = Animator.StringToHash("Direction");
		param_ObstacleHeightHash = Animator.StringToHash("ObstacleHeight");
		param_ObstacleWidthHash = Animator.StringToHash("ObstacleWidth");
		
		state_WalkRunHash = Animator.StringToHash("Walk/Run");
		state_TurnOnSpotHash = Animator.StringToHash("TurnOnSpot");
		state_RunJumpOverHash = Animator.StringToHash("JumpOver");
	}
	
	public void Motion(float speed, float rotationAngle, bool toJump)
	{
		AnimatorStateInfo uAnimState = animator.GetCurrentAnimatorStateInfo(0);
		bool inTransition = animator.IsInTransition(0);
		bool inIdle = uAnimState.IsTag(machine_IdleTag);
		bool inTurnOnSpot = uAnimState.shortNameHash == state_TurnOnSpotHash;
		bool inClimb = uAnimState.IsTag(machine_ClimbTag);
		bool inWalkRun = (uAnimState.shortNameHash == state_WalkRunHash ||
			uAnimState.shortNameHash == state_RunJumpOverHash);
		
		// In an Idle-tagged state, speed is set with no damping so the animator reacts at once.
		// Elsewhere it eases in over speedDampTime.
		float _speedDampTime = inIdle ? 0 : speedDampTime;
		
		// The rotation angle is damped only in the Walk/Run or JumpOver states, or during a
		// transition. Otherwise it is applied at once.
		float _rotationDampTime = (inWalkRun || inTransition) ? rotationDampTime : 0;
		
		float _direction = rotationAngle;
		
		// While turning on the spot or in a Climb-tagged state, this huge damp time makes
		// Direction change by a tiny fraction per frame. Direction therefore stays near the value
		// it had when that state began.
		float _directionDampTime = inTurnOnSpot || inClimb ? 100000 : 0;
		
		animator.SetFloat(param_SpeedHash, speed, _speedDampTime, Time.deltaTime);
        animator.SetFloat(param_RotAngleHash, rotationAngle, _rotationDampTime, Time.deltaTime);
		animator.SetFloat(param_RotDirection, _direction, _directionDampTime, Time.deltaTime);
	}
}
