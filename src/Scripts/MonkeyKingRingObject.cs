using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.Arcade.MonkeyKing {
    [System.Serializable]
    public class CharacterSprite {
        public Sprite[] normalIcon;
        public Sprite[] litIcon;
        public Sprite[] colorIcon;
    }

    [System.Serializable]
    public class BackgroundSprite {
        public Sprite[] normalBg;
        public Sprite[] lightBg;
    }

    /// <summary>
    /// PLEASE NOTE: 1U 2L 3T 4R is REALLY IMPORTANT. THE ORDER DETERMINES BONUS POSITION.
    /// RING POSITION REFERS TO THE POSITION OF THIS OBJECT ON THE RING
    /// RING ID REFERS TO THE ID OF THIS OBJECT ON THE RING
    /// DIM LAYER REFERS TO THE DIM OVERLAY OF THE RING
    /// </summary>
    public class MonkeyKingRingObject : MonoBehaviour {
        public int          ringID            = 11;
        public int          ringPosition;
        public GameObject   dimLayer;
        public bool         isNonDimmable;

        private MonkeyKingAudioManager      audioManager;

        private void Awake()
        {
            audioManager = FindObjectOfType<MonkeyKingAudioManager>();
        }

        private void Start()
        {
        }

        public void LightUp(float speed, bool isPlayLightSfx)
        {
            LeanTween.cancel(dimLayer);

            LeanTween.value(dimLayer, 0.7f, 0, speed)
                .setOnUpdate((float value) => {
                    dimLayer.GetComponent<Image>().color = new Color(1, 1, 1, value);
                });

            if(isPlayLightSfx)
            {
                audioManager.PlayGeneralSfx(audioManager.clip.rouletteSfx);
            }
        }

        public void DimDown(float speed)
        {
            if (isNonDimmable) return;

            LeanTween.cancel(dimLayer);

            LeanTween.value(dimLayer, 0, 0.7f, speed)
                .setOnUpdate((float value) => {
                    dimLayer.GetComponent<Image>().color = new Color(1, 1, 1, value);
                });
        }

        public int RingID()
        {
            return ringID;
        }

        public int RingPosition()
        {
            return ringPosition;
        }
    }
}
