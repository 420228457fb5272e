/*
 * Shows a win amount in a pop-out panel and runs its collect button through setup, reveal,
 * activation and dismissal. ExecutePreActiveSetup hides and disables the button and resets the
 * text. DoReveal schedules the button to appear after a delay, and ExecuteActive schedules
 * ExecuteSetNumber unless manualSetNumber is set. The amount set by SetTargetAmount is then either
 * written as formatted text or slid up from zero by a UITextNumberSlider on the same object. A
 * collect click, or a finished slide when configured, reports state changes and can schedule Hide.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    public class EventWinPopOutPanel : PopOutPanel {
        [SerializeField] private Button collectButton;
        [SerializeField] private bool deactiveCollectButtonAfterClick = true;
        [SerializeField] private bool hideAfterButtonClicked = true;
        [SerializeField] private Text winAmountText;
        /// <summary>
        /// Seconds between a collect click and the scheduled Hide, used only when
        /// hideAfterButtonClicked is true.
        /// </summary>
        [SerializeField] private float postCollectClickedEndTime;

        [SerializeField] private bool useSlider;
        [SerializeField] private bool hideAfterFinishSlide;

        [SerializeField] private float collectButtonAppearDelay;

        [SerializeField] private float  setNumberDelay = 0f;
        [SerializeField] private bool   manualSetNumber = false;

        protected void Awake()
        {
            if (useSlider) {
                winAmountText.GetComponent<UITextNumberSlider>().slideProgressCallback += OnAmountSliding;
                // The original duration is stored so that MultiplySliderDuration always scales
                // from it instead of compounding earlier multipliers.
                defaultSliderDuration = winAmountText.GetComponent<UITextNumberSlider>().SlideDuration;
            }
            if (collectButton != null)
            {
                collectButton.onClick.AddListener( CollectButtonClicked);
            }
        }

        long    targetAmount;
        /// <summary>
        /// Makes CollectButtonClicked run once per showing; ExecutePreActiveSetup resets it
        /// together with the button.
        /// </summary>
        bool    collectButtonClicked;

        protected override void ExecutePreActiveSetup( object[] parameters)
        {
            base.ExecutePreActiveSetup( parameters);

            if ( collectButton != null) {
                collectButton.gameObject.SetActive( false);
                collectButton.interactable = false;
                collectButtonClicked = false;
            }

            if ( useSlider == true)
            {
                winAmountText.text = 0.ToString();
            }else{
                // parameters[0] must be a boxed long, or the cast throws. The format adds group
                // separators and keeps a single digit for zero: 1234567 gives "1,234,567" and 0
                // gives "0".
                winAmountText.text  = ((long)parameters[0]).ToString("###,###,###,##0");
            }
        }

        public void SetTargetAmount( long targetAmount)
        {
            this.targetAmount = targetAmount;
        }

        /// <summary>
        /// SetTargetAmount has to be called before this runs, whether it is invoked after
        /// setNumberDelay or called directly when manualSetNumber is true. Otherwise an earlier or
        /// zero amount is shown.
        /// </summary>
        public void ExecuteSetNumber()
        {
            if ( useSlider == false) {
                winAmountText.text = targetAmount.ToString("###,###,###,##0");
            } else {
				winAmountText.GetComponent< UITextNumberSlider>().SlideNumber( 0L, targetAmount, OnSlideCompleted);
            }
        }

        public void CollectButtonClicked()
        {
            // A user click and OnSlideCompleted can both reach this method, and the flag stops the
            // second call.
            if ( collectButtonClicked == true) {
                return;
            }

            collectButtonClicked = true;
            if ( collectButton != null)
                this.collectButton.interactable = false;

            if ( useSlider == true) {
                winAmountText.GetComponent< UITextNumberSlider>().SkipSlide();
            }

            ReportState("CollectButtonClicked");

            if ( deactiveCollectButtonAfterClick == true && collectButton != null) {
                collectButton.gameObject.SetActive( false);
            }

            ReportState("HideCollectButton");


            if ( hideAfterButtonClicked == true) {
                // Cancelling first keeps a single pending Hide if a click is handled more than
                // once per object lifetime.
                CancelInvoke ("ExecuteCompleted");
                Invoke ("ExecuteCompleted", postCollectClickedEndTime);
            }

            OnCollectButtonClicked();
        }

        void ExecuteCompleted()
        {
            Hide ();
        }

        protected override void DoReveal ()
        {
            base.DoReveal ();

			// Cancelling first keeps a single pending activation when the panel is revealed again
			// before the delay ends.
			CancelInvoke ( "ActiveCollectButton");
            Invoke ("ActiveCollectButton", collectButtonAppearDelay);
        }

        void ActiveCollectButton()
        {
            if (collectButton == null)
                return;

            collectButton.gameObject.SetActive ( true);
            collectButton.interactable = true;

            ReportState("ShowCollectButton");
        }

        protected override void ExecuteActive()
        {
            base.ExecuteActive();

            if ( manualSetNumber == false) {
                CancelInvoke( "ExecuteSetNumber");
                Invoke("ExecuteSetNumber", setNumberDelay);
            }
        }

        float defaultSliderDuration = 0f;

        protected void MultiplySliderDuration( float multiplier)
        {
            if ( useSlider == false)
                return;

            // Example: a stored default of 2 seconds with a multiplier of 0.5 gives a 1-second
            // slide.
            winAmountText.GetComponent< UITextNumberSlider>().SlideDuration = defaultSliderDuration * multiplier;
        }

        protected void SetSliderDuration( float duration)
        {
            if ( useSlider == false)
                return;

            winAmountText.GetComponent< UITextNumberSlider>().SlideDuration = duration;
        }

        void OnSlideCompleted( long value)
        {
            // Completing the slide then counts as a collect, which also schedules the hide if
            // hideAfterButtonClicked is set.
            if ( hideAfterFinishSlide == true) {
                CollectButtonClicked();
            }
        }

        /// <summary>
        /// Empty hooks that subclasses override to react to each slide step and to a collect.
        /// </summary>
        protected virtual void OnAmountSliding( long currentAmount){}
        protected virtual void OnCollectButtonClicked(){}
    }
}
