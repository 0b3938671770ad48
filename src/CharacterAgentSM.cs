/*
 * Drives a physics character through a state machine of idle, running, falling and climbing
 * states. Each Move call copies the rigidbody velocity into the public velocity field, reads the
 * climb trigger's latest ledge data, lets the current state adjust velocity, friction and
 * rotation, and then writes velocity back. After that it feeds speed, turn angle and obstacle size
 * to the animator wrapper. OnAnimatorMove later replaces horizontal velocity with root motion. The
 * states call back into GroundCheck, JumpSlopeCheck, CalculateAndApplyRotation and ApplyForce, so
 * these helpers read and write the same shared velocity and onGround values.
 */
using UnityEngine;
using System;

public class CharacterAgentSM : MonoBehaviour 
{
	public float playerHeight = 1.2f;
	public float playerRadius = 0.2f;
	public float jumpPower = 3.0f;
	public float maxSpeed = 10.0f;
	public float groundStickPower = 5.0f;
    /// <summary>
    /// An int of -1 sets every bit, so by default the ground probes hit all layers.
    /// </summary>
    public LayerMask groundCheckMask = -1;

    public PhysicMaterial zeroFrictionMat;
    public PhysicMaterial highFrictionMat;

    private Collider collider;
    public Collider PCollider { get { return collider; } }
    private Rigidbody rigidbody;
    public Rigidbody Rigidbody { get { return rigidbody; } }

    [HideInInspector]
    public float angleDeviation = 0.0f;
	[HideInInspector]
	public CharacterAgentEx.ClimbData currentClimbData;
	[HideInInspector]
	public Vector3 velocity;

	private Animator animator;
	private CharacterLocomotion locomotion;
	private CharacterClimbTrigger climbTrigger;

    private bool onGround = true;
	
    private Vector3 moveDirection;

    private FSM<CharacterAgentSM> stateMachine;

    private IdleState idleState;
    private RunningState runningState;
    private FallingState fallingState;
    private ClimbingState climbingState;
	
	private bool climb;
	private float moveInput;
	private static Utils.RayDistanceComparer rayComparer = new Utils.RayDistanceComparer();

    public float MoveInput { get { return moveInput; } }
    
    void Awake()
    {
        rigidbody = GetComponent<Rigidbody>();
        collider = GetComponent<Collider>();
        animator = GetComponent<Animator>();
        locomotion = new CharacterLocomotion(animator);

        // A CharacterClimbTrigger child is required, since the next lines write into it. The sizes
        // are copied once here, so later edits to playerHeight or playerRadius don't reach the
        // trigger.
        climbTrigger = GetComponentInChildren(typeof(CharacterClimbTrigger)) as CharacterClimbTrigger;
		climbTrigger.player = transform;
		climbTrigger.playerHeight = playerHeight;
		climbTrigger.playerRadius = playerRadius;

        idleState = new IdleState();
        runningState = new RunningState();
        fallingState = new FallingState();
        climbingState = new ClimbingState();

        FSMTransition<CharacterAgentSM> aboveGround = new FSMTransition<CharacterAgentSM>(fallingState, new FSMCondition(() => !onGround));
        // A squared magnitude of zero or less means exactly zero velocity; IdleState zeroes
        // velocity on each update, which keeps this condition true while standing.
        FSMTransition<CharacterAgentSM> toIdle = new FSMTransition<CharacterAgentSM>(idleState, new FSMCondition(() => velocity.sqrMagnitude <= 0 && moveInput <= 0 && onGround));
        FSMTransition<CharacterAgentSM> toRunning = new FSMTransition<CharacterAgentSM>(runningState, new FSMCondition(() => (velocity.sqrMagnitude > 0 || moveInput > 0) && onGround));
        // Unlike toIdle, this ignores velocity, so landing with no input goes to idle even while
        // the body is still moving.
        FSMTransition<CharacterAgentSM> groundedIdle = new FSMTransition<CharacterAgentSM>(idleState, new FSMCondition(() => moveInput <= 0 && onGround));

        FSMTransition<CharacterAgentSM> toClimbing = new FSMTransition<CharacterAgentSM>(climbingState, new FSMCondition(() => climb));
        idleState.SetTransitions(new FSMTransition<CharacterAgentSM>[] { toClimbing, toRunning, aboveGround });
        runningState.SetTransitions(new FSMTransition<CharacterAgentSM>[] { toClimbing, toIdle, aboveGround });
        // Climbing ends only when animator layer 0 leaves every state tagged Climb, so the
        // animation itself decides how long the climb lasts.
        climbingState.SetTransitions(new FSMTransition<CharacterAgentSM>[] { new FSMTransition<CharacterAgentSM>(idleState, new FSMCondition(() => !animator.GetCurrentAnimatorStateInfo(0).IsTag("Climb"))) });
        fallingState.SetTransitions(new FSMTransition<CharacterAgentSM>[] { groundedIdle, toRunning });

        stateMachine = new FSM<CharacterAgentSM>(this, idleState);
        stateMachine.OnStateMachineEnter();
    }
	
	public void Move(Vector3 moveDir, bool jump)
	{
        // Longer inputs are normalized so moveInput never exceeds maxSpeed: (3,0,4) has length 5,
        // becomes (0.6,0,0.8), giving moveInput 1 * 10 = 10.
        if (moveDir.magnitude > 1) moveDir.Normalize();
		
        moveDirection = moveDir;
        moveInput = (moveDir.magnitude) * maxSpeed;
		
		angleDeviation = 0.0f;
        velocity = rigidbody.velocity;
		
		// QueryClimbData hands over a copy and clears the trigger's data, so each detected ledge
		// reaches exactly one Move call.
		currentClimbData = climbTrigger.QueryClimbData();
		// This runs before the state update so the toClimbing condition sees this step's ledge
		// data.
		ClimbStateCheck();

        stateMachine.OnStateMachineUpdate();

		rigidbody.velocity = velocity;
		// angleDeviation is in radians, but the animator parameter takes degrees.
		locomotion.Motion(moveInput, angleDeviation * Mathf.Rad2Deg, false, currentClimbData);
	}
	
	void OnAnimatorMove()
	{
        // Skips the division when no time has passed; otherwise velocity = deltaPosition /
        // deltaTime, e.g. 0.1 over 0.02 gives 5 units per second.
        if (Time.deltaTime != 0)
        {
            velocity = animator.deltaPosition / Time.deltaTime;
            // Keeps the physics vertical speed so gravity and the ground stick still act on Y.
            velocity.y = rigidbody.velocity.y;
            rigidbody.velocity = velocity;
        }

        transform.rotation = animator.rootRotation;
	}
	
	public FSM<CharacterAgentSM> GetStateMachine()
	{
		return stateMachine;
	}
	
	public void CalculateAndApplyRotation()
	{
		angleDeviation = Utils.AngleSigned(transform.forward, moveDirection, transform.up);
        // The turn rate is four times the deviation per second: a 0.5 rad offset gives 2 rad/s,
        // about 114.6° per second, so 2.29° in a 0.02 s step.
        transform.Rotate(0.0f, 4.0f * angleDeviation * Mathf.Rad2Deg * Time.deltaTime, 0);
	}

    public void TriggerSitting(InteractibleObject target)
    {
        
    }

    public void GroundCheck()
    {
        // The ray starts 0.5 above the pivot and reaches 1.0, covering from 0.5 above to 0.5 below
        // it. RaycastAll returns hits in no set order, so they are sorted before the first solid
        // one is taken.
        Ray ray = new Ray(transform.position + Vector3.up * 0.5f, -Vector3.up);
        RaycastHit[] hits = Physics.RaycastAll(ray, 1.0f, groundCheckMask);
        System.Array.Sort(hits, rayComparer);

        // The character is treated as airborne with gravity on unless a non-trigger hit is found
        // below.
        rigidbody.useGravity = true;
        onGround = false;
        foreach (RaycastHit hit in hits)
        {
            if (hit.collider.isTrigger) continue;
            
            // The character is pulled down only when not moving up, so an upward move isn't
            // snapped back. It moves at most groundStickPower * deltaTime per call, e.g. 5 * 0.02
            // = 0.1 units.
            if(velocity.y <= 0)
                rigidbody.position = Vector3.MoveTowards(rigidbody.position, hit.point, groundStickPower * Time.deltaTime);
            onGround = true;
            rigidbody.useGravity = false;
            break;
        }
    }

    private void ClimbStateCheck()
    {
        float latestObstacleWidth = currentClimbData.width;
        float latestObstacleHeight = currentClimbData.height;
        // Low ledges need height in (0, 0.7) and width in (0, 1.5); high ones only need height in
        // (0.7, 2). A height of 1.2 climbs at any width, height 0.5 with width 2 doesn't, and
        // exactly 0.7 matches neither.
        bool checkLow = latestObstacleHeight > 0 && latestObstacleHeight < 0.7f && latestObstacleWidth > 0 && latestObstacleWidth < 1.5f;
		bool checkHigh = latestObstacleHeight > 0.7f && latestObstacleHeight < 2;
        climb = checkLow || checkHigh;
    }

    public void JumpSlopeCheck(out float slope, out bool jump)
    {
        slope = 0.0f;
        jump = false;
        float halfPHeight = playerHeight * 0.5f;
        // The ray starts half the height up and two radii ahead (0.6 and 0.4 with the defaults)
        // and points at the foot-level point below, so it goes straight down with unlimited
        // length.
        float rayForward = playerRadius * 2;
        Vector3 frontOffset = transform.forward * rayForward;
        Vector3 rayStart = transform.position + transform.up * halfPHeight + frontOffset;
        Vector3 rayEnd = transform.position + frontOffset;
        Ray ray = new Ray(rayStart, rayEnd - rayStart);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, Mathf.Infinity, groundCheckMask))
        {
            // A hit more than playerHeight below the feet means a drop ahead.
            if (transform.position.y - hit.point.y > playerHeight)
            {
                jump = true;
            }
            else
            {
                // Flat ground gives 0. A slope rising ahead tilts the normal against forward and
                // goes negative: 45° gives about -63.6, and a wall facing the player gives -90.
                slope = Vector3.Dot(transform.forward, hit.normal) * 90.0f;
            }
        }
    }

    public void ApplyForce(Vector3 force)
    {
        // This uses the default force mode, so the resulting acceleration is the force divided by
        // the rigidbody mass.
        rigidbody.AddForce(force);
    }
}
