using UnityEngine.EventSystems;

/// <summary>
/// Told of every pointer event that TouchInputModuleEx processes.
/// </summary>
public interface IPointerEventObserver
{
	void OnPointerDownObserved(PointerEventData eventData);
	void OnPointerUpObserved(PointerEventData eventData);
	void OnPointerClickObserved(PointerEventData eventData);
}
