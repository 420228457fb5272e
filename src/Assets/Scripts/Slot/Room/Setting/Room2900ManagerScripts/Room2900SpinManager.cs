using System.Collections;
using SimpleJSON;
using UnityEngine;
using ValbeTia.SlotMachine.Controller;

namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// The spin manager of Room2900: the respins the server grants (NextRespin), the room's jackpot event, and the
    /// total win of a spin and its respins counted up on the room's own total win text.
    /// </summary>
    public class Room2900SpinManager : ReelSpinManagerV2
    {
        /// <summary>
        /// Raised only when someone subscribes. The handler gets the jackpot type, the amount and a
        /// callback that resumes the win-line flow once the jackpot presentation ends.
        /// </summary>
        public static event JackpotTriggerAction OnTriggerJackpotEventRoom2900;

        public EasyFontTextMesh totalWinTxt;

        private int nextRespin;
        private int totalWinLeanTweenId = -1;
        private long currentTotalWin;
        private long newTotalWin;

        public override void ProcessServerSpinData(string rawJsonData)
        {
            // Checked before nextRespin is overwritten. If the previous spin granted no respin,
            // this is a fresh spin and the totals restart at 0. During respins they keep adding
            // up.
            if (nextRespin == 0)
                currentTotalWin = newTotalWin = 0;
            // Stored so the next call can tell whether this spin continues into a respin.
            nextRespin = JSON.Parse(rawJsonData)["NextRespin"].AsInt;
            base.ProcessServerSpinData(rawJsonData);
        }

        protected override IEnumerator ResultPresentation(SpinManager.Type spinType)
        {
            // A jackpot takes over the whole result presentation. It needs a subscriber, a jackpot
            // type other than NONE and a positive amount. The normal presentation is skipped, and
            // the subscriber continues the flow through OnFinishPlayWinLineAnimation.
            if (OnTriggerJackpotEventRoom2900 != null && jackpotType != (int)JACKPOT_TYPE.NONE && slotdata.jackpotAmount > 0)
            {
                SpecialEventChecking(spinType);
                SlotMachineEvent.DoJackpotEvent(true);
                DoJackpotTriggerEvent();
                yield break;
            }
            yield return StartCoroutine(base.ResultPresentation(spinType));
        }

        protected override void DoJackpotTriggerEvent()
        {
            // Raising the event with no subscriber throws. ResultPresentation checks for one
            // before calling this.
            OnTriggerJackpotEventRoom2900(jackpotType, slotdata.jackpotAmount, OnFinishPlayWinLineAnimation);
        }

        /// <summary>Counts the total win up by this spin's win over the coin loop time.</summary>
        public void UpdateTotalWin(float loopTime)
        {
            // The totals advance even without a text, so StopUpdateTotalWin still has the right
            // number. Example: previous total 300 and win 200 count from 300 to 500.
            currentTotalWin = newTotalWin;
            newTotalWin = currentTotalWin + slotdata.totalWin;
            if (totalWinTxt == null)
                return;
            // The modifier runs from 0 to 1 over loopTime. Halfway through the example above it
            // shows 400. The format groups thousands, as in 1,234,567, and shows 0 for zero.
            totalWinLeanTweenId = LeanTween.value(gameObject, 0f, 1f, loopTime).setOnUpdate((float modifier) =>
            {
                totalWinTxt.Text = (currentTotalWin + (long)((newTotalWin - currentTotalWin) * modifier)).ToString("###,###,###,##0");
            }).id;
        }

        /// <summary>Stops the count and shows the total.</summary>
        public void StopUpdateTotalWin()
        {
            // Cancelling the tween keeps a late update from overwriting the final value.
            LeanTween.cancel(totalWinLeanTweenId);
            if (totalWinTxt != null)
                totalWinTxt.Text = newTotalWin.ToString("###,###,###,##0");
        }

        public int GetNextRespin()
        {
            return nextRespin;
        }
    }
}
