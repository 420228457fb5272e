namespace ValbeTia.SlotMachine
{
    /// <summary>A room's big win content: counts the win up from initialValue to targetValue.</summary>
    public interface ICustomBigWin
    {
        void ShowBigWinContent(long targetValue, long initialValue = 0);
    }
}
