/*
 * Cycles an Image through a sprite array, showing the next sprite each time interval seconds have
 * passed and wrapping back to the first. Awake shows sprite 0, so the array must contain at least
 * one sprite.
 */
namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    using UnityEngine;
    using UnityEngine.UI;

    public class UIImageSpriteIterator : MonoBehaviour
    {
        [SerializeField] Image imageComponent = default;
        [SerializeField] Sprite[] sprites = default;
        [SerializeField] float interval = default;

        float intervalCounter;
        int currentIndex;

        void Awake()
        {
            if (this.imageComponent == null)
                this.imageComponent = this.GetComponent<Image>();
            if (this.imageComponent == null)
                Debug.LogError("Image component is missing!");
            // Shows the first sprite right away, so index 0 is displayed for the first interval.
            this.SetImage(0);
            this.intervalCounter = 0;
            this.currentIndex = 0;
        }

        void Update()
        {
            // The counter is reset to 0 rather than reduced by the interval, so any overshoot is
            // lost and frame timing lengthens each step slightly.
            if (this.intervalCounter >= interval)
            {
                this.currentIndex += 1;
                this.intervalCounter = 0;

                // Wraps after the last sprite; for three sprites the indices run 0, 1, 2, 0, and
                // so on.
                if (this.currentIndex >= sprites.Length)
                    this.currentIndex = 0;
                this.SetImage(this.currentIndex);
            }

            this.intervalCounter += Time.deltaTime;
        }

        void SetImage(int index)
        {
            this.imageComponent.sprite = this.sprites[index];
        }
    }
}
