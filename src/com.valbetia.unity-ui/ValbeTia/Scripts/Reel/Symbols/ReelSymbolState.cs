namespace ValbeTia.SlotMachine.UnityUI.Reel
{
    /// <summary>The states a reel symbol passes through, from spinning to its win presentation.</summary>
    public enum ReelSymbolState
    {
        Idle,
        Dormant,
        Activate,
        OnReveal,
        RevealOnCrucialReel,
        Highlight,
        Destroyed,
        Spining,
        Generated,
        StartSpin,
        ExitSpin,
        WinIdle,
        PreColossal,
        WinLineOn,
        WinLineOff,
        PrePresent,
        HitOn
    }
}
