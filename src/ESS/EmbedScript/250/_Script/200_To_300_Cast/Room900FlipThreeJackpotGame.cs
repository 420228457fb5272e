namespace ValbeTia.SlotMachine.Game
{
    /// <summary>The jackpot game of Room900: the ice-block game of Room400 as it stands.</summary>
    public class Room900FlipThreeJackpotGame : Room400FlipThreeJackpotGame
    {
    }
}
