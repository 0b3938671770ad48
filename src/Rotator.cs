/*
 * Spins the object about an axis at speed degrees per second.
 */
using UnityEngine;

public class Rotator : MonoBehaviour
{
	public float speed = 30.0f;
	public Vector3 rotationAxis = Vector3.up;

	void Update()
	{
		transform.Rotate(rotationAxis * speed * Time.deltaTime);
	}
}
