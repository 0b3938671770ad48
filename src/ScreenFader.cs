/*
 * When loadSceneAtStart is set, it starts the logo animation and loads sceneToLoad in the
 * background, holding back activation. Update then waits on load progress and GameLogo's flags
 * before finishing the animation and allowing the switch.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ScreenFader : MonoBehaviour {

	public Image fadeScreen;
	
	public AudioSource logoAudioSource;
	
	public Animator gameLogoAnimator;
	public GameLogo gameLogo;
	
	public bool startWithSound;

	public bool loadSceneAtStart = false;
	
	public string sceneToLoad = null;

	public float fadeOutSpeed = 1.5f;

	public float fadeInSpeed = 1.5f;

	private AsyncOperation asyncLoad;

	// Use this for initialization
	void Start () {
	
		if( loadSceneAtStart && sceneToLoad != null ) {

			gameLogo.SetWithSound( startWithSound );

			StartLogoAnimation();

			StartCoroutine( "LoadScene" );
		}
	}

	private void StartLogoAnimation() {

		gameLogoAnimator.SetTrigger( "start_loading" );
	}

	private void FinishLogoAnimation() {

		gameLogoAnimator.SetTrigger( "finish_loading" );
	}

	IEnumerator LoadScene() {
		
		asyncLoad = Application.LoadLevelAsync( sceneToLoad );

		if( asyncLoad != null ) {

			// While activation is held back, progress stops at 0.9, which is why Update tests for
			// 0.9 rather than 1.
			asyncLoad.allowSceneActivation = false;
		}

		yield return asyncLoad;
	}

	void Update() {

		if( asyncLoad != null ) {

			// Clearing startedLoadingLoop makes the finish trigger fire only once.
			if( asyncLoad.progress >= 0.9f && gameLogo.startedLoadingLoop ) {

				FinishLogoAnimation();
				gameLogo.startedLoadingLoop = false;
			}

			if( gameLogo.finishedLoadingAnimation ) {

				// The new scene becomes active only after the logo reports that its finishing
				// animation is done.
				asyncLoad.allowSceneActivation = true;
			}
		}
	}
}
