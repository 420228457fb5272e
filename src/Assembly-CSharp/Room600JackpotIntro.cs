/*
 * Fades a CanvasGroup in, fires the Animator's "animate" trigger, and when
 * FlagOnAnimationCompleted runs, fades back out and returns the Animator to its Idle state.
 */
using UnityEngine;

public class Room600JackpotIntro : MonoBehaviour
{   
    CanvasGroup canvasGroup;
    Animator animator;
    // Use this for initialization
    void Awake()
    {
        canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.alpha = 0;
        animator = GetComponent<Animator>();
    }

    /// <summary>
    /// Returns a fixed 4 s for callers to wait on, whatever the clip's real length. Cancelling
    /// first stops any fade running on this object, so a repeated call restarts the fade from alpha
    /// 0.
    /// </summary>
    public float Show()
    {        
        var duration = 4f;
        LeanTween.cancel(gameObject);
        LeanTween.value(gameObject, 0, 1f, .5f)
            .setOnUpdate((float t) =>
            {
                canvasGroup.alpha = t;
            })
            .setOnComplete(() => {
                animator.SetTrigger("animate");
            });
        return duration;
    }
    void FlagOnAnimationCompleted()
    {
        LeanTween.value(gameObject, 1, 0, .5f)
              .setOnUpdate((float t) =>
              {
                  canvasGroup.alpha = t;
              })
              .setOnComplete(() =>
              {
                  animator.Play("Idle");
              });
    }
}
