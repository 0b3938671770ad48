/*
 * Runs a generic state machine for an owner. Each update tests the active state's transitions in
 * array order. The first one that fires changes state, calling exit on the old state and enter on
 * the new one. If none fires, the active state's update runs. Call OnStateMachineEnter once before
 * the first update.
 */
using UnityEngine;

public class FSM<T> {

    protected T smOwner;
	protected FSMState<T> defaultState;
	protected FSMState<T> activeState;
	protected FSMState<T> previousState;

	public FSM (T owner, FSMState<T> initialState) {
		smOwner = owner;
		defaultState = initialState;
		activeState = initialState;
		previousState = null;		
	}	

    public virtual void OnStateMachineEnter () {
        activeState.OnStateEnter(smOwner);
    }

	public virtual void OnStateMachineUpdate () {
		FSMTransition<T> triggeredTransition = null;
		// Array order sets priority, and the break leaves later conditions untested, so their
		// trigger flags stay set.
		foreach(FSMTransition<T> transition in activeState.Transitions) {
			if(transition.IsTriggered()) {
				triggeredTransition = transition;
				break;
			}
		}
		
		if(triggeredTransition != null) {			
			ChangeState(triggeredTransition.targetState);
		}
		else {
			// On a frame that changes state, the new state gets only OnStateEnter, not
			// OnStateUpdate.
			activeState.OnStateUpdate(smOwner);
		}		
	}
	
	public virtual void OnStateMachineExit () {
		activeState.OnStateExit(smOwner);
	}

	public virtual void ChangeState (FSMState<T> newState) {
		//save previous state
		previousState = activeState;
		
		//for custom user convenience, not to write an unnececery state that only changes it for purpose of calling enter/exit methods
		if(activeState != null) {
			// The check lets a machine built with a null initial state still enter its first
			// state.
			activeState.OnStateExit(smOwner);
		}

		activeState = newState;
		activeState.OnStateEnter(smOwner);
	}
		
	public override string ToString () {
		return string.Format("[FSM:{0}] = [ActiveState:{1}]", base.ToString(), activeState.ToString());
	}
}
