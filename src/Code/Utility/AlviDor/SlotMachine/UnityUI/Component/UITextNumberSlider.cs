/*
 * Animates the number in a UI Text from a start value to a target with a coroutine, formatting
 * each frame's value with numberFormat. SlideNumber records start, target and a one-shot
 * completion callback, shows the start value, then either finishes at once or starts
 * SlideCoroutine. SkipSlide and the coroutine both end in CompleteSlide, which shows the target
 * and fires the callbacks. currentValue holds the last number written, so the shorter overloads
 * continue from what is on screen, even mid-slide.
 */
namespace ValbeTia.SlotMachine.UnityUI
{
    using System;
    using System.Collections;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Slides the number shown by a Text from one value to another over SlideDuration seconds.
    /// </summary>
    public class UITextNumberSlider : MonoBehaviour
    {
        [SerializeField]
        private Text textComponent;
        [SerializeField]
        private float slideDuration = 1f;
        /// <summary>
        /// Custom numeric format: 0 shows as "0" and 1234567 as "1,234,567", using the current
        /// culture's group separator.
        /// </summary>
        [SerializeField]
        private string numberFormat = "###,###,###,##0";

        public Action slideStartedCallback;
        public Action slideCompletedCallback;
        /// <summary>
        /// Called on each frame of a slide with the value just shown.
        /// </summary>
        public Action<long> slideProgressCallback;

        private long currentValue;
        private long startValue;
        private long targetedValue;
        private float slidedDuration;
        private bool sliding;
        private Coroutine slideCoroutine;
        /// <summary>
        /// One-shot callback of the current slide; slideCompletedCallback, by contrast, fires on
        /// every completion.
        /// </summary>
        private Action<long> onSlideCompleted;

        public float SlideDuration
        {
            get { return slideDuration; }
            set { slideDuration = value; }
        }

        /// <summary>Duration of the slide last started.</summary>
        public float SlidedDuration
        {
            get { return slidedDuration; }
        }

        public bool Sliding
        {
            get { return sliding; }
        }

        public long TargetedValue
        {
            get { return targetedValue; }
        }

        private Text TextComponent
        {
            get
            {
                if (textComponent == null)
                {
                    textComponent = GetComponent<Text>();
                }
                return textComponent;
            }
        }

        public void SlideNumber(long targetValue)
        {
            // Starts from currentValue, the number on screen.
            SlideNumber(currentValue, targetValue, null);
        }

        public void SlideNumber(long targetValue, Action<long> completedCallback)
        {
            SlideNumber(currentValue, targetValue, completedCallback);
        }

        public void SlideNumber(long fromValue, long targetValue, Action<long> completedCallback = null)
        {
            if (slideCoroutine != null)
            {
                // A new slide replaces a running one, and the old slide's completion callback is
                // overwritten without being called.
                StopCoroutine(slideCoroutine);
            }

            startValue = fromValue;
            targetedValue = targetValue;
            onSlideCompleted = completedCallback;
            slidedDuration = slideDuration;
            SetValue(fromValue);

            // Coroutines cannot start on an inactive object, so an inactive object or a duration
            // of zero or less jumps straight to the target and still fires the callbacks.
            if (!gameObject.activeInHierarchy || slideDuration <= 0f)
            {
                CompleteSlide();
                return;
            }

            sliding = true;
            if (slideStartedCallback != null)
            {
                slideStartedCallback();
            }
            slideCoroutine = StartCoroutine(SlideCoroutine());
        }

        public void SkipSlide()
        {
            if (!sliding)
            {
                return;
            }

            if (slideCoroutine != null)
            {
                StopCoroutine(slideCoroutine);
            }
            CompleteSlide();
        }

        public void UpdateSlideDuration(float duration)
        {
            slideDuration = duration;
            // Also changes a running slide, since the coroutine rereads slideDuration on every
            // frame.
            slidedDuration = duration;
        }

        /// <summary>Shows the text as it is, without sliding.</summary>
        public void SetTextComponentValue(string value)
        {
            long parsedValue;
            // Commas are stripped before parsing; if parsing fails the text is still shown, but
            // currentValue keeps its old number.
            if (long.TryParse(value.Replace(",", ""), out parsedValue))
            {
                currentValue = parsedValue;
            }
            if (TextComponent != null)
            {
                TextComponent.text = value;
            }
        }

        /// <summary>Shows the number at once, as the value slid to.</summary>
        public void ExecuteSetText(string value)
        {
            long parsedValue;
            if (!long.TryParse(value.Replace(",", ""), out parsedValue))
            {
                return;
            }
            // Unlike SetTextComponentValue, this also moves the target, so TargetedValue reports
            // the new number; unparsable text changes nothing.
            targetedValue = parsedValue;
            SetValue(parsedValue);
        }

        public void ResetTargetedValue()
        {
            // Only the stored numbers are zeroed; the text keeps what it shows.
            targetedValue = 0;
            currentValue = 0;
        }

        private IEnumerator SlideCoroutine()
        {
            float elapsed = 0f;
            while (elapsed < slideDuration)
            {
                // Yields first, so the start value stays on screen for one frame before it moves.
                yield return null;
                elapsed += Time.deltaTime;
                float progress = Mathf.Clamp01(elapsed / slideDuration);
                // Linear step, truncated toward zero: from 100 to 1100 over 1 s, at 0.25 s elapsed
                // this shows 100 + 250 = 350. Progress is clamped at 1, so the last frame shows
                // the target.
                SetValue(startValue + (long)((targetedValue - startValue) * (double)progress));
                if (slideProgressCallback != null)
                {
                    slideProgressCallback(currentValue);
                }
            }
            CompleteSlide();
        }

        private void CompleteSlide()
        {
            slideCoroutine = null;
            sliding = false;
            SetValue(targetedValue);

            if (slideCompletedCallback != null)
            {
                slideCompletedCallback();
            }
            // The callback is cleared before it runs, so a callback that starts a new slide with
            // its own callback keeps that new one.
            Action<long> callback = onSlideCompleted;
            onSlideCompleted = null;
            if (callback != null)
            {
                callback(targetedValue);
            }
        }

        private void SetValue(long value)
        {
            currentValue = value;
            if (TextComponent != null)
            {
                TextComponent.text = value.ToString(numberFormat);
            }
        }
    }
}
