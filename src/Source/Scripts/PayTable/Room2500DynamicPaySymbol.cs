/*
 * Shows a single payout: the multiplier indexed by bet value minus one, scaled by totalBet /
 * betValue. A bet value of 0 leaves the text unchanged, and the count text is never written.
 */
using System.Text;

namespace ValbeTia.SlotMachine.PayTable
{
    public class Room2500DynamicPaySymbol : DynamicPaySymbol
    {
        public override void Calculate(double totalBet)
        {
            var _s = new StringBuilder();
            if (spinManager.slotdata.betValue != 0)
            {
                // For example, a totalBet of 300, a betValue of 3 and multiplier[2] = 10 give 300
                // / 3 * 10 = 1000, which is shown as "1,000".
                double total = totalBet / spinManager.slotdata.betValue * multiplier[spinManager.slotdata.betValue - 1];
                _s.Append(total.ToString("###,###,##0"));
                txtMultiplier.Text = _s.ToString();
            }
        }

        public override void PopulateCount()
        {
        }
    }
}
