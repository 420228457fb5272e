/*
 * Shows a slot win in two stages: a multiplier reveal, then a big-win screen with a lightning
 * burst and a counting amount if the multiplied total is large enough. While the component is
 * enabled, the static SpinManager.OnMultiplierEvent calls OnMultiplier, which picks a short
 * pop-up, a full reveal or no display from the multiplier value. The full reveal counts the win up
 * and switches to ShowBigWinContent at the total bet times BigWinRatio, storing the caller's
 * callback in finishOnCompleteAction. HideBigWinContent resets the SpinManager flags and runs that
 * callback.
 */
using System;
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Controller;
using TMPro;

public class CustomBigWinRoom303 : MonoBehaviour
{
    private SpinManager spinManager;
    private GameObject multiplierFadeBackground;
    [SerializeField] private GameObject bigWinTitleContent;
    [SerializeField] private GameObject bigWinBG;
    [SerializeField] private GameObject sideBurstContent;
    [SerializeField] private GameObject bigWinContent;
    [SerializeField] private GameObject textBigWinAmount;
    [SerializeField] private GameObject multiplierContent;
    [SerializeField] private GameObject multiplierTitle;
    [SerializeField] private GameObject multiplierValue;
    [SerializeField] private GameObject centerBurstEffect;

    [SerializeField] private GameObject multiplierSimpleAnimate;
    [SerializeField] private GameObject multiplierSimpleAnimateValue;
    AudioSource audioSrcBigWinSfx;
    public AudioClip multiplierSfx;
    public AudioClip bigwinBGM;
    /// <summary>
    /// Holds the callback across the switch from the multiplier count to the big-win count; it is
    /// set only in ShowTextMultiplierWinAmount and is read and cleared in HideBigWinContent.
    /// </summary>
    private Action finishOnCompleteAction;

    void Awake()
    {
        this.spinManager = FindObjectOfType<SpinManager>();
    }

    void Start()
    {
        this.multiplierFadeBackground = GameObject.Find("FadeBackground");
        // Starts the scene outside any big win: clears inBigWin, raises the big-win event with
        // false, and shrinks the multiplier pieces to zero scale.
        this.DisableBigWinContent();
        this.ResetMultiplierAsset();
        this.DisableMultiplierContent();
        this.EnableCommonAsset(false);
    }


    void OnEnable()
    {
        // Removed in OnDisable, so a disabled instance stops reacting to the static event.
        SpinManager.OnMultiplierEvent += OnMultiplier;
    }


    void OnDisable()
    {
        SpinManager.OnMultiplierEvent -= OnMultiplier;
    }

    /// <summary>
    /// initialValue lets a count passed over from the multiplier continue from the amount already
    /// shown. inChecking stays true until HideBigWinContent's delayed step.
    /// </summary>
    public void ShowBigWinContent(float targetValue, float initialValue = 0f)
    {
        this.bigWinContent.SetActive(true);
        this.EnableCommonAsset(true);
        this.multiplierContent.SetActive(false);
        LeanTween.alpha(this.multiplierFadeBackground, 0.5f, 1f);
        SoundManager.Play(this.bigwinBGM);
        this.spinManager.inChecking = true;
        SM_TopUIBarManager.Instance.HideAllPopUp();
        // The 0.01 s move snaps the content into place, and its completion starts the lightning
        // clip and the amount count.
        LeanTween.move(this.bigWinContent, new Vector3(0f, 0.1f, -2.5f), 0.01f).setOnComplete(() =>
        {
            this.sideBurstContent.SetActive(true);
            this.sideBurstContent.GetComponent<tk2dSpriteAnimator>().Play("LightningAnimate");
            this.ShowTextBigWinAmount(targetValue, initialValue);
        });
    }

    public void EnableCommonAsset(bool active)
    {
        this.textBigWinAmount.SetActive(active);
        this.bigWinBG.SetActive(active);
    }

    public void EnableMultiplierContent(bool active)
    {
        this.multiplierContent.SetActive(active);
    }

    void DisableBigWinContent()
    {
        this.StopBigWinAnimation();
        this.bigWinContent.SetActive(false);
        this.spinManager.inBigWin = false;
        SlotMachineEvent.DoBigWinEvent(false);
    }

    void DisableMultiplierContent()
    {
        this.multiplierContent.SetActive(false);
    }

    void StopBigWinAnimation()
    {
        this.sideBurstContent.SetActive(false);
        LeanTween.alpha(this.multiplierFadeBackground, 0f, 0.5f);
    }

    /// <summary>
    /// The sprite is chosen by the plain number string, e.g. 3 selects "3". After 2 s the pieces
    /// are reset and onComplete runs.
    /// </summary>
    void ShowSimpleMultiplierAnimation(int multiplierValue, Action onComplete)
    {
        string multiplierValueString = multiplierValue.ToString();

        this.multiplierContent.SetActive(true);
        this.multiplierSimpleAnimate.SetActive(true);

        LeanTween.scale(this.multiplierSimpleAnimate, new Vector3(1f, 1f, 1f), 0.5f);
        LeanTween.alpha(this.multiplierFadeBackground, 0.5f, 0.5f);

        this.multiplierSimpleAnimateValue.GetComponent<tk2dSprite>().SetSprite(multiplierValueString);

        LeanTween.delayedCall(this.gameObject, 2f, () => {
            this.HideMultiplierEffect();
            onComplete();
        });
    }

    /// <summary>
    /// In the MULTIPLIER debug mode, or for 3 and 4, shows the short pop-up. For 5 and above,
    /// outside that mode, shows the full reveal. Below 3, the callback runs at once with nothing
    /// shown.
    /// </summary>
    private void OnMultiplier(int multiplierValueFromServer, float totalCoinsWin, Action onFinishedAction = null)
    {
        //Debugging
        if(spinManager.testDebugValue == SpinManager.DEBUG.MULTIPLIER) {
            ShowSimpleMultiplierAnimation(multiplierValueFromServer, onFinishedAction);
        } else if (multiplierValueFromServer >= 3 && multiplierValueFromServer < 5) {
            ShowSimpleMultiplierAnimation(multiplierValueFromServer, onFinishedAction);
        } else if (spinManager.testDebugValue == SpinManager.DEBUG.MULTIPLIER || multiplierValueFromServer >= 5)
        {
            SoundManager.StopSFX();
            SoundManager.PlaySFX(this.multiplierSfx, false, 0f, 3.40282347E+38f, 3.40282347E+38f, default, null, SoundDuckingSetting.OnlyDuckMusic, 0.3f, 1f);

            LeanTween.alpha(multiplierFadeBackground, 0.5f, 1f);

            this.multiplierContent.SetActive(true);
            this.multiplierSimpleAnimate.SetActive(false);
            this.bigWinContent.SetActive(false);
            this.bigWinBG.SetActive(true);
            this.SetMultiplierValue(multiplierValueFromServer);

            LeanTween.scale(this.multiplierTitle, new Vector3(1f, 1f, 1f), 0.1f).setOnComplete(() =>
            {
                LeanTween.moveLocalX(this.multiplierTitle, -0.3f, 0.9f).setEase(LeanTweenType.easeOutBack);
            });
            this.centerBurstEffect.GetComponent<tk2dSpriteAnimator>().Play("CenterBurstEffect");

            Debug.Log("totalCoinsWin: " + totalCoinsWin);
            this.textBigWinAmount.SetActive(true);
            // Shows the unmultiplied win first, grouped by thousands with at least one digit, e.g.
            // 98765 gives "98,765".
            this.textBigWinAmount.GetComponent<EasyFontTextMesh>().Text = totalCoinsWin.ToString("###,###,###,##0");
   
            this.PlayMultiplierValueAnimation();
            // Waits 3 s for the title and digit to settle before counting to totalCoinsWin times
            // the multiplier.
            LeanTween.delayedCall(this.gameObject, 3f, () =>
            {
                this.ShowTextMultiplierWinAmount(totalCoinsWin, totalCoinsWin * multiplierValueFromServer, onFinishedAction);
            });
        } else {
            onFinishedAction();
        }

    }

    void PlayMultiplierValueAnimation()
    {
        LeanTween.scale(this.multiplierValue, new Vector3(1f, 1f, 1f), 0.3f);
        LeanTween.moveLocalX(this.multiplierValue, 0.93f, 0.5f);
    }

    /// <summary>
    /// Tweens the title and digit down to zero scale over 0.1 s and moves the title to x 0.8, so
    /// the reveal can grow it and slide it to -0.3.
    /// </summary>
    void ResetMultiplierAsset()
    {
        LeanTween.scale(this.multiplierSimpleAnimate, new Vector3(0.6f, 0.6f, 1f), 0.1f).setOnComplete(() =>
        {
            this.multiplierSimpleAnimate.SetActive(false);
        });

        //reset asset
        LeanTween.scale(this.multiplierValue, new Vector3(0f, 0f, 1f), 0.1f);
        LeanTween.moveLocalX(this.multiplierTitle, 0.8f, 0.1f);
        LeanTween.scale(this.multiplierTitle, new Vector3(0f, 0f, 1f), 0.1f);

        this.centerBurstEffect.GetComponent<tk2dSpriteAnimator>().Play("BurstIdle");

        LeanTween.alpha(multiplierFadeBackground, 0f, 0.5f);
      
    }


    /// <summary>
    /// Example: a bet of 50 with BigWinRatio 20 gives a threshold of 1000. A win of 400 times 6
    /// counts from 400 toward 2400 over 1 s, and at 1000 the big-win screen takes over and counts
    /// from there to 2400.
    /// </summary>
    void ShowTextMultiplierWinAmount(float baseValue, float finalValue, Action onComplete)
    {

        float timer = 1f;

        LeanTween.value(this.multiplierContent, baseValue, finalValue, timer).setOnUpdate((float val) =>
        {
            long longValue = (long)val;
            this.textBigWinAmount.GetComponent<EasyFontTextMesh>().Text = longValue.ToString("###,###,###,##0");

            if (val >= (this.spinManager.slotdata.totalBet * this.spinManager.BigWinRatio()))
            {
                // Cancelling the count stops its completion from running, and the callback is
                // stored for HideBigWinContent. HideMultiplierEffect must run before
                // ShowBigWinContent, which turns the shared text and background back on.
                LeanTween.cancel(this.multiplierContent);
                this.finishOnCompleteAction = onComplete;
                this.HideMultiplierEffect();
                this.ShowBigWinContent(finalValue, val);
            }
        }).setOnComplete(() =>
        {
            // Reached only when the total stays under the threshold. The amount stays on screen
            // for 2 s before the reset.
            LeanTween.delayedCall(this.gameObject, 2f, () =>
            {
                this.HideMultiplierEffect();
                onComplete();
            });
        });

    }

    void HideMultiplierEffect()
    {
        this.ResetMultiplierAsset();
        this.multiplierContent.SetActive(false);
        this.EnableCommonAsset(false);
    }

    void SetMultiplierValue(int value)
    {
        // Maps 2 to 8 to "Multi_2" through "Multi_8"; other values, such as 1 or 9, show
        // "Multi_2".
        switch (value)
        {
            case 2:
                this.multiplierValue.transform.GetComponent<tk2dSprite>().SetSprite("Multi_2");
                break;
            case 3:
                this.multiplierValue.transform.GetComponent<tk2dSprite>().SetSprite("Multi_3");
                break;
            case 4:
                this.multiplierValue.transform.GetComponent<tk2dSprite>().SetSprite("Multi_4");
                break;
            case 5:
                this.multiplierValue.transform.GetComponent<tk2dSprite>().SetSprite("Multi_5");
                break;
            case 6:
                this.multiplierValue.transform.GetComponent<tk2dSprite>().SetSprite("Multi_6");
                break;
            case 7:
                this.multiplierValue.transform.GetComponent<tk2dSprite>().SetSprite("Multi_7");
                break;
            case 8:
                this.multiplierValue.transform.GetComponent<tk2dSprite>().SetSprite("Multi_8");
                break;
            default:
                this.multiplierValue.transform.GetComponent<tk2dSprite>().SetSprite("Multi_2");
                break;
        }
    }

    void ShowTextBigWinAmount(float targetValue, float initialValue = 0f)
    {

        // Count duration rises one step per power of ten of the gap: 9 s up to 1000, then 12, 15,
        // 18 and 20 s up to 10000000, and 22 s above. Example: 200 to 2400 is a gap of 2200, so 12
        // s.
        float timer = targetValue - initialValue;
        float getFinalTimer = 10f;

        if (timer <= 1000f)//x1
        {
            getFinalTimer = 9f;
        }
        else if (timer >= 1001f && timer <= 10000f)//x2
        {
            getFinalTimer = 12f;
        }
        else if (timer >= 10001f && timer <= 100000f)//x3
        {
            getFinalTimer = 15f;
        }
        else if (timer >= 100001f && timer <= 1000000f)//x4
        {
            getFinalTimer = 18f;
        }
        else if (timer >= 1000001f && timer <= 10000000f)//x5
        {
            getFinalTimer = 20f;
        }
        else
        {
            getFinalTimer = 22f;
        }

        LeanTween.value(this.bigWinContent, initialValue, (float)targetValue, getFinalTimer).setOnUpdate((float val) =>
        {
            long longValue = (long)val;
            this.textBigWinAmount.GetComponent<EasyFontTextMesh>().Text = longValue.ToString("###,###,###,##0");
        }).setOnComplete(this.HideBigWinContent);

    }

    private void HideBigWinContent()
    {
        // FREE mode returns the music to its free-spin state, and any other mode returns it to the
        // default state.
        if (spinManager.currentMode != SlotMachineCore.GameMode.FREE)
            SM_AudioManager.Instance.EnterDefault();
        else
            SM_AudioManager.Instance.EnterFreeSpin();
        // The 2.5 s delay keeps the final amount visible before the screen closes and inChecking
        // and inBigWin are cleared.
        LeanTween.delayedCall(this.gameObject, 2.5f, () =>
        {
            
            this.StopBigWinAnimation();
            SM_TopUIBarManager.EnableSettingButtonAndHelpButton();
            this.spinManager.inChecking = false;
            this.bigWinContent.SetActive(false);
            SlotMachineEvent.DoBigWinEvent(false);
            this.EnableCommonAsset(false);
            this.spinManager.inBigWin = false;
            // Cleared before invoking, so a callback stored again by that call is not lost. It is
            // null after a big win shown without a multiplier.
            Action finishAction = this.finishOnCompleteAction;
            this.finishOnCompleteAction = null;
            if (finishAction != null) finishAction();
        });


    }
}
