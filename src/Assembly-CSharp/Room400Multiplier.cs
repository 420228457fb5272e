/*
 * Shows a one-shot multiplier badge that scales in, counts the spin's total win up on a text mesh
 * with a repeating coin sound, holds, scales out and destroys itself. Awake hides the badge at
 * zero scale with both animators off. Show drives the whole sequence through chained LeanTween
 * callbacks and returns its expected length so callers can wait for it.
 */
using UnityEngine;
using ValbeTia.SlotMachine;

public class Room400Multiplier : MonoBehaviour
{
    public enum MultiplierType
    {
        x2,
        x3
    }

    public float showPositionY = 0.18f;
    public float hidePositionY = 3f;
    tk2dSpriteAnimator animator;
    tk2dSpriteAnimator animatorMultiplier;

    public GameObject amount, multiplierNumber;
    /// <summary>
    /// Only its X and Z are kept; Awake replaces Y with showPositionY.
    /// </summary>
    Vector3 defaultPos;
    public AudioClip multiplierSfx;
    public AudioClip coinLoopSfx;

    SpinManager spinManager;

    void Awake()
    {
        spinManager = FindObjectOfType<SpinManager>();
        animator = gameObject.GetComponent<tk2dSpriteAnimator>();
        animator.enabled = false;
        animatorMultiplier = multiplierNumber.gameObject.GetComponent<tk2dSpriteAnimator>();
        animatorMultiplier.enabled = false;
        defaultPos = transform.localPosition;
        transform.localPosition = new Vector3(defaultPos.x, showPositionY, defaultPos.z);
        // Zero scale keeps the badge invisible until Show scales it up.
        transform.localScale = Vector3.zero;
        amount.SetActive(false);
        amount.GetComponent<EasyFontTextMesh>().Text = "0";
    }

    public float Show(MultiplierType type = MultiplierType.x2, float delay = 0f)
    {
        SoundManager.PlaySFX(multiplierSfx);
        Debug.Log(" multiplier type is: " + type.ToString());
        animator.enabled = true;
        animator.Play("Multiplier");
        animatorMultiplier.enabled = true;
        // Plays the clip named after the enum value, "x2" or "x3".
        animatorMultiplier.Play(type.ToString());

        float showDuration = 0f;
        float animateHideDuration = .5f;
        float appearDuration = .5f;
        float holdTime = 2f;
        float totalTimeForValueTween = 2f;

        showDuration += appearDuration;

        LeanTween.scale(gameObject, Vector3.one, appearDuration)
            .setDelay(delay)
            .setEase(LeanTweenType.notUsed)
            .setOnComplete(() =>
            {
                amount.SetActive(true);
                // Coin sound every 0.08 s starting at 0.1 s, so about 24 plays during the 2 s
                // count; it is cancelled when the count completes.
                InvokeRepeating("PlayCoinLoop", 0.1f, 0.08f);

                LeanTween.value(amount, 0, spinManager.slotdata.totalWin, totalTimeForValueTween)
                    .setOnUpdate((float value) =>
                    {
                        amount.GetComponent<EasyFontTextMesh>().Text = value.ToString("###,###,###,##0");
                    })
                    .setOnComplete(() =>
                    {
                        CancelInvoke("PlayCoinLoop");
                        LeanTween.scale(gameObject, Vector3.zero, animateHideDuration)
                            .setDelay(holdTime)
                            .setEase(LeanTweenType.easeInBack)                           
                            .setOnComplete(() =>
                            {
                                animator.enabled = false;
                                animatorMultiplier.enabled = false;
                                amount.SetActive(false);
                                // Destroying the object means each instance can run Show only
                                // once.
                                CleanUp();
                            });
                    });
            });

        // The returned length is delay + 0.5 appear + 2 count + 2 hold + 0.5 hide; e.g. delay 1
        // gives 6 s.
        showDuration += animateHideDuration;
        showDuration += delay;
        showDuration += holdTime;
        showDuration += totalTimeForValueTween;
        return showDuration;
    }

    void PlayCoinLoop()
    {
        SoundManager.PlaySFX(coinLoopSfx);
    }

    void CleanUp()
    {
        Destroy(gameObject);
    }
}
