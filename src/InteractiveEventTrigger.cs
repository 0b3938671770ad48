/*
 * Raises the configured event through GlobalEventManager when a collider tagged Player enters this
 * trigger.
 */
using UnityEngine;

public class InteractiveEventTrigger : MonoBehaviour {
    public INTERACTIVE_EVENT interactiveEvent;

    void OnTriggerEnter (Collider collider) {
        if(collider.transform.tag == "Player") {
            GlobalEventManager.Instance.NewInteractiveEvent(interactiveEvent);
        }
    }
}
