namespace ValbeTia.SlotMachine
{
    /// <summary>The status codes of the slot game service's replies ("Status").</summary>
    public enum Code
    {
        SUCCESS = 200,
        SESSION_EXPIRED = 401,
        INSUFFICIENT_COIN = 402
    }
}
