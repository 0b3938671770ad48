/*
 * Blends the material's _WindSpeed between random targets, picking a new target every two seconds
 * and easing toward it with a smoothstep.
 */
using UnityEngine;

public class ExperimentalWind : MonoBehaviour {
	public Material windShader;
	public Vector2 windDir;
	
	private float timeSinceLastChange = 0f;
	private Vector2 lastWindSpeed;
	private Vector2 newWindSpeed;
	
	void Start () {
		
	}
	
	void Update () {
		// Halving deltaTime makes each blend last two seconds.
		timeSinceLastChange += Time.deltaTime * 0.5f;
		
		if (timeSinceLastChange > 1) {
			lastWindSpeed = newWindSpeed;
			// Each axis of a new target falls between 0.2 and windDir.
			float x = Random.Range(0.2f, windDir.x);
			float y = Random.Range(0.2f, windDir.y);

			newWindSpeed = new Vector2(x, y);
			// Subtracting keeps the overshoot, so 1.03 becomes 0.03 rather than 0.
			timeSinceLastChange--;	
		}
		
		Vector2 windSpeed = SmoothStep(lastWindSpeed, newWindSpeed, timeSinceLastChange);
        // The blended XY is repeated into ZW.
        windShader.SetVector("_WindSpeed", new Vector4(windSpeed.x, windSpeed.y, windSpeed.x, windSpeed.y));
	}

	static Vector2 SmoothStep (Vector2 from, Vector2 to, float val){
        float x = Mathf.SmoothStep(from.x, to.x, val);
        float y = Mathf.SmoothStep(from.y, to.y, val);
        return new Vector2(x, y);		
	}
}
