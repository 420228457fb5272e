/*
 * Runs one taco target's life on screen: InitTaco attaches its info, group and pool view,
 * ShowAnimation plays its appear state, and HitFishEffect tints it on hits. HideAnimation and
 * Death both end it the same way: they set the death flag, cancel the hit tint, disable every
 * child Collider2D and hand the taco back to its group. Death also fades the sprite and shows the
 * payout. Awake must run first, since it caches what these calls use.
 */
using UnityEngine;

namespace MinoDex.Fish
{
  public class TacoBehavior : MonoBehaviour {
    public TargetObject.TargetInfo fish; 
    SpriteRenderer tacoImage;
    Animator[] tacoAnimator;
    TacoGroupBehavior gb;
    PoolView pv;
    Vector3 startPosition;
    Vector3 endPosition;
    AnimationCurve hitCurve;
    bool _isDeath = false;
    public bool isDeath
    {
      get { return _isDeath; }
    }
    public GameObject dimBg;

    void Awake()
    {
      tacoImage = transform.Find("TacoTarget").GetComponentInChildren<SpriteRenderer>();
      tacoAnimator = GetComponentsInChildren<Animator>();
      // The hit curve holds 0.3 until t = 0.6, then rises to 1 at t = 1. Over the 0.7 s tint this
      // gives a red flash, colour (1, 0.3, 0.3), for about 0.42 s, then a return to white.
      hitCurve = new AnimationCurve();
      hitCurve.AddKey(new Keyframe(0f, 0.3f, 0f, 0f));
      hitCurve.AddKey(new Keyframe(0.6f, 0.3f, 0f, 0f));
      hitCurve.AddKey(new Keyframe(1f, 1f, 0f, 0f));
    }

    public Transform GetTarget() {
      return tacoImage.transform;
    }

    public void InitTaco(TargetObject.TargetInfo fishInfo, TacoGroupBehavior gb, PoolView pv,int fishId){
      fish = fishInfo;
      this.gb = gb;
      this.pv = pv;

      // A target that arrives with no life left is handed back to the group right away.
      if (fish.lifePoint <= 0)
        gb.RemoveTaco(this);
    }

    public void ShowAnimation()
    {
      if (dimBg != null)
      {
        dimBg.SetActive(false);
      }
      _isDeath = false;
      tacoImage.color = new Color(1,1,1,1);

      foreach (var item in tacoAnimator)
      {
        item.speed = 1;
        item.Play("appear");
      }
    }

    public void HideAnimation()
    {
      _isDeath = true;
      LeanTween.cancel(tweenId);
      Collider2D[] col = gameObject.GetComponentsInChildren<Collider2D>();
      for (int i = 0; i < col.Length;i++){
        col[i].enabled = false;
      }

      tacoImage.color = new Color(1,1,1,1);
      foreach (var item in tacoAnimator)
      {
        item.speed = 1;
        item.Play("hide");
      }

      // The one-second tween is only a timer, so the hide animation can play before the group
      // removes the taco.
      LeanTween.value(gameObject, 0, 1, 1f).setOnComplete(() =>
      {
        foreach (var item in tacoAnimator)
        {
          item.Play("null");
          gb.RemoveTaco(this);
        }
        gb.DisableGameObject();
      });
    }

    public void Death(int playerId, TargetObject.TargetInfo deathInfo){
      _isDeath = true;
      LeanTween.cancel(tweenId);

      Collider2D[] col = gameObject.GetComponentsInChildren<Collider2D>();
      for (int i = 0; i < col.Length;i++){
        col[i].enabled = false;
      }

      tacoImage.color = Color.white;
      foreach (var item in tacoAnimator)
      {
        item.speed = 0;
      }

      // This fades alpha from 1 to 0 over one second while the animators stand frozen at speed 0.
      LeanTween.value(gameObject, 1, 0, 1f).setOnUpdate((float t) =>
      {
        tacoImage.color = new Color(1,1,1,t);
      });

      foreach (var item in tacoAnimator)
      {
        item.speed = 1;
        item.Play("null");
      }

      pv.ShowTacoPayout(deathInfo.payout, playerId);

      gb.RemoveTaco(this);
      gb.DisableGameObject();
    }

    /// <summary>
    /// The id of the running hit tint is kept so that a new hit, a hide or a death can cancel it
    /// first.
    /// </summary>
    int tweenId = -1;
    public void HitFishEffect(){
      LeanTween.cancel(tweenId);

      tweenId = LeanTween.value(gameObject, 0, 1, 0.7f).setOnUpdate((float t) => {
        float val = hitCurve.Evaluate(t);
        tacoImage.color = new Color(1, val, val, 1);
      }).id;
    }
  }
}
