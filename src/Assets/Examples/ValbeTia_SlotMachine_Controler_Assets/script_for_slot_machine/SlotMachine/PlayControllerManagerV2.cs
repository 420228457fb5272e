namespace ValbeTia.SlotMachine.Controller
{
    /// <summary>
    /// The play controller under its V2 name, as Room1400PlayController and CustomBigWinRoom1400 take it;
    /// the controller of that name grew into PlayControllerManagerV3.
    /// </summary>
    public class PlayControllerManagerV2 : PlayControllerManagerV3
    {
    }
}
