namespace ValbeTia.SlotMachine.Sound
{
    /// <summary>A room that hands out its ICustomAudioV2.</summary>
    public interface ISupportCustomAudioV2
    {
        ICustomAudioV2 GetCustomAudioV2();
    }
}
