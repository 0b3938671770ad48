/*
 * Keeps a projector swinging. Each frame it lerps from a stored start rotation toward a target.
 * Once the timer reaches 1, it picks a random new target and starts again from where it stands.
 */
using UnityEngine;

public class DiscoRotateProjectors : MonoBehaviour {
	
	public float speed;
	public Quaternion toRotation;
	public Quaternion currentRotation;
	public float timer;
	private int randomAngle;
	private float numb;
	
	void Start () {

		numb = 0f;
		int rndInt = Random.Range (0, 269);
		toRotation = Quaternion.Euler(-15, 150, -180);
		currentRotation = gameObject.transform.rotation;
		
	}
	
	// Update is called once per frame
	void Update () {
		// speed is swings per second. For example, 0.5 gives a 2-second swing.
		timer += Time.deltaTime * speed;
		this.transform.rotation = Quaternion.Lerp (currentRotation, toRotation, timer);
		
		if (timer >= 1) {
			NewRotation();
		}
	}
	
	void NewRotation() {
		
		timer = 0;		
		currentRotation = gameObject.transform.rotation;
		randomAngle = Random.Range (90, 269);
		toRotation = Quaternion.Euler(-15f, randomAngle, randomAngle);
	}
}
