namespace ValbeTia.SlotMachine.Game
{
    /// <summary>
    /// Pages of Room 4300's help (HelpManagerV3.Show(page)). Nothing shows the page numbers;
    /// JACKPOT, the only page the room opens by name, is numbered 0 (the first page).
    /// </summary>
    public enum HelpMenuType
    {
        JACKPOT = 0
    }
}
