/*
 * Gives one slot room its own win-line and bonus-spin sounds, and a slide animation for symbols
 * during bonus spins. While enabled it listens to SpinManager.OnBonusSpin, and the handler slides
 * the given symbol in or out. Both sound methods play a clip and return its length in seconds, so
 * a caller can time what follows.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
    public class SlotRoom206StarBurst : SlotMachineDragon, ICustomAudio
    {
        public AudioClip bonusSpinSfx;
        public AudioClip lineSfx, lineWin2Sfx, lineWin3Sfx;

        private void OnEnable()
        {
            // Paired with the removal in OnDisable, so disabling and enabling again leaves one
            // subscription, not two.
            SpinManager.OnBonusSpin += BonusSpinAnimationHandler;
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            SpinManager.OnBonusSpin -= BonusSpinAnimationHandler;
        }

        private void BonusSpinAnimationHandler(GameObject obj, bool isAppearing)
        {
            /**
             * Animate the trigger symbol heading to the target bonus spin symbol position...
             */
            if (isAppearing)
                LeanTween.moveLocalY(obj, 0, 0.15f).setEase(LeanTweenType.easeOutBack);
            else
                LeanTween.moveLocalY(obj, -2, 0.15f).setOnComplete(() =>
                {
                    // Once it has slid down to local y -2, the symbol is parked at y 2.5 (x and z
                    // become 0) and hidden. A later appearing tween then moves it from 2.5 to 0,
                    // unless something else moves it first.
                    obj.transform.localPosition = new Vector3(default, 2.5f, default);
                    obj.SetActive(false);
                });
        }

        public override float PlayBonusSpinSfx()
        {
            bonusSpinSfx.PlaySfx();
            return bonusSpinSfx.length;
        }

        public void WinLineSfx(out float audioClipLength)
        {
            // A count of 1 plays lineSfx and 2 plays lineWin2Sfx; any other count, including 0 or
            // 5, falls to lineWin3Sfx.
            if (spinManager.slotdata.winLineCount == 1)
            {
                audioClipLength = lineSfx.length;
                SoundManager.PlaySFX(lineSfx, false);
            }
            else if (spinManager.slotdata.winLineCount == 2)
            {
                audioClipLength = lineWin2Sfx.length;
                SoundManager.PlaySFX(lineWin2Sfx, false);
            }
            else
            {
                audioClipLength = lineWin3Sfx.length;
                SoundManager.PlaySFX(lineWin3Sfx, false);
            }

        }
    }
}
