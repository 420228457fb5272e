namespace ValbeTia.SlotMachine.UnityUI
{
    using UnityEngine.Events;

    // Passes an array of points via UnityEvent on Inspector.
    [System.Serializable]
    public class Vector3ArrayEvent : UnityEvent<UnityEngine.Vector3[]>
    {
    }
}
