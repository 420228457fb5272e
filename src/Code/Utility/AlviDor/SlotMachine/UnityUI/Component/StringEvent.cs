namespace ValbeTia.SlotMachine.UnityUI
{
    using UnityEngine.Events;

    // Passes a string via UnityEvent on Inspector.
    [System.Serializable]
    public class StringEvent : UnityEvent<string>
    {
    }
}
