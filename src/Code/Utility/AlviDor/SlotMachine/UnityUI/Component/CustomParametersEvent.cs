namespace ValbeTia.SlotMachine.UnityUI
{
    using UnityEngine.Events;

    // Passes the custom parameters of a pop out via UnityEvent on Inspector.
    [System.Serializable]
    public class CustomParametersEvent : UnityEvent<object[]>
    {
    }
}
