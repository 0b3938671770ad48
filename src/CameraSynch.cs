using UnityEngine;

/// <summary>
/// Copies this camera's field of view to the listed cameras once, at Start.
/// </summary>
public class CameraSynch: MonoBehaviour {
	
	// Subordinate cameras to control
	public Camera[] cameras;
	
	// Control camera
	private Camera cam;
	
	void Start() {
		
		// Only logs; a null array will still throw in SynchCameras below.
		if( cameras == null )
			Debug.Log( "[CameraSynch]: Cameras not added!" );
		
		// Store this camera as the control camera
		cam = GetComponent<Camera>();
		
		// Sync the subordinate cameras with the control camera
		SynchCameras();
	}
	
	void SynchCameras() {
		
		// For each subordinate camera, set the properties to be same as the control camera
		foreach( Camera c in cameras ) {
			
			c.fieldOfView = cam.fieldOfView;
		}
	}
	
	void Update() {
	}
}
