/*
 * Cross-fades a full-screen UI background from one sprite to the next in a fixed list, while a
 * wave particle sweeps across the screen. Start shows a random sprite in the left image.
 * ChangeBackground, also fired by the A key, loads the next sprite into the right image and starts
 * two tweens: the wave moves for bgTransitionTime plus waveExtraTime, and the fill swap starts
 * waveExtraTime/2 later. isTransition ignores new requests until the wave tween finishes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish9
{
    public class BackgroundBehavior : MonoBehaviour
    {
        public float bgTransitionTime = 2.0f;
        public float waveExtraTime = 0.4f;
        public Image leftImage;
        public Image rightImage;
        public ParticleSystem waveParticle;
        public Vector3 wavePositionOffset;

        public Sprite[] bgSprite;
        int spriteIndex = 0;

        float edgePosition = 3600.0f;
        bool isTransition = false;

        Vector3 startPost;
        Vector3 endPost;

        void Start()
        {
            // Integer Random.Range excludes its upper bound, so any index is valid as long as
            // bgSprite has at least one sprite.
            spriteIndex = UnityEngine.Random.Range(0, bgSprite.Length);

            leftImage.fillAmount = 1.0f;
            rightImage.fillAmount = 0.0f;
            leftImage.sprite = bgSprite[spriteIndex];
            waveParticle.gameObject.SetActive(false);
        }
        void Update()
        {
            if (Input.GetKeyDown(KeyCode.A))
            {
                ChangeBackground();
            }
        }

        public void ChangeBackground()
        {
            // isTransition is cleared only when the wave tween completes at T+E. With defaults
            // that is 2.4 s, after the fill swap has finished at 0.2+2.0 = 2.2 s.
            if (isTransition)
                return;

            spriteIndex++;
            // Wraps back to the first sprite after the last one, so backgrounds cycle in order.
            if(spriteIndex >= bgSprite.Length)
            {
                spriteIndex = 0;
            }
            rightImage.sprite = bgSprite[spriteIndex];

            waveParticle.gameObject.SetActive(true);
            this.isTransition = true;
            // The wave travels from +X to -X over T+E seconds, at 2*edge/T units per second. With
            // defaults: 3600/2*2.4 = 4320, so it runs from 4320 to -4320 at 3600 units/s.
            startPost = new Vector3(this.edgePosition / this.bgTransitionTime * (this.bgTransitionTime + this.waveExtraTime), 0,0);
            endPost = new Vector3(-this.edgePosition / this.bgTransitionTime * (this.bgTransitionTime + this.waveExtraTime), 0, 0);
            LeanTween.value(this.gameObject, 0.0f, 1.0f, this.bgTransitionTime + this.waveExtraTime).setOnUpdate((float t) => {
                waveParticle.transform.localPosition = this.startPost + ((this.endPost - this.startPost) * t) + wavePositionOffset;
            }).setOnComplete(()=> {
                isTransition = false;
                waveParticle.gameObject.SetActive(false);
            });

            //Delay half of wave time
            LeanTween.delayedCall(this.gameObject, this.waveExtraTime / 2.0f, () => {
                LeanTween.value(this.gameObject, 0.0f, 1.0f, this.bgTransitionTime).setOnUpdate((float t) => {
                    leftImage.fillAmount = (1.0f - t);
                    rightImage.fillAmount = t;
                }).setOnComplete(() => {
                    // The finished sprite moves to the left image and the fills reset, so the
                    // right image is free for the next change.
                    this.leftImage.sprite = this.rightImage.sprite;
                    leftImage.fillAmount = 1.0f;
                    rightImage.fillAmount = 0.0f;
                });
            });
        }
    }
}
