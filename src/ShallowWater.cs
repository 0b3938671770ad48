/*
 * At start, switches the shared material to its depth-map-off variant, which affects every
 * renderer using that material.
 */
using UnityEngine;

public class ShallowWater : MonoBehaviour {

	void Start () {
		GetComponent<Renderer>().sharedMaterial.EnableKeyword("DEPTHMAP_OFF");
		GetComponent<Renderer>().sharedMaterial.DisableKeyword("DEPTHMAP_ON");
	}
}
