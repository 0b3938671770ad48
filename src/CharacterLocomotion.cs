/*
 * Wraps an Animator and pushes locomotion parameters on each Motion call: damped speed, turn
 * direction, and the obstacle height and width from climb data. Parameter and state names are
 * hashed once in the constructor so per-call lookups use ints.
 */
using UnityEngine;

public class CharacterLocomotion
{
	private const float speedDampTime 		= 0.3f;
	private const float rotationDampTime	= 0.1f;
	private const float maxSpeedValueInv    = 0.25f;

	private const string machine_IdleTag	= "Idle";
	private const string machine_ClimbTag	= "Climb";

	private Animator animator;

	//Parameter hashes
	private int param_SpeedHash;
	private int param_RotAngleHash;
	private int param_RotDirection;
	private int param_ObstacleHeightHash;
	private int param_ObstacleWidthHash;

	//State hashes
	private int state_WalkRunHash;
	private int state_RunJumpOverHash;
	private int state_EatingHash;
	
	public CharacterLocomotion(Animator anim)
	{
		animator = anim;

		param_SpeedHash = Animator.StringToHash("Speed");
		param_RotAngleHash = Animator.StringToHash("RotationAngle");
		param_RotDirection = Animator.StringToHash("Direction");
		param_ObstacleHeightHash = Animator.StringToHash("ObstacleHeight");
		param_ObstacleWidthHash = Animator.StringToHash("ObstacleWidth");
		
		state_WalkRunHash = Animator.StringToHash("Walk/Run");
		state_RunJumpOverHash = Animator.StringToHash("JumpOver");
		state_EatingHash = Animator.StringToHash("Eating");
	}
	
	public void Motion(float speed, float rotationAngle, bool toJump, CharacterAgentEx.ClimbData climbData)
	{
		AnimatorStateInfo currState = animator.GetCurrentAnimatorStateInfo(0);

		bool inIdleTag = currState.IsTag(machine_IdleTag);

        // Low speeds get a short damp time of speed / 4, capped at 0.1: a speed of 0.2 gives 0.05,
        // and 0 applies immediately.
        float currDampTime = Mathf.Min(rotationDampTime, speed * maxSpeedValueInv);
        float current = animator.GetFloat(param_SpeedHash);
        // Speeds above 2.5, or any drop below the current animator value, use 0.3 instead: a speed
        // of 5 always gets 0.3.
        if (speed > 2.5 || (speed - current) < 0)
            currDampTime = speedDampTime;
		
		// In an Idle-tagged state the huge damp time keeps Direction nearly frozen; otherwise it
		// is set at once.
		float directionDampTime = inIdleTag ? 100000 : 0;

		animator.SetFloat(param_SpeedHash, speed, currDampTime, Time.deltaTime);
		animator.SetFloat(param_RotDirection, rotationAngle, directionDampTime, Time.deltaTime);
		// The obstacle values are set without damping, so they follow climb data step by step.
		animator.SetFloat(param_ObstacleWidthHash, climbData.width);
		animator.SetFloat(param_ObstacleHeightHash, climbData.height);
	}
}
