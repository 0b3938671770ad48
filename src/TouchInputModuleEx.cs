using System.Collections.Generic;
using UnityEngine.EventSystems;

/// <summary>
/// The touch input module that also hands each pointer down and up, and each click on an object
/// that took the press, to its observers, in the order they were added.
/// </summary>
public class TouchInputModuleEx : TouchInputModule
{
	private List<IPointerEventObserver> observers = new List<IPointerEventObserver>();

	public void AddObserver(IPointerEventObserver observer)
	{
		observers.Add(observer);
	}

	public override void ProcessPointerDown(PointerEventData eventData)
	{
		base.ProcessPointerDown(eventData);
		for(int i = 0; i < observers.Count; i++)
			observers[i].OnPointerDownObserved(eventData);
	}

	public override void ProcessPointerUp(PointerEventData eventData)
	{
		base.ProcessPointerUp(eventData);
		for(int i = 0; i < observers.Count; i++)
			observers[i].OnPointerUpObserved(eventData);
	}

	public override void ProcessPointerClick(PointerEventData eventData)
	{
		base.ProcessPointerClick(eventData);
		if(eventData.pointerPress == null)
			return;
		for(int i = 0; i < observers.Count; i++)
			observers[i].OnPointerClickObserved(eventData);
	}
}
