/*
 * Shows the win presentation for one slot room: a multiplier reveal driven by SpinManager's
 * multiplier event, and a big-win screen whose amount counts up over time. OnMultiplier picks
 * either a short simple animation or a full multiplier screen from the value received. On the full
 * screen the total counts from the base win to the multiplied win. If it crosses the big-win
 * threshold, the full screen hands off to ShowBigWinContent and stores the caller's callback.
 * HideBigWinContent runs that callback once the big-win count has finished, and also resets the
 * SpinManager flags and the audio state.
 */
using System.Collections;
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;

public class CustomBigWinRoom304 : MonoBehaviour
{
    /// <summary>
    /// Looked up by name in Start, so any alpha tween on it is only valid once Start has run.
    /// </summary>
    private GameObject fadeBackground;

    [UnityEngine.SerializeField] GameObject bigWinTitleContent;
    [UnityEngine.SerializeField] GameObject bigWinBG;
    [UnityEngine.SerializeField] GameObject sideBurstContent;
    [UnityEngine.SerializeField] GameObject bigWinContent;
    [UnityEngine.SerializeField] GameObject textBigWinAmount;
    [UnityEngine.SerializeField] GameObject coins1;
    [UnityEngine.SerializeField] GameObject coins2;
    [UnityEngine.SerializeField] GameObject multiplierContent;
    [UnityEngine.SerializeField] GameObject multiplierTitle;
    [UnityEngine.SerializeField] GameObject multiplierValue;
    [UnityEngine.SerializeField] GameObject multiplierX;
    [UnityEngine.SerializeField] GameObject multiplierSimpleAnimate;
    [UnityEngine.SerializeField] GameObject multiplierSimpleAnimateValue;
    [UnityEngine.SerializeField] GameObject centerBurstEffect;

    AudioSource audioSrcBigWinSfx;
    public AudioClip multiplierSfx;
    public AudioClip bigwinBGM;

    private SpinManager spinManager;
    /// <summary>
    /// Holds the multiplier caller's callback while the big-win screen takes over.
    /// HideBigWinContent invokes it and clears it.
    /// </summary>
    System.Action finishOnCompleteAction;

    SlotAudioCore currentAudioCore;

    /// <summary>
    /// Lookups are done in Awake so that spinManager is already set when Start calls
    /// DisableBigWinContent, which writes to it.
    /// </summary>
    void Awake()
    {
        currentAudioCore = FindObjectOfType<SlotAudioCore>();
        spinManager = FindObjectOfType<SpinManager>();
    }

    /// <summary>
    /// Puts every piece into its hidden resting state: multiplier sprites scaled to zero, the fade
    /// background transparent, and the big-win and common assets off.
    /// </summary>
    void Start()
    {
        fadeBackground = GameObject.Find("FadeBackground");
        ResetMultiplierAsset();
        DisableMultiplierContent();
        DisableBigWinContent();
        EnableCommonAsset(false);
    }

    /// <summary>
    /// Subscribing to the static event on enable and unsubscribing on disable keeps the static
    /// delegate from calling into a disabled or destroyed component.
    /// </summary>
    void OnEnable()
    {
        SpinManager.OnMultiplierEvent += OnMultiplier;
    }

    void OnDisable()
    {
        SpinManager.OnMultiplierEvent -= OnMultiplier;
    }

    /// <summary>
    /// initialValue lets the count continue from where a multiplier count stopped instead of
    /// starting at zero. inChecking stays true until HideBigWinContent clears it.
    /// </summary>
    public void ShowBigWinContent(float targetValue, float initialValue = 0f)
    {
        bigWinContent.SetActive(true);
        EnableCommonAsset(true);
        multiplierContent.SetActive(false);

        currentAudioCore.RestoreBGMStateAccordingly(true);

        SoundManager.SetVolumeMusic(100);
        SoundManager.Play(bigwinBGM, true);

        spinManager.inChecking = true;
        SM_TopUIBarManager.Instance.HideAllPopUp();
        // The 0.01 s move snaps the content to its on-screen position. The title, background, coin
        // animations and amount count start only in its completion callback, once the content is
        // in place.
        LeanTween.move(bigWinContent, new Vector3(0, 0.1f, -2.5f), 0.01f).setOnComplete(() => {
            bigWinTitleContent.GetComponent<tk2dSpriteAnimator>().Play("BigWinTxtAnimate");
            bigWinBG.GetComponent<tk2dSpriteAnimator>().Play("BigWinBgAnimate");
            sideBurstContent.SetActive(true);
            StartCoroutine(PlayCoinsAnimation());
            ShowTextBigWinAmount(targetValue: targetValue, initialValue: initialValue);
        });
    }

    public void EnableCommonAsset(bool active)
    {
        textBigWinAmount.SetActive(active);
        bigWinBG.SetActive(active);
    }

    public void EnableMultiplierContent(bool active)
    {
        multiplierContent.SetActive(active);
    }

    /// <summary>
    /// Used at start-up to force the big-win state off and to raise the big-win event with false.
    /// </summary>
    void DisableBigWinContent()
    {
        StopBigWinAnimation();

        bigWinContent.SetActive(false);
        spinManager.inBigWin = false;

        SlotMachineEvent.DoBigWinEvent(false);
    }

    void DisableMultiplierContent()
    {
        multiplierContent.SetActive(false);
    }

    /// <summary>
    /// The two coin animators start one second apart so their bursts are staggered.
    /// </summary>
    IEnumerator PlayCoinsAnimation()
    {
        coins1.GetComponent<tk2dSpriteAnimator>().Play("CoinAnimate");
        yield return new WaitForSeconds(1);
        coins2.GetComponent<tk2dSpriteAnimator>().Play("CoinAnimate");
    }

    /// <summary>
    /// "BurstIdle" serves as the resting clip for every animator this screen drives, including the
    /// two coin animators.
    /// </summary>
    void StopBigWinAnimation()
    {
        bigWinTitleContent.GetComponent<tk2dSpriteAnimator>().Play("BurstIdle");
        bigWinBG.GetComponent<tk2dSpriteAnimator>().Play("BurstIdle");
        sideBurstContent.SetActive(false);
        coins1.GetComponent<tk2dSpriteAnimator>().Play("BurstIdle");
        coins2.GetComponent<tk2dSpriteAnimator>().Play("BurstIdle");
    }

    /// <summary>
    /// The value is turned into a sprite name, so only values with a matching sprite display
    /// correctly. After 2 seconds the effect is hidden and onComplete runs.
    /// </summary>
    void ShowSimpleMultiplierAnimation(int multiplierValue, System.Action onComplete)
    {
        string stringMultiplierValue = multiplierValue.ToString();
        multiplierContent.SetActive(true);
        multiplierSimpleAnimate.SetActive(true);
        LeanTween.scale(multiplierSimpleAnimate, new Vector3(1, 1, 1), 0.5f);
        LeanTween.alpha(fadeBackground, 0.5f, 0.5f);
        multiplierSimpleAnimateValue.GetComponent<tk2dSprite>().SetSprite(stringMultiplierValue);

        LeanTween.delayedCall(gameObject, 2, () => {
            HideMultiplierEffect();
            onComplete.Invoke();
        });
    }

    /// <summary>
    /// Values 3 and 4 take the simple animation. Values 5 and up take the full multiplier screen.
    /// Anything below 3 (for example 2) invokes the callback at once with no visual. The debug
    /// setting routes to the simple animation as well.
    /// </summary>
    void OnMultiplier(int multiplierValueFromServer, float totalCoinsWin, System.Action onFinishedAction = null)
    {
        if(spinManager.testDebugValue == SpinManager.DEBUG.MULTIPLIER || (multiplierValueFromServer >= 3 && multiplierValueFromServer < 5))
        {
            ShowSimpleMultiplierAnimation(multiplierValueFromServer, onFinishedAction);
            return;
        }

        if (spinManager.testDebugValue == SpinManager.DEBUG.MULTIPLIER || multiplierValueFromServer >= 5)
        {
            SoundManager.StopSFX();
            SoundManager.PlaySFX(multiplierSfx, false, 0f, float.MaxValue, float.MaxValue, default(Vector3), null, SoundDuckingSetting.DoNotDuck);
            LeanTween.alpha(fadeBackground, 0.5f, 1);
            multiplierContent.SetActive(true);
            multiplierSimpleAnimate.SetActive(false);
            bigWinContent.SetActive(false);
            bigWinBG.SetActive(true);
            SetMultiplierValue(multiplierValueFromServer);

            LeanTween.scale(multiplierTitle, new Vector3(1, 1, 1), 0.5f);
            bigWinBG.GetComponent<tk2dSpriteAnimator>().Play("BigWinBgAnimate");
            centerBurstEffect.GetComponent<tk2dSpriteAnimator>().Play("CenterBurstEffect");
            Debug.Log("totalCoinsWin: " + totalCoinsWin);
            textBigWinAmount.SetActive(true);
            // The format groups thousands and prints at least one digit: 1234567 becomes
            // "1,234,567", and 0 becomes "0".
            textBigWinAmount.GetComponent<EasyFontTextMesh>().Text = totalCoinsWin.ToString("###,###,###,##0");

            PlayMultiplierValueAnimation();

            // The 3 second delay lets the title and value scale-ins play before the amount starts
            // counting up.
            LeanTween.delayedCall(gameObject, 3, () => {
                ShowTextMultiplierWinAmount(totalCoinsWin, totalCoinsWin * multiplierValueFromServer, onFinishedAction);
            });
        }
        else
        {
            onFinishedAction.Invoke();
        }
    }

    void PlayMultiplierValueAnimation()
    {
        LeanTween.scale(multiplierX, new Vector3(1.5f, 0.8f, 1), 0.3f);
        LeanTween.scale(multiplierValue, new Vector3(1, 1, 1), 0.3f);
    }

    void ResetMultiplierAsset()
    {
        // Scaling down to 0.6 first and only then deactivating leaves the simple-multiplier object
        // inactive at a known scale. ShowSimpleMultiplierAnimation scales it back to 1 from there.
        LeanTween.scale(multiplierSimpleAnimate, new Vector3(0.6f, 0.6f, 1), 0.1f).setOnComplete(()=> {
            multiplierSimpleAnimate.SetActive(false);
        });
        LeanTween.scale(multiplierX, new Vector3(0, 0, 1), 0.1f);
        LeanTween.scale(multiplierValue, new Vector3(0, 0, 1), 0.1f);
        LeanTween.scale(multiplierTitle, new Vector3(0, 0, 1), 0.1f);
        centerBurstEffect.GetComponent<tk2dSpriteAnimator>().Play("BurstIdle");

        LeanTween.alpha(fadeBackground, 0, 1);
    }

    /// <summary>
    /// The amount counts from baseValue to finalValue in 1 second. For example, with totalBet 100
    /// and a big-win ratio of 10, the threshold is 1000. A 400 win at x5 counts 400 to 2000, and at
    /// about 1000 it switches to the big-win screen, which counts on from that value to 2000.
    /// </summary>
    void ShowTextMultiplierWinAmount(float baseValue, float finalValue, System.Action onComplete)
    {
        float multiplierEffectTWeenDuration = 1f;

        LeanTween.value(multiplierContent, baseValue, finalValue, multiplierEffectTWeenDuration).setOnUpdate((float val) =>
        {
            // The cast to long truncates the tweened float, so the display shows whole coins only.
            long v = (long)val;
            textBigWinAmount.GetComponent<EasyFontTextMesh>().Text = v.ToString("###,###,###,##0");

            if(val >= spinManager.slotdata.totalBet * spinManager.BigWinRatio())
            {
                // Cancelling the tween stops further updates, so the handoff happens once, and the
                // 2 second completion path below does not also invoke onComplete. The callback is
                // instead parked in finishOnCompleteAction for HideBigWinContent.
                LeanTween.cancel(multiplierContent);
                finishOnCompleteAction = onComplete;
                HideMultiplierEffect();
                ShowBigWinContent(finalValue, val);
            }
        }).setOnComplete(() =>
        {
            LeanTween.delayedCall(gameObject, 2, () => {
                HideMultiplierEffect();
                onComplete.Invoke();
            });
        });
    }

    void HideMultiplierEffect()
    {
        ResetMultiplierAsset();
        multiplierContent.SetActive(false);
        EnableCommonAsset(false);
    }

    /// <summary>
    /// Values outside 2 to 8 fall through to the "Multi_2" sprite.
    /// </summary>
    void SetMultiplierValue(int value)
    {
        switch (value)
        {
            case 2: multiplierValue.transform.GetComponent<tk2dSprite>().SetSprite("Multi_2"); break;
            case 3: multiplierValue.transform.GetComponent<tk2dSprite>().SetSprite("Multi_3"); break;
            case 4: multiplierValue.transform.GetComponent<tk2dSprite>().SetSprite("Multi_4"); break;
            case 5: multiplierValue.transform.GetComponent<tk2dSprite>().SetSprite("Multi_5"); break;
            case 6: multiplierValue.transform.GetComponent<tk2dSprite>().SetSprite("Multi_6"); break;
            case 7: multiplierValue.transform.GetComponent<tk2dSprite>().SetSprite("Multi_7"); break;
            case 8: multiplierValue.transform.GetComponent<tk2dSprite>().SetSprite("Multi_8"); break;
            default: multiplierValue.transform.GetComponent<tk2dSprite>().SetSprite("Multi_2"); break;
        }
    }

    #region old method
    /// <summary>
    /// Count duration grows in steps with the amount to cover. For example, 5000 - 0 = 5000 is
    /// above 1000 and at most 10000, so the count takes 12 seconds. Any difference above ten
    /// million takes 22 seconds.
    /// </summary>
    void ShowTextBigWinAmount(float targetValue, float initialValue = 0f)
    {
        float tweenDurationTemp = targetValue - initialValue;
        float tweenDuration = 10f;
        if (tweenDurationTemp <= 1000)
        {
            tweenDuration = 9f;
        }
        else if (tweenDurationTemp <= 10000)
        {
            tweenDuration = 12f;
        }
        else if (tweenDurationTemp <= 100000)
        {
            tweenDuration = 15f;
        }
        else if (tweenDurationTemp <= 1000000)
        {
            tweenDuration = 18f;
        }
        else if (tweenDurationTemp <= 10000000)
        {
            tweenDuration = 20f;
        }
        else
        {
            tweenDuration = 22f;
        }

        LeanTween.value(bigWinContent, initialValue, targetValue, tweenDuration).setOnUpdate((float val) =>
        {
            long v = (long)val;
            textBigWinAmount.GetComponent<EasyFontTextMesh>().Text = v.ToString("###,###,###,##0");
        }).setOnComplete(HideBigWinContent);
    }

    /// <summary>
    /// The 2.5 second delay keeps the final amount on screen before everything is torn down and the
    /// audio returns to free-spin or default mode.
    /// </summary>
    void HideBigWinContent()
    {
        LeanTween.delayedCall(gameObject, 2.5f, () =>
        {
            StopBigWinAnimation();
            SM_TopUIBarManager.EnableSettingButtonAndHelpButton();
            spinManager.inChecking = false;
            bigWinContent.SetActive(false);
            SlotMachineEvent.DoBigWinEvent(false);
            EnableCommonAsset(false);
            spinManager.inBigWin = false;

            if (spinManager.currentMode != SlotGameMode.FREE)
            {
                SM_AudioManager.Instance.EnterDefault();
            }
            else
            {
                SM_AudioManager.Instance.EnterFreeSpin();
            }

            if (finishOnCompleteAction != null)
            {
                // The callback is copied and the field cleared before invoking it. It therefore
                // runs only once, and if the callback stores a new pending action, that action is
                // not wiped.
                System.Action pendingAction = finishOnCompleteAction;
                finishOnCompleteAction = null;
                pendingAction.Invoke();
            }
        });
    }
    #endregion
}
