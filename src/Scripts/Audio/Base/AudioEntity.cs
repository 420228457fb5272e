namespace ValbeTia.SlotMachine.UnityUI.Audio
{
    /// <summary>The channels a slot machine's sounds play on; each has its own volume.</summary>
    public enum AudioEntity
    {
        Undefined,
        BGM,
        Spin_BGM,
        Ambience,
        MainEvent,
        MainEvent_Music,
        MainEvent_Music_Strong,
        BackgroundEvent,
        ReelEvent,
        ReelBackgroundEvent,
        SymbolHit,
        SymbolPresent,
        VoiceOver,
        UIInteraction
    }
}
