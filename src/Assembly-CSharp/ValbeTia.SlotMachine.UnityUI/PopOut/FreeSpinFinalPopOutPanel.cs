/*
 * Free-spin end panel that shows the total win and a collect button, which can be enabled after a
 * delay. Each showing switches the layout at most once, by calling FireBlankCustomFunction.
 * Depending on switchLayoutCondition, the switch happens on the collect click, on hide, or from
 * other code calling ExecuteSwitchLayout (Custom). The win amount is read from the first
 * pre-activation parameter, which also resets the switch flag.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    public class FreeSpinFinalPopOutPanel : PopOutPanel {
        [SerializeField] private SwitchLayoutCondition switchLayoutCondition;
        [SerializeField] private Text winAmountText;

        [Header("Button")]
        [SerializeField] private Button collectButton;
        [SerializeField] private float buttonEnableDelay;
        [SerializeField] private bool bindHideWithButton;

        [SerializeField] private float postClickHideDelay;

        [SerializeField] private FreeSpinFinalTriggerEvent freeSpinFinalTriggerEvent;

        [System.Serializable]
        public class FreeSpinFinalTriggerEvent {
            public UnityEvent onCollectButtonClicked;
        }

        Coroutine   enableButtonCoroutine = null;

        public enum SwitchLayoutCondition {
            ClickCollect,
            PanelHide,
            Custom,
        }

        private bool layoutSwitched = false;

        /// <summary>
        /// Guarded by layoutSwitched, so repeated calls in one showing fire the custom function
        /// only once.
        /// </summary>
        public void ExecuteSwitchLayout()
        {
            if ( layoutSwitched == true) {
                return;
            }

            FireBlankCustomFunction();
            layoutSwitched = true;
        }

        protected override void ExecuteSetup( object[] parameters)
        {
            base.ExecuteSetup( parameters);
            // Added during setup; if setup runs again, a second listener is added and each click
            // invokes the handler twice.
            collectButton.onClick.AddListener( OnCollectButtonClicked);
        }

        protected override void ExecutePreActiveSetup( object[] parameters)
        {
            base.ExecutePreActiveSetup( parameters);

            // The parameter must be a boxed long; a boxed int or other type throws on this
            // unboxing cast.
            long amount = (long)parameters[ 0];
            // Uses the current culture's group separator. With commas, 1234567 shows as
            // "1,234,567", and the final 0 digit makes zero show as "0".
            winAmountText.text = amount.ToString( "###,###,###,##0");

            // Reset here so each new showing can switch the layout again.
            layoutSwitched = false;
        }

        protected override void ExecutePreActive()
        {
            base.ExecutePreActive();
        }

        protected override void ExecuteActive()
        {
            base.ExecuteActive();

            // A delay of zero enables the button at once; any other value keeps it disabled until
            // ExecuteEnableButton finishes waiting.
            if ( buttonEnableDelay != 0) {
                collectButton.interactable = false;
                enableButtonCoroutine = StartCoroutine( ExecuteEnableButton());
            } else {
                collectButton.interactable = true;
            }

        }

        protected override void DoHide()
        {
            base.DoHide();

            if ( switchLayoutCondition == SwitchLayoutCondition.PanelHide) {
                ExecuteSwitchLayout();
            }

            // Stops a pending enable so the button is not made interactable after the panel has
            // started hiding.
            if ( enableButtonCoroutine != null) {
                StopCoroutine( enableButtonCoroutine);
            }
        }

        private void OnCollectButtonClicked()
        {
            // Disabled first so a second click cannot raise the collect event again during the
            // same showing.
            collectButton.interactable = false;
            if ( switchLayoutCondition == SwitchLayoutCondition.ClickCollect) {
                ExecuteSwitchLayout();
            }
            freeSpinFinalTriggerEvent.onCollectButtonClicked.Invoke();
        }

        IEnumerator ExecuteEnableButton()
        {
            yield return new WaitForSeconds( buttonEnableDelay);
            collectButton.interactable = true;
        }
    }
}
