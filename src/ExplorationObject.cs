/*
 * On a hold, shows an info bubble at the touched point and plays the clip keyed by the lowercased
 * name.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ExplorationObject : InteractibleObject {
	public string name = string.Empty;
    public string transcription = string.Empty;
    public string whatToSay = string.Empty;

    protected override void OnHoldInteract (PointerEventData eventData) {
       	// use a non-breaking space ( ) for space characters!
		string message = string.Format("{0}##{1}##({2})", whatToSay, transcription, name);
		// The offset is the hit point relative to this transform, so the bubble sits where the
		// user pressed.
		SingletonMonoBehaviour<SpeechBubbleManager>.Instance.ShowBubbleOffset(transform,
            eventData.pointerPressRaycast.worldPosition - transform.position,
            		message, false, SpeechBubbleManager.SPEECH_BUBBLE_TYPE.Info);


        ExplorationSpeaker.Instance.PlayAudio(name.ToLower());
    }
}
