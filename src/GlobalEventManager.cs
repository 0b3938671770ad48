/*
 * The first instance becomes Instance and forwards each event to static subscribers.
 */
using UnityEngine;

public class GlobalEventManager : MonoBehaviour {

    private static GlobalEventManager instance;

	public delegate void GlobalInteractiveEventHandler (INTERACTIVE_EVENT newEvent);
    /// <summary>
    /// The event is static, so subscribers receive events from any instance.
    /// </summary>
    public static event GlobalInteractiveEventHandler GlobalInteractiveEvent;
	
	void Awake () {
        if(instance) { return; }
        instance = this;
    }

    public static GlobalEventManager Instance {
        get {
            return instance;
        }
    }

    public void NewInteractiveEvent (INTERACTIVE_EVENT newEvent) {
        // The delegate is null when there are no subscribers.
        if(GlobalInteractiveEvent != null) {
            GlobalInteractiveEvent(newEvent);
        }
    }
}
