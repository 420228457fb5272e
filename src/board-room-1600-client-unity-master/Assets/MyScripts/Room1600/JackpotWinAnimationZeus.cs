/*
 * Plays the full-screen jackpot win sequence: ActivateJackpotAnimation shows the panel, vibrates
 * the device and hides top-bar pop-ups, then AnimateWIn chains LeanTween callbacks that bounce in
 * the crown and win text, pop in the title, count the amount up and, six seconds after the count,
 * fade the panel away. BurstSprite runs alongside as a coroutine on this component, spawning
 * physics gems that fly up and fall. ExitJackpotWinAnimation puts every element back to its hidden
 * starting state; it runs in Awake and at the end of each fade-out, so each run starts from zero
 * scale, zero amount and a centred panel. Sound goes through a GameAudioManager found in the
 * scene, or through SoundManager and the SM_AudioManager singleton when none exists.
 */
using System.Collections;
using System.Collections.Generic;
using tk2dRuntime.TileMap;
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

public class JackpotWinAnimationZeus : MonoBehaviour
{
    /// <summary>
    /// Serialized gem spawner; its coroutine is started on this MonoBehaviour, so it stops if this
    /// object is disabled or destroyed.
    /// </summary>
    [SerializeField]
    private BurstSprite burstSprite;

    public GameObject jackpotAnimationPanel;

    public GameObject crown;
    public GameObject jackpotWinTxt;
    public GameObject jackpotTitle;
    public GameObject jackpotAmountTxt;
    public GameObject closeButtonObject;
    public GameObject jackpotFadeBG;

    /// <summary>
    /// Start value of the amount count-up; ExitJackpotWinAnimation sets it to 0, so counting always
    /// begins at 0.
    /// </summary>
    private long tempAmountTxt = 0;

    /// <summary>
    /// Stored by SetCallBackOnExit and invoked at the end of each ExitJackpotWinAnimation,
    /// including the one run from Awake.
    /// </summary>
    private System.Action callBackOnExit;
    /// <summary>
    /// Null when the scene has no GameAudioManager; every sound call then takes the SoundManager
    /// path instead.
    /// </summary>
    protected GameAudioManager audioManager;

    private SpinManager spinManager;

    private void Awake()
    {
        audioManager = FindObjectOfType<GameAudioManager>();
        spinManager = FindObjectOfType<SpinManager>();
        // Needs audioManager assigned first, because the reset also stops audio through it.
        ExitJackpotWinAnimation();
    }

    private void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    /// <summary>
    /// Each stage starts in the previous stage's completion callback, so the order is fixed: crown
    /// and win text, then title, then amount count, then a 6 second hold, then the fade-out.
    /// </summary>
    private void AnimateWIn(int jackpotType, long totalBonusAmount, System.Action onFinishedAction = null)
    {
        if (audioManager != null)
        {
            audioManager.PlaySfx(audioManager.clip.customJackpotSound[1]);
        }
        else
        {
            var song = SoundManager.PlaySFX(
            SM_AudioManager.Instance.customJackpotSound[1],
            false,
            0,
            float.MaxValue,
            float.MaxValue,
            default(Vector3),
            null,
            SoundDuckingSetting.DoNotDuck,
            0,
            1f);
            SoundManager.SetVolumeMusic(100);
        }
        // Type 0 runs 35 s, 1 runs 25 s, 2 runs 20 s, 3 runs 15 s, and any other value runs 10 s.
        float displayJackpotAnimationTime = DisplayTime(jackpotType);
        SwitchJackpotSpriteAsset(jackpotType);
        // Dims to half alpha while the content animates; FadeOutJackpot and
        // ExitJackpotWinAnimation take it back to 0.
        LeanTween.alpha(jackpotFadeBG, 0.5f, 0.5f);
        LeanTween.scale(crown, new Vector3(1, 1, 1), 0.5f).setEase(LeanTweenType.easeOutBounce);
        // Both scale up from the zero scale set by ExitJackpotWinAnimation.
        LeanTween.scale(jackpotWinTxt, new Vector3(1, 1, 1), 0.5f).setEase(LeanTweenType.easeOutBounce).setOnComplete(() =>
        {
            LeanTween.scale(jackpotTitle, new Vector3(1, 1, 1), 1f).setEase(LeanTweenType.easeOutElastic).setOnComplete(()=>
            {
                PlayJackpotBGSound();
                jackpotAmountTxt.SetActive(true);
                // Counts from 0 to the full amount over the type's display time, for example 35 s
                // for type 0, calling ShowTotalAmount on every update.
                LeanTween.value(jackpotAmountTxt, ShowTotalAmount, tempAmountTxt, totalBonusAmount, displayJackpotAnimationTime).setOnComplete(() =>
                {
                    if (audioManager != null)
                    {
                        audioManager.StopAudioSourceSFX();
                    }
                    else
                    {
                        SoundManager.StopSFX();
                    }
                    // Total win text is refreshed just before the fade-out, using the spin
                    // manager's own totalWin.
                    LeanTween.delayedCall(gameObject, 6f, () =>
                    {
                        SM_PlayControllerManager.Instance.UpdateTotalWinTxt(spinManager.slotdata.totalWin);
                        FadeOutJackpot(onFinishedAction);
                    });
                });
            });
        });

        // Starts at once, not after the intro, and spawns for the display time minus 3 s: 32 s for
        // type 0, 7 s for an unknown type.
        burstSprite.StartBursting(this, 2, displayJackpotAnimationTime - 3f);
    }

    /// <summary>
    /// Starts looping jackpot music once the title has landed; the fallback path plays a different
    /// clip index from the GameAudioManager path.
    /// </summary>
    public virtual void PlayJackpotBGSound()
    {
        if (audioManager != null)
        {
            audioManager.PlayJackpotWinAnimationBGM();
            audioManager.PlaySfx(audioManager.clip.customJackpotSound[2], null, true);
        }
        else
        {
            SoundManager.SetVolumeMusic(100);
            SoundManager.Play(SM_AudioManager.Instance.customJackpotSound[0], true);
        }
    }

    /// <summary>
    /// Drops the fraction and groups thousands, so 1234567.8 shows as "1,234,568" and 0 still shows
    /// as "0".
    /// </summary>
    protected virtual void ShowTotalAmount(float value)
    {
        jackpotAmountTxt.GetComponent<EasyFontTextMesh>().Text = value.ToString("###,###,###,##0");
    }

    #region BePonder

    /// <summary>
    /// Ranks 0 to 3 get 35, 25, 20 and 15 seconds; anything else gets 10.
    /// </summary>
    private float DisplayTime(int jackpotType)
    {
        float displayJackpotAnimationTime = 10;
        if (jackpotType == 0)
        {
            displayJackpotAnimationTime = 35;
        }
        else if (jackpotType == 1)
        {
            displayJackpotAnimationTime = 25;

        }
        else if (jackpotType == 2)
        {
            displayJackpotAnimationTime = 20;
        }
        else if (jackpotType == 3)
        {
            displayJackpotAnimationTime = 15;
        }
        else
        {
            displayJackpotAnimationTime = 10;
        }

        Debug.Log("Jackpot type: " + jackpotType);

        return displayJackpotAnimationTime;
    }

    /// <summary>
    /// Public entry point; onFinishedAction runs only once the whole sequence, including the
    /// fade-out, has finished.
    /// </summary>
    public void ActivateJackpotAnimation(int jackpotType, long totalBonusAmount, System.Action onFinishedAction = null)
    {
        jackpotAnimationPanel.SetActive(true);
        Handheld.Vibrate();

        SM_TopUIBarManager.Instance.HideAllPopUp();

        AnimateWIn(jackpotType, totalBonusAmount, onFinishedAction);

    }

    /// <summary>
    /// Slides the panel up and out while the background fades, then tears everything down in the
    /// completion callback.
    /// </summary>
    private void FadeOutJackpot(System.Action onFinishedAction = null)
    {
        LeanTween.alpha(jackpotFadeBG, 0f, 0.5f);
        // Position is reset to y = 0 by ExitJackpotWinAnimation, so each show starts centred
        // again.
        LeanTween.moveY(jackpotAnimationPanel, 3, 0.5f).setEase(LeanTweenType.easeInBack).setOnComplete(() =>
            {
                ValbeTia.SlotMachine.Controller.SlotMachineEvent.DoJackpotEvent(false);
                // Runs before onFinishedAction, so callBackOnExit fires first and the caller sees
                // a fully reset panel.
                ExitJackpotWinAnimation();
                if (onFinishedAction != null)
                {
                    onFinishedAction();
                }
                if (audioManager != null)
                {
                    audioManager.EnterDefault();
                }
                else
                {
                    SM_AudioManager.Instance.EnterDefault();
                }
            });
    }

    /// <summary>
    /// Replaces any previous callback; only one exit callback is held.
    /// </summary>
    public void SetCallBackOnExit(System.Action callBackAction)
    {
        callBackOnExit = callBackAction;
    }

    protected virtual void ResetJackpotAmount()
    {
        jackpotAmountTxt.GetComponent<EasyFontTextMesh>().Text = "0";
    }

    /// <summary>
    /// Returns every animated element to its pre-show state: hidden panel, zero scales, amount "0",
    /// transparent background and stopped audio.
    /// </summary>
    private void ExitJackpotWinAnimation()
    {
        jackpotAnimationPanel.SetActive(false);
        ResetJackpotAmount();
        jackpotAmountTxt.SetActive(false);

        // Undoes the upward move made by FadeOutJackpot.
        jackpotAnimationPanel.transform.localPosition = new Vector3(0f, 0f, -3f);

        jackpotFadeBG.transform.localPosition = new Vector3(0f, 0.13f, -3f);
        LeanTween.alpha(jackpotFadeBG, 0f, 0.1f);

        // Zero scale is the starting point the scale tweens in AnimateWIn grow from.
        jackpotWinTxt.transform.localScale = new Vector3(0f, 0f, 0f);
        crown.transform.localScale = new Vector3(0f, 0f, 0f);
        jackpotTitle.transform.localScale = new Vector3(0f, 0f, 0f);

        tempAmountTxt = 0;

        // Stops both music and effects, so any count-up SFX or looping jackpot music is cut off.
        if (audioManager != null)
        {
            audioManager.StopAudioSourceBGM();
            audioManager.StopAudioSourceSFX();
        }
        else
        {
            SoundManager.Stop();
        }

        SM_TopUIBarManager.EnableSettingButtonAndHelpButton();

        // Because Awake also lands here, a callback set before Awake would fire at start-up too.
        if (callBackOnExit != null)
        {
            callBackOnExit();
        }
    }

    /// <summary>
    /// English locale picks the plain sprite names and every other locale picks the CN variants; a
    /// type outside 0 to 3 changes the win text but leaves the title sprite from the last show.
    /// </summary>
    private void SwitchJackpotSpriteAsset(int jackpotType)
    {
        Debug.Log("languageType: " + LanguageManager.Locale);
        if (LanguageManager.Locale == LocaleCode.EN)
        {
            jackpotWinTxt.GetComponent<tk2dSprite>().SetSprite("JPwin");
            switch (jackpotType)
            {
                case 0:
                    jackpotTitle.GetComponent<tk2dSprite>().SetSprite("Grand");
                    break;

                case 1:
                    jackpotTitle.GetComponent<tk2dSprite>().SetSprite("Major");
                    break;

                case 2:
                    jackpotTitle.GetComponent<tk2dSprite>().SetSprite("Minor");
                    break;

                case 3:
                    jackpotTitle.GetComponent<tk2dSprite>().SetSprite("Mini");
                    break;
            }
        }
        else
        {
            jackpotWinTxt.GetComponent<tk2dSprite>().SetSprite("JPwinCN");
            switch (jackpotType)
            {
                case 0:
                    jackpotTitle.GetComponent<tk2dSprite>().SetSprite("GrandCN");
                    break;

                case 1:
                    jackpotTitle.GetComponent<tk2dSprite>().SetSprite("MajorCN");
                    break;

                case 2:
                    jackpotTitle.GetComponent<tk2dSprite>().SetSprite("MinorCN");
                    break;

                case 3:
                    jackpotTitle.GetComponent<tk2dSprite>().SetSprite("MiniCN");
                    break;
            }
        }
    }

    #endregion BePonder

    #region

    /// <summary>
    /// Serializable so its prefab list, spawn point and force show in the inspector of the owning
    /// component.
    /// </summary>
    [System.Serializable]
    public class BurstSprite
    {
        [SerializeField]
        private GameObject[] prefabGemObject;

        [SerializeField]
        private GameObject spawnPoint;

        [SerializeField]
        private float forcePower = 10f;

        /// <summary>
        /// Needs a running MonoBehaviour to host the coroutine, because this class is not one
        /// itself.
        /// </summary>
        public void StartBursting(MonoBehaviour mono, int gemVariation, float duration)
        {
            mono.StartCoroutine(PoppingOutGems(gemVariation, duration));
        }

        /// <summary>
        /// Gives one gem a random sideways push and a vertical force that swings from up to down,
        /// then destroys it after 4 s.
        /// </summary>
        private void BurstObject(GameObject targetObj)
        {
            float xforce;
            // With the default forcePower of 10 the sideways force falls between -1 and 1.
            xforce = UnityEngine.Random.Range(-0.1f, 0.1f);
            xforce *= forcePower;

            float yForce;
            yForce = UnityEngine.Random.Range(1.5f, 3.5f);


            // Over 2 s the vertical force moves from +yForce to -yForce, so the gem rises first
            // and then falls; each prefab needs a ConstantForce component.
            LeanTween.value(targetObj, yForce, -yForce, 2f).setOnUpdate((float val) =>
            {
                var force = new Vector3(xforce, val, 0);
                targetObj.GetComponent<ConstantForce>().force = force;
            });
            // Destroying the gem also ends its tweens, so spawned gems never pile up past about 4
            // s.
            LeanTween.delayedCall(targetObj, 4f, () =>
            {
                UnityEngine.Object.Destroy(targetObj);
            });
        }

        /// <summary>
        /// Spawns repetition gems every spawnGapDurationSeconds until the elapsed count passes the
        /// duration; with defaults and a 32 s duration that is about 321 waves, roughly 640 gems.
        /// </summary>
        private IEnumerator PoppingOutGems(int gemVariation, float durationSeconds = 3f, int repetition = 2, float spawnGapDurationSeconds = 0.1f)
        {
            float tempDuration = 0;
            while (tempDuration <= durationSeconds)
            {
                for (int i = 0; i < repetition; i++)
                {
                    // Integer Random.Range excludes the upper bound, so a gemVariation of 2 picks
                    // only prefabs 0 and 1; it must not exceed the array length.
                    var instantiatedObject = GameObject.Instantiate(prefabGemObject[UnityEngine.Random.Range(0, gemVariation)], spawnPoint.transform.position, Quaternion.identity);
                    instantiatedObject.transform.SetParent(spawnPoint.transform);
                    BurstObject(instantiatedObject);
                }
                yield return new WaitForSeconds(spawnGapDurationSeconds);
                // Elapsed time is counted from the fixed gaps, not from real time.
                tempDuration += spawnGapDurationSeconds;
            }
        }
    }

    #endregion
}
