/*
 * Exposes the world position and radius that SAOManager packs for its shader.
 */
using UnityEngine;

public class SAOShadowCaster : MonoBehaviour {
    public float radius = 0.2f;

	public Vector3 Position {
		get { return transform.position; }
		set { transform.position = value; } 
	}
}
