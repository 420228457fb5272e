/*
 * Swaps a full-screen background between the sprites in bgSprite by wiping rightImage in over
 * leftImage while a wave particle sweeps across. Start shows a random sprite. ChangeBackground,
 * also triggered by the A key, moves to the next sprite cyclically and ignores calls while a
 * transition runs. isTransition is cleared only when the longer wave tween finishes, not when the
 * wipe ends.
 */
using MinoDex.Fish;
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish
{
public class BackgroundBehavior : MonoBehaviour
{
    public Image leftImage;
    public Image rightImage;
    public ParticleSystem waveParticle;
    public Vector3 wavePositionOffset;

    public float bgTransitionTime = 2;
    public float waveExtraTime = 0.4f;

    public Sprite[] bgSprite;

    private int spriteIndex = 0;
    /// <summary>
    /// The wave's start and end distance from centre for a transition lasting bgTransitionTime;
    /// ChangeBackground scales it up for the longer wave duration.
    /// </summary>
    private float edgePosition = 3600;

    private bool isTransition = false;

    private Vector3 startPost;
    private Vector3 endPost;

    void Start()
    {
        spriteIndex = UnityEngine.Random.Range(0, bgSprite.Length);
        leftImage.fillAmount = 1f;
        rightImage.fillAmount = 0;

        leftImage.sprite = bgSprite[spriteIndex];
        waveParticle.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.A))
            ChangeBackground();
    }

    public void ChangeBackground()
    {
        if (isTransition)
            return;

        // Wraps to the first sprite after the last one; with 3 sprites, index 2 moves to 0.
        spriteIndex += 1;
        if (spriteIndex >= bgSprite.Length)
            spriteIndex = 0;

        rightImage.sprite = bgSprite[spriteIndex];

        waveParticle.gameObject.SetActive(true);
        isTransition = true;

        // Scaling keeps the wave speed at 2 × edgePosition / bgTransitionTime. With the defaults,
        // x runs from 4320 to -4320 over 2.4 s, which is 3600 units per second, plus
        // wavePositionOffset.
        startPost = new Vector3(edgePosition / bgTransitionTime * (bgTransitionTime + waveExtraTime), 0, 0);
        endPost = new Vector3(-edgePosition / bgTransitionTime * (bgTransitionTime + waveExtraTime), 0, 0);

        LeanTween.value(gameObject, 0, 1, bgTransitionTime + waveExtraTime).setOnUpdate((float t) =>
        {
            waveParticle.transform.localPosition = (startPost + (endPost - startPost) * t) + wavePositionOffset;
        }).setOnComplete(() =>
        {
            isTransition = false;
            waveParticle.gameObject.SetActive(false);
        });

        // The wipe starts waveExtraTime / 2 (0.2 s by default) after the wave and ends 0.2 s
        // before it, so the wave brackets the wipe on both sides.
        LeanTween.delayedCall(gameObject, waveExtraTime / 2, () =>
         {
             LeanTween.value(gameObject, 0, 1, bgTransitionTime).setOnUpdate((float t) =>
             {
                 leftImage.fillAmount = 1f - t;
                 rightImage.fillAmount = t;
             }).setOnComplete(() =>
             {
                 // Copying the new sprite to the left image and resetting the fills leaves the
                 // right image empty and ready for the next transition.
                 leftImage.sprite = rightImage.sprite;

                 leftImage.fillAmount = 1f;
                 rightImage.fillAmount = 0f;
             });
         });
    }
}
}
