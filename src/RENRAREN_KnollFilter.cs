/*
 * Each frame, this component's transform moves toward a target transform. Small position and
 * rotation changes are damped, and changes at or beyond the configured thresholds are followed in
 * full.
 */
using System;
using UnityEngine;

public class RENRAREN_KnollFilter : MonoBehaviour
{
    public UnityEngine.Transform transformToFilter;
    public UnityEngine.Rigidbody rigidbodyToFilter;
    public bool filterPosition = true;
    public bool filterRotation = true;
    [Range(0, 10)] public float maxMillimeters = 1.0f;
    [Range(0, 10)] public float maxDegrees = 0.5f;
    public UnityEngine.Transform KnollFilter(UnityEngine.Transform newTransform, UnityEngine.Transform oldTransform, float mass, Vector3 inertialTensor)
    {
        // Transform is a reference type, so writes through fromTo move oldTransform itself.
        UnityEngine.Transform fromTo = oldTransform;
        if (this.filterPosition && this.maxMillimeters > 0.0f)
        {
            // The distance in metres is scaled to millimetres, and Lerp clamps the result to 0..1.
            // For example, a 0.5 mm step with a 1 mm limit gives 0.5^1.25 ≈ 0.42, so the transform
            // moves 42% of the way.
            float lerpAmount = Mathf.Pow(((oldTransform.position - newTransform.position).magnitude * 1000.0f) / this.maxMillimeters, 1.25f);
            fromTo.position = UnityEngine.Vector3.Lerp(oldTransform.position, newTransform.position, lerpAmount);
        }
        else
        {
            fromTo.position = newTransform.position;
        }
        if (this.filterRotation && this.maxDegrees > 0.0f)
        {
            // Slerp clamps the same way. For example, 0.25° with a 0.5° limit gives 0.5^1.8 ≈
            // 0.29.
            float lerpAmount = Mathf.Pow(Quaternion.Angle(oldTransform.rotation, newTransform.rotation) / this.maxDegrees, 1.8f);
            fromTo.rotation = UnityEngine.Quaternion.Slerp(oldTransform.rotation, newTransform.rotation, lerpAmount);
        }
        else
        {
            fromTo.rotation = newTransform.rotation;
        }
        return fromTo;
    }

    void Update()
    {
        // This needs both transformToFilter and rigidbodyToFilter to be assigned.
        UnityEngine.Transform filtered = this.KnollFilter(this.transformToFilter, this.transform, this.rigidbodyToFilter.mass,
            this.rigidbodyToFilter.inertiaTensor);
        this.transform.position = filtered.position;
        this.transform.rotation = filtered.rotation;
    }
}
