/*
 * Drives the jackpot top bar, where one text per jackpot category shows a base value times a bet
 * multiplier and both values animate toward new targets. UpdateJackpotData sets new category
 * targets and restarts a curve-shaped slide over usualSlideDuration. A changed multiplier starts a
 * separate linear slide over its own duration. Update advances both slides by Time.deltaTime and
 * rewrites every text each frame. The bar shows itself on the first update that changes a value;
 * after that it slides in or out through the toggle button, and a transiting flag drops requests
 * until the transition handler calls back.
 */
using DrataVik.Slot;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.UnityUI.Utils;
using ValbeTia.Utils.UI;

namespace ValbeTia.SlotMachine.UnityUI.Jackpot
{
    public class JackPotTopBarController : MonoBehaviour
    {
        [System.Serializable]
        public class CategoryProperties
        {
            public JackpotCategory category;
            public Text textComponent;

            [HideInInspector]
            public long startBaseValue;
            [HideInInspector]
            public long finalBaseValue;
            [HideInInspector]
            public long currentBaseValue;

            /// <summary>
            /// The new slide starts from the previous target (finalBaseValue), not from the
            /// currently displayed currentBaseValue.
            /// </summary>
            public void ApplyValue(long finalBaseValue)
            {
                this.startBaseValue = this.finalBaseValue;
                this.finalBaseValue = finalBaseValue;
            }

            public void ApplyProgress(float progress)
            {
                // Linear blend truncated toward zero: start 100, final 200 and progress 0.25 give
                // 125. Update passes the curve's value, so a curve that goes above 1 also
                // overshoots the target.
                currentBaseValue = startBaseValue + (long)((finalBaseValue - startBaseValue) * progress);
            }
        }

        public class CategoryData
        {
            public JackpotCategory category;
            public long value;

            public CategoryData(JackpotCategory category, long value)
            {
                this.category = category;
                this.value = value;
            }
        }

        [SerializeField]
        private CategoryProperties[] categoryPropertieses;
        [SerializeField]
        private SpriteCollection iconImage;
        [SerializeField]
        private SpriteCollection pointingDirectionImage;
        [SerializeField]
        private Button toggleViewButton;
        [SerializeField]
        private UITransitionHandler transitionHandler;
        [SerializeField]
        private float usualSlideDuration;
        [SerializeField]
        private AnimationCurve usualSlideCurve;

        [SerializeField]
        private BetAmountSlidingProperties betAmountSlidingProperties;

        private bool barShowed;
        private bool initShowed;

        private float executedDuration;
        private bool sliding;
        private bool transiting;

        /// <summary>
        /// Per-frame state for the linear slide of the multiplier that scales every category value.
        /// </summary>
        [System.Serializable]
        public class BetAmountSlidingProperties
        {
            public float duration;

            [HideInInspector]
            public float executedDuration;
            [HideInInspector]
            public float betAmountMultiplier;
            [HideInInspector]
            public bool sliding;
            [HideInInspector]
            public float startingBetAmountMultiplier;
            [HideInInspector]
            public float targetedBetAmountMultiplier;

            public void ApplyProgress(float progress)
            {
                betAmountMultiplier = startingBetAmountMultiplier + (targetedBetAmountMultiplier - startingBetAmountMultiplier) * progress;
            }
        }

        private void Awake()
        {
            barShowed = false;
            toggleViewButton.onClick.AddListener(ToggleViewButtonClicked);
            for (int i = 0; i < categoryPropertieses.Length; i++)
            {
                categoryPropertieses[i].textComponent.text = "0";
            }
        }

        public void SetupIconSprite(string slotId)
        {
        }

        public void SetupIconSprite(Sprite sprite)
        {
            iconImage.ApplySprite(sprite);
        }

        private void Update()
        {
            if (betAmountSlidingProperties.sliding)
            {
                // Checked before dividing, so a duration of 0 snaps straight to the target with no
                // division by zero.
                if (betAmountSlidingProperties.executedDuration >= betAmountSlidingProperties.duration)
                {
                    betAmountSlidingProperties.betAmountMultiplier = betAmountSlidingProperties.targetedBetAmountMultiplier;
                    betAmountSlidingProperties.sliding = false;
                }
                else
                {
                    // Progress is taken before this frame's delta is added, so the first frame
                    // shows the start value; the exact end value is set by the branch above.
                    float progress = betAmountSlidingProperties.executedDuration / betAmountSlidingProperties.duration;
                    betAmountSlidingProperties.ApplyProgress(progress);
                    betAmountSlidingProperties.executedDuration += Time.deltaTime;
                }
            }

            if (sliding)
            {   
                // When the slide completes, every category is set to progress 1 exactly, wherever
                // the curve ends.
                if (executedDuration >= usualSlideDuration)
                {
                    for (int i = 0; i < categoryPropertieses.Length; i++) 
                    {
                        categoryPropertieses[i].ApplyProgress(1);
                    }
                    sliding = false;
                }
                else
                {
                    float progress = executedDuration / usualSlideDuration;
                    for (int i = 0; i < categoryPropertieses.Length; i++) {
                        categoryPropertieses[i].ApplyProgress(usualSlideCurve.Evaluate(progress));
                    }
                    executedDuration += Time.deltaTime;
                }
            }

            for (int i = 0; i < categoryPropertieses.Length; i++)
            {
                // Example: base 12345 times multiplier 1.5 is 18517.5, cast to 18517 and shown as
                // 18,517 with the current culture's group separator; the final 0 in the format
                // shows zero as "0".
                categoryPropertieses[i].textComponent.text = ((long)(categoryPropertieses[i].currentBaseValue * betAmountSlidingProperties.betAmountMultiplier)).ToString("###,###,###,##0");
            }
        }

        public void UpdateJackpotData(JackpotData jackpotData)
        {
            bool update = false;
            // Each incoming category updates the first matching entry whose target differs and
            // then stops scanning for that category; unchanged values leave update false.
            for (int i = 0; i < jackpotData.typeDatas.Length; i++) 
            {
                JackpotData.TypeData data = jackpotData.typeDatas[i];
                for (int j = 0; j < categoryPropertieses.Length; j++)
                {
                    CategoryProperties properties = categoryPropertieses[j];
                    if (data.type == properties.category && data.value != properties.finalBaseValue)
                    {
                        properties.ApplyValue(data.value);
                        update = true;
                        break;
                    }
                }
            }

            if (update)
            {
                // Any change restarts the slide for all categories at once, because they share one
                // executedDuration.
                executedDuration = 0;
                sliding = true;
                // Only the first update that both changes a value and carries data shows the bar
                // automatically; after that, visibility is left to the user.
                if (!initShowed && jackpotData.typeDatas.Length != 0)
                {
                    initShowed = true;
                    Show(true);
                }
            }

            // Exact float comparison against the current target, so a repeated multiplier does not
            // restart its slide.
            if (jackpotData.BetAmountMultiplier != betAmountSlidingProperties.targetedBetAmountMultiplier)
            {
                UpdateBetAmountMultiplier(jackpotData.BetAmountMultiplier);
            }
        }

        public void Show(bool toShow)
        {
            // Requests made during a transition are dropped, toggle clicks included.
            if (transiting) {
                return;
            }
            transiting = true;
            // barShowed flips at once, before the animation finishes; the arrow uses the sprite
            // named PointUp while shown and PointDown while hidden.
            barShowed = toShow;
            if (toShow)
            {
                transitionHandler.Show(() => { transiting = false; });
                pointingDirectionImage.ApplySprite("PointUp");
            }
            else
            {
                transitionHandler.Hide(() => { transiting = false; });
                pointingDirectionImage.ApplySprite("PointDown");
            }
        }

        public void AttemptHide()
        {
            if (barShowed)
            {
                // Clearing transiting lets the hide run even while a transition is in progress.
                transiting = false;
                Show(false);
            }
        }

        public void SetIconInteractable(bool interactable)
        {
            toggleViewButton.interactable = interactable;
        }

        public void ToggleViewButtonClicked()
        {
            Show(!barShowed);
        }

        private void UpdateBetAmountMultiplier(float targetMultiplier)
        {
            // Starts from the multiplier currently displayed, so a change in mid-slide continues
            // from where the value is.
            betAmountSlidingProperties.startingBetAmountMultiplier = betAmountSlidingProperties.betAmountMultiplier;
            betAmountSlidingProperties.targetedBetAmountMultiplier = targetMultiplier;
            betAmountSlidingProperties.executedDuration = 0;
            betAmountSlidingProperties.sliding = true;
        }
    }
}
