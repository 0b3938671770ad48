/*
 * Hands each animator state's AnimationItemState the GameObjects listed under its name, once at
 * Start, so the states can show and hide them.
 */
using System;
using UnityEngine;

public class ActiveDeactive : MonoBehaviour {

	[Serializable]
	public struct AnimationItems {

		public string name;

		public GameObject[] items;
	}

	public AnimationItems[] animItems;
	
	private Animator animator;
	
	void Start () {

		animator = GetComponent<Animator>();
		
		AnimationItemState[] items = animator.GetBehaviours<AnimationItemState>();

		for( int i = 0; i < items.Length; i++ ) {

			AnimationItemState itemState = items[ i ];

			for( int j = 0; j < animItems.Length; j++ ) {

				// Every entry with a matching name is applied, so with duplicate names the last
				// one wins, and states with no match keep their current items.
				if( string.Compare( itemState.name, animItems[ j ].name ) == 0 ) {

					itemState.items = animItems[ j ].items;
				}
			}
		}
	}
}
