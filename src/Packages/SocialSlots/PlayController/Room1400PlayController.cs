/*
 * Play controller for one room that times the win count-up in three steps and, on cancel, fades
 * the win BGM and tells a scene safari object to cancel its coin music.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine.Controller
{
    public class Room1400PlayController : PlayControllerManagerV2
    {
        SlotRoom1400Safari safari;
        protected override void Start()
        {
            base.Start();
            // Looked up once, after base start-up. CancelCoinTween dereferences it, so the scene
            // needs a SlotRoom1400Safari by then.
            safari = FindObjectOfType<SlotRoom1400Safari>();
        }

        public override float CoinLoopTime()
        {
            // Returns 3 seconds up to 5000, 4 up to 10000, and 5 for any other value.
            if (spinManager.slotdata.totalWin > 0 && spinManager.slotdata.totalWin <= 5000)
                return 3;
            else if (spinManager.slotdata.totalWin > 5000 && spinManager.slotdata.totalWin <= 10000)
                return 4;
            else
                return 5;
        }

        protected override void CancelCoinTween(long amount)
        {     
            base.CancelCoinTween(amount);
            WinBgmGameAudioManager.BgmFadeInOutWith(audioManager,false);
            safari.CancelCoinBgm();

        }
    }
}
