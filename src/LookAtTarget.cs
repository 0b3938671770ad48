using UnityEngine;

public class LookAtTarget : MonoBehaviour {

    public Transform target;

    void Start()
    {
        // Static objects may be batched and not move, so this must be non-static to rotate.
        gameObject.isStatic = false;
    }
	// Update is called once per frame
	void Update () {
        transform.LookAt(target, transform.up);
	}
}
