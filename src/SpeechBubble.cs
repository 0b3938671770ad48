using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A text bubble kept over its target at baseOffset while shown; when asked, it hides itself
/// hideDelay seconds after it was shown.
/// </summary>
public class SpeechBubble : MonoBehaviour
{
	public float hideDelay = 3.0f;

	protected Text text;
	[SerializeField]
	protected Vector3 baseOffset;

	Transform target;
	bool autoHide;
	bool shown;
	float hideTime;

	protected virtual void Awake()
	{
		text = GetComponentInChildren<Text>();
	}

	void Start()
	{
		// The bubble starts hidden unless it was shown before its first frame.
		if(!shown)
			gameObject.SetActive(false);
	}

	/// <summary>
	/// The transform to follow, and whether the next Show hides itself after hideDelay.
	/// </summary>
	public void SetTarget(Transform newTarget, bool hideAfterDelay)
	{
		target = newTarget;
		autoHide = hideAfterDelay;
	}

	public virtual void Show(string msg)
	{
		shown = true;
		// Activating first runs Awake on a bubble that has never been active.
		gameObject.SetActive(true);
		text.text = msg;
		hideTime = Time.time + hideDelay;
		FollowTarget();
	}

	public virtual void Show(string msg, Vector3 positionOffset)
	{
		baseOffset = positionOffset;
		Show(msg);
	}

	public void Hide()
	{
		shown = false;
		gameObject.SetActive(false);
	}

	void LateUpdate()
	{
		if(autoHide && Time.time >= hideTime)
		{
			Hide();
			return;
		}
		FollowTarget();
	}

	void FollowTarget()
	{
		if(target)
			transform.position = target.position + baseOffset;
	}
}
