using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// An object the player can interact with by clicking it, or by holding the pointer down on it
/// for holdTime seconds.
/// </summary>
public class InteractibleObject : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	public float holdTime = 1.0f;

	private PointerEventData heldEvent;
	private float downTime;

	/// <summary>
	/// A busy object ignores interaction.
	/// </summary>
	public bool IsBusy { get; protected set; }

	public virtual void OnInteract(GameObject interactor)
	{
	}

	/// <summary>
	/// Called once per press, when the pointer has stayed down on the object for holdTime.
	/// </summary>
	protected virtual void OnHoldInteract(PointerEventData eventData)
	{
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		heldEvent = eventData;
		downTime = Time.time;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		heldEvent = null;
	}

	protected virtual void Update()
	{
		if(heldEvent != null && Time.time - downTime >= holdTime)
		{
			PointerEventData eventData = heldEvent;
			heldEvent = null;
			OnHoldInteract(eventData);
		}
	}
}
