namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// The line manager of Room3500 (and Room3600, which shares it): the framework's win lines; the spin managers
    /// clear its lines (ClearLine) before they stop the symbols' animations.
    /// </summary>
    public class Room3500LineManager : LineManagerV3
    {
    }
}
