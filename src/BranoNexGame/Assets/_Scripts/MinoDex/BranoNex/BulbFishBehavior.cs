/*
 * Drives one bulb fish target through appear, hit, leave and kill. Awake sorts child sprite
 * renderers into body and shadow arrays, skipping any object named "Light". InitBulbFish binds the
 * target data, the owning group and the pool view. ShowAnimation, HideAnimation and Death switch
 * colliders, animator states, tint and the light/dim objects. Hide and Death remove the fish from
 * the group, then call the group's DisableGameObject after a one-second tween. The shared tweenId
 * lets every state change cancel a running hit flash so it cannot overwrite the new colors.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.BranoNex
{
  public class BulbFishBehavior : MonoBehaviour
  {
    public TargetObject.TargetInfo fish;
    /// <summary>
    /// Taken from this object only, not from children.
    /// </summary>
    private Animator[] bulbFishAnimator;
    private SpriteRenderer[] bulbFishImage;
    private SpriteRenderer[] bulbFishShadow;
    private BulbFishGroupBehavior gb;
    private PoolView pv;
    private Vector3 startPosition, endPosition;
    /// <summary>
    /// Keys hold 0.3 until time 0.6, then rise to 1 at time 1.
    /// </summary>
    private AnimationCurve hitCurve;
    public GameObject selfLight;
    public GameObject dimBg;

    /// <summary>
    /// Stays -1 until the first hit; cancelling -1 is how the methods treat "no flash running".
    /// </summary>
    private int tweenId = -1;

    private bool _isDeath;
    public bool isDeath { get { return _isDeath; } }

    private void Awake()
    {
      SpriteRenderer[] spRenderer = GetComponentsInChildren<SpriteRenderer>();
      bulbFishAnimator = GetComponents<Animator>();

      hitCurve = new AnimationCurve();
      hitCurve.AddKey(new Keyframe(0, 0.3f, 0, 0));
      hitCurve.AddKey(new Keyframe(0.6f, 0.3f, 0, 0));
      hitCurve.AddKey(new Keyframe(1f, 1f, 0, 0));

      List<SpriteRenderer> normalSp = new List<SpriteRenderer>();
      List<SpriteRenderer> shadowSp = new List<SpriteRenderer>();

      foreach (SpriteRenderer sr in spRenderer)
      {
        // Renderers on objects named "Light" go into neither array, so tints and fades leave them
        // alone.
        if (sr.gameObject.name != "Light")
        {
          // Shadow renderers fade as black in Death; all others are tinted as body sprites.
          if (sr.tag == "Shadow")
          {
            shadowSp.Add(sr);
          }
          else
          {
            normalSp.Add(sr);
          }

        }
      }

      bulbFishImage = normalSp.ToArray();
      bulbFishShadow = shadowSp.ToArray();
    }//~

    public void InitBulbFish(TargetObject.TargetInfo fishInfo, BulbFishGroupBehavior gb, PoolView pv, int fishId)
    {
      fish = fishInfo;
      this.gb = gb;
      this.pv = pv;
      // A target that arrives with no life left is removed from the group at once.
      if (fish.lifePoint <= 0.0)
      {
        gb.RemoveBulbFish(this);
      }
    }//~

    public void ShowAnimation()
    {
      _isDeath = false;
      LeanTween.cancel(tweenId);
      foreach (Animator anim in bulbFishAnimator)
      {
        anim.speed = 1f;
        anim.Play("appear");
      }

      foreach (SpriteRenderer img in bulbFishImage)
      {
        img.color = new Color(1f, 1f, 1f, 1f);
      }

      // Walks the direct children and their descendants, so only colliders below this object are
      // re-enabled.
      foreach (Transform collider in gameObject.transform)
      {
        foreach (Collider2D child in collider.GetComponentsInChildren<Collider2D>())
        {
          child.enabled = true;
        }
      }

      if (selfLight != null)
      {
        selfLight.SetActive(true);
      }

      if (dimBg != null)
      {
        dimBg.SetActive(false);
      }
    }//~

    public void HideAnimation()
    {
      _isDeath = true;
      LeanTween.cancel(tweenId);
      gb.RemoveBulbFish(this);
      foreach (Collider2D col in gameObject.GetComponentsInChildren<Collider2D>())
      {
        col.enabled = false;
      }
      foreach (Animator anim in bulbFishAnimator)
      {
        anim.speed = 1f;
        anim.Play("fadeout");
      }
      foreach (SpriteRenderer img in bulbFishImage)
      {
        // Keeps the current alpha but clears any red hit tint.
        img.color = new Color(1f, 1f, 1f, img.color.a);
      }
      // After one second the animators go to "null" and DisableGameObject is called, once per
      // animator, since the call sits inside the loop.
      LeanTween.value(gameObject, 0, 1, 1f).setOnComplete(() =>
      {
        foreach (Animator anim in bulbFishAnimator)
        {
          anim.speed = 1f;
          anim.Play("null");
          gb.DisableGameObject();
        }
      });
      if (selfLight != null)
      {
        selfLight.SetActive(false);
      }
      if (dimBg != null)
      {
        dimBg.SetActive(true);
      }
    }//~

    public void Death(int playerId, TargetObject.TargetInfo deathInfo)
    {
      _isDeath = true;
      LeanTween.cancel(tweenId);
      foreach (Collider2D col in gameObject.GetComponentsInChildren<Collider2D>())
      {
        col.enabled = false;
      }
      foreach (SpriteRenderer img in bulbFishImage)
      {
        img.color = Color.white;
      }
      foreach (Animator anim in bulbFishAnimator)
      {
        // Animators are frozen so the fade plays over the current pose.
        anim.speed = 0f;
      }
      // Fades alpha from 1 to 0 over one second: body sprites stay white and shadows stay black.
      LeanTween.value(gameObject, 1, 0, 1f).setOnUpdate((float t) =>
      {
        foreach (SpriteRenderer img in bulbFishImage)
        {
          img.color = new Color(1f, 1f, 1f, t);
        }

        foreach (SpriteRenderer img in bulbFishShadow)
        {
          img.color = new Color(0, 0, 0, t);
        }
      }).setOnComplete(() =>
      {
        foreach (Animator anim in bulbFishAnimator)
        {
          anim.speed = 1f;
          anim.Play("null");
          gb.DisableGameObject();
        }
      });
      // The payout shows at once, without waiting for the fade.
      pv.ShowBulbFishPayout(deathInfo.payout, playerId);
      gb.RemoveBulbFish(this);
      if (selfLight != null)
      {
        selfLight.SetActive(false);
      }

      if (dimBg != null)
      {
        dimBg.SetActive(true);
      }
    }//~

    public void HitFishEffect()
    {
      LeanTween.cancel(tweenId);
      // Flash runs from red back to white over 0.7s; for example, t = 0.5 gives the color (1, 0.5,
      // 0.5).
      tweenId = LeanTween.value(gameObject, 0f, 1f, 0.7f).setOnUpdate((float t) =>
      {
        foreach (SpriteRenderer img in bulbFishImage)
        {
          img.color = new Color(1f, t, t, 1f);
        }
      } ).id;
    }//~
  }
}
