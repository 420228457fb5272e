/*
 * Plays this room's jackpot win popup as a timeline of LeanTween delayed calls tied to this game
 * object. The backdrop fades in first, music and coin particles start at one second, and the
 * amount counts up from two seconds. When the count ends, particles and sound stop. Six seconds
 * later the total win is reported and the popup fades out, running the caller's callback.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Controller;

namespace ValbeTia.SlotMachine
{
    public class JackpotWinningPopUpAnimation_5402 : JackpotWinningPopUpAnimation
    {
        protected override void Awake()
        {
            base.Awake();
        }

        protected override void AnimateWIn(int jackpotType, long totalBonusAmount, System.Action onFinishedAction = null)
        {
            onFinishAnimateAction = onFinishedAction;
            finalJackpotWinAmount = totalBonusAmount;

            // The length of the count-up depends on the jackpot type.
            float displayJackpotAnimationTime = DisplayTime(jackpotType);

            SwitchJackpotSpriteAsset(jackpotType);
            LeanTween.alpha(jackpotFadeBG, 0.5f, 0.5f);
            LeanTween.delayedCall(gameObject, 1, () =>
            {
                audioManager.PlayJackpotWinAnimationBGM();
                backCoinParticle.Play();
                frontCoinParticle.Play();
            });
            LeanTween.delayedCall(gameObject, 2, () =>
            {
                audioManager.PlaySfx(audioManager.clip.coinSfx, null, true);
                jackpotAmountTxt.SetActive(true);
                jackpotWinAmountTween = LeanTween.value(jackpotAmountTxt, 0f, 1f, displayJackpotAnimationTime)
                .setOnUpdate((float modifier) =>
                {
                    // The modifier runs from 0 to 1, so 0.5 on a 1,000,000 jackpot shows
                    // "500,000". Casting to double keeps large long amounts from losing precision,
                    // and the trailing 0 in the format prints zero as "0".
                    jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = ((double)modifier * totalBonusAmount).ToString("###,###,###,##0");
                }
                ).setOnComplete(() =>
                {
                    StopBurstParticle();
                    audioManager.StopAudioSourceSFX();

                    ActiveCollectButton(false);

                    Debug.Log("<color=red>Jackpot Win Animation Room 1200</color>");
                    LeanTween.delayedCall(this.gameObject, 6f, () =>
                    {
                        // With no play controller instance, the win goes through
                        // SlotMachineEvent.DoWinning. Otherwise only the controller's total-win
                        // text is updated.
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
                }
                ).id;
            });
            // This fires six seconds after the animation starts, whatever the count-up length.
            LeanTween.delayedCall(gameObject, 6f, ShowJackpotWinButton);
        }
    }
}
