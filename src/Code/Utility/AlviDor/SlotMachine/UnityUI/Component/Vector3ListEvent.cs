namespace ValbeTia.SlotMachine.UnityUI
{
    using UnityEngine.Events;

    // Passes a list of points via UnityEvent on Inspector.
    [System.Serializable]
    public class Vector3ListEvent : UnityEvent<System.Collections.Generic.List<UnityEngine.Vector3>>
    {
    }
}
