/*
 * After the base continue handling, starts the jackpot entry animation and completes the entry
 * condition after a fixed delay.
 */
using System.Collections;
using UnityEngine;
using ValbeTia.SlotMachine.Game;

namespace ValbeTia.SlotMachine
{
    public class Room6300HelpManager : HelpManagerV3
    {
        public Room6300JackpotGame room6300JackpotGame;

        protected override void OnClickContinue()
        {
            base.OnClickContinue();
            StartCoroutine(JackpotEnterAnimationSequence());
        }

        IEnumerator JackpotEnterAnimationSequence()
        {
            StartCoroutine(room6300JackpotGame.PlayJackpotEnterCondition());
            // The fixed 4.5-second wait is not tied to PlayJackpotEnterCondition finishing;
            // completion runs after the delay either way.
            yield return new WaitForSeconds(4.5f);
            room6300JackpotGame.CompleteJackpotEnterCondition();
        }
    }
}
