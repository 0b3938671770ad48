/*
 * Saves the eye bones' local pose in Awake and restores it when disabled, and then sets every
 * blend shape weight on the head renderer to zero.
 */
using UnityEngine;

public class CharacterEyesFix : MonoBehaviour 
{
    public Transform leftEye;
    public Transform rightEye;
    public SkinnedMeshRenderer headRenderer;

    private Vector3 lEyePos;
    private Quaternion lEyeRot;
    private Vector3 rEyePos;
    private Quaternion rEyeRot;

    void Awake()
    {
        lEyePos = leftEye.localPosition;
        lEyeRot = leftEye.localRotation;

        rEyePos = rightEye.localPosition;
        rEyeRot = rightEye.localRotation;
    }

    void OnDisable()
    {
        leftEye.localPosition = lEyePos;
        leftEye.localRotation = lEyeRot;

        rightEye.localPosition = rEyePos;
        rightEye.localRotation = rEyeRot;

        // The eyes are restored even when there is no head renderer.
        if (headRenderer == null) return;

        for (int i = 0; i < headRenderer.sharedMesh.blendShapeCount; i++)
        {
            headRenderer.SetBlendShapeWeight(i, 0);
        }
    }
}
