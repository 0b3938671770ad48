/*
 * Defines the concrete states of CharacterAgentSM's machine. Their updates change the agent's
 * public velocity, which Move writes back to the rigidbody afterwards. Grounded states probe the
 * ground, turn toward input and drop vertical velocity, and idle and blocked running switch to
 * high friction. Falling adds extra downward force, and climbing turns the body to face the ledge.
 */
using UnityEngine;

public abstract class GroundedState : FSMState<CharacterAgentSM>
{
    public GroundedState() : base() { }
    public GroundedState(FSMTransition<CharacterAgentSM>[] trans) : base(trans) { }

    public override void OnStateUpdate(CharacterAgentSM csm)
    {
        csm.GroundCheck();
        csm.CalculateAndApplyRotation();
        // Vertical velocity is cleared because GroundCheck does the sticking while gravity is off.
        csm.velocity.y = 0;
    }
}

public class IdleState : GroundedState
{
    public IdleState() : base() { }
    public IdleState(FSMTransition<CharacterAgentSM>[] trans) : base(trans) { }

    public override void OnStateUpdate(CharacterAgentSM csm)
    {
        base.OnStateUpdate(csm);
        // Idle zeroes all velocity and grips with high friction so the body doesn't slide.
        csm.velocity = Vector3.zero;
        csm.PCollider.sharedMaterial = csm.highFrictionMat;
    }
}

public class RunningState : GroundedState
{
    public RunningState() : base() { }
    public RunningState(FSMTransition<CharacterAgentSM>[] trans) : base(trans) { }

    public override void OnStateUpdate(CharacterAgentSM csm)
    {
        base.OnStateUpdate(csm);
        float slope;
        bool jump;
        csm.JumpSlopeCheck(out slope, out jump);
        // Below -70 means a steep rise or wall ahead, so the character stops and grips. Otherwise
        // zero friction keeps ground contact from slowing the run.
        if(slope < -70)
        {
            csm.velocity = Vector3.zero;
            csm.PCollider.sharedMaterial = csm.highFrictionMat;
        }
        else
        {
            csm.PCollider.sharedMaterial = csm.zeroFrictionMat;
        }
    }
}

public class FallingState : FSMState<CharacterAgentSM>
{
    public FallingState() : base() { }
    public FallingState(FSMTransition<CharacterAgentSM>[] trans) : base(trans) { }

    public override void OnStateUpdate(CharacterAgentSM csm)
    {
        // gravity * 2 - gravity equals one extra gravity of force; with a mass of 1 this doubles
        // the fall acceleration on top of the rigidbody gravity.
        csm.ApplyForce(Physics.gravity * 2 - Physics.gravity);
        csm.GroundCheck();
    }
}

public class ClimbingState : FSMState<CharacterAgentSM>
{
    private const string machine_ClimbTag = "Climb";
    private bool isFixingPosition;
    private float timePassed;
    private Quaternion desiredRotation;

    public ClimbingState() : base() { }
    public ClimbingState(FSMTransition<CharacterAgentSM>[] trans) : base(trans) { }

    public override void OnStateEnter(CharacterAgentSM csm)
    {
        Vector3 ledgeDif = csm.currentClimbData.ledgePoint - csm.transform.position;
        ledgeDif.y = 0;
        ledgeDif.Normalize();
        
        // A dot product below 0.9 means the ledge is more than about 25.8° off facing.
        if (Vector3.Dot(csm.transform.forward, ledgeDif) < 0.9f)
        {
            isFixingPosition = true;
            desiredRotation = Quaternion.LookRotation(ledgeDif);
        }
        timePassed = 0;
    }

    public override void OnStateUpdate(CharacterAgentSM csm)
    {
        base.OnStateUpdate(csm);
        if (isFixingPosition)
        {
            if(timePassed > 1)
            {
                isFixingPosition = false;
                return;
            }
            // The Slerp factor grows by 3 per second, so with 0.02 s steps it passes 1 after 17
            // updates, about a third of a second.
            csm.transform.rotation = Quaternion.Slerp(csm.transform.rotation, desiredRotation, timePassed);
            timePassed += Time.deltaTime * 3;
        }
    }
}
