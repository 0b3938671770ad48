/*
 * Records two loading-progress flags set through public methods. PlayLogoSound plays its sound
 * once until SetWithSound(true) is called again.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class GameLogo : MonoBehaviour {

	public bool startedLoadingLoop = false;
	public bool finishedLoadingAnimation = false;

	private bool withsound = true;

	public void SetWithSound (bool ws) {
		withsound = ws;
	}

	public void PlayLogoSound () {
		if(!withsound) {return;}
		// Cleared so repeated calls stay silent.
		withsound = false;
			
		GetComponent<AudioSource>().Play();
		// The delay is counted in samples at 44.1 kHz, so 44100 is one second.
		GetComponent<AudioSource>().Play(44100); //animations starts approx 1 second after cracking first drop
	}

	public void StartedLoadingLoop () {
		startedLoadingLoop = true;
	}

	public void FinishedLoadingAnimation () {
		finishedLoadingAnimation = true;
	}
}
