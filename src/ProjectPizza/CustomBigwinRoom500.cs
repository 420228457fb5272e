/*
 * Shows the same big-win celebration as the 900 room, with a different sound and timing setup. The
 * big-win sound starts together with the delayed title, and the clip is chosen from the ratio of
 * win to bet. The count-up duration grows in steps with the size of the amount being counted. The
 * hide step resets the flags and audio the same way once the count-up finishes. fadeBackground is
 * assigned only in Start, which must run before ShowBigWinContent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.CustomBigWin;
using ValbeTia.SlotMachine.Sound;

public class CustomBigwinRoom500 : BaseBigWin
{
    [SerializeField] protected BurstSprite burstSprite;
    protected GameObject fadeBackground;
    [SerializeField] protected GameObject bigWinTitleContent;
    [SerializeField] protected GameObject bigWinContent;
    [SerializeField] protected GameObject textBigWinAmount;
    public GameObject bigWinAsset;
    public GameObject explosionContainer;
    [SerializeField] protected ParticleSystem explosion;
    public AudioClip explosionSfx;
    public AudioClip coinSfx;
    /// <summary>
    /// Alternative big-win clips; PlayBigWinSound picks one from the win-to-bet ratio.
    /// </summary>
    public AudioClip bigWin15;
    public AudioClip bigWin25;
    System.Action finishOnCompleteAction;
    protected SlotAudioCore currentAudioCore;

    [System.Serializable]
    public class BurstSprite
    {
        [SerializeField] private GameObject[] prefabGemObject;
        [SerializeField] private float forcePower = 10f;
        [SerializeField] private GameObject spawnPoint;
        /// <summary>
        /// The coroutine runs on the supplied MonoBehaviour because this nested class cannot start
        /// one itself.
        /// </summary>
        public void StartBursting(MonoBehaviour mono, int gemVariation, float duration)
        {
            mono.StartCoroutine(PoppingOutGems(gemVariation, duration));
        }
        private void BurstObject(GameObject targetObj)
        {
            // Sideways force stays within ±0.1 × forcePower. The vertical force tweens from +rnd
            // to -rnd over 2 s, and the gem is destroyed after 4 s.
            float xforce = Random.Range(-.1f,.1f) * forcePower;
            float rnd = Random.Range(1.5f,3.5f);
            LeanTween.value(targetObj, rnd, -rnd, 2).setOnUpdate((float val) =>
            {
                Vector3 force = new Vector3(xforce, val, 0);
                targetObj.GetComponent<ConstantForce>().force = force;
            });
            LeanTween.delayedCall(targetObj, 4f, () =>
            {
                Destroy(targetObj);
            });
        }
        /// <summary>
        /// Spawns `repetition` gems per pass with a gap between passes. With the defaults this
        /// gives about 31 passes, roughly 62 gems.
        /// </summary>
        IEnumerator PoppingOutGems(int gemVariation, float durationSeconds = 3f, int repetition  = 2, float spawnGapDurationSeconds = 0.1f)
        {
            var tempDuration = 0f; 
            while (tempDuration <= durationSeconds)
            {
                for (int i = 0; i < repetition; i++ )
                {                 
                    // gemVariation is an exclusive bound, so it must not exceed the length of
                    // prefabGemObject.
                    var tempGemObj = Instantiate(prefabGemObject[Random.Range(0,gemVariation)], spawnPoint.transform.position, Quaternion.identity);
                    tempGemObj.transform.SetParent(spawnPoint.transform);
                    BurstObject(tempGemObj);
                }
                yield return new WaitForSeconds(spawnGapDurationSeconds);
                tempDuration += spawnGapDurationSeconds;
            }
        }
    }

    protected override void Awake()
    {
        base.Awake();
        currentAudioCore = FindObjectOfType<SlotAudioCore>();
        transform.localPosition = Vector3.zero;
    }

    private void Start()
    {
        fadeBackground = GameObject.Find("FadeBackground");
        DisableBigWinContent();
    }
    public virtual void ShowBigWinContent(float targetValue, float initialValue = 0)
    {
        bigWinContent.SetActive(true);
        bigWinAsset.transform.localScale = new Vector3(1, 1, 1);
        // Restores the background-music state, sets music volume to 100 and marks the spin manager
        // as busy until HideBigWinContent runs.
        currentAudioCore.RestoreBGMStateAccordingly(true);
        SoundManager.SetVolumeMusic(100f);
        spinManager.inChecking = true;
        SM_TopUIBarManager.Instance.HideAllPopUp();
        LeanTween.alpha(fadeBackground, 0.5f, 0.5f);
        SoundManager.PlaySFX(explosionSfx);
        var pSObject = Instantiate<ParticleSystem>(explosion);
        pSObject.gameObject.transform.SetParent(explosionContainer.transform);
        pSObject.transform.localPosition = Vector3.zero;
        pSObject.Play();      
        Debug.Log("particle burst duration" + pSObject.main.duration);
        // The explosion instance is destroyed after its particle system's main duration.
        LeanTween.delayedCall(gameObject, pSObject.main.duration, () =>
        {
            Destroy(pSObject.gameObject);
        });
        // After 1 s the sound starts and the title scales from zero to 1.1 over 0.5 s. Its
        // completion reveals the amount text, shrinks the asset to 0.5 and starts the count-up.
        LeanTween.delayedCall(gameObject, 1f, () =>
        {
            PlayBigWinSound();
            bigWinTitleContent.SetActive(true);
            LeanTween.scale(bigWinTitleContent, new Vector3(1.1f, 1.1f, 1f), 0.5f).setOnComplete(() =>
            {
                textBigWinAmount.SetActive(true);
                LeanTween.scale(bigWinAsset, new Vector3(.5f, .5f, .5f), 0.5f);
                ShowTextBigWinAmount(targetValue, initialValue);
            });
        });
    }

    /// <summary>
    /// A win of at least 15× and under 25× the total bet plays bigWin15; any other ratio plays
    /// bigWin25. For example, with a bet of 100, a win of 2000 plays bigWin15 and a win of 3000
    /// plays bigWin25.
    /// </summary>
    void PlayBigWinSound()
    {
        if(spinManager.slotdata.totalWin >= spinManager.slotdata.totalBet * 15 && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet * 25)

        SoundManager.Play(bigWin15, true, null);
        else SoundManager.Play(bigWin25, true, null);
    }

    void PlayCoinLoop()
    {
        SoundManager.PlaySFX(coinSfx);
    }

    public void EnableCommonAsset(bool active)
    {
        textBigWinAmount.SetActive(active);
    }

    private void DisableBigWinContent()
    {
        StopBigWinAnimation();
        bigWinTitleContent.SetActive(false);
        textBigWinAmount.SetActive(false);
        bigWinContent.SetActive(false);
        spinManager.inBigWin = false;
        SlotMachineEvent.DoBigWinEvent(false);
    }

    private void StopBigWinAnimation()
    {

        bigWinTitleContent.transform.localScale = new Vector3(0, 0, 1);
        textBigWinAmount.GetComponent<EasyFontTextMesh>().Text = "0";
        LeanTween.alpha(fadeBackground, 0, 0.5f);
    }

    /// <summary>
    /// Count-up duration grows with the amount counted (target minus initial): up to 1000 takes 9
    /// s, up to 10,000 takes 12 s, up to 100,000 takes 15 s, up to 1,000,000 takes 18 s and up to
    /// 10,000,000 takes 20 s. Larger amounts fall through to 22 s. For example, counting from 0 to
    /// 50,000 takes 15 s. The chosen duration is returned.
    /// </summary>
    protected float ShowTextBigWinAmount(float targetValue, float initialValue = 0)
    {
        float defaultTime;
        var value = targetValue - initialValue;
        if (value <= 1000)
        {
            defaultTime = 9f;
        }
        else if(value >= 1001 && value <= 10000)
        {
            defaultTime = 12f;
        }
        else if(value >= 10001 && value <= 100000)
        {
            defaultTime = 15f;
        }
        else if(value >= 100001 && value <= 1000000)
        {
            defaultTime = 18f;
        }
        else if (value >= 1000001 && value <= 10000000)
        {
            defaultTime = 20f;
        }
        else
        {
            defaultTime = 22f;
        }
        LeanTween.value(bigWinContent, initialValue, targetValue, defaultTime).setOnUpdate((float val) =>
        {
            // Truncates to a whole number and formats it with group separators, so 50000.9 shows
            // as 50,000.
            var intVal = ((long)val);
            textBigWinAmount.GetComponent<EasyFontTextMesh>().Text = intVal.ToString("###,###,###,##0");
        }).setOnComplete(HideBigWinContent);      
        return defaultTime;
    }
    /// <summary>
    /// Waits 2.5 s after the count-up, then resets the visuals and flags. It re-enters free-spin or
    /// default audio depending on the current mode.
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
            this.EnableCommonAsset(false);
            spinManager.inBigWin = false;
            if (spinManager.currentMode == (int)SlotMachineConstant.GameMode.FreeSpin)
            {
                SM_AudioManager.Instance.EnterFreeSpin();
            }
            else
            {
                SM_AudioManager.Instance.EnterDefault();
            }
        });
    }
}
