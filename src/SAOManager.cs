/*
 * Each frame, packs the positions and radii of up to three casters into one matrix and sets it on
 * this renderer's material. It disables itself if no casters are assigned.
 */
using UnityEngine;

public class SAOManager : MonoBehaviour {

    public SAOShadowCaster[] shadowCasters;
	private Vector3 lastPos;
	public float alignmentSpeed = 10.0f;
	
	void Start () {
		if(shadowCasters == null || shadowCasters.Length == 0) {
            enabled = false;
            return;
        }
	}
	
	void Update () {
        SetShadowCasters();
	}
	
	void UpdatePlaneRotation () {
		Vector3 currPos = transform.position;
		
		if(lastPos != currPos) {
			Vector3 dir = currPos - lastPos;
			Quaternion rot = Quaternion.LookRotation(dir);
			
			// Turns toward the movement direction by alignmentSpeed × deltaTime, for example 10 ×
			// 0.016 = 0.16 of the way per frame.
			transform.rotation = Quaternion.Slerp(transform.rotation, rot, (alignmentSpeed * Time.deltaTime));
		}
		
		// Stored after the check, so a still frame leaves the rotation unchanged.
		lastPos = currPos;
	}
	
	void SetShadowCasters () {
		// Starts as all zeros.
		Matrix4x4 shadowCastersMatrix = new Matrix4x4();

        // Up to three casters are packed, one per matrix row; missing ones leave their row zero.
        for (int i = 0; i < 3 && i < shadowCasters.Length; i++) {
            SAOShadowCaster sc = shadowCasters[i];
            shadowCastersMatrix.SetRow(i, GetShadowCasterParams(sc.Position, sc.radius));
        }

		
		// Renderer.material gives this renderer its own material instance.
		GetComponent<Renderer>().material.SetMatrix("_ShadowCasters",shadowCastersMatrix); 
	}
	
	Vector4 GetShadowCasterParams (Vector3 casterPos, float radius) {
		// Each row is laid out as x, y, z, radius.
		return new Vector4(casterPos.x, casterPos.y, casterPos.z, radius);
	}
	
}
