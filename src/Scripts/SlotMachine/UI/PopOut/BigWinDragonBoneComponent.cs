/*
 * Plays a big-win animation sequence and, on later events, a mega-win sequence, in step with the
 * events of a pop-out panel, and dims the screen behind it. Awake subscribes the handlers to the
 * panel's win events, end events and show/completed events. Clip lengths are read from the
 * animation helper once, in Awake, Start or the first big-win event, whichever first finds them
 * not yet read. Each win event plays an intro clip and starts a coroutine that switches to a loop
 * once the intro's length has passed. Each end event stops those coroutines, moves to an end clip,
 * hides the dimmer, raises endCalled and hides the panel once the end clip has run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using ValbeTia.SlotMachine.UnityUI.Utils;
using ValbeTia.Utils.UI;

namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    public class BigWinDragonBoneComponent : MonoBehaviour
    {
        /// <summary>
        /// Clip names passed to dBHelper; the defaults can be overridden in the inspector, and
        /// every key except the loop keys is also used to read a clip length.
        /// </summary>
        [System.Serializable]
        public class Keys
        {
            public string bigWinStart = "bigwin_start";
            public string bigWinLoop = "bigwin_loop";
            public string bigWinToMegaWin = "bigwin_to_megawin";
            public string bigWinEnd = "bigwin_end";
            public string megaWinEnd = "megawin_end";
            public string megaWinLoop = "megawin_loop";
        }

        /// <summary>
        /// Shows and hides a dimmer after configurable delays, using coroutines run on a host
        /// MonoBehaviour. Setup must run before OnShow or OnHide, because StartCoroutine is called
        /// on the stored host.
        /// </summary>
        [System.Serializable]
        public class DimmerHandler
        {
            public UITransitionHandler dimmerTransition;
            public float showDelay;
            public float hideDelay;

            private MonoBehaviour monoComponent;
            private Coroutine showCoroutine;
            private Coroutine hideCoroutine;

            public void Setup(MonoBehaviour monoComponent)
            {
                this.monoComponent = monoComponent;
            }

            public void OnShow()
            {
                showCoroutine = monoComponent.StartCoroutine(ExecuteShow());
            }

            public void OnHide()
            {
                hideCoroutine = monoComponent.StartCoroutine(ExecuteHide());
            }

            /// <summary>
            /// Stops any pending delayed Show or Hide so it cannot fire after the presentation has
            /// completed, then resets the transition. It is wired to the panel's completed event.
            /// </summary>
            public void CleanUp()
            {
                if(showCoroutine != null)
                {
                    monoComponent.StopCoroutine(showCoroutine);
                }

                if(hideCoroutine != null)
                {
                    monoComponent.StopCoroutine(hideCoroutine);
                }

                if(dimmerTransition != null)
                {
                    dimmerTransition.Reset();
                }
            }

            private IEnumerator ExecuteShow()
            {
                yield return new WaitForSeconds(showDelay);
                if(dimmerTransition != null)
                {
                    dimmerTransition.Show();
                }
            }

            private IEnumerator ExecuteHide()
            {
                yield return new WaitForSeconds(hideDelay);
                if(dimmerTransition != null)
                {
                    dimmerTransition.Hide();
                }
            }

        }

        /// <summary>
        /// endCalled is raised once per end sequence: fadeTime after a big-win or mega-win end, or
        /// after the transition clip in the skip-to-mega path.
        /// </summary>
        [System.Serializable]
        public class EventTrigger
        {
            public UnityEvent endCalled;
        }

        [SerializeField]
        private Keys keys;

        [SerializeField]
        private DragonBoneUACHelper dBHelper;

        [SerializeField]
        private BigWinPopOutPanelV2 bigWinPopOutComponent;

        [SerializeField]
        private LanguageDependantObjectsActivator languageComponent;

        [SerializeField]
        private DimmerHandler dimmerHandler;

        [SerializeField]
        private EventTrigger eventTrigger;

        /// <summary>
        /// Seconds used as the crossfade length, as the delay before the dimmer hides and endCalled
        /// fires, and as part of the wait before the panel hides. For example, with 0.25 and a 1.5
        /// s big-win end clip, the panel hides 1.75 s after the end event.
        /// </summary>
        [SerializeField]
        private float fadeTime = 0.25f;

        /// <summary>
        /// Read by CaptureClipsDuration. They stay 0 until then, so a wait on them would end almost
        /// at once.
        /// </summary>
        private float bigWinStartDuration;
        private float bigWinToMegaWinDuration;
        private float bigWinEndDuration;
        private float megaWinEndDuration;

        /// <summary>
        /// Kept so CleanAllCoroutines can cancel a pending switch to a loop clip before an end clip
        /// starts.
        /// </summary>
        private Coroutine bigWinLoopCr;
        private Coroutine megaWinLoopCr;

        private bool clipDurationCaptured;

        #region Standard
        private void Awake()
        {
            // listen to event
            bigWinPopOutComponent.triggerEvent.onBigWinFired.AddListener(OnBigWinFired);
            bigWinPopOutComponent.triggerEvent.onMegaWinFired.AddListener(OnMegaWinFired);
            bigWinPopOutComponent.triggerEvent.onPresentEnded_BigWin.AddListener(OnBigWinPresentEnded);
            bigWinPopOutComponent.triggerEvent.onPresentEnded_MegaWin.AddListener(OnMegaWinPresentEnded);
            bigWinPopOutComponent.triggerEvent.onPresentEnded_SkipToMegaWin.AddListener(OnBigWinToMegaWinPresentEnded);

            // The show event has two listeners: the language refresh and the delayed dimmer show.
            // Completion only cleans the dimmer up.
            bigWinPopOutComponent.EventTriggerReference.show.AddListener(OnPanelShow);
            bigWinPopOutComponent.EventTriggerReference.show.AddListener(dimmerHandler.OnShow);
            bigWinPopOutComponent.EventTriggerReference.completed.AddListener(dimmerHandler.CleanUp);

            // setup
            dimmerHandler.Setup(this);
            // Clip lengths can only be read once the helper's animation is ready. If it is not
            // ready yet, Start or the first big-win event reads them instead.
            if (dBHelper.IsAnimationInited())
            {
                CaptureClipsDuration();
            }
        }

        private void Start()
        {
            if (!clipDurationCaptured)
            {
                CaptureClipsDuration();
            }
        }
        #endregion

        #region Private Functions
        private void CaptureClipsDuration()
        {
            bigWinStartDuration = dBHelper.GetClipDuration(keys.bigWinStart);
            bigWinToMegaWinDuration = dBHelper.GetClipDuration(keys.bigWinToMegaWin);
            bigWinEndDuration = dBHelper.GetClipDuration(keys.bigWinEnd);
            megaWinEndDuration = dBHelper.GetClipDuration(keys.megaWinEnd);
            clipDurationCaptured = true;
        }
        #endregion

        #region Event Handlers
        private void OnPanelShow()
        {
            if(languageComponent != null)
            {
                // refresh language component
                // we need to do this in the panel show event because each time the panel show, all elements in the panel will be refreshed, and the language component wont be reflected because of that
                // we call it again here to refresh
                languageComponent.Refresh();
            }
            
        }

        /// <summary>
        /// Plays the start clip once. The loop begins after bigWinStartDuration, so the loop does
        /// not cut the intro short.
        /// </summary>
        private void OnBigWinFired()
        {
            if (!clipDurationCaptured)
            {
                CaptureClipsDuration();
            }

            dBHelper.PlayAnimationOnce(keys.bigWinStart);
            bigWinLoopCr = StartCoroutine(ExecutePlayBigWinLoop());
            
        }

        /// <summary>
        /// Crossfades into the transition clip over fadeTime, then starts the mega-win loop after
        /// the transition clip's length alone, without adding fadeTime.
        /// </summary>
        private void OnMegaWinFired()
        {
            dBHelper.FadeInAnimation(keys.bigWinToMegaWin, fadeTime, 1);
            megaWinLoopCr = StartCoroutine(ExecutePlayMegaWinLoop());
        }

        /// <summary>
        /// Stops the loop coroutines first, so a pending loop switch cannot replace the end clip.
        /// The three coroutines run in parallel: at fadeTime the dimmer hide starts and endCalled
        /// fires, and at fadeTime plus the end clip's length the panel hides.
        /// </summary>
        private void OnBigWinPresentEnded()
        {
            CleanAllCoroutines();
            dBHelper.FadeInAnimation(keys.bigWinEnd, fadeTime, 1);
            StartCoroutine(PreEndCoroutine());
            StartCoroutine(EndCoroutine(fadeTime + bigWinEndDuration));
            StartCoroutine(InvokeEndEventWithFadeDelay());
        }

        /// <summary>
        /// Same sequence as the big-win end, but timed with the mega-win end clip's length.
        /// </summary>
        private void OnMegaWinPresentEnded()
        {
            CleanAllCoroutines();
            dBHelper.FadeInAnimation(keys.megaWinEnd, fadeTime, 1);
            StartCoroutine(PreEndCoroutine());
            StartCoroutine(EndCoroutine(fadeTime + megaWinEndDuration));
            StartCoroutine(InvokeEndEventWithFadeDelay());
        }

        /// <summary>
        /// The transition and the mega-win end run in one coroutine, because the end clip must wait
        /// for the transition to finish.
        /// </summary>
        private void OnBigWinToMegaWinPresentEnded()
        {
            CleanAllCoroutines();
            StartCoroutine(ExecuteBigToMegaWinEnd());
        }
        #endregion

        #region Coroutines
        /// <summary>
        /// Only the two loop coroutines are tracked. The end-sequence coroutines started elsewhere
        /// are not stopped here.
        /// </summary>
        private void CleanAllCoroutines()
        {
            if(bigWinLoopCr != null)
            {
                StopCoroutine(bigWinLoopCr);
            }

            if(megaWinLoopCr != null)
            {
                StopCoroutine(megaWinLoopCr);
            }
        }

        private IEnumerator ExecutePlayBigWinLoop()
        {
            yield return new WaitForSeconds(bigWinStartDuration);
            dBHelper.PlayAnimationLoop(keys.bigWinLoop);
        }

        private IEnumerator ExecutePlayMegaWinLoop()
        {
            yield return new WaitForSeconds(bigWinToMegaWinDuration);
            dBHelper.PlayAnimationLoop(keys.megaWinLoop);
        }

        /// <summary>
        /// Crossfades into the transition and waits for fadeTime plus the clip length. It then
        /// plays the mega-win end clip directly, without a fade, starts the dimmer hide, schedules
        /// the panel hide after the end clip, and raises endCalled at once.
        /// </summary>
        private IEnumerator ExecuteBigToMegaWinEnd()
        {
            dBHelper.FadeInAnimation(keys.bigWinToMegaWin, fadeTime, 1);
            yield return new WaitForSeconds(fadeTime + bigWinToMegaWinDuration);
            dBHelper.PlayAnimationOnce(keys.megaWinEnd);
            dimmerHandler.OnHide();
            StartCoroutine(EndCoroutine(megaWinEndDuration));
            eventTrigger.endCalled.Invoke();
        }

        private IEnumerator PreEndCoroutine()
        {
            yield return new WaitForSeconds(fadeTime);
            dimmerHandler.OnHide();
        }

        private IEnumerator EndCoroutine(float duration)
        {
            yield return new WaitForSeconds(duration);
            bigWinPopOutComponent.Hide();
        }

        private IEnumerator InvokeEndEventWithFadeDelay()
        {
            yield return new WaitForSeconds(fadeTime);
            eventTrigger.endCalled.Invoke();
            
        }
        #endregion
    }
}
