/*
 * Plays a jackpot celebration over the slot machine and then hides it again.
 * ActivateJackpotAnimation shows the panel and starts AnimateWin, which picks a count-up length
 * from the jackpot type, sets the localized title animations, starts looping layer tweens and runs
 * a chain of scale tweens whose callbacks count the amount up, hold for six seconds and call
 * FadeOutJackpot. FadeOutJackpot slides the panel away, raises the jackpot event with false and
 * calls ExitJackpotWinAnimation, which resets tweens, scales, animators and audio to the hidden
 * state and also runs from Awake. Audio goes through GameAudioManager when one exists in the
 * scene, otherwise through SoundManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Controller;

public class JackpotWinAnimation : MonoBehaviour
{
    [SerializeField]
    BurstSprite burstSprite;

    /// <summary>
    /// Decorative layers that loop forever while the panel is shown; each may be left unassigned,
    /// which is why every tween on them is null-guarded.
    /// </summary>
    public GameObject firstLayer, firstLayer1, firstLayer2, secondLayer, thirdLayer, forthLayer, fifthLayer;
    public GameObject jackpotAnimationPanel;
    public GameObject firecrackerL, firecrackerR;
    public GameObject crown;
    public GameObject jackpotWinTxt, jackpotTitle, jackpotStaticTitle, jackpotAmountTxt, closeButtonObject, jackpotFadeBG;

    /// <summary>
    /// Start value of the count-up tween; ExitJackpotWinAnimation resets it to 0, so each run
    /// counts from zero.
    /// </summary>
    private long tempAmountTxt;
    /// <summary>
    /// Invoked at the end of every ExitJackpotWinAnimation, including the one in Awake, and before
    /// the per-call onFinishedAction.
    /// </summary>
    private Action callBackOnExit;

    // Handler to new audioManager
    private GameAudioManager audioManager;

    void Awake()
    {
        // audioManager is still unassigned at this point, so this first reset stops audio through
        // the SoundManager branch.
        ExitJackpotWinAnimation();

        // Handler to new audioManager
        audioManager = FindObjectOfType<GameAudioManager>();
    }

    void OnEnable()
    {

    }

    void OnDisable()
    {

    }

    private void AnimateWin(int jackpotType, long totalBonusAmount, Action onFinishedAction = null)
    {

        // Handler to new audioManager
        if (audioManager != null)
        {
            audioManager.PlaySfx(audioManager.clip.customJackpotSound[1]);
        }
        else
        {
            SoundManager.PlaySFX(SM_AudioManager.Instance.customJackpotSound[1], false, 0f, float.MaxValue, float.MaxValue);
            SoundManager.SetVolumeMusic(100f);
        }

        // For example, type 2 gives a 20 second count-up and a 17 second gem burst.
        float displayJackpotAnimationTime = DisplayTime(jackpotType);
        SwitchJackpotSpriteAsset(jackpotType);

        if (firstLayer != null)
        {
            // Each layer swings 180 degrees and back every 1.5 seconds; these ping-pong tweens
            // only end when CancelLayerTweens runs on exit.
            LeanTween.rotateAround(firstLayer, Vector3.forward, 180f, 1.5f).setLoopPingPong();
        }
        if (firstLayer1 != null)
        {
            LeanTween.rotateAround(firstLayer1, Vector3.forward, 180f, 1.5f).setLoopPingPong();
        }
        if (firstLayer2 != null)
        {
            LeanTween.rotateAround(firstLayer2, Vector3.forward, 180f, 1.5f).setLoopPingPong();
        }

        if (firstLayer2 != null)
        {
            LeanTween.moveLocalX(firstLayer2, 140, 1.5f).setLoopPingPong();
        }

        if (firstLayer != null)
        {
            LeanTween.moveLocalY(firstLayer, -154, 1.5f).setLoopPingPong();
        }

        if (firstLayer1 != null)
        {
            LeanTween.moveLocalY(firstLayer1, -100, 1.5f).setLoopPingPong();
        }

        if (secondLayer != null)
        {
            LeanTween.rotateLocal(secondLayer, new Vector3(0f, 0f, -90f), 1f).setLoopPingPong();
        }

        if (thirdLayer != null)
        {
            LeanTween.rotateLocal(thirdLayer, new Vector3(0f, 0f, 45f), 1f).setLoopPingPong();
        }

        if (forthLayer != null)
        {
            LeanTween.rotateLocal(forthLayer, new Vector3(0f, 0f, -45f), 1f).setLoopPingPong();
        }

        LeanTween.alpha(jackpotFadeBG, 0.5f, 0.5f);
        // The crown starts at scale 0 from the last reset and bounces in over 0.5 seconds before
        // its sprite animation plays.
        LeanTween.scale(crown, new Vector3(1f, 1f, 1f), 0.5f).setEase(LeanTweenType.easeOutBounce).setOnComplete(() =>
        {
            crown.GetComponent<tk2dSpriteAnimator>().Play();
        });

        // Start of the main chain: win text (0.5 s), then both titles (1 s), then music,
        // firecrackers and the count-up, then a 6 second hold, then the fade-out, so the count-up
        // begins about 1.5 seconds after activation.
        LeanTween.scale(jackpotWinTxt, new Vector3(1f, 1f, 1f), 0.5f).setEase(LeanTweenType.easeOutBounce).setOnComplete(() =>
        {
            LeanTween.scale(jackpotStaticTitle, new Vector3(1f, 1f, 1f), 1f).setEase(LeanTweenType.easeOutElastic);
            LeanTween.scale(jackpotTitle, new Vector3(1f, 1f, 1f), 1f).setEase(LeanTweenType.easeOutElastic).setOnComplete(() =>
            {

                if (audioManager != null)
                {
                    audioManager.PlayJackpotWinAnimationBGM();
                    audioManager.PlaySfx(audioManager.clip.customJackpotSound[2]);
                }
                else
                {
                    SoundManager.Play(SM_AudioManager.Instance.customJackpotSound[0], true);
                    SoundManager.PlaySFX(SM_AudioManager.Instance.customJackpotSound[2], true, 0f, float.MaxValue, float.MaxValue);
                }

                firecrackerR.GetComponent<tk2dSpriteAnimator>().Play("FirecrackerDelayAnimate");
                firecrackerL.GetComponent<tk2dSpriteAnimator>().Play("FirecrackerAnimate");
                jackpotAmountTxt.SetActive(true);
                // The count-up runs on floats, so large totals can show rounded digits while
                // counting; the completion callback below writes the exact long value.
                LeanTween.value(jackpotAmountTxt, ShowTotalAmount, tempAmountTxt, totalBonusAmount, displayJackpotAnimationTime).setOnComplete(() =>
                {
                    jackpotAmountTxt.GetComponent<EasyFontTextMesh>().Text = totalBonusAmount.ToString("###,###,###,##0");
                    // Bound to this GameObject, so cancelling tweens on it also drops the pending
                    // fade-out.
                    LeanTween.delayedCall(gameObject, 6f, () =>
                    {
                        FadeOutJackpot(onFinishedAction);
                    });
                });
            });
        });
        // Started at once rather than inside the chain, so gems fly during the title intro too; 2
        // limits picks to the first two prefabs.
        burstSprite.StartBursting(this, 2, (displayJackpotAnimationTime - 3));
    }

    private void ShowTotalAmount(float value)
    {
        // Format with group separators and at least one digit, e.g. 1234567 shows as "1,234,567"
        // and 0 as "0".
        jackpotAmountTxt.GetComponent<EasyFontTextMesh>().Text = value.ToString("###,###,###,##0");
    }

    /// <summary>
    /// Types 0 to 3 map to 35, 25, 20 and 15 seconds; any other value gets 10 seconds, so the burst
    /// length never drops below 7.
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

    /// <summary>
    /// Public entry point; the panel must be active before AnimateWin so its tweens and the burst
    /// coroutine run on a live object.
    /// </summary>
    public void ActivateJackpotAnimation(int jackpotType, long totalBonusAmount, Action onFinishedAction = null)
    {
        jackpotAnimationPanel.SetActive(true);
        Handheld.Vibrate();
        SM_TopUIBarManager.Instance.HideAllPopUp();
        AnimateWin(jackpotType, totalBonusAmount, onFinishedAction);
    }

    private void FadeOutJackpot(Action onFinishedAction = null)
    {
        LeanTween.alpha(jackpotFadeBG, 0f, 0.5f);
        // Moves the panel to y = 3 over half a second; ExitJackpotWinAnimation puts it back at
        // local origin for the next run.
        LeanTween.moveY(jackpotAnimationPanel, 3f, 0.5f).setEase(LeanTweenType.easeInSine).setOnComplete(() =>
        {
            // Order here means callBackOnExit fires before onFinishedAction.
            SlotMachineEvent.DoJackpotEvent(false);
            ExitJackpotWinAnimation();

            if (onFinishedAction != null)
            {
                onFinishedAction();
            }
        });

    }

    /// <summary>
    /// The stored callback persists across runs until replaced.
    /// </summary>
    public void SetCallBackOnExit(Action callBackAction)
    {
        callBackOnExit = callBackAction;
    }

    private void ExitJackpotWinAnimation()
    {
        jackpotAnimationPanel.SetActive(false);
        jackpotAmountTxt.SetActive(false);

        // Undoes the move made by FadeOutJackpot so the next activation starts in place.
        jackpotAnimationPanel.transform.localPosition = new Vector3(0, 0, -3);
        jackpotFadeBG.transform.localPosition = new Vector3(0, 0.13f, -3);
        LeanTween.alpha(jackpotFadeBG, 0f, 0.1f);

        // Without these cancels the ping-pong loops would keep running on hidden layers and stack
        // with new ones on the next run.
        CancelLayerTweens(firstLayer);
        CancelLayerTweens(firstLayer1);
        CancelLayerTweens(firstLayer2);
        CancelLayerTweens(secondLayer);
        CancelLayerTweens(thirdLayer);
        CancelLayerTweens(forthLayer);

        crown.GetComponent<tk2dSpriteAnimator>().Stop();
        jackpotTitle.GetComponent<tk2dSpriteAnimator>().Stop();
        jackpotStaticTitle.GetComponent<tk2dSpriteAnimator>().Stop();
        jackpotWinTxt.GetComponent<tk2dSpriteAnimator>().Stop();
        firecrackerR.GetComponent<tk2dSpriteAnimator>().Stop();
        firecrackerL.GetComponent<tk2dSpriteAnimator>().Stop();

        // Zero scale lets the next run's scale tweens grow these objects from nothing.
        jackpotWinTxt.transform.localScale = new Vector3(0, 0, 0);
        crown.transform.localScale = new Vector3(0, 0, 0);
        jackpotTitle.transform.localScale = new Vector3(0, 0, 0);
        jackpotStaticTitle.transform.localScale = new Vector3(0, 0, 0);
        tempAmountTxt = 0;

        // Handler to new audioManager
        if (audioManager != null)
        {
            audioManager.StopAudioSourceSFX();
            audioManager.StopAudioSourceBGM();
        }
        else
        {
            SoundManager.Stop();
        }

        SM_TopUIBarManager.EnableSettingButtonAndHelpButton();

        if (callBackOnExit != null)
        {
            callBackOnExit();
        }
    }

    private void CancelLayerTweens(GameObject layer)
    {
        if (layer != null)
        {
            LeanTween.cancel(layer);
        }
    }

    /// <summary>
    /// Any locale other than eng gets the CN sprite set; a jackpotType outside 0 to 3 still sets
    /// the win text but leaves the titles on whatever they last played.
    /// </summary>
    private void SwitchJackpotSpriteAsset(int jackpotType)
    {
        Debug.Log("languageType: " + LanguageManager.Locale);
        if (LanguageManager.Locale == LanguageManager.Languages.eng)
        {
            jackpotWinTxt.GetComponent<tk2dSpriteAnimator>().Play("JackpotWinAnimate");
            switch (jackpotType)
            {
                case 0:
                    jackpotTitle.GetComponent<tk2dSpriteAnimator>().Play("GrandAnimate");
                    jackpotStaticTitle.GetComponent<tk2dSpriteAnimator>().Play("Grand");
                    break;
                case 1:
                    jackpotTitle.GetComponent<tk2dSpriteAnimator>().Play("MajorAnimate");
                    jackpotStaticTitle.GetComponent<tk2dSpriteAnimator>().Play("Major");
                    break;
                case 2:
                    jackpotTitle.GetComponent<tk2dSpriteAnimator>().Play("MinorAnimate");
                    jackpotStaticTitle.GetComponent<tk2dSpriteAnimator>().Play("Minor");
                    break;
                case 3:
                    jackpotTitle.GetComponent<tk2dSpriteAnimator>().Play("MiniAnimate");
                    jackpotStaticTitle.GetComponent<tk2dSpriteAnimator>().Play("Mini");
                    break;
            }
        }
        else
        {
            jackpotWinTxt.GetComponent<tk2dSpriteAnimator>().Play("JackpotWinCNAnimate");
            switch (jackpotType)
            {
                case 0:
                    jackpotTitle.GetComponent<tk2dSpriteAnimator>().Play("Grand_CNAnimate");
                    jackpotStaticTitle.GetComponent<tk2dSpriteAnimator>().Play("Grand_CN");
                    break;
                case 1:
                    jackpotTitle.GetComponent<tk2dSpriteAnimator>().Play("Major_CNAnimate");
                    jackpotStaticTitle.GetComponent<tk2dSpriteAnimator>().Play("Major_CN");
                    break;
                case 2:
                    jackpotTitle.GetComponent<tk2dSpriteAnimator>().Play("Minor_CNAnimate");
                    jackpotStaticTitle.GetComponent<tk2dSpriteAnimator>().Play("Minor_CN");
                    break;
                case 3:
                    jackpotTitle.GetComponent<tk2dSpriteAnimator>().Play("Mini_CNAnimate");
                    jackpotStaticTitle.GetComponent<tk2dSpriteAnimator>().Play("Mini_CN");
                    break;
            }
        }
    }

    /// <summary>
    /// Serializable so its prefab list, spawn point and force can be set in the inspector on the
    /// owning component.
    /// </summary>
    [Serializable]
    public class BurstSprite
    {
        [SerializeField]
        private GameObject[] prefabGemObject;
        [SerializeField]
        private GameObject spawnPoint;
        [SerializeField]
        private float forcePower = 20f;
        /// <summary>
        /// The coroutine runs on the passed behaviour, so it stops if that behaviour is disabled or
        /// destroyed.
        /// </summary>
        public void StartBursting(MonoBehaviour mono, int gemVariation, float duration)
        {
            mono.StartCoroutine(PoppingOutGems(gemVariation, duration));
        }

        private void BurstObject(GameObject targetObj)
        {
            // With the default forcePower of 20, x falls in -20 to 20 and y in 10 to 20.
            float xforce = UnityEngine.Random.Range(-1.0f, 1.0f) * forcePower;
            float yforce = UnityEngine.Random.Range(forcePower / 2, forcePower);

            // Vertical force tweens from +y to -y over 2 seconds, pushing the gem up then pulling
            // it down; each prefab needs a ConstantForce component.
            LeanTween.value(targetObj, yforce, -yforce, 2f).setOnUpdate((float val) =>
            {
                Vector3 newForce = new Vector3(xforce, val, 0);
                targetObj.GetComponent<ConstantForce>().force = newForce;
            });

            // Each gem is destroyed 3 seconds after spawning, a second after its force tween ends.
            LeanTween.delayedCall(targetObj, 3f, () =>
            {
                Destroy(targetObj);
            });
        }

        /// <summary>
        /// Every 0.1 seconds spawns repetition gems until the accumulated time passes the duration,
        /// e.g. 7 seconds gives about 71 rounds and 142 gems.
        /// </summary>
        private IEnumerator PoppingOutGems(int gemVariation, float durationSeconds = 3, int repetition = 2, float spawnGapDurationSeconds = 0.1f)
        {
            float tempDuration = 0;
            while (tempDuration <=  durationSeconds)
            {
                for (int i = 0; i < repetition; i++)
                {
                    // Random.Range with ints excludes the upper bound, so gemVariation 2 picks
                    // index 0 or 1 and prefabGemObject needs at least that many entries.
                    GameObject gemObject =  Instantiate(prefabGemObject[UnityEngine.Random.Range(0, gemVariation)], spawnPoint.transform.position, Quaternion.identity);
                    gemObject.transform.SetParent(spawnPoint.transform);

                    BurstObject(gemObject);
                }

                yield return new WaitForSeconds(spawnGapDurationSeconds);
                tempDuration += spawnGapDurationSeconds;
            }
            
        }
    }
}
