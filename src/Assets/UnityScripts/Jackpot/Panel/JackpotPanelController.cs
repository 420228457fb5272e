/*
 * Base class for a jackpot panel that slides in and out through a UITransitionHandler and closes
 * when its full-screen exit mask button is clicked. Callers pass data through SetJackpotData and
 * then show, toggle or hide the panel. The subclass draws the data in ExecutePopulateJackpotData,
 * which runs only when the panel is shown and new data has arrived since the last draw. A
 * transiting flag drops further show or hide requests until the handler's completion callback
 * clears it. Each change is reported by key to an optional event trigger.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using ValbeTia.Utils.UI;

namespace ValbeTia.SlotMachine.UnityUI.Jackpot
{
    public abstract class JackpotPanelController : MonoBehaviour
    {
        [SerializeField]
        private Button exitMask;
        [SerializeField]
        private UITransitionHandler transitionHandler;

        [SerializeField]
        private GenericUnityEventTriggerHandler stateReporter;

        private bool panelShowed;
        private JackpotData jackpotData;
        /// <summary>
        /// False whenever SetJackpotData stores new data and true once the subclass has drawn it,
        /// so showing again with the same data skips the redraw.
        /// </summary>
        private bool latestJackpotDataPopulated;
        private bool dataReceived;
        /// <summary>
        /// Set from the start of a show or hide until the handler calls back; while it is set,
        /// SetPanelActive ignores every request.
        /// </summary>
        private bool transiting;

        protected JackpotData latestJackpotData { get { return jackpotData; } }

        protected abstract void ExecutePopulateJackpotData();

        protected virtual void Awake()
        {
            exitMask.gameObject.SetActive(false);
            exitMask.onClick.AddListener(OnExitMaskClicked);
        }

        public void TogglePanel()
        {
            SetPanelActive(!panelShowed);
        }

        /// <summary>
        /// Clears transiting first so the hide goes through even in the middle of a transition.
        /// </summary>
        public void AttempHide()
        {
            transiting = false;
            SetPanelActive(false);
        }

        public void SetJackpotData(JackpotData jackpotData)
        {
            dataReceived = true;
            this.jackpotData = jackpotData;
            // This class draws new data only on the next show, never while the panel is already
            // open.
            latestJackpotDataPopulated = false;
        }

        public void OnExitMaskClicked()
        {
            if (panelShowed)
            {
                SetPanelActive(false);
            }
        }

        private void SetPanelActive(bool active)
        {
            // Showing is refused until data has been received at least once, so the subclass never
            // populates without data; hiding always passes this check.
            if (active && !dataReceived)
                return;

            // Requests that match the current state are dropped.
            if (!transiting && panelShowed != active)
            {
                if (active)
                {
                    gameObject.SetActive(true);
                    if (!latestJackpotDataPopulated)
                    {
                        ExecutePopulateJackpotData();
                        latestJackpotDataPopulated = true;
                    }
                }
                transiting = true;
                panelShowed = active;
                exitMask.gameObject.SetActive(active);
                if (active)
                {
                    transitionHandler.Show(() => { transiting = false; });
                }
                else
                {
                    // The GameObject stays active until the hide animation finishes, then
                    // Completed is reported and the object is deactivated.
                    transitionHandler.Hide(() =>
                    {
                        transiting = false;
                        ReportState("Completed");
                        gameObject.SetActive(false); 
                    });
                }
                // Show or Hide is reported as soon as the transition starts, not when it ends.
                ReportState(active ? "Show" : "Hide");
            }
        }

        protected void ReportState(string key)
        {
            if (stateReporter != null)
            {
                stateReporter.TriggerEvent(key);
            }
        }
    }
}
