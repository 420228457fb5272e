namespace ValbeTia.SlotMachine
{
    /// <summary>The features that SlotMachineEvent.DoShowEnterFeaturePopUp announces, by the game mode they enter (GameConstants.GameMode).</summary>
    public static class FeatureType
    {
        public const int FreeSpin = GameConstants.GameMode.FREE_SPIN;
        public const int FeatureFreeSpin = GameConstants.GameMode.FREE_SPIN;
    }
}
