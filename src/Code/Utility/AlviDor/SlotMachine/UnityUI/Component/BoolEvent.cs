namespace ValbeTia.SlotMachine.UnityUI
{
    using UnityEngine.Events;

    // Passes a bool via UnityEvent on Inspector.
    [System.Serializable]
    public class BoolEvent : UnityEvent<bool>
    {
    }
}
