/*
 * Shows the big-win screen for another slot room. It plays an explosion, then scales in a title
 * and counts the amount up, while a nested helper sprays gem objects for as long as the count
 * lasts. The count duration comes from ShowTextBigWinAmount, which also schedules
 * HideBigWinContent. That method restores the SpinManager flags and the audio mode. Start hides
 * everything first, and StopBigWinAnimation resets the title scale, the text and the fade so the
 * next showing starts from zero.
 */
using System.Collections;
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;

public class CustomBigWinRoom400 : MonoBehaviour
{
    /// <summary>
    /// Spawns gem prefabs at a point and pushes each one with a ConstantForce component, so every
    /// prefab needs that component.
    /// </summary>
    [System.Serializable]
    public class BurstSprite
    {
        [SerializeField] private GameObject[] prefabGemObject;
        [SerializeField] private GameObject spawnPoint;
        [SerializeField] private float forcePower = 10f;

        public void StartBursting(MonoBehaviour mono, int gemVariation, float duration)
        {
            mono.StartCoroutine(PoppingOutGems(gemVariation, durationSeconds: duration));
        }

        /// <summary>
        /// The vertical force is tweened from +y to -y over 2 seconds, so each gem rises, slows and
        /// falls. The sideways force stays fixed within ±0.1 × forcePower (±1 at the default 10).
        /// Each gem is destroyed after 4 seconds.
        /// </summary>
        void BurstObject(GameObject targetObj)
        {
            float xforce = Random.Range(-0.1f, 0.1f) * forcePower;
            float yforceAmount = Random.Range(1.5f, 3.5f);

            LeanTween.value(targetObj, yforceAmount, -yforceAmount, 2f) //Min/max force, duration
                .setOnUpdate((float val) =>
                {
                    Vector3 f = new Vector3(xforce, val, 0);
                    targetObj.GetComponent<ConstantForce>().force = f; ;
                });

            LeanTween.delayedCall(targetObj, 4f, ()=> { Destroy(targetObj); });
        }

        /// <summary>
        /// Every spawnGapDurationSeconds it spawns repetition gems until the elapsed time passes
        /// durationSeconds. With the defaults and a 9 second duration, that is about 91 rounds of 2
        /// gems. The prefab index is drawn from 0 to gemVariation - 1, so the array needs at least
        /// gemVariation entries.
        /// </summary>
        private IEnumerator PoppingOutGems(int gemVariation, float durationSeconds = 3f, int repetition = 2, float spawnGapDurationSeconds = 0.1f)
        {
            float tempDuration = 0f;
            while (tempDuration <= durationSeconds)
            {
                for (int i = 0; i < repetition; i++)
                {
                    GameObject spawnedGemObject = Instantiate(prefabGemObject[Random.Range(0, gemVariation)], spawnPoint.transform.position, Quaternion.identity);
                    spawnedGemObject.transform.SetParent(spawnPoint.transform);
                    BurstObject(spawnedGemObject);
                }
                yield return new WaitForSeconds(spawnGapDurationSeconds);
                tempDuration += spawnGapDurationSeconds;
            }
        }
    }

    [SerializeField] protected BurstSprite burstSprite;
    protected GameObject fadeBackground;

    private SpinManager spinManager;

    [UnityEngine.SerializeField] protected GameObject bigWinTitleContent;
    [UnityEngine.SerializeField] protected GameObject bigWinContent;
    [UnityEngine.SerializeField] protected GameObject textBigWinAmount;

    [UnityEngine.SerializeField] protected ParticleSystem explosion;
    public AudioClip explosionSfx;
    public AudioClip coinSfx;
    public GameObject particleContainer;

    private ParticleSystem psExplosion;

    System.Action finishOnCompleteAction;

    protected SlotAudioCore currentAudioCore;

    void Awake()
    {
        currentAudioCore = FindObjectOfType<SlotAudioCore>();
        spinManager = FindObjectOfType<SpinManager>();
        // Centers the screen on its parent regardless of where it was placed.
        transform.localPosition = Vector3.zero;
    }

    void Start()
    {
        fadeBackground = GameObject.Find("FadeBackground");

        DisableBigWinContent();
    }

    /// <summary>
    /// Virtual so a room can replace the sequence. The explosion plays at once. After 1 second the
    /// big-win sound loops and the title scales in. When that scale finishes, the count and the gem
    /// burst start together with the same duration.
    /// </summary>
    public virtual void ShowBigWinContent(float targetValue, float initialValue = 0f)
    {
        bigWinContent.SetActive(true);

        currentAudioCore.RestoreBGMStateAccordingly(true);

        SoundManager.SetVolumeMusic(100);

        spinManager.inChecking = true;
        SM_TopUIBarManager.Instance.HideAllPopUp();
        LeanTween.alpha(fadeBackground, 0.5f, 0.5f);

        SoundManager.PlaySFX(explosionSfx, false, 0f, float.MaxValue, float.MaxValue, default(Vector3), null, SoundDuckingSetting.DoNotDuck);
        // Each showing instantiates a new explosion under particleContainer. The reference is kept
        // so DisableBigWinContent can stop it.
        psExplosion = Instantiate(explosion);
        psExplosion.transform.parent = particleContainer.transform;
        psExplosion.Play();

        LeanTween.delayedCall(gameObject, 1f, () =>
        {
            SoundManager.Play(SM_AudioManager.Instance.bigWinSfx, true);

            bigWinTitleContent.SetActive(true);
            LeanTween.scale(bigWinTitleContent, new Vector3(1.1f, 1.1f, 1f), 0.5f).setOnComplete(() => {

                textBigWinAmount.SetActive(true);
                float duration = ShowTextBigWinAmount(targetValue: targetValue, initialValue: initialValue);
                burstSprite.StartBursting(this, 5, duration);

            });
        });
    }

    void PlayCoinLoop()
    {
        SoundManager.PlaySFX(coinSfx, false, 0f, float.MaxValue, float.MaxValue, default(Vector3), null, SoundDuckingSetting.DoNotDuck);
    }

    public void EnableCommonAsset(bool active)
    {
        textBigWinAmount.SetActive(active);
    }

    /// <summary>
    /// At start-up psExplosion has not been created yet, so the check skips the particle cleanup.
    /// </summary>
    void DisableBigWinContent()
    {
        StopBigWinAnimation();

        if (psExplosion)
        {
            psExplosion.Stop();
            Destroy(psExplosion);
        }

        bigWinTitleContent.SetActive(false);
        textBigWinAmount.SetActive(false);
        bigWinContent.SetActive(false);
        spinManager.inBigWin = false;

        SlotMachineEvent.DoBigWinEvent(false);

    }

    void StopBigWinAnimation()
    {
        // A zero title scale is the starting point for the 1.1 scale-in in ShowBigWinContent.
        bigWinTitleContent.transform.localScale = new Vector3(0, 0, 1);
        textBigWinAmount.GetComponent<EasyFontTextMesh>().Text = 0 + "";
        LeanTween.alpha(fadeBackground, 0, 0.5f);
    }

    #region old method
    /// <summary>
    /// Uses the same stepped durations as the count elsewhere (9 to 22 seconds by amount). It
    /// returns the chosen duration so the gem burst can run for the same time.
    /// </summary>
    protected float ShowTextBigWinAmount(float targetValue, float initialValue = 0f)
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

        return tweenDuration;
    }

    void HideBigWinContent()
    {
        // After a 2.5 second pause it resets the visuals, clears inChecking and inBigWin, and
        // returns the audio to free-spin or default mode.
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
        });
    }
    #endregion
}
