/*
 * Drives one crocodile target through appear, bite, hit, leave and kill. Awake keeps this object's
 * animators apart from those found across its children, and splits sprite renderers by the
 * "Shadow" tag. ShowAnimation plays "appear" and schedules a "bite" three seconds later.
 * HideAnimation and Death cancel that pending bite and the hit flash, remove the crocodile from
 * its group, and call the group's DisableGameObject after a one-second tween. Death also fades the
 * sprites and shows the payout.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.BranoNex
{
  public class CrocodileBehavior : MonoBehaviour
  {
    public TargetObject.TargetInfo fish;
    private Animator[] crocodileAnimator;
    /// <summary>
    /// Animators that receive the delayed "bite"; the search includes this object's own animators
    /// too.
    /// </summary>
    private Animator[] crocodileChildAnimator;
    private SpriteRenderer[] crocodileImage;
    private SpriteRenderer[] crocodileShadow;
    private CrocodileGroupBehavior gb;
    private PoolView pv;
    private Vector3 startPosition, endPosition;
    private AnimationCurve hitCurve;
    public GameObject dimBg;
    private int tweenId = -1;
    /// <summary>
    /// Handle of the pending bite call, so leaving or dying before three seconds stops it.
    /// </summary>
    private int childTweenId = -1;

    private bool _isDeath;
    public bool isDeath { get { return _isDeath; } }


    private void Awake()
    {
      SpriteRenderer[] spRenderer = GetComponentsInChildren<SpriteRenderer>();
      crocodileAnimator = GetComponents<Animator>();
      // GetComponentsInChildren also returns components on this object, so this list overlaps
      // crocodileAnimator.
      crocodileChildAnimator = GetComponentsInChildren<Animator>();

      hitCurve = new AnimationCurve();
      hitCurve.AddKey(new Keyframe(0, 0.3f, 0, 0));
      hitCurve.AddKey(new Keyframe(0.6f, 0.3f, 0, 0));
      hitCurve.AddKey(new Keyframe(1f, 1f, 0, 0));

      List<SpriteRenderer> normalSp = new List<SpriteRenderer>();
      List<SpriteRenderer> shadowSp = new List<SpriteRenderer>();

      foreach (SpriteRenderer sr in spRenderer)
      {
        if (sr.tag == "Shadow")
        {
          shadowSp.Add(sr);
        }
        else
        {
          normalSp.Add(sr);
        }
      }
      crocodileImage = normalSp.ToArray();
      crocodileShadow = shadowSp.ToArray();
    }//~

    public void InitCrocodile(TargetObject.TargetInfo fishInfo, CrocodileGroupBehavior gb, PoolView pv, int fishId)
    {
      fish = fishInfo;
      this.gb = gb;
      this.pv = pv;
      if (fish.lifePoint <= 0.0)
      {
        gb.RemoveCrocodile(this);
      }
    }//~

    public void ShowAnimation()
    {
      _isDeath = false;
      if (dimBg != null)
      {
        dimBg.SetActive(false);
      }
      LeanTween.cancel(tweenId);
      foreach (Animator anim in crocodileAnimator)
      {
        anim.speed = 1f;
        anim.Play("appear");
      }
      // Three seconds after appearing, every animator in the child list plays "bite".
      childTweenId = LeanTween.delayedCall(gameObject, 3f, () =>
      {
        foreach (Animator anim in crocodileChildAnimator)
        {
          anim.speed = 1f;
          anim.Play("bite");
        }
      }).id;

      foreach (SpriteRenderer img in crocodileImage)
      {
        img.color = new Color(1f, 1f, 1f, 1f);
      }

      foreach (Transform collider in gameObject.transform)
      {
        foreach (Collider2D child in collider.GetComponentsInChildren<Collider2D>())
        {
          child.enabled = true;
        }
      }
    }//~

    public void HideAnimation()
    {
      _isDeath = true;
      LeanTween.cancel(tweenId);
      // Cancels the bite as well as the flash; otherwise a bite could fire on a crocodile that has
      // already left.
      LeanTween.cancel(childTweenId);
      gb.RemoveCrocodile(this);
      foreach (Collider2D col in gameObject.GetComponentsInChildren<Collider2D>())
      {
        col.enabled = false;
      }

      foreach (SpriteRenderer img in crocodileImage)
      {
        img.color = new Color(1f, 1f, 1f, 1f);
      }

      // Unlike the crab and bulb fish, no "fadeout" state is played; after one second the own
      // animators go to "null" and DisableGameObject is called per animator.
      LeanTween.value(gameObject, 0, 1, 1f).setOnComplete(() =>
      {
        foreach (Animator anim in crocodileAnimator)
        {
          anim.speed = 1f;
          anim.Play("null");
          gb.DisableGameObject();
        }
      });
    }//~

    public void Death(int playerId, TargetObject.TargetInfo deathInfo)
    {
      _isDeath = true;
      LeanTween.cancel(tweenId);
      LeanTween.cancel(childTweenId);
      foreach (Collider2D col in gameObject.GetComponentsInChildren<Collider2D>())
      {
        col.enabled = false;
      }
      foreach (SpriteRenderer img in crocodileImage)
      {
        img.color = Color.white;
      }
      // Only this object's animators are frozen; the child list keeps its speed.
      foreach (Animator anim in crocodileAnimator)
      {
        anim.speed = 0f;
      }
      LeanTween.value(gameObject, 1, 0, 1f).setOnUpdate((float t) =>
      {
        foreach (SpriteRenderer img in crocodileImage)
        {
          img.color = new Color(1f, 1f, 1f, t);
        }
        foreach (SpriteRenderer img in crocodileShadow)
        {
          img.color = new Color(0, 0, 0, t);
        }
      }).setOnComplete(() =>
      {
        foreach (Animator anim in crocodileAnimator)
        {
          anim.speed = 1f;
          anim.Play("null");
          gb.DisableGameObject();
        }
      });
      // The payout shows immediately, before the one-second fade finishes.
      pv.ShowCrocodilePayout(deathInfo.payout, playerId);
      gb.RemoveCrocodile(this);
    }//~

    public void HitFishEffect()
    {
      LeanTween.cancel(tweenId);
      // Red-to-white flash over 0.7s; for example, t = 0.5 tints to (1, 0.5, 0.5).
      tweenId = LeanTween.value(gameObject, 0f, 1f, 0.7f).setOnUpdate((float t) =>
      {
        foreach (SpriteRenderer img in crocodileImage)
        {
          img.color = new Color(1f, t, t, 1f);
        }
      } ).id;
    }//~
  }
}
