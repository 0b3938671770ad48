/*
 * Each frame, scrolls two textures on the shared material, with the layer texture moving faster
 * than the main one.
 */
using UnityEngine;

public class UVScroller : MonoBehaviour {

	public Vector2 speed;
	private Vector2 mainTexOffset;
	private Vector2 layerTexOffset;
	
	void Start () {
		if(GetComponent<Renderer>() == null) {
			enabled = false;
			return;
		}
	}
	
	void Update () {
		Vector2 offset = speed * Time.deltaTime;
		mainTexOffset += offset;
		GetComponent<Renderer>().sharedMaterial.SetTextureOffset("_MainTex", mainTexOffset);
		// The layer moves at 1.5 times the speed; with speed (0.1, 0), main moves 0.1 per second
		// and layer 0.15.
		layerTexOffset += offset + offset*0.5f;
		GetComponent<Renderer>().sharedMaterial.SetTextureOffset("_LayerTex", layerTexOffset);
	}
}
