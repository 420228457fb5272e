/*
 * Drives a UI image that cycles through side-bet result sprites while spinning and then settles on
 * the sprite for a given result code. Awake caches the Image, shows the first sprite and moves the
 * element for wide aspect ratios. Update advances the sprite whenever currentSpeed seconds have
 * built up, but only between SpinSideBet and StopSideBet.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.Arcade.MonkeyKing
{
    public class MonkeyKingSideBetController : MonoBehaviour
    {
        [SerializeField]
        private Sprite[] sideBetItem;

        private Image sideResultImg;
        private bool _isSpinning;

        public float currentSpeed;
        private int currentIndex;
        private float lastActivateTime = 0f;


        private void Awake()
        {
            sideResultImg = GetComponent<Image>();
            _isSpinning = false;
            // currentIndex starts at 0, so the first sprite is shown before any spin.
            sideResultImg.sprite = sideBetItem[currentIndex];

            Resize();
        }

        private void Resize()
        {
            var ratio = Camera.main.aspect;
            // Aspect ratios below 1.95 keep the position set in the scene.
            if (ratio >= 2.16)
            {
                GetComponent<RectTransform>().anchoredPosition = new Vector3(240, 95, 0);
            }
            else if (ratio >= 2.05)
            {
                GetComponent<RectTransform>().anchoredPosition = new Vector3(250, 95, 0);
            }
            else if (ratio >= 1.95)
            {
                GetComponent<RectTransform>().anchoredPosition = new Vector3(250, 95, 0);
            }
        }

        private void Update()
        {
            if (_isSpinning)
            {
                lastActivateTime += Time.deltaTime;
                if (lastActivateTime > currentSpeed)
                {
                    // The index keeps growing and the modulo wraps it, so only the first three
                    // sprites cycle: 0, 1, 2, 0, and so on.
                    sideResultImg.sprite = sideBetItem[(++currentIndex)%3];
                    // Subtracting instead of zeroing carries extra time into the next step, so a
                    // long frame does not slow the cycle.
                    lastActivateTime -= currentSpeed;
                }
            }
        }

        public void SpinSideBet()
        {
            _isSpinning = true;
        }

        public void StopSideBet(string type)
        {
            _isSpinning = false;

            // Any other string leaves currentIndex wherever the spin stopped.
            switch (type)
            {
                case "B":
                    currentIndex = 0;
                    break;
                case "T":
                    currentIndex = 1;
                    break;
                case "P":
                    currentIndex = 2;
                    break;
            }
            sideResultImg.sprite = sideBetItem[currentIndex];
        }
    }
}
