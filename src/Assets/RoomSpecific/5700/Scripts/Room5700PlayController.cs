namespace ValbeTia.SlotMachine.Controller
{
    /// <summary>The play bar of room 5700: its win shows the wins of a spin and of its respins together, until the next spin.</summary>
    public class Room5700PlayController : PlayControllerManagerV5
    {
        private long accumulateAmount;

        public override void UpdateTotalWinTxt(long totalWin)
        {
            accumulateAmount += totalWin;
            base.UpdateTotalWinTxt(accumulateAmount);
        }

        public void ResetAccumulateAmount()
        {
            accumulateAmount = 0;
        }
    }
}
