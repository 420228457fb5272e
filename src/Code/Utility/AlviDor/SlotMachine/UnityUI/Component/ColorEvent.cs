namespace ValbeTia.SlotMachine.UnityUI
{
    using UnityEngine.Events;

    // Passes a color via UnityEvent on Inspector.
    [System.Serializable]
    public class ColorEvent : UnityEvent<UnityEngine.Color>
    {
    }
}
