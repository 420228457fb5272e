/*
 * Adjusts the base free-spin controller for one slot room: the coin loop lasts a fixed 3.0
 * seconds, and cancelling its tween also stops the room object's coin music.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    public class Room1400FreeSpinController : SM_FreeSpinControllerManagerV3
    {
        SlotRoom1400Safari safari;
        protected override void Start()
        {
            base.Start();
            // CancelCoinLoopTween calls into this reference, so Start must run before any cancel.
            safari = FindObjectOfType<SlotRoom1400Safari>();
        }
        public override float CoinLoopTime()
        {
            return 3.0f;
        }
        public override void CancelCoinLoopTween() {
            base.CancelCoinLoopTween();
            safari.CancelCoinBgm();
            Sound.WinBgmGameAudioManager.BgmFadeInOutWith(audioManager ,false);
        }
    }
}
