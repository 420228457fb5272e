namespace ValbeTia.SlotMachine.Sound
{
    /// <summary>A room that plays its own win line sound and tells its length.</summary>
    public interface ICustomAudio
    {
        void WinLineSfx(out float audioClipLength);
    }
}
