/*
 * Each frame, orbits the camera's position about the world origin, around its own up axis, while
 * it looks at lookAtDst, which starts at the origin. After StartEndTransition, it also drifts
 * forward and eases its look point toward transitionTarget, alongside EndLevelCameraTransition's
 * own transition.
 */
using UnityEngine;

[RequireComponent(typeof(EndLevelCameraTransition))]
public class LoginSceneCamera : MonoBehaviour
{
    public float orbitSpeed = -2f;
    public Transform transitionTarget;
    private EndLevelCameraTransition endTransition;
    
    private Vector3 lookAtDst = Vector3.zero;

    private bool inTransition = false;

    void Start()
    {
        endTransition = GetComponent<EndLevelCameraTransition>();
    }

    void Update()
    {
        Vector3 position = transform.position;

        if (inTransition)
        {
            position = Vector3.Slerp(position, position + transform.forward * 10f, 2.0f * Time.deltaTime);
            lookAtDst = Vector3.Lerp(lookAtDst, transitionTarget.position, Time.deltaTime);
        }

        // orbitSpeed is degrees per second, so the default -2 turns 2 degrees each second in the
        // negative direction.
        float horizontalAngle = orbitSpeed * Time.deltaTime;
        position = Quaternion.AngleAxis(horizontalAngle, transform.up) * position;

        transform.position = position;
        transform.rotation = Quaternion.LookRotation(lookAtDst - transform.position);
    }

    public void StartEndTransition()
    {
        inTransition = true;
        endTransition.StartTransition();
    }
}
