using UnityEngine;

/// <summary>
/// Swaps in a per-object transparent material while the camera is within maxCameraDistance, fading
/// alpha by distance.
/// </summary>
public class FadingObstacle : MonoBehaviour {

	public Material transparentMaterial;
	
	[Range(0.0f, 5.0f)]
	public float minCameraDistance = 0.5f;
	
	[Range(0.0f, 5.0f)]
	public float maxCameraDistance = 2.5f;
	
	private Vector3 lastCameraPosition;
	
	private float lastDistance;
	
	private Material transparentM;
	private Material sharedM;

	// Use this for initialization
	void Start () {

		transparentM = null;

		sharedM = GetComponent<Renderer>().sharedMaterial;

		// Stays disabled until ObstacleFader reports the camera is near.
		enabled = false;
	}
	
	// Update fading obstacles
	public bool UpdateFadingObstacle( Vector3 cameraPosition ) {
	
		// The last camera position
		lastCameraPosition = cameraPosition;
		
		// The last distance between the center of the bounds and the camera's position
		lastDistance = Vector3.Distance( GetComponent<Renderer>().bounds.center, lastCameraPosition );
		
		// If the object is not in the range of the transparency effects, update has no meaning
		if( lastDistance > maxCameraDistance ) {

			// False tells ObstacleFader to stop tracking this object.
			return false;
		}
		
		// Change to copy of the material so the transparency is only on the object (not the asset)
		if( transparentM == null ) {
			
			transparentM = new Material( transparentMaterial );
		}
		
		// Enable the object script (FixedUpdate function)
		enabled = true;

		return true;
	}
	
	/// <summary>
	/// The last distance reported decides the state: beyond max restores the shared material, below
	/// min is fully transparent, between them alpha scales.
	/// </summary>
	void FixedUpdate () {
	
		// If the distance from the object to the camera is bigger than the acceptable range, end the fading effect
		if( lastDistance > maxCameraDistance ) {

			// Restore original material
			GetComponent<Renderer>().sharedMaterial = sharedM;
			
			// DestroyImmediate is needed because the copy was created at runtime and would
			// otherwise leak.
			DestroyImmediate( transparentM );
			transparentM = null;

			// Disable the object script(FixedUpdate function)
			enabled = false;
		
		// If the distance from the object to the camera is smaller than the acceptable range, the object has the fading effect
		} else if( lastDistance < minCameraDistance ) {
			
			// Set to transparent material
			GetComponent<Renderer>().sharedMaterial = transparentM;
			
			// Set the transparency to Zero alpha
			transparentM.SetFloat( "_AlphaPower", 0f );
			
		// If the distance from the object to the camera is in the acceptable range
		} else if( lastDistance < maxCameraDistance && lastDistance > minCameraDistance ) {
			
			// Use transparent material
			GetComponent<Renderer>().sharedMaterial = transparentM;
			
			// Set the alpha based on how far/near the object is from the camera
			float distanceFromMin = lastDistance - minCameraDistance;
			float fadeRange = maxCameraDistance - minCameraDistance;
			float alpha = 0f;
			
			if( fadeRange == 0f ) {
				
				return;
			}
			
			// Ratio grows from 0 at min to 1 at max, e.g. min 0.5, max 2.5, distance 1.5 gives
			// 1 / 2 = 0.5.
			alpha = distanceFromMin / fadeRange;

			transparentM.SetFloat( "_AlphaPower", alpha );
		}
	}
}
