namespace ValbeTia.SlotMachine
{
    /// <summary>The free spin bar of room 5700: its spin win shows the wins of a free spin and of its respins together.</summary>
    public class Room5700FreeSpinController : FreeSpinControllerV4
    {
        private long accumulateAmount;

        protected override void UpdateCoinWin()
        {
            long previousAmount = accumulateAmount;
            accumulateAmount += spinManager.slotdata.totalWin;
            long amount = accumulateAmount;
            base.UpdateCoinWin();
            LeanTween.cancel(coinWinTween);
            coinWinTween = LeanTween.value(textFreeSpinWin, 0f, 1f, CoinLoopTime()).setOnUpdate((float modifier) =>
            {
                textFreeSpinWin.GetComponent<EasyFontTextMesh>().Text = (previousAmount + (long)(modifier * (amount - previousAmount))).ToString("###,###,###,##0");
            }).id;
        }

        public void ResetAccumulateAmount()
        {
            accumulateAmount = 0;
        }
    }
}
