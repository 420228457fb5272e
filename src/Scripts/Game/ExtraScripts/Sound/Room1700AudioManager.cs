/*
 * On big wins, FadeOutBigWinSfx tweens the asBigWin volume from 1 to 0 over 2 seconds, then stops
 * the source and restores the volume. PlayBGMContinued cancels that tween and resets the source
 * straight away.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.Sound
{
    public class Room1700AudioManager : GameAudioManager
    {
        public override void PlayBGMContinued()
        {
            base.PlayBGMContinued();
            LeanTween.cancel(fadeOutBigWinSfxTween);
            asBigWin.Stop();
            asBigWin.volume = 1;
        }

        public override void FadeOutBigWinSfx()
        {
            fadeOutBigWinSfxTween =LeanTween.value(gameObject, 1f, 0f, 2f).setOnUpdate((float val) =>
            {
                asBigWin.volume = val;
            }).setOnComplete(() =>
            {
                asBigWin.Stop();
                asBigWin.volume = 1;
            }).id;
        }
    }
}
