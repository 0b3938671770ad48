using UnityEngine;

public class DiscoProjectorMove : MonoBehaviour {
	
	public float rotationX;
	public float rotationY;
	public float rotationZ;
	
	// Use this for initialization
	void Start () {
		
	}

	// Update is called once per frame
	void Update () {
		// Rotation is applied every frame in local space, not scaled by Time.deltaTime, so turn
		// speed depends on frame rate.
		gameObject.transform.Rotate(new Vector3(rotationX, rotationY, rotationZ));
	}
}
