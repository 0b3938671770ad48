/*
 * Spawns a copy of a prefab under a parent given through SetTargetParent when an animator state is
 * entered, and keeps the copy hidden at first. While the state's normalized time is inside the
 * activation window the copy is shown, and past the deactivation time it is hidden again. The copy
 * is destroyed when the state exits. SetTargetParent must be called before the state is entered,
 * or nothing is spawned.
 */
using UnityEngine;

public class AnimationInstantiate : StateMachineBehaviour
{
    public GameObject objectToIntantiate;
    public Vector3 localOffset = Vector3.zero;
    public Vector3 localRotation = Vector3.zero;
    public float normalizedActivationTime = 0f;
    public float normalizedDeactivationTime = 1f;

    private Transform parent = null;
    private GameObject instantiatedObject = null;


    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        float activationTime = normalizedActivationTime;
        // Puts the two times in order, so 0.8 and 0.3 become an activation of 0.3 and a
        // deactivation of 0.8.
        normalizedActivationTime = Mathf.Min(activationTime, normalizedDeactivationTime);
        normalizedDeactivationTime = Mathf.Max(activationTime, normalizedDeactivationTime);

        // An existing instance blocks a second spawn if the state is entered again while the copy
        // is still alive.
        if (objectToIntantiate == null || parent == null || instantiatedObject != null)
            return;

        instantiatedObject = Instantiate(objectToIntantiate);
        // Passing false keeps the offset and rotation below relative to the parent rather than to
        // the world.
        instantiatedObject.transform.SetParent(parent, false);
        instantiatedObject.transform.localPosition = localOffset;
        instantiatedObject.transform.localRotation = Quaternion.Euler(localRotation);
        instantiatedObject.SetActive(false);
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // The integer part of normalizedTime counts loops, so in a looping state with deactivation
        // 1 the copy is hidden after the first loop and stays hidden until the state is entered
        // again.
        if (stateInfo.normalizedTime >= normalizedActivationTime &&
            stateInfo.normalizedTime < normalizedDeactivationTime &&
            instantiatedObject != null && !instantiatedObject.activeSelf)
        {
            instantiatedObject.SetActive(true);
        }
        else if (stateInfo.normalizedTime >= normalizedDeactivationTime &&
            instantiatedObject != null && instantiatedObject.activeSelf)
        {
            instantiatedObject.SetActive(false);
        }

    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (instantiatedObject != null)
        {
            Destroy(instantiatedObject);
        }
    }

    public void SetTargetParent(Transform p)
    {
        parent = p;
    }
}
