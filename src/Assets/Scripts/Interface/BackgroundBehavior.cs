/*
 * Switches the background by sweeping the next sprite across the current one with UI fill amounts,
 * while a wave particle crosses the screen over the seam. leftImage holds the current sprite.
 * ChangeBackground puts the next sprite in rightImage and fills it in as leftImage empties. It
 * then copies the sprite back to leftImage and resets both fills, so every transition starts from
 * the same layout. isTransition is set at the start and cleared when the wave tween ends, so calls
 * made during a transition are ignored.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish5
{
    public class BackgroundBehavior : MonoBehaviour
    {
        public Image leftImage;
        public Image rightImage;

        public ParticleSystem waveParticle;
        public Vector3 wavePositionOffset;

        public Sprite[] bgSprite;
        private int spriteIndex;

        public float bgTransitionTime = 2.0f;
        public float waveExtraTime = 0.4f;

        /// <summary>
        /// Distance in local units the wave covers per bgTransitionTime. It is scaled by the longer
        /// wave duration below.
        /// </summary>
        private float edgePosition = 3600f;
        private bool isTransition;
        private Vector3 startPost;
        private Vector3 endPost;

        private void Start()
        {
            spriteIndex = Random.Range(0, bgSprite.Length);
            leftImage.fillAmount = 1f;
            rightImage.fillAmount = 0f;
            leftImage.sprite = bgSprite[spriteIndex];

            waveParticle.gameObject.SetActive(false);
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.A))
            {
                ChangeBackground();
            }
        }

        public void ChangeBackground()
        {
            if (isTransition)
                return;

            spriteIndex++;
            if(spriteIndex >= bgSprite.Length)
            {
                spriteIndex = 0;
            }

            rightImage.sprite = bgSprite[spriteIndex];
            waveParticle.gameObject.SetActive(true);
            isTransition = true;
            // The wave keeps a speed of edgePosition/bgTransitionTime over the longer wave
            // duration. With the defaults that is 3600/2 * 2.4 = 4320, so it runs from x = 4320 to
            // x = -4320, plus wavePositionOffset.
            startPost = new Vector3((edgePosition / bgTransitionTime) * (bgTransitionTime + waveExtraTime), 0f, 0f);
            endPost = new Vector3((-edgePosition / bgTransitionTime) * (bgTransitionTime + waveExtraTime), 0f, 0f);
            LeanTween.value(gameObject, 0f, 1f, bgTransitionTime + waveExtraTime)
                .setOnUpdate((t) =>
                {
                    waveParticle.transform.localPosition = startPost + (endPost - startPost) * t + wavePositionOffset;
                })
                .setOnComplete(() =>
                {
                    isTransition = false;
                    waveParticle.gameObject.SetActive(false);
                })
                ;


            // The fill tween starts waveExtraTime/2 (0.2 s with the defaults) after the wave and
            // lasts bgTransitionTime. It therefore ends 0.2 s before the wave tween that clears
            // isTransition.
            LeanTween.delayedCall(gameObject, waveExtraTime / 2f, () =>
            {
                LeanTween.value(gameObject, 0f, 1f, bgTransitionTime)
                    .setOnUpdate((t) =>
                    {
                        leftImage.fillAmount = 1f - t;
                        rightImage.fillAmount = t;
                    })
                    .setOnComplete(() =>
                    {
                        leftImage.sprite = rightImage.sprite;
                        leftImage.fillAmount = 1f;
                        rightImage.fillAmount = 0f;
                    });
            });
        }
    }
}
