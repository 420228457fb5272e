/*
 * Drives one crab target through appear, hit, leave and kill. Awake splits child sprite renderers
 * into body and shadow arrays by the "Shadow" tag. InitCrab binds the target data, the group and
 * the pool view. ShowAnimation hides the dim background and re-enables colliders. HideAnimation
 * and Death remove the crab from its group, disable the colliders, and call the group's
 * DisableGameObject after a one-second tween. Only Death fades sprites and shows a payout. A
 * single tweenId tracks the hit flash so each state change can cancel it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.BranoNex
{
  public class CrabBehavior : MonoBehaviour
  {
    public TargetObject.TargetInfo fish;
    private Animator[] crabAnimator;
    private SpriteRenderer[] crabImage;
    private SpriteRenderer[] crabShadow;
    private CrabGroupBehavior gb;
    private PoolView pv;
    private Vector3 startPosition, endPosition;
    private AnimationCurve hitCurve;
    public GameObject dimBg;
    private int tweenId = -1;

    private bool _isDeath;
    public bool isDeath { get { return _isDeath; } }

    private void Awake()
    {
      SpriteRenderer[] spRenderer = GetComponentsInChildren<SpriteRenderer>();
      // Collects animators on this object and its ancestors, so the appear, fadeout and null
      // states also play on parent animators.
      crabAnimator = GetComponentsInParent<Animator>();

      hitCurve = new AnimationCurve();
      hitCurve.AddKey(new Keyframe(0, 0.3f, 0, 0));
      hitCurve.AddKey(new Keyframe(0.6f, 0.3f, 0, 0));
      hitCurve.AddKey(new Keyframe(1f, 1f, 0, 0));

      List<SpriteRenderer> normalSp = new List<SpriteRenderer>();
      List<SpriteRenderer> shadowSp = new List<SpriteRenderer>();

      foreach (SpriteRenderer sr in spRenderer)
      {
        // No name filter here, unlike the bulb fish: every non-shadow renderer is tinted.
        if (sr.tag == "Shadow")
        {
          shadowSp.Add(sr);
        }
        else
        {
          normalSp.Add(sr);
        }
      }
      crabImage = normalSp.ToArray();
      crabShadow = shadowSp.ToArray();
    }//~

    public void InitCrab(TargetObject.TargetInfo fishInfo, CrabGroupBehavior gb, PoolView pv, int fishId)
    {
      fish = fishInfo;
      this.gb = gb;
      this.pv = pv;
      // Zero or negative life removes the crab from the group right away.
      if (fish.lifePoint <= 0.0)
      {
        gb.RemoveCrab(this);
      }
    }//~

    public void ShowAnimation()
    {
      // Turned off on appear; neither HideAnimation nor Death turns it back on in this class.
      if (dimBg != null)
      {
        dimBg.SetActive(false);
      }
      _isDeath = false;
      LeanTween.cancel(tweenId);
      foreach (Animator anim in crabAnimator)
      {
        anim.speed = 1f;
        anim.Play("appear");
      }

      foreach (SpriteRenderer img in crabImage)
      {
        img.color = new Color(1f, 1f, 1f, 1f);
      }

      // Only colliders on children and below are re-enabled, not any on this object itself.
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
      gb.RemoveCrab(this);
      foreach (Collider2D col in gameObject.GetComponentsInChildren<Collider2D>())
      {
        col.enabled = false;
      }
      foreach (Animator anim in crabAnimator)
      {
        anim.speed = 1f;
        anim.Play("fadeout");
      }
      foreach (SpriteRenderer img in crabImage)
      {
        // Resets to fully opaque white, which also clears the hit tint and any partial fade.
        img.color = new Color(1f, 1f, 1f, 1f);
      }
      // One-second wait for the fadeout clip; DisableGameObject is called once for each animator
      // in the loop.
      LeanTween.value(gameObject, 0, 1, 1f).setOnComplete(() =>
      {
        foreach (Animator anim in crabAnimator)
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
      foreach (Collider2D col in gameObject.GetComponentsInChildren<Collider2D>())
      {
        col.enabled = false;
      }
      foreach (SpriteRenderer img in crabImage)
      {
        img.color = Color.white;
      }
      // Freezes every collected animator, parents included, for the fade.
      foreach (Animator anim in crabAnimator)
      {
        anim.speed = 0f;
      }
      // Alpha goes from 1 to 0 over one second; shadows keep RGB 0 so they stay black while
      // fading.
      LeanTween.value(gameObject, 1, 0, 1f).setOnUpdate((float t) =>
      {
        foreach (SpriteRenderer img in crabImage)
        {
          img.color = new Color(1f, 1f, 1f, t);
        }

        foreach (SpriteRenderer img in crabShadow)
        {
          img.color = new Color(0, 0, 0, t);
        }
      }).setOnComplete(() =>
      {
        foreach (Animator anim in crabAnimator)
        {
          anim.speed = 1f;
          anim.Play("null");
          gb.DisableGameObject();
        }
      });
      // The payout shows at once, and the crab leaves the group before the fade ends.
      pv.ShowCrabPayout(deathInfo.payout, playerId);
      gb.RemoveCrab(this);
    }//~

    public void HitFishEffect()
    {
      LeanTween.cancel(tweenId);
      // Cancels the old flash first so rapid hits restart from red instead of stacking tweens.
      tweenId = LeanTween.value(gameObject, 0f, 1f, 0.7f).setOnUpdate((float t) =>
      {
        foreach (SpriteRenderer img in crabImage)
        {
          img.color = new Color(1f, t, t, 1f);
        }
      } ).id;
    }//~
  }
}
