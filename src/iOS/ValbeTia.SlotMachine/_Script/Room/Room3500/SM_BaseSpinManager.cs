namespace ValbeTia.SlotMachine
{
    /// <summary>The spin manager base of Room3500's family: the play modes (currentMode), by the game mode numbers (GameConstants.GameMode).</summary>
    public class SM_BaseSpinManager
    {
        public enum GameMode
        {
            Normal = GameConstants.GameMode.NORMAL,
            FreeSpin = GameConstants.GameMode.FREE_SPIN
        }
    }
}
