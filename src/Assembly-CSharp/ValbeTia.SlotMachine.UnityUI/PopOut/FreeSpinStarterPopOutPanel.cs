using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    /// <summary>
    /// Free-spin intro panel that shows the remaining free-spin count and a continue button. The
    /// button stays disabled from pre-activation until activation, and for buttonEnableDelay
    /// seconds after that. On a click, the panel may switch its layout once per showing, and may
    /// hide itself at once or after postClickButtonHidePanelDelay, depending on the two condition
    /// fields. Hiding stops any pending delay coroutines. The count comes from a SlotDataController
    /// in the first parameter, or from SetupFreeSpinCountText.
    /// </summary>
    public class FreeSpinStarterPopOutPanel : PopOutPanel {
        /// <summary>
        /// ClickContinue switches on the click, PanelHide switches in DoHide, and Custom leaves the
        /// call to ExecuteSwitchLayout to other code.
        /// </summary>
        [SerializeField] private SwitchLayoutCondition switchLayoutCondition;
        [SerializeField] private Text freeSpinCounText;

        [SerializeField] private Button continueButton;
        [SerializeField] private float buttonEnableDelay;

        [Header("Hide Panel")]
        [SerializeField] private HidePanelCondition hidePanelCondition;
        [SerializeField] private float postClickButtonHidePanelDelay;

        [SerializeField] private FreeSpinStarterEvent freeSpinStarterEvent;

        public class FreeSpinStarterEvent {
            public UnityEvent onContinueButtonClicked;
        }

        public enum HidePanelCondition {
            PostClickCotinueDelay,
            Custom
        }

        public enum SwitchLayoutCondition {
            ClickContinue,
            PanelHide,
            Custom,
        }

        private Coroutine postClickButtonHideDelayCoroutine = null;
        private Coroutine buttonActiveDelayCoroutine = null;


        protected override void ExecuteSetup( object[] parameters)
        {
            base.ExecuteSetup( parameters);

            // Added during setup; repeated setup would add another listener.
            continueButton.onClick.AddListener( OnContinueButtonClicked);
        }

        protected override void ExecutePreActiveSetup( object[] parameters)
        {
            base.ExecutePreActiveSetup( parameters);

            // The first parameter must be a SlotDataController, or the cast throws.
            SlotDataController dataController = (SlotDataController)parameters[ 0];
            freeSpinCounText.text = dataController.remainingFreeSpinCount.ToString();
        }

        bool    layoutSwitched = false;

        protected override void ExecutePreActive()
        {
            base.ExecutePreActive();

            // Reset for each showing, so the layout can switch again and the button stays disabled
            // until ExecuteActive enables it.
            layoutSwitched = false;
            continueButton.interactable = false;
        }

        protected override void ExecuteActive()
        {
            base.ExecuteActive();

            // A delay of zero enables the button at once; otherwise DelayButtonActive enables it
            // later.
            if ( buttonEnableDelay != 0) {
                buttonActiveDelayCoroutine = StartCoroutine( DelayButtonActive());
            }else{
                continueButton.interactable = true;
            }
        }

        protected override void DoHide()
        {
            base.DoHide();

            if ( switchLayoutCondition == SwitchLayoutCondition.PanelHide) {
                ExecuteSwitchLayout();
            }

            // Stops pending coroutines so a hide that has already started does not re-enable the
            // button or call Hide a second time.
            if ( buttonActiveDelayCoroutine != null) {
                StopCoroutine( buttonActiveDelayCoroutine);
            }

            if ( postClickButtonHideDelayCoroutine != null) {
                StopCoroutine( postClickButtonHideDelayCoroutine);
            }
        }

        IEnumerator DelayButtonActive()
        {
            yield return new WaitForSeconds( buttonEnableDelay);
            continueButton.interactable = true;
        }

        /// <summary>
        /// The button is disabled first so repeated clicks do nothing more. With a delay of 0 the
        /// panel hides at once; with 0.5 it hides after half a second.
        /// </summary>
        private void OnContinueButtonClicked()
        {
            continueButton.interactable = false;

            if ( this.switchLayoutCondition == SwitchLayoutCondition.ClickContinue) {
                ExecuteSwitchLayout();
            }

            if ( hidePanelCondition == HidePanelCondition.PostClickCotinueDelay) {
                if ( postClickButtonHidePanelDelay == 0f) {
                    Hide();
                }else{
                    postClickButtonHideDelayCoroutine = StartCoroutine( PostContinueDelayHidePanel());
                }
            }
        }

        /// <summary>
        /// Fires the custom function at most once per showing; layoutSwitched is cleared again in
        /// ExecutePreActive.
        /// </summary>
        public void ExecuteSwitchLayout()
        {
            if ( layoutSwitched == true)
                return;

            FireBlankCustomFunction();
            layoutSwitched = true;
        }

        public void SetupFreeSpinCountText( int value)
        {
            freeSpinCounText.text = value.ToString();
        }

        IEnumerator PostContinueDelayHidePanel()
        {
            yield return new WaitForSeconds( postClickButtonHidePanelDelay);
            Hide();
        }
    }
}
