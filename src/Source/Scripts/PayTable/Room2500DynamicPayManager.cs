/*
 * For the Room2500 pay table, a bet value of 3 shows the bonus game text and any other bet value
 * shows the payout text. After that, the base recalculation updates the symbols.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Model;

namespace ValbeTia.SlotMachine.PayTable
{
    public class Room2500DynamicPayManager : DynamicPayManager
    {
        public GameObject payOutTxt;
        public GameObject bonusGameTxt;

        public override void Recalculate(double totalBet)
        {
            if (spinManager.slotdata.betValue == 3)
            {
                bonusGameTxt.SetActive(true);
                payOutTxt.SetActive(false);
            }
            else
            {
                bonusGameTxt.SetActive(false);
                payOutTxt.SetActive(true);
            }

            base.Recalculate(totalBet);
        }
    }
}
