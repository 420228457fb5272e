/*
 * Plays a three-part DragonBones animation (start, loop, end) for a pop-out panel and runs an
 * optional delayed dimmer alongside it. When the panel raises its show event, OnPanelShowed plays
 * the start clip once. A coroutine then waits the start clip's length and switches to the looping
 * clip. PlayEnd can be called directly, or from the button when bindEndWithButton is set; it fades
 * into the end clip and starts HidePanel, which waits, raises OnEndCalled, waits the end clip's
 * length and then hides the panel. When the panel raises its completed event, both coroutines are
 * stopped and the dimmer is reset.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ValbeTia.SlotMachine.UnityUI.Utils;
using ValbeTia.Utils.UI;

namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    public class CommonDragonBonePopOutPanelComponent: MonoBehaviour {

        /// <summary>
        /// Its show and completed events drive this component; if left unassigned, Awake takes it
        /// from the same GameObject.
        /// </summary>
        [SerializeField] private PopOutPanel panelComponent;

        [Header("DragonBone")]
        [SerializeField] private DragonBoneUACHelper dBHelper;
        /// <summary>
        /// Seconds used twice: as the fade length into the end clip and as the wait in HidePanel
        /// before OnEndCalled fires.
        /// </summary>
        [SerializeField] private float fadeTime;
        /// <summary>
        /// Clip names passed to the helper, both for playback and for reading clip durations.
        /// </summary>
        [SerializeField] private Keys keys;

        [Header("Button")]
        [SerializeField] private Button         buttonReference;
        /// <summary>
        /// Only when true does a click on buttonReference start the end sequence; otherwise the
        /// click listener does nothing.
        /// </summary>
        [SerializeField] private bool           bindEndWithButton = false;


        [System.Serializable]
        public class Keys {
            public string start = "start";
            public string loop  = "loop";
            public string end   = "end";
        }

        /// <summary>
        /// OnStartCalled fires as the start clip begins, OnLoopCalled when the loop clip takes
        /// over, and OnEndCalled fadeTime seconds after PlayEnd.
        /// </summary>
        [SerializeField] private TriggerEvent   triggerEvent;

        [System.Serializable]
        public class TriggerEvent {
            public UnityEvent   OnStartCalled;
            public UnityEvent   OnLoopCalled;
            public UnityEvent   OnEndCalled;
        }

        [SerializeField] private DimmerHandler  dimmerHandler;

        /// <summary>
        /// Shows and hides a dimmer transition after separate delays. Its coroutines run on the
        /// MonoBehaviour given to Setup, so Setup must be called before OnShow or OnHide.
        /// </summary>
        [System.Serializable]
        public class DimmerHandler {
            public ValbeTia.Utils.UI.UITransitionHandler dimmerTransition;

            public float showDelay;
            public float hideDelay;

            MonoBehaviour   monoComponent;
            Coroutine       showCoroutine, hideCoroutine;


            public void Setup( MonoBehaviour monoComponent) {
                this.monoComponent  = monoComponent;
            }

            public void OnShow() {
                // The handle is kept so CleanUp can stop a show that is still waiting; a second
                // OnShow overwrites it, and only the latest one can then be stopped.
                showCoroutine = monoComponent.StartCoroutine( ExecuteShow());
            }

            public void OnHide() {
                hideCoroutine = monoComponent.StartCoroutine( ExecuteHide());
            }

            /// <summary>
            /// Stops any delay still pending so the dimmer does not show or hide after the panel
            /// has finished, then resets the transition if one is assigned.
            /// </summary>
            public void CleanUp() {
                if ( showCoroutine != null) {
                    monoComponent.StopCoroutine( showCoroutine);
                }

                if ( hideCoroutine != null) {
                    monoComponent.StopCoroutine( hideCoroutine);
                }

                if ( dimmerTransition != null) {
                    dimmerTransition.Reset();
                }
            }

            IEnumerator ExecuteShow()
            {
                yield return new WaitForSeconds( showDelay);

                if ( dimmerTransition != null) {
                    dimmerTransition.Show();
                }
            }

            IEnumerator ExecuteHide()
            {
                yield return new WaitForSeconds( hideDelay);

                if ( dimmerTransition != null) {
                    dimmerTransition.Hide();
                }
            }
        }

        [SerializeField] private LanguageDependantObjectsActivator languageComponent;

        /// <summary>
        /// Durations are read only once, by whichever runs first: Start or the first OnPanelShowed.
        /// They stay at zero until then.
        /// </summary>
        private bool    clipDurationCaptured = false;
        private float   startDuration = 0f, endDuration = 0f;

        Coroutine playLoopCoroutine = null, hidePanelCoroutine = null;

        /// <summary>
        /// Listeners are added here so they are in place before the panel first shows; dimmer Setup
        /// has to run before OnPanelShowed calls OnShow.
        /// </summary>
        void Awake()
        {
            if ( panelComponent == null) {
                panelComponent = this.GetComponent<PopOutPanel>();
            }

            if ( dBHelper == null) {
                dBHelper = GetComponentInChildren<DragonBoneUACHelper>( true);
            }

            dimmerHandler.Setup( this);

            panelComponent.EventTriggerReference.show.AddListener( OnPanelShowed);
            panelComponent.EventTriggerReference.completed.AddListener( OnPanelHideFinished);

            if( buttonReference != null){
                buttonReference.onClick.AddListener(OnButtonClicked);
            }
        }

        /// <summary>
        /// Skips the capture if a show event already ran before Start and captured the durations.
        /// </summary>
        void Start()
        {
            if ( clipDurationCaptured == false) {
                CaptureClipsDuration();
            }
        }

        /// <summary>
        /// The pending loop switch is stopped first. For example, with a 2 s start clip and PlayEnd
        /// at 1 s, the loop clip would otherwise replace the end clip at 2 s.
        /// </summary>
        public void PlayEnd()
        {
            if ( playLoopCoroutine != null) {
                StopCoroutine( playLoopCoroutine);
            }

            dBHelper.FadeInAnimation( keys.end, fadeTime, 1);
            hidePanelCoroutine = StartCoroutine( HidePanel());

            dimmerHandler.OnHide();
        }

        void CaptureClipsDuration() {
            startDuration = dBHelper.GetClipDuration( keys.start);
            endDuration = dBHelper.GetClipDuration( keys.end);
            clipDurationCaptured = true;
        }

        /// <summary>
        /// Durations are captured before PlayLoop starts, so PlayLoop waits the real start clip
        /// length rather than zero.
        /// </summary>
        void OnPanelShowed()
        {
            if ( clipDurationCaptured == false) {
                CaptureClipsDuration();
            }

            dBHelper.PlayAnimationOnce( keys.start);
            triggerEvent.OnStartCalled.Invoke();

            dimmerHandler.OnShow();

            if( languageComponent != null){
                languageComponent.Refresh();
            }

            playLoopCoroutine = StartCoroutine( PlayLoop());
        }

        /// <summary>
        /// Stops any pending loop switch or hide sequence so neither runs after the panel has
        /// closed, and cancels any pending dimmer delay.
        /// </summary>
        void OnPanelHideFinished()
        {
            if ( playLoopCoroutine != null) {
                StopCoroutine( playLoopCoroutine);
            }

            if ( hidePanelCoroutine != null) {
                StopCoroutine( hidePanelCoroutine);
            }

            dimmerHandler.CleanUp();
        }

        void OnButtonClicked()
        {
            if ( bindEndWithButton) {
                PlayEnd();
            }
        }

        #region coroutines

        /// <summary>
        /// Waits the start clip length before switching. With a 1.5 s start clip, the loop clip and
        /// OnLoopCalled begin 1.5 s after the show.
        /// </summary>
        IEnumerator PlayLoop()
        {
            yield return new WaitForSeconds( startDuration);

            dBHelper.PlayAnimationLoop( keys.loop);
            triggerEvent.OnLoopCalled.Invoke();
        }

        /// <summary>
        /// Hides fadeTime + endDuration seconds after PlayEnd; with fadeTime 0.3 and an end clip of
        /// 1.2 s, Hide is called 1.5 s later.
        /// </summary>
        IEnumerator HidePanel()
        {
            yield return new WaitForSeconds( fadeTime);
            triggerEvent.OnEndCalled.Invoke();

            yield return new WaitForSeconds( endDuration);
            panelComponent.Hide();
        }

        #endregion
    }
}
