/*
 * Swaps the stage background with a wipe covered by a moving wave. The left image always holds the
 * current sprite at full fill, and the right image holds the next sprite and fills from 0 to 1.
 * Start picks a random starting sprite. ChangeBackground steps through bgSprite in a cycle and
 * runs two tweens: a particle sweep and a delayed fill. A transition flag blocks new changes until
 * the sweep ends. Pressing A also calls ChangeBackground.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.BranoNex
{
  /// <summary>
  /// For background change in between stages
  /// </summary>
  public class BackgroundBehavior : MonoBehaviour
  {
    public Image leftImage;
    public Image rightImage;
    public ParticleSystem waveParticle;
    public Vector3 wavePositionOffset;

    public float bgTransitionTime = 2f;
    public float waveExtraTime = 0.4f;
    public Sprite[] bgSprite;

    private int spriteIndex;
    /// <summary>
    /// Distance the wave travels during bgTransitionTime; the sweep is scaled from it so the wave
    /// keeps the same speed for its extra time.
    /// </summary>
    private float edgePosition = 3600f;
    private bool isTransition;
    private Vector3 startPost, endPost;

    // Use this for initialization
    void Start()
    {
      spriteIndex = Random.Range(0, bgSprite.Length);
      leftImage.fillAmount = 1;
      rightImage.fillAmount = 0;
      leftImage.sprite = bgSprite[spriteIndex];
      waveParticle.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
      if (Input.GetKeyDown(KeyCode.A))
      {
        ChangeBackground();
      }
    }//~

    public void ChangeBackground()
    {
      // Cleared only when the wave tween completes, so calls made during a running change are
      // ignored.
      if (isTransition) return;

      spriteIndex++;
      // Wraps to the first sprite after the last.
      if (spriteIndex >= bgSprite.Length) spriteIndex = 0;

      rightImage.sprite = bgSprite[spriteIndex];

      waveParticle.gameObject.SetActive(true);
      isTransition = true;

      /// Animate waves moving 
      startPost = new Vector3((edgePosition / bgTransitionTime) * (bgTransitionTime + waveExtraTime), 0, 0);
      // With the defaults (3600, 2s, 0.4s), the speed is 1800 per second over 2.4s, so the wave
      // runs from x = 4320 to x = -4320.
      endPost = new Vector3(-(edgePosition / bgTransitionTime) * (bgTransitionTime + waveExtraTime), 0, 0);

      LeanTween.value(this.gameObject, 0, 1, bgTransitionTime + waveExtraTime).setOnUpdate((float t) =>
      {
        waveParticle.transform.localPosition = startPost + (endPost - startPost) * t + wavePositionOffset;
      }).setOnComplete(() =>
      {
        isTransition = false;
        waveParticle.gameObject.SetActive(false);
      });

      /// Animate background changing
      LeanTween.delayedCall(this.gameObject, waveExtraTime / 2, () =>
      {
        // Starts waveExtraTime/2 after the wave (0.2s by default) and ends at 2.2s, before the
        // wave finishes at 2.4s.
        LeanTween.value(this.gameObject, 0, 1, bgTransitionTime).setOnUpdate((float t) =>
        {
          leftImage.fillAmount = 1 - t;
          rightImage.fillAmount = t;
        }).setOnComplete(() =>
        {
          // Copies the new sprite to the left image and resets both fills, so the next change
          // starts from the same layout.
          leftImage.sprite = rightImage.sprite;
          leftImage.fillAmount = 1;
          rightImage.fillAmount = 0;
        });
      });

    }//~
  }
}
