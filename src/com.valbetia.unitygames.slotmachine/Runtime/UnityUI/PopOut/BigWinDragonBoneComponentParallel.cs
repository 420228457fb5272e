/*
 * Drives a DragonBones win animation alongside a parallel big-win pop-out. It subscribes to that
 * pop-out's per-tier fired and ended events in Awake. On a fired event it plays the tier's start
 * clip once, then its loop clip after the start clip's captured length. On an ended event it fades
 * in the tier's end clip and starts three timed coroutines: the dimmer hide and the endCalled
 * event after fadeTime, and the pop-out's Hide after fadeTime plus the end clip's length. Clip
 * lengths are read once, in Awake if the helper's animation is already initialised and otherwise
 * in Start, and every later timing uses them.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using ValbeTia.Utils.UI;

namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    public class BigWinDragonBoneComponentParallel : MonoBehaviour
    {
        /// <summary>
        /// Clip names looked up in the DragonBones helper. Each tier has a start, loop and end
        /// clip, and the start and end names also key the captured durations.
        /// </summary>
        [System.Serializable]
        public class Keys
        {
            public string bigWinStart = "bigwin_start";
            public string bigWinLoop = "bigwin_loop";
            public string bigWinEnd = "bigwin_end";
            public string megaWinStart = "megawin_start";
            public string megaWinLoop = "megawin_loop";
            public string megaWinEnd = "megawin_end";
            public string superWinStart = "superwin_start";
            public string superWinLoop = "superwin_loop";
            public string superWinEnd = "superwin_end";
            public string ultraWinStart = "ultrawin_start";
            public string ultraWinLoop = "ultrawin_loop";
            public string ultraWinEnd = "ultrawin_end";
        }

        /// <summary>
        /// Delays the dimmer's show and hide by showDelay and hideDelay, running its coroutines on
        /// the component passed to Setup. Setup must run before OnShow or OnHide, because both
        /// start their coroutines through that component.
        /// </summary>
        [System.Serializable]
        public class DimmerHandler
        {
            public UITransitionHandler dimmerTransition;
            public float showDelay;
            public float hideDelay;
            MonoBehaviour monoComponent;
            Coroutine showCoroutine;
            Coroutine hideCoroutine;

            public void Setup(MonoBehaviour monoComponent)
            {
                this.monoComponent = monoComponent;
            }

            public void OnShow()
            {
                monoComponent.StartCoroutine(ExecuteShow());
            }

            public void OnHide()
            {
                monoComponent.StartCoroutine(ExecuteHide());
            }

            /// <summary>
            /// Wired to the pop-out's completed event so the dimmer transition is reset after each
            /// presentation. The null checks let it run when no transition is assigned.
            /// </summary>
            public void CleanUp()
            {
                if (showCoroutine != null)
                    monoComponent.StopCoroutine(showCoroutine);

                if (hideCoroutine != null)
                    monoComponent.StopCoroutine(hideCoroutine);

                if (dimmerTransition != null)
                    dimmerTransition.Reset();
            }

            IEnumerator ExecuteShow()
            {
                yield return new WaitForSeconds(showDelay);

                if (dimmerTransition != null)
                    dimmerTransition.Show();
            }

            IEnumerator ExecuteHide()
            {
                yield return new WaitForSeconds(hideDelay);

                if (dimmerTransition != null)
                    dimmerTransition.Hide();
            }
        }

        /// <summary>
        /// endCalled fires fadeTime after a tier's ending begins, ahead of the pop-out's Hide by
        /// the end clip's length, so listeners can react while the end clip is still playing.
        /// </summary>
        [System.Serializable]
        public class EventTrigger
        {
            public UnityEvent endCalled;
        }

        [SerializeField] Keys dragonBoneKeys;
        [SerializeField] Utils.DragonBoneUACHelper dBHelper;
        [SerializeField] ParallelBigWinDragonBone bigWinPopOutComponent;
        [SerializeField] LanguageDependantObjectsActivator languageComponent;
        [SerializeField] DimmerHandler dimmerHandler;
        [SerializeField] EventTrigger eventTrigger;

        /// <summary>
        /// Cross-fade time into the end clip. It also delays the dimmer hide and endCalled, and is
        /// added to the end clip's length to time the pop-out's Hide.
        /// </summary>
        [SerializeField] float fadeTime = 0.25f;

        /// <summary>
        /// Start durations time the switch to the loop clip, and end durations time the pop-out's
        /// Hide. All of them stay zero until CaptureClipsDuration runs.
        /// </summary>
        float bigWinStartDuration;
        float bigWinEndDuration;
        float megaWinStartDuration;
        float megaWinEndDuration;
        float superWinStartDuration;
        float superWinEndDuration;
        float ultraWinStartDuration;
        float ultraWinEndDuration;

        /// <summary>
        /// Handles of the pending start-to-loop switches, kept so an ending presentation can stop a
        /// switch that has not happened yet.
        /// </summary>
        Coroutine bigWinLoopCr;
        Coroutine megaWinLoopCr;
        Coroutine superWinLoopCr;
        Coroutine ultraWinLoopCr;

        /// <summary>
        /// Lets Start and the fired handlers skip the capture once Awake or an earlier call has
        /// already done it.
        /// </summary>
        bool clipDurationCaptured;

        /// <summary>
        /// Subscribes the tier handlers and the dimmer to the pop-out's events, then hands this
        /// component to the dimmer so its coroutines have a host.
        /// </summary>
        void Awake()
        {
            bigWinPopOutComponent.triggerEvent.onBigWinFired.AddListener(OnBigWinFired);
            bigWinPopOutComponent.triggerEvent.onMegaWinFired.AddListener(OnMegaWinFired);
            bigWinPopOutComponent.triggerEvent.onSuperWinFired.AddListener(OnSuperWinFired);
            bigWinPopOutComponent.triggerEvent.onUltraWinFired.AddListener(OnUltraWinFired);
            bigWinPopOutComponent.triggerEvent.onPresentEnded_BigWin.AddListener(OnBigWinPresentEnded);
            bigWinPopOutComponent.triggerEvent.onPresentEnded_MegaWin.AddListener(OnMegaWinPresentEnded);
            bigWinPopOutComponent.triggerEvent.onPresentEnded_SuperWin.AddListener(OnSuperWinPresentEnded);
            bigWinPopOutComponent.triggerEvent.onPresentEnded_UltraWin.AddListener(OnUltraWinPresentEnded);

            bigWinPopOutComponent.EventTriggerReference.show.AddListener(OnPanelShow);
            bigWinPopOutComponent.EventTriggerReference.show.AddListener(dimmerHandler.OnShow);
            bigWinPopOutComponent.EventTriggerReference.completed.AddListener(dimmerHandler.CleanUp);

            dimmerHandler.Setup(this);

            // Clip durations are read only once the helper's animation is initialised; if it is
            // not initialised yet, Start does the capture instead.
            if (dBHelper.IsAnimationInited())
                CaptureClipsDuration();
        }

        void Start()
        {
            if (!clipDurationCaptured)
                CaptureClipsDuration();
        }

        /// <summary>
        /// Reads the start and end clip length of each tier by key. Loop clips are never timed, so
        /// their lengths are not read.
        /// </summary>
        void CaptureClipsDuration()
        {
            bigWinStartDuration = dBHelper.GetClipDuration(dragonBoneKeys.bigWinStart);
            bigWinEndDuration = dBHelper.GetClipDuration(dragonBoneKeys.bigWinEnd);
            megaWinStartDuration = dBHelper.GetClipDuration(dragonBoneKeys.megaWinStart);
            megaWinEndDuration = dBHelper.GetClipDuration(dragonBoneKeys.megaWinEnd);
            superWinStartDuration = dBHelper.GetClipDuration(dragonBoneKeys.superWinStart);
            superWinEndDuration = dBHelper.GetClipDuration(dragonBoneKeys.superWinEnd);
            ultraWinStartDuration = dBHelper.GetClipDuration(dragonBoneKeys.ultraWinStart);
            ultraWinEndDuration = dBHelper.GetClipDuration(dragonBoneKeys.ultraWinEnd);

            clipDurationCaptured = true;
        }

        void OnPanelShow()
        {
            if (languageComponent != null)
                languageComponent.Refresh();
        }

        /// <summary>
        /// Every tier follows the same pattern: capture lengths if still missing, play the start
        /// clip once, and schedule the loop. Example: with a 1.2 s bigwin_start clip, bigwin_loop
        /// starts 1.2 s after the fire event.
        /// </summary>
        void OnBigWinFired()
        {
            if (!clipDurationCaptured)
                CaptureClipsDuration();

            dBHelper.PlayAnimationOnce(dragonBoneKeys.bigWinStart);
            bigWinLoopCr = StartCoroutine(ExecutePlayBigWinLoop());
        }

        IEnumerator ExecutePlayBigWinLoop()
        {
            yield return new WaitForSeconds(bigWinStartDuration);
            dBHelper.PlayAnimationLoop(dragonBoneKeys.bigWinLoop);
        }

        void OnMegaWinFired()
        {
            if (!clipDurationCaptured)
                CaptureClipsDuration();

            dBHelper.PlayAnimationOnce(dragonBoneKeys.megaWinStart);
            megaWinLoopCr = StartCoroutine(ExecutePlayMegaWinLoop());
        }

        IEnumerator ExecutePlayMegaWinLoop()
        {
            yield return new WaitForSeconds(megaWinStartDuration);
            dBHelper.PlayAnimationLoop(dragonBoneKeys.megaWinLoop);
        }

        void OnSuperWinFired()
        {
            if (!clipDurationCaptured)
                CaptureClipsDuration();

            dBHelper.PlayAnimationOnce(dragonBoneKeys.superWinStart);
            superWinLoopCr = StartCoroutine(ExecutePlaySuperWinLoop());
        }

        IEnumerator ExecutePlaySuperWinLoop()
        {
            yield return new WaitForSeconds(superWinStartDuration);
            dBHelper.PlayAnimationLoop(dragonBoneKeys.superWinLoop);
        }

        void OnUltraWinFired()
        {
            if (!clipDurationCaptured)
                CaptureClipsDuration();

            dBHelper.PlayAnimationOnce(dragonBoneKeys.ultraWinStart);
            ultraWinLoopCr = StartCoroutine(ExecutePlayUltraWinLoop());
        }

        IEnumerator ExecutePlayUltraWinLoop()
        {
            yield return new WaitForSeconds(ultraWinStartDuration);
            dBHelper.PlayAnimationLoop(dragonBoneKeys.ultraWinLoop);
        }

        /// <summary>
        /// Stops any pending loop switch first so a loop cannot start over the end clip, then fades
        /// the end clip in over fadeTime. Example: fadeTime 0.25 and a 2 s bigwin_end clip start
        /// the dimmer hide at 0.25 s plus its hideDelay, fire endCalled at 0.25 s, and hide the
        /// pop-out at 2.25 s.
        /// </summary>
        void OnBigWinPresentEnded()
        {
            CleanAllCoroutines();
            dBHelper.FadeInAnimation(dragonBoneKeys.bigWinEnd, fadeTime, 1);
            StartCoroutine(PreEndCoroutine());
            StartCoroutine(EndCoroutine(fadeTime + bigWinEndDuration));
            StartCoroutine(InvokeEndEventWithFadeDelay());
        }

        /// <summary>
        /// Same as the big-win ending except for the end clip and its captured length.
        /// </summary>
        void OnMegaWinPresentEnded()
        {
            CleanAllCoroutines();
            dBHelper.FadeInAnimation(dragonBoneKeys.megaWinEnd, fadeTime, 1);
            StartCoroutine(PreEndCoroutine());
            StartCoroutine(EndCoroutine(fadeTime + megaWinEndDuration));
            StartCoroutine(InvokeEndEventWithFadeDelay());
        }

        void OnSuperWinPresentEnded()
        {
            CleanAllCoroutines();
            dBHelper.FadeInAnimation(dragonBoneKeys.superWinEnd, fadeTime, 1);
            StartCoroutine(PreEndCoroutine());
            StartCoroutine(EndCoroutine(fadeTime + superWinEndDuration));
            StartCoroutine(InvokeEndEventWithFadeDelay());
        }

        void OnUltraWinPresentEnded()
        {
            CleanAllCoroutines();
            dBHelper.FadeInAnimation(dragonBoneKeys.ultraWinEnd, fadeTime, 1);
            StartCoroutine(PreEndCoroutine());
            StartCoroutine(EndCoroutine(fadeTime + ultraWinEndDuration));
            StartCoroutine(InvokeEndEventWithFadeDelay());
        }

        /// <summary>
        /// Only the loop-switch coroutines are stopped; the end-phase coroutines are not tracked
        /// and run to completion.
        /// </summary>
        void CleanAllCoroutines()
        {
            if (bigWinLoopCr != null)
                StopCoroutine(bigWinLoopCr);

            if (megaWinLoopCr != null)
                StopCoroutine(megaWinLoopCr);

            if (superWinLoopCr != null)
                StopCoroutine(superWinLoopCr);

            if (ultraWinLoopCr != null)
                StopCoroutine(ultraWinLoopCr);
        }

        IEnumerator PreEndCoroutine()
        {
            yield return new WaitForSeconds(fadeTime);
            dimmerHandler.OnHide();
        }

        /// <summary>
        /// duration already includes fadeTime, so Hide waits for both the fade and the whole end
        /// clip.
        /// </summary>
        IEnumerator EndCoroutine(float duration)
        {
            yield return new WaitForSeconds(duration);
            bigWinPopOutComponent.Hide();
        }

        IEnumerator InvokeEndEventWithFadeDelay()
        {
            yield return new WaitForSeconds(fadeTime);
            eventTrigger.endCalled.Invoke();
        }
    }
}
