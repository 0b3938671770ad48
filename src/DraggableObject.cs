/*
 * Keeps the object under the pointer on press and drag; both handlers pass the press camera and
 * screen position to MoveObject, which changes only X and Z.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DraggableObject : MonoBehaviour, IDragHandler, IPointerDownHandler {
	void Start () {

	}
	
	void Update () {

	}

	public void OnDrag (PointerEventData eventData) {
		MoveObject(eventData.pressEventCamera, eventData.position);		
	}

	public void OnPointerDown (PointerEventData eventData) {
		MoveObject(eventData.pressEventCamera, eventData.position);	
	}

	void MoveObject (Camera eventCamera, Vector3 pos) {
        // Unprojecting at the camera-to-object distance keeps the point at the object's current
        // depth.
        Vector3 worldPos = eventCamera.ScreenToWorldPoint(new Vector3(pos.x, pos.y, Vector3.Distance(
		                            eventCamera.transform.position, transform.position)));
		// The point's world Y becomes the new Z, and the object's own Y is kept.
		transform.position = new Vector3(worldPos.x, transform.position.y, worldPos.y);
	}
}
