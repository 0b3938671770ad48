using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Turns the target about the y axis by the drag's horizontal delta times speed.
/// </summary>
public class OnDragRotate : MonoBehaviour, IDragHandler
{
    public float speed = 0.5f;

    private Transform target;

    public void SetTarget(Transform t)
    {
        target = t;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (target == null) return;

        target.Rotate(0f, eventData.delta.x * speed, 0f, Space.World);
    }
}
