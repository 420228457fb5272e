/*
 * Switches between background sprites. One sprite is picked at random on start. Each change, which
 * the A key also triggers, wipes the next sprite in over the current one while a wave particle
 * sweeps across the screen. Two images are reused throughout: the right image holds the incoming
 * sprite only while a change runs, and the left image takes that sprite over when the wipe ends.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.MicroFish
{
    public class BackgroundBehavior : MonoBehaviour
    {
        public Image leftImage;
        public Image rightImage;
        public ParticleSystem waveParticle;
        public Vector3 wavePositionOffset;
        public Sprite[] bgSprite;
        public float bgTransitionTime = 2;
        public float waveExtraTime = 0.4f;

        private int spriteIndex;
        private bool isTransition;
        private Vector3 startPost;
        private Vector3 endPost;
        private float edgePosition = 3600f;

        #region Unity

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
        void Update () 
        {
            if (Input.GetKeyDown(KeyCode.A))
            {
                ChangeBackground();
            }
        }
        #endregion

        #region Method

        public void ChangeBackground()
        {
            // A change requested while one is running is dropped, not queued. The flag clears only
            // when the wave tween finishes.
            if (isTransition) return;

            spriteIndex++;
            if (spriteIndex >= bgSprite.Length)
            {
                spriteIndex = 0;
            }

            rightImage.sprite = bgSprite[spriteIndex];
            waveParticle.gameObject.SetActive(true);
            isTransition = true;

            // The wave distance is scaled so the wave covers edgePosition per bgTransitionTime.
            // With the defaults, 3600 / 2 * 2.4 = 4320, so the wave moves from x 4320 to -4320
            // over 2.4 s.
            startPost = new Vector3(edgePosition / bgTransitionTime * (bgTransitionTime + waveExtraTime), 0, 0);
            endPost = new Vector3(-edgePosition / bgTransitionTime * (bgTransitionTime + waveExtraTime), 0, 0);
            LeanTween.value(gameObject, 0f, 1, bgTransitionTime + waveExtraTime).setOnUpdate(t => 
            {
                waveParticle.transform.localPosition = startPost + (endPost - startPost) * t + wavePositionOffset;
            }).setOnComplete(() => 
            {
                isTransition = false;
                waveParticle.gameObject.SetActive(false);
            });
            // The wipe starts after half the extra time and lasts bgTransitionTime. With the
            // defaults it runs from 0.2 s to 2.2 s, inside the 2.4 s wave sweep.
            LeanTween.delayedCall(gameObject, waveExtraTime / 2, () => 
            {
                LeanTween.value(gameObject, 0f, 1, bgTransitionTime).setOnUpdate(t => 
                {
                    leftImage.fillAmount = 1 - t;
                    rightImage.fillAmount = t;
                }).setOnComplete(() => 
                {
                    // Giving the sprite to the left image and resetting both fills restores the
                    // state Start set up, ready for the next change.
                    leftImage.sprite = rightImage.sprite;
                    leftImage.fillAmount = 1;
                    rightImage.fillAmount = 0;
                });
            });
        }
        #endregion
    }
}
