namespace ValbeTia.SlotMachine.Sound
{
    /// <summary>The win sounds of a room; each returns the time it plays.</summary>
    public interface ICustomAudioV2
    {
        float AllWinSfx();

        float FiveOfAKindSfx();

        float GeneralWinSfx();

        void StopSfx();
    }
}
