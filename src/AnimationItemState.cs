/*
 * Shows or hides a set of GameObjects as an animator state plays, either on entry and exit or at
 * chosen normalized times within the state, using the items that ActiveDeactive assigns.
 */
using UnityEngine;

public class AnimationItemState : StateMachineBehaviour {
	
	public string name;
	
	public bool activateOnStart = true;
	
	[Range(0.0f, 1.0f)]
	public float activateStartTime;

	public bool deactivateOnExit = true;

	[Range(0.0f, 1.0f)]
	public float deactivateExitTime;

	public GameObject[] items;

	/// <summary>
	/// Tracks the last value written by Active, so OnStateUpdate switches items only on a change
	/// instead of every frame.
	/// </summary>
	private bool active = false;
	
	public override void OnStateEnter( Animator animator, AnimatorStateInfo stateInfo, int layerIndex ) {
	
		if( activateOnStart ) {

			Active( true );
		}
	}

	public override void OnStateExit( Animator animator, AnimatorStateInfo stateInfo, int layerIndex ) {
	
		if( deactivateOnExit ) {

			Active( false );
		}
	}
	
	public override void OnStateUpdate( Animator animator, AnimatorStateInfo stateInfo, int layerIndex ) {

		// With activateOnStart off, items appear once normalizedTime reaches activateStartTime,
		// e.g. 0.5 shows them halfway through the first pass of the clip.
		if( !activateOnStart && !active && stateInfo.normalizedTime >= activateStartTime ) {

			Active( true );
		}

		// A deactivateExitTime of 0 leaves hiding to the exit; otherwise this also hides items
		// shown at entry once the normalized time passes it.
		if( active && deactivateExitTime > 0f && stateInfo.normalizedTime > deactivateExitTime ) {

			Active( false );
		}
	}

	/// <summary>
	/// Needs items to have been assigned, since a null array would throw when the state is entered.
	/// </summary>
	private void Active( bool active ) {

		for( int i = 0; i < items.Length; i++ ) {

			items[ i ].SetActive( active );
		}

		this.active = active;
	}
}
