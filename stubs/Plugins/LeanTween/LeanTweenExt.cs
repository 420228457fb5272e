// Stand-in for LeanTween's Transform and GameObject extension methods (LeanTweenExt), written from what the scripts call.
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

    public static LTDescr LeanMoveLocalY(this GameObject gameObject, float to, float time) => LeanTween.moveLocalY(gameObject, to, time);

    public static LTDescr LeanScale(this GameObject gameObject, Vector3 to, float time) => LeanTween.scale(gameObject, to, time);
}
