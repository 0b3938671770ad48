/*
 * Plays the object's animation and waits for it to finish, plus a set delay. It then fades the
 * screen to a colour over a full-screen overlay if asked, and finally asks the scene transition
 * manager to load the next level.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class EndLevelCameraTransition : MonoBehaviour 
{
	public Scenes.Scene nextLevel;

	Animation anim;

	public bool fadeScreen = true;
	public float fadeDuration = 1.0f;
	public Color fadeColor = Color.white;

	public float waitTimeAfterEnd = 2.0f;

	void Start () 
	{
		anim = GetComponent<Animation>();
	}

	public void StartTransition()
	{
		if(anim != null)
		{
			anim.Play();
		}

		StartCoroutine(ChangeLevelDelayed());
	}

	IEnumerator ChangeLevelDelayed()
	{
		while(anim != null && anim.isPlaying)
		{
			yield return null;
		}

		float timePassed = 0;
		while(timePassed < waitTimeAfterEnd)
		{
			timePassed += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}

		if(fadeScreen)
		{
			GameObject go = new GameObject("ScreenFader");
			Image img = go.AddComponent<Image>();
			img.rectTransform.anchorMin = Vector2.zero;
			img.rectTransform.anchorMax = Vector2.one;

			Canvas canvas = img.gameObject.AddComponent<Canvas>();
			canvas.renderMode = RenderMode.ScreenSpaceOverlay;
			// Sorting order 1 draws the fader above overlay canvases left at the default order 0.
			canvas.sortingOrder = 1;
			
			float lerpTime = 0;
			Color col = fadeColor;
			col.a = 0.0f;
			// The loop runs until lerpTime passes 1.2, and Color.Lerp clamps at 1, so the colour
			// stays fully opaque for the last part; with fadeDuration 1 the loop lasts about 1.2
			// seconds.
			while(lerpTime <= 1.2f)
			{
				img.color = Color.Lerp(col, fadeColor, lerpTime);
				lerpTime += Time.deltaTime/fadeDuration;

				yield return null;
			}
		}	

		SceneTransitionManager.Instance.ChangeScene(nextLevel);
	}


}
