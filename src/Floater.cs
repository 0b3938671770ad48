/*
 * Moves an object back and forth along a direction from its start position with an easing curve,
 * after a fixed or random delay.
 */
using UnityEngine;
using UnityEngine.UI;

public class Floater : MonoBehaviour
{
	public EASE_TYPE easeType;

	public float displacement = 1.0f;
	public float duration = 2.0f;
	public bool randomDelay;

	public float delay;

	public Vector2 delayInterval = new Vector2(0.0f, 1.0f);

	public Vector3 direction = Vector3.up;

	float time = 0.0f;
	float delayTime = 0.0f;

	Vector3 startPosition;

	short dir = 1;

	EASE_TYPE currentType;

	void Start ()
	{
		startPosition = transform.position;
		currentType = easeType;

		if(randomDelay)
		{
			delay = Random.Range(delayInterval.x, delayInterval.y);
		}
	}

    void Update ()
    {
		if(delayTime < delay)
		{
			delayTime += Time.deltaTime;
			return;
		}

		// time climbs to duration and then runs back down to zero, so with duration 2 one full
		// cycle takes about four seconds.
		if(time >= duration)
		{
			dir = -1;
		}
		else if(time <= 0)
		{
			dir = 1;
			currentType = easeType;
		}

		transform.position = Easing.ApplyEasing(currentType, startPosition, direction * displacement, time, duration);

		time += dir * Time.deltaTime;
    }

}
