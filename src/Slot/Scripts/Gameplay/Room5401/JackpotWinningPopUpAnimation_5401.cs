/*
 * Plays a jackpot win popup as a timed LeanTween sequence. The background fades at once. At 1 s
 * the jackpot BGM and coin particles start. At 2 s a count-up of the amount begins, lasting a time
 * chosen by jackpot type. When the count-up ends, the effects stop. Six seconds later the win is
 * reported and the popup fades out, passing on the finish callback. The win button is scheduled
 * separately, 6 s after the start.
 */
using System;
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
    public class JackpotWinningPopUpAnimation_5401 : JackpotWinningPopUpAnimation
    {
        protected override void Awake()
        {
            base.Awake();
        }

        protected override void AnimateWIn(int jackpotType, long totalBonusAmount, Action onFinishedAction = null)
        {
            // 1. Set the action when the animation is completed
            onFinishAnimateAction = onFinishedAction;
            finalJackpotWinAmount = totalBonusAmount;

            // The count-up length depends on the jackpot type.
            float displayJackpotAnimationTime = DisplayTime(jackpotType);
            SwitchJackpotSpriteAsset(jackpotType);

            // Fades jackpotFadeBG to half alpha over 0.5 s.
            LeanTween.alpha(jackpotFadeBG, 0.5f, 0.5f);

            LeanTween.delayedCall(gameObject, 1f, () =>
            {   
                audioManager.PlayJackpotWinAnimationBGM();

                backCoinParticle.Play();
                frontCoinParticle.Play();
            });

            LeanTween.delayedCall(gameObject, 2f, () =>
            {
                audioManager.PlaySfx(audioManager.clip.coinSfx, null, true);
                jackpotAmountTxt.SetActive(true);
                // The tween's id is kept in jackpotWinAmountTween.
                jackpotWinAmountTween = LeanTween.value(jackpotAmountTxt, 0, 1, displayJackpotAnimationTime)
                                   .setOnUpdate((float modifier) =>
                                   {
                                       // The modifier goes from 0 to 1, so with 1,000,000 it shows
                                       // "500,000" halfway; the format adds group separators and
                                       // shows "0" at the start.
                                       jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = (modifier * (double)totalBonusAmount).ToString("###,###,###,##0");
                                   })
                                   .setOnComplete(() =>
                                   {
                                       StopBurstParticle();
                                       audioManager.StopAudioSourceSFX();
                                       ActiveCollectButton(false);
                                       Debug.Log("<color=red>Jackpot Win Animation Room 1200</color>");
                                       LeanTween.delayedCall(gameObject, 6f, () =>
                                       {
                                           // Without a play controller instance the win goes
                                           // through SlotMachineEvent.DoWinning; otherwise only
                                           // the total win text is updated.
                                           if (SM_PlayControllerManager.Instance == null)
                                           {
                                               SlotMachineEvent.DoWinning(spinManager.slotdata);
                                           }
                                           else
                                           {
                                               SM_PlayControllerManager.Instance.UpdateTotalWinTxt(spinManager.slotdata.totalWin);
                                           }
                                           FadeOutJackpot(onFinishedAction);
                                       });
                                   })
                                   .id;
            });

            // Timed from the start rather than from the count-up, so with a display time over 4 s
            // the button appears before counting ends.
            LeanTween.delayedCall(gameObject, 6f, ShowJackpotWinButton);
        }
    }
}
