/*
 * Maps crucial slot events to tournament player actions. A free-spin trigger becomes FreeSpin, and
 * a big win is graded into Big, Mega, Super or Ultra by the controller's win ratio; the result
 * goes to the tournament handler only when tournaments are enabled. The grading thresholds start
 * at built-in defaults and are replaced in Awake from whichever big-win pop-out component is found
 * in the scene. It also records the total bet at login and at each spin start.
 */
using UnityEngine;
using UnityEngine.Events;
using ValbeTia.SlotMachine.UnityUI.PopOut;
using WelroRio;

namespace ValbeTia.SlotMachine.UnityUI.Tournament
{
    public class TournamentLeaderboardEventTrigger : MonoBehaviour
    {
        /// <summary>
        /// Defaults kept when no big-win pop-out component is found; they are checked from the
        /// highest down.
        /// </summary>
        private float megaWinRatio = 25f;
        private float superWinRatio = 40000f;
        private float ultraWinRatio = 60000f;

        private SlotMachineController smc;
        private long lastTotalBet;

        private void Awake()
        {
            smc = FindObjectOfType<SlotMachineController>();
            CaptureMegaWinRatio();
        }

        public void Setup()
        {

        }

        public void OnReceiveLogin()
        {
            lastTotalBet = smc.SlotDataHandler.TotalBet;
        }

        public void OnReceiveSpinStarted()
        {
            if (smc.SlotDataHandler.TotalBet != lastTotalBet)
            {
                lastTotalBet = smc.SlotDataHandler.TotalBet;
            }
        }

        public void OnCrucialEventTriggered(object[] parameters)
        {
            TournamentPlayerActionType tpat = TournamentPlayerActionType.NoChanged;
            // parameters[0] must be a boxed CrucialEventType; any other event type leaves the
            // action NoChanged, and nothing is sent.
            CrucialEventConditionChecker.CrucialEventType eventType = (CrucialEventConditionChecker.CrucialEventType) parameters[0];
            switch (eventType)
            {
                case CrucialEventConditionChecker.CrucialEventType.FreeSpin:
                    tpat = TournamentPlayerActionType.FreeSpin;
                    break;

                case CrucialEventConditionChecker.CrucialEventType.BigWin:
                    // Highest tier first: with the defaults, a ratio of 30 gives MegaWin, 50000
                    // gives SuperWin and 10 gives BigWin.
                    if (smc.SlotDataHandler.WinRatio >= ultraWinRatio)
                    {
                        tpat = TournamentPlayerActionType.UltraWin;
                    }
                    else if (smc.SlotDataHandler.WinRatio >= superWinRatio)
                    {
                        tpat = TournamentPlayerActionType.SuperWin;
                    }
                    else if (smc.SlotDataHandler.WinRatio >= megaWinRatio)
                    {
                        tpat = TournamentPlayerActionType.MegaWin;
                    }
                    else
                    {
                        tpat = TournamentPlayerActionType.BigWin;
                    }
                    break;
            }

            if (tpat != TournamentPlayerActionType.NoChanged && smc.GetTournamentHandler.TournamentEnabled)
            {
                smc.GetTournamentHandler.SetPlayerAction(tpat);
            }
        }

        private void CaptureMegaWinRatio()
        {
            bool captured = false;
            // The progressive panel supplies only the mega threshold and leaves super and ultra at
            // their defaults. The dragon-bone variant is tried only when no progressive panel
            // exists, and it supplies all three.
            ProgressiveBigWinPopOutPanel progressive = FindObjectOfType<ProgressiveBigWinPopOutPanel>();
            if (progressive != null)
            {
                captured = true;
                megaWinRatio = progressive.GetWinTriggerRatio(BigWinType.MegaWin);
            }

            if (!captured)
            {
                ParallelBigWinDragonBone pbwdb = FindObjectOfType<ParallelBigWinDragonBone>();
                if (pbwdb != null)
                {
                    captured = true;
                    megaWinRatio = pbwdb.GetWinTriggerRatio(BigWinType.MegaWin);
                    superWinRatio = pbwdb.GetWinTriggerRatio(BigWinType.SuperWin);
                    ultraWinRatio = pbwdb.GetWinTriggerRatio(BigWinType.UltraWin);
                }
            }
        }
    }
}
