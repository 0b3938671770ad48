using System;
using UnityEngine;

/// <summary>
/// Third-person follow camera: orbits the player's head point by rot, switching between manual
/// orbit and an auto-follow mode, and zooms in when layerMask geometry sits behind it.
/// </summary>
public class CameraMovement : MonoBehaviour {

	public Transform player;
	
	public float cameraDistance;

	public bool isForceZoom = false;

	public float cameraDistanceMin = 2f;
	public float cameraDistanceMax = 3f;

	public float cameraRotXMin = 5f;
	public float cameraRotXMax = 45f;

	public float startCameraHeight = 1.5f;

	private InputManager inputManager;
	private Vector3 rot;
	
	public bool isFreeCamera = false;

	public bool locked = false;

	// TRANSITIONS
	private bool isTransitioningToFixedCamera = false;
	private bool isTransitioningToForcedZoom = false;

	private float fixedCameraTransition = 0.0f;
	private float forcedZoomCameraTransition = 0.0f;

	// Obstacles and the layer where the obstacles are located
	public LayerMask layerMask;

	private float posYOffset = 1f;
	private Vector3 newPosition;
	private Quaternion newRotation;
	private Quaternion targetRotation;

	private Vector3 playerHeadPosition;

	void Start() {

		inputManager = InputManager.Instance;
		  
		SetIsFreeCamera();
	}

	void Update() {

		// Any camera axis input here switches to manual orbit before LateUpdate runs this frame.
		float mx = inputManager.GetAxis( "horizontalCam" );
		float my = inputManager.GetAxis( "verticalCam" );

		if( mx != 0.0f || my != 0.0f ) {

			isFreeCamera = true;
		}
	}
	  
	void LateUpdate() {

		if( player == null ) {
		
			return;
		}

		float mx = inputManager.GetAxis( "horizontalCam" );
		float my = inputManager.GetAxis( "verticalCam" );
		
		// Holding the right mouse button also counts as manual orbit.
		if( Input.mousePresent && Input.GetMouseButton( 1 )) {
			
			isFreeCamera = true;
		}

		// The orbit pivot sits posYOffset above the player's origin, not at the feet.
		playerHeadPosition = player.transform.position + new Vector3( 0.0f, posYOffset, 0.0f );

		// Clamp cameraDistance to the user determined values
		cameraDistance = Mathf.Clamp( cameraDistance, cameraDistanceMin, cameraDistanceMax );
		
		if( isFreeCamera ) {
			
			// Input.GetAxis functions == manual cameraMovement Control
			rot.y += mx * 2.0f * Time.deltaTime * 60.0f;
			rot.x -= my * 2.0f * Time.deltaTime * 60.0f;
		} else {

			float axisY = inputManager.GetAxis( "vertical" );

			if( Input.GetKey( KeyCode.DownArrow )) {

				axisY = -1.0f;
			}

			if( Input.GetKey( KeyCode.UpArrow )) {

				axisY = 1.0f;
			}

			// Vertical move input also nudges the zoom; the clamp at the top of the next frame
			// keeps it within the min and max.
			cameraDistance += axisY * 0.01f * Time.deltaTime * 60.0f;

			Vector3 dif = playerHeadPosition - this.transform.position;
			dif.y = 0f;
			
			// Yaw is taken from where the camera already sits relative to the head, so in follow
			// mode the camera trails the player instead of rotating with them.
			rot.y = Mathf.Atan2( dif.x, dif.z ) * 180.0f / Mathf.PI;
			
			if( !isForceZoom ) {

				// Slowly adjust rot.x to the default value (27f) while there is movement or camera input
				if( inputManager.GetAxis( "horizontal" ) != 0f || inputManager.GetAxis( "vertical" ) != 0f
					|| inputManager.GetAxis( "horizontalCam" ) != 0f || inputManager.GetAxis( "verticalCam" ) != 0f )
				
					rot.x += ( 27.0f - rot.x ) * 0.1f;
			}
		}
		
		rot.x = Mathf.Clamp( rot.x, cameraRotXMin, cameraRotXMax );

		newRotation = Quaternion.Euler( rot.x, rot.y, rot.z );
		
		// Places the camera cameraDistance behind the pivot along the new rotation's back axis.
		newPosition = newRotation * new Vector3( 0.0f, 0.0f, -cameraDistance ) + playerHeadPosition;
		
		transform.position = newPosition;
		transform.rotation = newRotation;

		// The fixed-camera transition that SetIsFreeCamera restarts blends in over 2 seconds.
		if( isTransitioningToFixedCamera ) {
			fixedCameraTransition = Mathf.Min( fixedCameraTransition + Time.deltaTime * 0.5f, 1.0f );
			isTransitioningToFixedCamera = fixedCameraTransition < 1.0f;
			SetTransitionToFixed( fixedCameraTransition );
		}

		RaycastHit hit;

		// Only obstacles within 2 units behind the head trigger the forced zoom, and only on
		// layers in layerMask.
		if( Physics.Raycast( playerHeadPosition, -( playerHeadPosition - transform.position ), out hit, 2f, layerMask )) {

			isForceZoom = true;

			// The hit distance overrides the user zoom for this frame; the next frame's clamp to
			// cameraDistanceMin and Max can undo it.
			cameraDistance = Mathf.Clamp( hit.distance, 1f, 5f );

		} else {

			isForceZoom = false;

			forcedZoomCameraTransition = 0.0f;
		}

		if( isForceZoom ) {

			// Reaches full blend after 2 seconds of continuous obstruction; resets to 0 as soon as
			// the ray is clear.
			forcedZoomCameraTransition += Time.deltaTime * 0.5f;

			if( forcedZoomCameraTransition >= 1.0f ) {

				forcedZoomCameraTransition = 1.0f;
			}

			SetTransitionToForcedZoom( forcedZoomCameraTransition );
		}

		// Detect manual camera control
		if( my == 0f && mx == 0f ) {

			isFreeCamera = false;
		} else {

			isFreeCamera = true;
		}
	}

	/// <summary>
	/// Tilts the camera 10 degrees further down while zoomed in by an obstacle, blended by
	/// transition in 0 to 1.
	/// </summary>
	private void SetTransitionToForcedZoom( float transition ) {

		targetRotation = Quaternion.Euler(( rot.x ) + 10f, rot.y, 0.0f );

		newRotation = Quaternion.Slerp( newRotation, targetRotation, transition );

		// Only the yaw is written back: keeping the tilt in rot.x would add 10 more every frame.
		rot.y = newRotation.eulerAngles.y;

		newPosition = newRotation * new Vector3( 0.0f, 0.0f, -cameraDistance ) + playerHeadPosition;

		transform.position = newPosition;
		transform.rotation = newRotation;
	}

	private void SetTransitionToFixed( float transition ) {

		cameraDistance = 2.5f;

		targetRotation = Quaternion.Euler( 27.0f, player.transform.rotation.eulerAngles.y, 0.0f );

		newRotation = Quaternion.Slerp( newRotation, targetRotation, transition );

		rot = newRotation.eulerAngles;

		newPosition = newRotation * new Vector3( 0.0f, 0.0f, -cameraDistance ) + playerHeadPosition;

		transform.position = newPosition;
		transform.rotation = newRotation;
	}
	  
	/// <summary>
	/// Despite the name, this turns manual orbit off and restarts the fixed-camera transition.
	/// </summary>
	public void SetIsFreeCamera() {

		isTransitioningToFixedCamera = true;

		fixedCameraTransition = 0.0f;

		isFreeCamera = false;
	}
	
	/// <summary>
	/// Assigns the player even when locked; locked only skips snapping the camera into place.
	/// </summary>
	public void SetPlayer( Transform t ) {

		player = t;

		if( locked )
			return;

		playerHeadPosition = player.transform.position + new Vector3( 0.0f, posYOffset, 0.0f );

		// Clamp cameraDistance to the user determined values
		cameraDistance = Mathf.Clamp( cameraDistance, cameraDistanceMin, cameraDistanceMax );

		// Puts the camera in front of the player facing back toward the head.
		transform.position = player.transform.forward * cameraDistance + playerHeadPosition;

		transform.LookAt( playerHeadPosition );
	}

	[Serializable]
	public class CameraMovementPoint {	
		// The time of the camera movement point in the anim (1 point = 1 frame)
		public int time;
		// The degree that the camera should be set to at that point
		// Camera degree 0 should be facing forward
		// Positive degree on Y moves cam right
		public float degree;
	}
}
