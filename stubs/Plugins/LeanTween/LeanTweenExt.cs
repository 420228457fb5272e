// Stand-in for LeanTween's Transform extension methods (LeanTweenExt), written from what the scripts call.
using UnityEngine;

public static class LeanTweenExt
{
    /// <summary>Sets the local z position at once.</summary>
    public static void LeanSetLocalPosZ(this Transform transform, float z)
    {
        Vector3 position = transform.localPosition;
        position.z = z;
        transform.localPosition = position;
    }
}
