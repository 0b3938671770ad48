/*
 * Caches the Renderer for GlobalWind. Without one, it warns and disables itself.
 */
using UnityEngine;

public class FoliageObject : MonoBehaviour {
	
	private Renderer renderer;
	public bool isBending = true; 

	void Awake () {
		//cache renderer
		renderer = GetComponent<Renderer>();
		
		if (renderer == null) {
			Debug.LogWarning("GameObject marked as FOLIAGE does not have a mesh renderer component attached!"); 
			enabled = false;
			return;
		}		
	}

	public Renderer GetRenderer () {
		// Returns null when Awake found no renderer, and GlobalWind skips such objects.
		return renderer;
	}
	
}
