/*
 * Pairs a target state with a condition. Copy shares both references, while DeepCopy copies the
 * state and the condition.
 */
using UnityEngine;

public class FSMTransition<T> {
    public FSMState<T> targetState;
    public FSMCondition condition;
		
    public FSMTransition (FSMState<T> state, FSMCondition cond) {
        targetState = state;
        condition = cond;		
    }
    
    public bool IsTriggered () {
        // For a trigger condition, testing also clears its flag.
        return condition.Test();
    }
		
    public FSMTransition<T> Copy () {
        return new FSMTransition<T>(this.targetState, this.condition);
    }

    public FSMTransition<T> DeepCopy () {
        return new FSMTransition<T>(this.targetState.DeepCopy(), this.condition.DeepCopy());
    }
}
