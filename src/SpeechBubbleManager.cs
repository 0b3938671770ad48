using UnityEngine;

/// <summary>
/// Holds one bubble per type, set in the scene, and shows it over a target.
/// </summary>
public class SpeechBubbleManager : SingletonMonoBehaviour<SpeechBubbleManager>
{
	public enum SPEECH_BUBBLE_TYPE
	{
		Default,
		Info
	}

	public SpeechBubble defaultBubble;
	public SpeechBubble infoBubble;

	/// <summary>
	/// Shows the bubble at its own offset over the target; it hides after its delay.
	/// </summary>
	public void ShowBubble(Transform target, string msg, SPEECH_BUBBLE_TYPE type)
	{
		SpeechBubble bubble = GetBubble(type);
		bubble.SetTarget(target, true);
		bubble.Show(msg);
	}

	/// <summary>
	/// Shows the bubble at offset from the target; it hides after its delay only when autoHide is true.
	/// </summary>
	public void ShowBubbleOffset(Transform target, Vector3 offset, string msg, bool autoHide, SPEECH_BUBBLE_TYPE type)
	{
		SpeechBubble bubble = GetBubble(type);
		bubble.SetTarget(target, autoHide);
		bubble.Show(msg, offset);
	}

	SpeechBubble GetBubble(SPEECH_BUBBLE_TYPE type)
	{
		return type == SPEECH_BUBBLE_TYPE.Info ? infoBubble : defaultBubble;
	}
}
