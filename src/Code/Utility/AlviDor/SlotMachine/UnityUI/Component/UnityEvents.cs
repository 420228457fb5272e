/*
 * Declares concrete, non-generic UnityEvent subclasses carrying int, long, float and int[]
 * arguments. Unity's serializer needs such a [Serializable] concrete type for a field to appear in
 * the inspector.
 */
namespace ValbeTia.SlotMachine.UnityUI
{
    using UnityEngine.Events;

    // Code for passing parameter via UnityEvent on Inspector
    [System.Serializable]
    public class IntEvent : UnityEvent<int>
    {
    }
    [System.Serializable]
    public class LongEvent : UnityEvent<long>
    {
    }
    [System.Serializable]
    public class FloatEvent : UnityEvent<float>
    {
    }
    [System.Serializable]
    public class IntArrayEvent : UnityEvent<int[]>
    {
    }
}
