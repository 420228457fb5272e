/*
 * Shows a simpler jackpot celebration with static title sprites and no rotating layers.
 * ActivateJackpotAnimation opens the panel and runs AnimateWIn, whose chained scale tweens play
 * music, count the amount up under a looping coin sound, hold six seconds, push SpinManager's
 * total win to the play controller and call FadeOutJackpot. FadeOutJackpot slides the panel away,
 * raises the jackpot event with false and resets everything through ExitJackpotWinAnimation, which
 * Awake also calls. All audio goes through SoundManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.Utils;

public class JackpotWinAnimationRoom700 : MonoBehaviour
{
    [SerializeField]
    BurstSprite burstSprite;

    public GameObject jackpotAnimationPanel;
    public GameObject crown;
    public GameObject jackpotWinTxt, jackpotTitle, jackpotAmountTxt, closeButtonObject, jackpotFadeBG;
    /// <summary>
    /// Clips for the looping count-up sound, the sting when counting ends and the sting before
    /// fading out.
    /// </summary>
    public AudioClip coinLoopSfx, jackpotEndCountSfx, jackpotExitSfx;

    private long tempAmountTxt;
    private Action callBackOnExit;

    /// <summary>
    /// Found in Awake; its slotdata.totalWin is read when the hold after the count-up ends.
    /// </summary>
    private SpinManager spinManager;

    void Awake()
    {
        spinManager = FindObjectOfType<SpinManager>();
        // spinManager is looked up first, then the panel is reset to its hidden state.
        ExitJackpotWinAnimation();
    }

    void OnEnable()
    {

    }

    void OnDisable()
    {

    }

    private void AnimateWIn(int jackpotType, long totalBonusAmount, Action onFinishedAction = null)
    {
        SoundManager.PlaySFX(SM_AudioManager.Instance.customJackpotSound[1], false, 0f, float.MaxValue, float.MaxValue);
        SoundManager.SetVolumeMusic(100f);
        float displayJackpotAnimationTime = DisplayTime(jackpotType);
        SwitchJackpotSpriteAsset(jackpotType);

        LeanTween.alpha(jackpotFadeBG, 0.5f, 0.5f);

        // The crown only scales in here; it has no sprite animation to start.
        LeanTween.scale(crown, new Vector3(1f, 1f, 1f), 0.5f).setEase(LeanTweenType.easeOutBounce);
        LeanTween.scale(jackpotWinTxt, new Vector3(1f, 1f, 1f), 0.5f).setEase(LeanTweenType.easeOutBounce).setOnComplete(() =>
        {

            LeanTween.scale(jackpotTitle, new Vector3(1f, 1f, 1f), 1f).setEase(LeanTweenType.easeOutElastic).setOnComplete(() =>
            {
                // Both the music and the coin loop below are started looping and run until
                // stopped.
                SoundManager.Play(SM_AudioManager.Instance.customJackpotSound[0], true);


                jackpotAmountTxt.SetActive(true);

                SoundManager.PlaySFX(coinLoopSfx, true, 0f, float.MaxValue, float.MaxValue);

                LeanTween.value(jackpotAmountTxt, ShowTotalAmount, tempAmountTxt, totalBonusAmount, displayJackpotAnimationTime).setOnComplete(() =>
                {
                    // Writes the exact long value, since the float count-up can round large
                    // totals.
                    jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = totalBonusAmount.ToString("###,###,###,##0");
                    // Stops the coin loop before the end-count sting so the two do not overlap.
                    SoundManager.StopSFX();
                    SoundManager.PlaySFX(jackpotEndCountSfx, false, 0f, float.MaxValue, float.MaxValue);

                    LeanTween.delayedCall(gameObject, 6f, () =>
                    {
                        // The displayed total comes from spinManager's slot data, not from
                        // totalBonusAmount.
                        SM_PlayControllerManager.Instance.UpdateTotalWinTxt(spinManager.slotdata.totalWin);

                        // Cuts the end-count sting if still playing so only the exit sting is
                        // heard.
                        SoundManager.StopSFX();
                        SoundManager.PlaySFX(jackpotExitSfx, false, 0f, float.MaxValue, float.MaxValue);

                        FadeOutJackpot(onFinishedAction);
                    });
                });
            });
        });

        // The burst starts at once and lasts the count-up time minus 3 seconds, e.g. 25 seconds
        // for type 1 gives 22.
        burstSprite.StartBursting(this, 2, (displayJackpotAnimationTime - 3));
    }




    private void ShowTotalAmount(float value)
    {
        // Same grouping format as the final value, e.g. 1234567 becomes "1,234,567".
        jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = value.ToString("###,###,###,##0");
    }

    private void PlayCoinLoopSfx()
    {
        SoundManager.PlaySFX(coinLoopSfx, false, 0f, float.MaxValue, float.MaxValue);
    }

    /// <summary>
    /// Types 0 to 3 map to 35, 25, 20 and 15 seconds; anything else gets 10.
    /// </summary>
    private float DisplayTime(int jackpotType)
    {
        float targetTime = 10f;
        if (jackpotType == 0)
        {
            targetTime = 35f;
        }
        else if (jackpotType == 1)
        {
            targetTime = 25f;
        }
        else if (jackpotType == 2)
        {
            targetTime = 20f;
        }
        else if (jackpotType == 3)
        {
            targetTime = 15f;
        }
        else
        {
            targetTime = 10f;
        }
        Debug.Log("Jackpot type: " + jackpotType);

        return targetTime;
    }

    public void ActivateJackpotAnimation(int jackpotType, long totalBonusAmount, Action onFinishedAction = null)
    {
        jackpotAnimationPanel.SetActive(true);
        Handheld.Vibrate();
        SM_TopUIBarManager.Instance.HideAllPopUp();
        AnimateWIn(jackpotType, totalBonusAmount, onFinishedAction);
    }

    private void FadeOutJackpot(Action onFinishedAction = null)
    {
        LeanTween.alpha(jackpotFadeBG, 0f, 0.5f);
        // Panel moves to y = 3 over half a second; the reset puts it back at local origin.
        LeanTween.moveY(jackpotAnimationPanel, 3f, 0.5f).setEase(LeanTweenType.easeInSine).setOnComplete(() =>
        {
            // callBackOnExit runs inside ExitJackpotWinAnimation, so it fires before
            // onFinishedAction.
            SlotMachineEvent.DoJackpotEvent(false);
            ExitJackpotWinAnimation();
            if (onFinishedAction != null)
            {
                onFinishedAction();
            }
        });
    }

    public void SetCallBackOnExit(Action callBackAction)
    {
        callBackOnExit = callBackAction;
    }

    /// <summary>
    /// No looping tweens exist here, so resetting position, alpha, scales and audio is enough.
    /// </summary>
    private void ExitJackpotWinAnimation()
    {
        jackpotAnimationPanel.SetActive(false);
        jackpotAmountTxt.SetActive(false);

        jackpotAnimationPanel.transform.localPosition = new Vector3(0, 0, -3);
        jackpotFadeBG.transform.localPosition = new Vector3(0, 0.13f, -3);
        LeanTween.alpha(jackpotFadeBG, 0f, 0.1f);

        // Zero scale lets the next run's scale tweens grow these objects from nothing.
        jackpotWinTxt.transform.localScale = new Vector3(0, 0, 0);
        crown.transform.localScale = new Vector3(0, 0, 0);
        jackpotTitle.transform.localScale = new Vector3(0, 0, 0);
        tempAmountTxt = 0;

        SoundManager.Stop();
        SM_TopUIBarManager.EnableSettingButtonAndHelpButton();

        if (callBackOnExit != null)
        {
            callBackOnExit();
        }
    }

    /// <summary>
    /// Any locale other than eng uses the CN sprites; a type outside 0 to 3 keeps the previous
    /// title sprite.
    /// </summary>
    private void SwitchJackpotSpriteAsset(int jackpotType)
    {
        Debug.Log("languageType: " + LanguageManager.Locale);
        if (LanguageManager.Locale == LanguageManager.Languages.eng)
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

    /// <summary>
    /// Same spawning scheme as the other burst, but a weaker spread and longer gem lifetime.
    /// </summary>
    [Serializable]
    public class BurstSprite
    {
        [SerializeField]
        private GameObject[] prefabGemObject;
        [SerializeField]
        private GameObject spawnPoint;
        [SerializeField]
        private float forcePower = 10f;
        public void StartBursting(MonoBehaviour mono, int gemVariation, float duration)
        {
            mono.StartCoroutine(PoppingOutGems(gemVariation, duration));
        }

        private void BurstObject(GameObject targetObj)
        {
            // Default forcePower 10 gives x in -1 to 1; y ignores forcePower and falls in 1.5 to
            // 3.5.
            float xforce = UnityEngine.Random.Range(-0.1f, 0.1f) * forcePower;
            float yforce = UnityEngine.Random.Range(1.5f, 3.5f);

            LeanTween.value(targetObj, yforce, -yforce, 2f).setOnUpdate((float val) =>
            {
                Vector3 newForce = new Vector3(xforce, val, 0);
                targetObj.GetComponent<ConstantForce>().force = newForce;
            });

            // Gems live 4 seconds, two seconds past the end of their force tween.
            LeanTween.delayedCall(targetObj, 4f, () =>
            {
                Destroy(targetObj);
            });
        }

        /// <summary>
        /// Spawns two gems every 0.1 seconds until the accumulated time passes durationSeconds,
        /// picking prefab indices from 0 to gemVariation minus 1.
        /// </summary>
        private IEnumerator PoppingOutGems(int gemVariation, float durationSeconds = 3, int repetition = 2, float spawnGapDurationSeconds = 0.1f)
        {
            float tempDuration = 0;
            while (tempDuration <= durationSeconds)
            {
                for (int i = 0; i < repetition; i++)
                {
                    GameObject gemObject = Instantiate(prefabGemObject[UnityEngine.Random.Range(0, gemVariation)], spawnPoint.transform.position, Quaternion.identity);
                    gemObject.transform.SetParent(spawnPoint.transform);

                    BurstObject(gemObject);
                }

                yield return new WaitForSeconds(spawnGapDurationSeconds);
                tempDuration += spawnGapDurationSeconds;
            }

        }
    }
}
