using UnityEngine;

public class UVScroller : MonoBehaviour {

	public Vector2 speed;
	private Vector2 velocity;
	private Vector2 velocity2;
	
	void Start () {
		if(GetComponent<Renderer>() == null) {
			enabled = false;
			return;
		}
	}
	
	void Update () {
		// Offsets keep growing without wrapping.
		Vector2 offset = speed * Time.deltaTime;
		velocity += offset;
		// Written to the shared material, so every renderer sharing it scrolls too.
		GetComponent<Renderer>().sharedMaterial.SetTextureOffset("_MainTex", velocity);
		// The layer texture scrolls at 1.5 times the main speed.
		velocity2 += offset + offset*0.5f;
		GetComponent<Renderer>().sharedMaterial.SetTextureOffset("_LayerTex", velocity2);
	}
}
