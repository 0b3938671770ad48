/*
 * Turns input axes into a camera-relative move vector each frame and hands it to the agent on each
 * physics step. It also observes pointer clicks from the touch input module and starts an
 * interaction on clicked interactible objects.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(CharacterAgentSM))]
public class CharacterNavigatorEx : MonoBehaviour, IPointerEventObserver
{
	private Vector3 velocity;
    private CharacterAgentSM cAgent;
    
    private InputManager inputManager;
    private Camera cam;

	void Start () 
	{
		inputManager = InputManager.Instance;
		cAgent = GetComponent<CharacterAgentSM>();		
		cam = Camera.main;

        // Clicks are observed only when the current input module is a TouchInputModuleEx.
        TouchInputModuleEx inputm = EventSystem.current.currentInputModule as TouchInputModuleEx;
        if (inputm != null) inputm.AddObserver(this);
	}
	
	// Update is called once per frame
	void Update()
    {
        float inputH = inputManager.GetAxis("horizontal");
		float inputV = inputManager.GetAxis("vertical");

		Vector3 fwrd = cam.transform.forward;
		// Camera forward is flattened so looking down doesn't shrink forward movement.
		fwrd.y = 0;
		fwrd.Normalize();

		velocity = (inputV * fwrd + inputH * cam.transform.right);
		// Halving gives, for full forward input, 0.5, which Move turns into moveInput 5 with a
		// maxSpeed of 10.
		if(Input.GetKey(KeyCode.LeftShift)) velocity = velocity * 0.5f;
	}

	void FixedUpdate()
	{
		// Update stores the vector and the physics step consumes it; jump is always false.
		cAgent.Move(velocity, false);
	}

    public void OnPointerDownObserved(PointerEventData eventData)
    {
        
    }

    public void OnPointerUpObserved(PointerEventData eventData)
    {

    }

    public void OnPointerClickObserved(PointerEventData eventData)
    {
        GameObject clicked = eventData.pointerPress;
        InteractibleObject target = clicked.GetComponent<InteractibleObject>();

        // Objects without an InteractibleObject, or busy ones, are ignored.
        if (target == null)
            return;
        if (target.IsBusy)
            return;

        target.OnInteract(gameObject);
    }

    void OnDestroy()
    {
        
    }
}
