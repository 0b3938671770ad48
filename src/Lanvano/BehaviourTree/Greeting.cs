/*
 * Makes the owner greet its current target once. If the target is within range and no greeting
 * happened in the last 10 seconds, it shows a random line in a speech bubble and plays a random
 * clip. Every tick that finds a target clears it, so each SetTarget call gives exactly one
 * attempt.
 */
using UnityEngine;

namespace Lanvano.BehaviourTree
{
	public class Greeting : Node
	{
		private AudioSource aSrc;
		private AudioClip[] aClips;
		private Transform transform;
		private Transform target;
		private float timeLastGreeting;
		private string[] greetings = {"Hello!", "Hi There!", "Nice clothes!", 
			"I like your style!",
			"How are you doing?",
			"What's new?",
			"Waz up?",
			"Where is the restaurant?",
			"Woo hoo!", 
			"Party at Mirela's place tonight!"
		};
		/// <summary>
		/// This limit is squared, so targets up to 10 units away can be greeted.
		/// </summary>
		private float minTargetDistanceSqr = 100;
		
		public Greeting(Transform owner)
		{
			transform = owner;
		}
		
		public void SetTarget(Transform target)
		{
			this.target = target;
		}
		
		public void SetAudio(AudioSource src, AudioClip[] clips)
		{
			aSrc = src;
			aClips = clips;
		}
		
		protected override BEHAVE_STATE Update (Blackboard blackboard)
		{
			if(target == null)
			{
				return BEHAVE_STATE.FAILURE;
			}
			else if(Time.time - timeLastGreeting < 10f)
			{
				// Within 10 seconds of the last greeting, the target is dropped rather than kept
				// for later. Since timeLastGreeting starts at 0, this also covers the first 10
				// seconds of play.
				target = null;
				return BEHAVE_STATE.FAILURE;
			}
			else if((transform.position - target.position).sqrMagnitude > minTargetDistanceSqr)
			{
				target = null;
				return BEHAVE_STATE.FAILURE;
			}
			
			SingletonMonoBehaviour<SpeechBubbleManager>.Instance.ShowBubble
				(transform, greetings[Random.Range(0,greetings.Length)], 
				SpeechBubbleManager.SPEECH_BUBBLE_TYPE.Default);
			PlayAudio();
			timeLastGreeting = Time.time;
			target = null;
			return BEHAVE_STATE.SUCCESS;
		}
		
		private void PlayAudio()
		{
			// Audio is skipped when there is no source or no clips. Nothing new starts while the
			// source is already playing, so this method does not layer clips.
			if(aSrc == null || aSrc.isPlaying || aClips == null || aClips.Length == 0)
				return;
			aSrc.PlayOneShot(aClips[Random.Range(0,aClips.Length)]);
		}
	}
}
