/*
 * Reveals the shared big-win popup in a single call: panel, counter, particles and coin-splash
 * loop start together, with no staged delays. The counter length and animation depend on the mega
 * check. The count-up's end closes through HideBigWinContent; a skip waits 1.5 s and closes
 * through ImmidiateCloseBigWin.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.CustomBigWin
{
public class Room5401CustomBigWin : CustomBigWinV2 {

    public string BigWinAnimationName = "big_win";

    public override void ShowBigWinContent(long targetValue, long initialValue = 0)
    {

        bigWinFinalValue = targetValue;
        SM_TopUIBarManager.Instance.HideAllPopUp();
        bigWinContent.SetActive(true);
        if(IsMegaWin())
        {
            bigWinContent.GetComponent<Animator>().Play(MegaWinAnimationName);
            PlayMegaWinSound();
        }

        StopParticle();
        BigWinTextAnimation(targetValue, initialValue);
        audioManager.EnvironmentSfx(audioManager.clip.bigMegaCoinSplashSfx,true);
        // Only the collect button is delayed, by coinCounterDelay plus buttonShowDelay from this
        // call.
        LeanTween.delayedCall(gameObject, coinCounterDelay + buttonShowDelay, ShowBigWinButton);
        
    }

    protected override void BigWinTextAnimation(long targetValue, long initialValue)
    {
        backCoinParticle.Play();
        textBigWinAmount.SetActive(true);
        ShowTextBigWinAmount(targetValue, initialValue);
    }

    /// <summary>
    /// A mega win counts for megaWinDuration alone, not added to bigWinDuration. With 12 and 12,
    /// both cases take 12 s.
    /// </summary>
    protected override float ShowTextBigWinAmount(long targetValue, long initialValue = 0)
    {

        float totalDelay;
        if (IsMegaWin())
        {
            totalDelay = megaWinDuration;
            bigWinContent.GetComponent<Animator>().Play(MegaWinAnimationName);
            PlayMegaWinSound();
        }
        else
        {
            totalDelay = bigWinDuration;
            bigWinContent.GetComponent<Animator>().Play(BigWinAnimationName);
            PlayBigWinSound();
        }

        double showingValue = 0;

        _bigwinAmountTween = LeanTween.value(bigWinContent, 0, 1, totalDelay).setOnUpdate(delegate (float modifier)
        {
            // Linear from initialValue to targetValue. Modifier 0.5 on 0 to 800,000 shows 400,000.
            showingValue = (double)(targetValue - initialValue) * modifier + initialValue;
            textBigWinAmount.GetComponent<tk2dTextMesh>().text = showingValue.ToString("###,###,###,##0");

        }).setOnComplete(delegate
        {
            StopParticle();
            ActiveCollectButton(false);
            HideBigWinContent();

        }).id;
        return totalDelay;
    }

    /// <summary>
    /// Skip handler. It cancels the count-up, writes the exact final value, hides the collect
    /// button and stops the particles. No mega animation is started here.
    /// </summary>
    protected override void PressBigWinButton()
    {
        if (audioManager != null && audioManager.clip.popUpBtnClick != null)
        {
            audioManager.UIButtonSfx(audioManager.clip.popUpBtnClick);
        }
        Debug.Log("Big Win Closed");
        LeanTween.cancel(_bigwinAmountTween);
        textBigWinAmount.GetComponent<tk2dTextMesh>().text = bigWinFinalValue.ToString("###,###,###,##0");
        ActiveCollectButton(false);
        StopParticle();

        // The final value stays on screen for 1.5 s before the close path runs.
        LeanTween.delayedCall(gameObject, 1.5f, ImmidiateCloseBigWin);
    }
}
}
