/*
 * Holds a state's ordered transitions and empty enter, update and exit hooks for subclasses to
 * override. AddTransition and RemoveTransition build a new array rather than editing the old one.
 * An array already fetched through Transitions, as in FSM's foreach, is left unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

public class FSMState<T> {
    protected FSMTransition<T>[] transitions;

    public FSMState () {
        transitions = new FSMTransition<T>[0];
    }
    public FSMState (FSMTransition<T>[] trans) {
        transitions = trans;
    }
	
	public FSMTransition<T>[] Transitions {
		get {return transitions;}
	}

    public void SetTransitions (FSMTransition<T>[] trans) {
        transitions = trans;
    }

    public void AddTransition (FSMTransition<T> trans) {
        int length = transitions.Length;
        // Growing by one copies every element, so adding n transitions copies about n²/2
        // references in total.
        FSMTransition<T>[] tmp = new FSMTransition<T>[length + 1];

        for (int i = 0; i < length; i++) {
            tmp[i] = transitions[i];
        }

        tmp[length] = trans;
        transitions = tmp;
    }

    public void RemoveTransition (FSMTransition<T> trans) {
        List<FSMTransition<T>> tmp = new List<FSMTransition<T>>(transitions);
        
        // List.Remove drops only the first match, compared by reference here, and the array is
        // rebuilt only if a match was found.
        if (tmp.Remove(trans)) {
            transitions = tmp.ToArray();
        }
    }

    public virtual void OnStateEnter (T owner) {}
    public virtual void OnStateUpdate (T owner) {}
    public virtual void OnStateExit (T owner) {}

	public virtual FSMState<T> DeepCopy () {
		FSMTransition<T>[] newTransitions = new FSMTransition<T>[this.transitions.Length];
		for (int i = 0; i < this.transitions.Length; i++) {
			// Each transition's DeepCopy also deep-copies its target state, so the copy recurses
			// through target states.
			newTransitions[i] = this.transitions[i].DeepCopy();
		}

		// The copy is a plain FSMState<T>, so a subclass's hooks are lost unless that subclass
		// overrides DeepCopy.
		return new FSMState<T>(newTransitions);
	}
}
