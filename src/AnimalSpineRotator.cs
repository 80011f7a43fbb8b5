/*
 * Sways a list of bones sideways while walking by easing a yaw angle toward ±maxAngle, or back to
 * 0, and adding it to each bone.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimalSpineRotator : MonoBehaviour
{
    public List<GameObject> bones;
    public List<Quaternion> previousRotations;

    [SerializeField]
    [ReadOnly]
    private float currentAngle;

    public float maxAngle = 7;
    public float lerpSpeed = .01f;

    public void UpdateBones(bool isWalking, bool isLeft)
    {
        if (isWalking)
        {
            // Each call closes lerpSpeed of the gap; for example, going from 0 toward 7 at 0.01
            // gives 0.07. Rotate adds to each bone's current rotation.
            currentAngle = Mathf.Lerp(currentAngle, isLeft ? maxAngle : -maxAngle, lerpSpeed);
        } else
        {
            currentAngle = Mathf.Lerp(currentAngle, 0, lerpSpeed);
        }

        foreach (var bone in bones)
        {
            bone.transform.Rotate(Vector3.up, currentAngle, Space.Self);
        }
    }
}
