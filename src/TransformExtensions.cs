/*
 * True when the target is more than 90 degrees from this transform's forward, that is, behind it.
 */
using UnityEngine;

public static class TransformExtensions
{
    public static bool IsTargetTransformBehind(this Transform instance, Transform targetTransform)
    {
        float dot = Vector3.Dot((targetTransform.position - instance.position).normalized, instance.forward);
        return dot < 0;
    }
}
