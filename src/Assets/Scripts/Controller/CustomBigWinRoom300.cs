/*
 * Plays the big-win and multiplier celebrations for a slot room. SpinManager's static multiplier
 * event reaches OnMultiplier, which picks a short badge, a full multiplier sequence or an
 * immediate callback. The full sequence counts the win up toward the win times the multiplier. If
 * the count crosses the big-win threshold, ShowBigWinContent takes over: it counts the rest,
 * bursts physics gems and ends through HideBigWinContent, which restores audio, UI and SpinManager
 * flags. The multiplier's pending callback is parked in finishOnCompleteAction across that
 * hand-off, and all timing comes from LeanTween tweens and delayed calls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Controller;

public class CustomBigWinRoom300 : MonoBehaviour {
    /// <summary>
    /// Gem spawner settings for the bursts; its coroutine runs on this component through
    /// StartBursting.
    /// </summary>
    [SerializeField] BurstSprite burstSprite;
    /// <summary>
    /// Looked up by name in Start, so the alpha tweens on it only work once Start has run.
    /// </summary>
    GameObject multiplierFadeBackground;

    [SerializeField] GameObject bigWinContent;
    [SerializeField] GameObject textBigWinAmount;

    [SerializeField] GameObject multiplierContent;
    [SerializeField] GameObject multiplierTitle;
    [SerializeField] GameObject multiplierValue;
    [SerializeField] GameObject centerBurstEffect;

    [SerializeField] GameObject multiplierSimpleAnimate;
    [SerializeField] GameObject multiplierSimpleAnimateValue;

    AudioSource audioSrcBigWinSfx;
    public AudioClip multiplierSfx;
    public AudioClip bigwinBGM;

    SpinManager spinManager;
    /// <summary>
    /// Callback of a multiplier sequence that turned into a big win; ShowTextMultiplierWinAmount
    /// sets it and HideBigWinContent takes and clears it.
    /// </summary>
    System.Action finishOnCompleteAction;

    [System.Serializable]
    public class BurstSprite {
        [SerializeField] GameObject[] prefabGemObject;
        [SerializeField] GameObject spawnPoint;
        [SerializeField] float forcePower = 20f;

        public void StartBursting(MonoBehaviour mono, int gemVariation,float duration) {
            mono.StartCoroutine(PoppingOutGems(gemVariation, duration));
        }

        /// <summary>
        /// Pushes a gem with its ConstantForce: x stays fixed while y is tweened from +ratio to
        /// -ratio over 2 s, so the gem rises and then falls. With forcePower 20, x lies in -20..20
        /// and ratio in 10..20. The prefab must carry a ConstantForce, and the gem is destroyed
        /// after 3 s.
        /// </summary>
        void BurstObject(GameObject targetObj)
        {
            float xforce=(Random.Range(-1f, 1f) * forcePower);
            float ratio = Random.Range(forcePower / 2f, forcePower);
            LeanTween.value(targetObj, ratio, -ratio, 2f)
                .setOnUpdate((float val) => {
                                Vector3 force = new Vector3(xforce,val ,0 );
                                targetObj.GetComponent<ConstantForce>().force = force;
                            });
            LeanTween.delayedCall(targetObj, 3f, () => {
                Destroy(targetObj);
            }); 
        }

        /// <summary>
        /// Spawns repetition gems every spawnGapDurationSeconds until the summed time passes
        /// durationSeconds; with 3 s, 2 and 0.1 s that is about 30 passes and about 60 gems.
        /// gemVariation caps the random prefab index, so prefabGemObject needs at least that many
        /// entries.
        /// </summary>
        IEnumerator PoppingOutGems(int gemVariation, float durationSeconds=3f,int repetition=2,float spawnGapDurationSeconds = 0.1f) {
            float tempDuration = 0;
            while (tempDuration <= durationSeconds) {
                for(int i=0;i<repetition;i++)
                {
                    GameObject tempGem = Instantiate(prefabGemObject[Random.Range(0, gemVariation)] , spawnPoint.transform.position, Quaternion.identity);
                    tempGem.transform.SetParent(spawnPoint.transform);
                    BurstObject(tempGem);
                }

                yield return new WaitForSeconds(spawnGapDurationSeconds);
                tempDuration += spawnGapDurationSeconds;
            }
        }
    }

    void Awake() {
        spinManager = FindObjectOfType<SpinManager>();
    }

    /// <summary>
    /// Startup state: big win hidden with its flag and event reset, multiplier assets shrunk,
    /// multiplier panel and amount text off.
    /// </summary>
    void Start() {
        multiplierFadeBackground = GameObject.Find("FadeBackground");
        DisableBigWinContent();
        ResetMultiplierAsset();
        DisableMultiplierContent();
        EnableCommonAsset(false);
    }

    /// <summary>
    /// Subscribing on enable and removing on disable stops the static event from calling a disabled
    /// instance.
    /// </summary>
    void OnEnable() {
        SpinManager.OnMultiplierEvent += OnMultiplier;
    }

    void OnDisable() {
        SpinManager.OnMultiplierEvent -= OnMultiplier;
    }

    /// <summary>
    /// Counts the big win from initialValue to targetValue and sets inChecking, which stays true
    /// until HideBigWinContent's delayed teardown. Counting and gems start when the 0.01 s move
    /// completes, and the gems burst for as long as the count lasts.
    /// </summary>
    public void ShowBigWinContent(float targetValue, float initialValue = 0f)
    {
        bigWinContent.SetActive(true);
        EnableCommonAsset(true);
        multiplierContent.SetActive(false);
        LeanTween.alpha(multiplierFadeBackground, 0.5f, 1);
        SoundManager.Play(bigwinBGM, true);
        spinManager.inChecking = true;
        SM_TopUIBarManager.Instance.HideAllPopUp();
        LeanTween.move(bigWinContent, new Vector3(0f, 0.1f, -2.5f), 0.01f).setOnComplete(()=> {
            float duration = ShowTextBigWinAmount(targetValue, initialValue);
            burstSprite.StartBursting(this, 3, duration);
        });        
    }

    public void EnableCommonAsset(bool active) {
        textBigWinAmount.SetActive(active);
    }

    public void EnableMultiplierContent(bool active) {
        multiplierContent.SetActive(active);
    }

    void DisableBigWinContent()
    {
        StopBigWinAnimation();
        bigWinContent.SetActive(false);
        spinManager.inBigWin = false;
        SlotMachineEvent.DoBigWinEvent(false);
    }

    void DisableMultiplierContent() {
        multiplierContent.SetActive(false);
    }

    void StopBigWinAnimation()
    {
        LeanTween.alpha(multiplierFadeBackground, 0f, 0.5f);
    }

    /// <summary>
    /// Short badge for multipliers 3 and 4: the number's text is the sprite name, and after 2 s the
    /// panel is reset and onComplete runs.
    /// </summary>
    void ShowSimpleMultiplierAnimation(int multiplierValue, System.Action onComplete) {
        string value = multiplierValue.ToString();
        multiplierContent.SetActive(true);
        multiplierSimpleAnimate.SetActive(true);
        LeanTween.scale(multiplierSimpleAnimate, new Vector3(1f, 1f, 1f), 0.5f);
        LeanTween.alpha(multiplierFadeBackground, 0.5f, 0.5f);
        multiplierSimpleAnimateValue.GetComponent<tk2dSprite>().SetSprite(value);
        LeanTween.delayedCall(this.gameObject, 2, () => {
            HideMultiplierEffect();           
            onComplete.Invoke();
        });
    }

    /// <summary>
    /// The debug flag or a multiplier of 3 or 4 gives the short badge, and 5 and up gives the full
    /// sequence. Any other value calls onFinishedAction at once. The full path shows the base
    /// total, animates the value in, and 3 s later counts from totalCoinsWin to totalCoinsWin times
    /// the multiplier.
    /// </summary>
    void OnMultiplier(int multiplierValueFromServer, float totalCoinsWin, System.Action onFinishedAction = null) {
       
        if(spinManager.testDebugValue == SpinManager.DEBUG.MULTIPLIER || (multiplierValueFromServer >= 3 && multiplierValueFromServer < 5)) {
            ShowSimpleMultiplierAnimation(multiplierValueFromServer, onFinishedAction);
            return;
        }
       
        if (spinManager.testDebugValue == SpinManager.DEBUG.MULTIPLIER ||multiplierValueFromServer >= 5) {

            SoundManager.StopSFX();
            SoundManager.PlaySFX(multiplierSfx);

            LeanTween.alpha(multiplierFadeBackground, 0.5f, 1);
            multiplierContent.SetActive(true);
            multiplierSimpleAnimate.SetActive(false);

            bigWinContent.SetActive(false);

            SetMultiplierValue(multiplierValueFromServer);
            ShowMultiplierTitle(true);
            centerBurstEffect.GetComponent<tk2dSpriteAnimator>().Play("CenterBurstEffect");
            Debug.Log("totalCoinsWin: " + totalCoinsWin);
            textBigWinAmount.SetActive(true);
            // The format groups thousands and keeps at least one digit: 1234567 shows as 1,234,567
            // and 0 as 0.
            textBigWinAmount.GetComponent<EasyFontTextMesh>().Text = totalCoinsWin.ToString("###,###,###,##0");
            PlayMultiplierValueAnimation();
            LeanTween.delayedCall(this.gameObject, 3, () => {
                ShowTextMultiplierWinAmount(totalCoinsWin, totalCoinsWin * multiplierValueFromServer, onFinishedAction);
            });
           
            burstSprite.StartBursting(this, 1, 4f);
        } else {
            onFinishedAction.Invoke();
        }
    }

    /// <summary>
    /// Grows the value from the zero scale left by ResetMultiplierAsset and slides it to local x
    /// 0.93.
    /// </summary>
    void PlayMultiplierValueAnimation() {
        LeanTween.scale(multiplierValue, new Vector3(1f, 1f, 1f), 0.3f);
        LeanTween.moveLocalX(multiplierValue, 0.93f, 0.5f);
    }

    /// <summary>
    /// Returns the multiplier visuals to their hidden state with short tweens; the badge is
    /// deactivated only after its shrink finishes.
    /// </summary>
    void ResetMultiplierAsset()
    {
        LeanTween.scale(multiplierSimpleAnimate, new Vector3(0.6f, 0.6f, 1f), 0.1f).setOnComplete(() => {
            multiplierSimpleAnimate.SetActive(false);
        });
        LeanTween.scale(multiplierValue, new Vector3(0f, 0f, 1), 0.1f);
        ShowMultiplierTitle(false);
        centerBurstEffect.GetComponent<tk2dSpriteAnimator>().Play("BurstIdle");
        LeanTween.alpha(multiplierFadeBackground, 0f, 0.5f);
    }

    void ShowMultiplierTitle(bool show = true) {
        if (show) {
            LeanTween.scale(multiplierTitle, new Vector3(1f, 1f, 2f), 0.1f).setEase(LeanTweenType.easeOutBounce);
        } else {
            LeanTween.scale(multiplierTitle, new Vector3(0f, 0f, 1f), 0.1f);
        }
    }

    /// <summary>
    /// Counts from baseValue to finalValue in 1 s. Once a step reaches totalBet times BigWinRatio,
    /// it cancels this tween, parks onComplete and continues as a big win from the current value,
    /// so onComplete then runs from HideBigWinContent. Example: with totalBet 100 and a ratio of 20
    /// the threshold is 2000. A 500 win at x5 counts toward 2500, switches near 2000, and the big
    /// win counts the remaining 500 over 9 s.
    /// </summary>
    void ShowTextMultiplierWinAmount(float baseValue, float finalValue, System.Action onComplete) {
        float duration = 1;
        LeanTween.value(multiplierContent, baseValue, finalValue, duration)
                     .setOnUpdate((float val) =>
                     {
                         // The cast drops the fraction, so 1234.9 shows as 1234.
                         long conVal = (long)val;
                         textBigWinAmount.GetComponent<EasyFontTextMesh>().Text =conVal.ToString("###,###,###,##0");

                         if (val >= spinManager.slotdata.totalBet * spinManager.BigWinRatio()) {
                             Debug.Log("from multiplier enter the big win");
                             LeanTween.cancel(multiplierContent);
                             finishOnCompleteAction = onComplete;
                             // Order matters: HideMultiplierEffect turns the amount text off and
                             // ShowBigWinContent turns it back on.
                             HideMultiplierEffect();
                             ShowBigWinContent(finalValue, val);
                         }
                     }).setOnComplete(()=> {
                         LeanTween.delayedCall(this.gameObject, 2, () => {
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
    /// Picks the x3 to x8 sprite; other values are only logged, and the previous sprite stays.
    /// </summary>
    void SetMultiplierValue(int value)
    {
        switch (value)
        {
            case 3:
                multiplierValue.transform.GetComponent<tk2dSprite>().SetSprite("x3");
                break;
            case 4:
                multiplierValue.transform.GetComponent<tk2dSprite>().SetSprite("x4");
                break;
            case 5:
                multiplierValue.transform.GetComponent<tk2dSprite>().SetSprite("x5");
                break;
            case 6:
                multiplierValue.transform.GetComponent<tk2dSprite>().SetSprite("x6");
                break;
            case 7:
                multiplierValue.transform.GetComponent<tk2dSprite>().SetSprite("x7");
                break;
            case 8:
                multiplierValue.transform.GetComponent<tk2dSprite>().SetSprite("x8");
                break;
            default:
                Debug.Log("some other value found in Multiplier: " + value);
                break;
        }
    }

    /// <summary>
    /// Picks the count duration from the amount left to count and returns it so the gem burst can
    /// match. For example, 5000 gives 12 s, 2,500,000 gives 20 s, 1000 or less gives 9 s, and above
    /// 10,000,000 gives 22 s. The end of the tween starts HideBigWinContent.
    /// </summary>
    float ShowTextBigWinAmount(float targetValue, float initialValue = 0f)
    {
        float difference = targetValue - initialValue;
        float duration = 10f;
        if (difference<= 1000) { duration = 9f; }        
        else if (difference >= 1001 && difference<= 10000) {duration = 12; }      
        else if (difference >= 10001 && difference <= 100000) {duration = 15; }        
        else if (difference >= 100001 && difference <= 1000000) { duration = 18; }        
        else if (difference >= 1000001 && difference <= 10000000) {duration = 20; }        
        else { duration = 22; }

        LeanTween.value(bigWinContent,initialValue, targetValue, duration)
                     .setOnUpdate((float val) =>
                     {
                         long conVal = (long)val;
                         textBigWinAmount.GetComponent<EasyFontTextMesh>().Text = conVal.ToString("###,###,###,##0");
                     }).setOnComplete(() => {
                         HideBigWinContent();
                     });
        return duration;
    }  

    /// <summary>
    /// Switches music right away according to the game mode, then clears the big-win visuals, UI
    /// lock and SpinManager flags 2.5 s later.
    /// </summary>
    void HideBigWinContent() {

        if (spinManager.currentMode == SlotMachineCore.GameMode.FREE) {
            SM_AudioManager.Instance.EnterFreeSpin();
        } else {
            SM_AudioManager.Instance.EnterDefault();
        }
        LeanTween.delayedCall(gameObject, 2.5f, () => {
            StopBigWinAnimation();
            SM_TopUIBarManager.EnableSettingButtonAndHelpButton();
            spinManager.inChecking = false;
            bigWinContent.SetActive(false);
            SlotMachineEvent.DoBigWinEvent(false);
            EnableCommonAsset(false);
            spinManager.inBigWin = false;
            // The callback is moved to a local and the field cleared before invoking. A callback
            // that starts another multiplier sequence can then park its own action without it
            // being wiped. The field is null when the big win did not come from a multiplier.
            System.Action finishAction = finishOnCompleteAction;
            finishOnCompleteAction = null;
            if (finishAction != null) finishAction.Invoke();
        });
    }   
}
