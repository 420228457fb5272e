/*
 * Reel presenter that shows a god (Zeus, Poseidon or Hades) when a spin result contains that god's
 * trigger symbol. ExecuteResult scans the first reel set's symbols and records both the god found
 * now and the one shown on the previous spin. On the Spinning state, ExecuteStateChange hides the
 * previous god and delays the new god's appearance and its reel presenter by the hide duration. It
 * reports Spinning complete once the appear animation ends. Durations come from the serialized
 * godPropertieses list, and visuals from the UnityEvents in triggerEvent.
 */
using DragonBones;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.UnityUI;
using ValbeTia.SlotMachine.UnityUI.Audio;
using ValbeTia.SlotMachine.UnityUI.Reel;
using ValbeTia.SlotMachine.UnityUI.Reel.SubFeature;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.UnityUI.SlotRoom4501
{
    public class Room4501GodsReelPresenter : ReelResultPresentExecutor
    {
        /// <summary>
        /// None means no god is shown; it is also the value stored when no trigger symbol is found.
        /// </summary>
        public enum GodType
        {
            None,
            Zeus,
            Poseidon,
            Hades
        }

        /// <summary>
        /// Per-god timings, matched by godType in GetGodProperties; each god that can appear needs
        /// an entry here.
        /// </summary>
        [System.Serializable]
        public class GodProperties
        {
            public GodType godType;

            /// <summary>
            /// Symbol id in the result grid that makes this god appear.
            /// </summary>
            public int triggerSymbolId;

            public float godAppearPresentDuration;
            public float godDisapearPresentDuration;
            public float reelFeaturePresentDuration;

            [HideInInspector] public bool presentStarted;
            [HideInInspector] public IEnumerator presentationFunction;
        }

        /// <summary>
        /// Inspector-wired hooks; the coroutines below raise the appear and disappear events.
        /// </summary>
        [System.Serializable]
        public class TriggerEvent
        {
            public UnityEvent onZeusAppear;
            public UnityEvent onZeusReelPresentStarted;
            public UnityEvent onZeusReelPresentEnded;
            public UnityEvent onZeusDisapear;

            public UnityEvent onPoseidonAppear;
            public UnityEvent onPoseidonReelPresentStarted;
            public UnityEvent onPoseidonReelPresentEnded;
            public UnityEvent onPoseidonDisapear;

            public UnityEvent onHadesAppear;
            public UnityEvent onHadesReelPresentStarted;
            public UnityEvent onHadesReelPresentEnded;
            public UnityEvent onHadesDisapear;
        }

        [SerializeField] List<GodProperties> godPropertieses;
        [SerializeField] private TriggerEvent triggerEvent;
        /// <summary>
        /// Reel presenters whose pre-present delay is set so their reel feature waits for the
        /// previous god to leave.
        /// </summary>
        [SerializeField] private ExtraWildReelPresentor zeusPresenter;
        [SerializeField] private ExtraWildReelPresentor poseidonPresenter;
        [SerializeField] private SymbolSwitcherReelPresentor hadesPresenter;

        /// <summary>
        /// True when the latest result has a trigger symbol.
        /// </summary>
        bool hasGodPresentation;
        GodType presentingGodType;
        /// <summary>
        /// God shown on the spin before the latest result, copied in ExecuteResult before the new
        /// scan.
        /// </summary>
        GodType previousPresentedGodType;
        List<int> godIds;
        private bool isFreeSpinExit;

        /// <summary>
        /// Hides the current god and clears both god types so the next spin does not try to hide it
        /// again; does nothing when no god is shown.
        /// </summary>
        public void ClearPresentation()
        {
            if (hasGodPresentation)
            {
                PerformGodDisapearPresentation(presentingGodType);
                hasGodPresentation = false;
                previousPresentedGodType = GodType.None;
                presentingGodType = GodType.None;
            }
        }

        /// <summary>
        /// Collects the trigger symbol ids in list order.
        /// </summary>
        protected override void ExecuteSetup(SymbolCrucialInfo[] symbolCrucialInfos)
        {
            godIds = new List<int>();

            for (int i = 0; i < godPropertieses.Count; i++)
            {
                godIds.Add(godPropertieses[i].triggerSymbolId);
            }
        }

        protected override void ExecutePostLoginExecution(ReelResultData.ReelData resultdata)
        {
        }

        /// <summary>
        /// Scans resultData[0] row by row and stops at the first trigger symbol, so with two gods
        /// in one grid the one met first wins. The out argument writes None on each miss, so
        /// presentingGodType ends as None when nothing matches.
        /// </summary>
        protected override void ExecuteResult(ResultPresentProperties presentProperties)
        {
            previousPresentedGodType = presentingGodType;
            var symbols = presentProperties.resultData[0].symbolIds;
            hasGodPresentation = false;

            for (int i = 0; i < symbols.Length; i++)
                for (int j = 0; j < symbols[i].Length; j++)
                {
                    if (HasGodFeatureInvolved(symbols[i][j], out presentingGodType))
                    {
                        hasGodPresentation = true;
                        return;
                    }
                }
        }

        /// <summary>
        /// Reports whether this presenter has anything to show for the current result.
        /// </summary>
        protected override bool IsPresentationValid()
        {
            return hasGodPresentation;
        }

        /// <summary>
        /// Only Spinning does work; every other state is reported done at once. On Spinning, delays
        /// left from the last spin are cleared first. If a god was shown before and a new one
        /// appears, the new presenter waits for the old god's disappear duration: Zeus leaving in
        /// 0.8 s before Poseidon sets Poseidon's presenter delay to 0.8 and starts its appearance
        /// 0.8 s later. If no god appears now, the old one is hidden and Spinning completes without
        /// waiting for that hide.
        /// </summary>
        protected override void ExecuteStateChange(ExecutorState targetState)
        {
            if (targetState != ExecutorState.Spinning)
            {
                StateExecuteCompleted(targetState);
                return;
            }

            ResetAllPrePresentDuration();

            float delay = 0;

            if (previousPresentedGodType != GodType.None)
            {
                if (hasGodPresentation)
                {
                    delay = GetGodProperties(previousPresentedGodType).godDisapearPresentDuration;
                    SetPrePresentDuration(presentingGodType, delay);
                    StartCoroutine(PreviousGodHidePresentation(previousPresentedGodType));
                }
                else
                {
                    PerformGodDisapearPresentation(previousPresentedGodType);
                    StateExecuteCompleted(ExecutorState.Spinning);
                }
            }

            // With a god present, completion is left to that god's appear coroutine via
            // SpiningPresentationCompleted.
            if (hasGodPresentation)
            {
                StartCoroutine(PerformGodPresentation(presentingGodType, delay));
                return;
            }
            else
            {
                StateExecuteCompleted(ExecutorState.Spinning);
            }
        }

        protected override void ExecuteSkip()
        {
        }

        /// <summary>
        /// Spinning is the only state this presenter declares.
        /// </summary>
        protected override ExecutorState[] GetInvolvedStates()
        {
            return new ExecutorState[] { ExecutorState.Spinning };
        }

        /// <summary>
        /// Linear search of godPropertieses; the first entry with the matching symbol decides the
        /// god.
        /// </summary>
        private bool HasGodFeatureInvolved(int symbolIds, out GodType godType)
        {
            for (int i = 0; i < godPropertieses.Count; i++)
            {
                if (godPropertieses[i].triggerSymbolId == symbolIds)
                {
                    godType = godPropertieses[i].godType;
                    return true;
                }
            }

            godType = GodType.None;
            return false;
        }

        private void SpiningPresentationCompleted()
        {
            StateExecuteCompleted(ExecutorState.Spinning);
        }

        /// <summary>
        /// List.Find returns null when no entry has this type, so callers that read a duration from
        /// it need the entry to exist.
        /// </summary>
        private GodProperties GetGodProperties(GodType targetGodType)
        {
            return godPropertieses.Find((x) =>
            {
                return (x.godType == targetGodType);
            });
        }

        /// <summary>
        /// Waits preDelay seconds (0 when no god was shown before), then starts the matching appear
        /// coroutine; None starts nothing.
        /// </summary>
        IEnumerator PerformGodPresentation(GodType targetGodType, float preDelay)
        {
            yield return new WaitForSeconds(preDelay);

            if (targetGodType == GodType.Zeus)
            {
                StartCoroutine(ZeusPresentation());
            }
            else if (targetGodType == GodType.Poseidon)
            {
                StartCoroutine(PoseidonPresentation());
            }
            else if (targetGodType == GodType.Hades)
            {
                StartCoroutine(HadesPresentation());
            }
        }

        /// <summary>
        /// Starts the hide coroutine for a god; None does nothing. The hide coroutines do not
        /// report any state completion.
        /// </summary>
        private void PerformGodDisapearPresentation(GodType targetGodType)
        {
            if (targetGodType == GodType.Zeus)
            {
                StartCoroutine(ZeusDisapearPresentation());
            }
            else if (targetGodType == GodType.Poseidon)
            {
                StartCoroutine(PoseidonDisapearPresentation());
            }
            else if (targetGodType == GodType.Hades)
            {
                StartCoroutine(HadesDisapearPresentation());
            }
        }

        /// <summary>
        /// Raises the appear event, waits the appear duration, then ends the Spinning state;
        /// Poseidon and Hades follow the same steps with their own events and durations.
        /// </summary>
        IEnumerator ZeusPresentation()
        {
            GodProperties targetGodProperties = GetGodProperties(GodType.Zeus);

            triggerEvent.onZeusAppear.Invoke();
            yield return new WaitForSeconds(targetGodProperties.godAppearPresentDuration);

            SpiningPresentationCompleted();
        }

        IEnumerator ZeusDisapearPresentation()
        {
            GodProperties targetgod = GetGodProperties(GodType.Zeus);

            triggerEvent.onZeusDisapear.Invoke();
            yield return new WaitForSeconds(targetgod.godDisapearPresentDuration);
        }

        IEnumerator PoseidonPresentation()
        {
            GodProperties targetGodProperties = GetGodProperties(GodType.Poseidon);

            triggerEvent.onPoseidonAppear.Invoke();
            yield return new WaitForSeconds(targetGodProperties.godAppearPresentDuration);

            SpiningPresentationCompleted();
        }

        IEnumerator PoseidonDisapearPresentation()
        {
            GodProperties targetGodProperties = GetGodProperties(GodType.Poseidon);

            triggerEvent.onPoseidonDisapear.Invoke();
            yield return new WaitForSeconds(targetGodProperties.godDisapearPresentDuration);
        }

        IEnumerator HadesPresentation()
        {
            GodProperties targetGodProperties = GetGodProperties(GodType.Hades);

            triggerEvent.onHadesAppear.Invoke();
            yield return new WaitForSeconds(targetGodProperties.godAppearPresentDuration);

            SpiningPresentationCompleted();
        }

        IEnumerator HadesDisapearPresentation()
        {
            GodProperties targetGodProperties = GetGodProperties(GodType.Hades);

            triggerEvent.onHadesDisapear.Invoke();
            yield return new WaitForSeconds(targetGodProperties.godDisapearPresentDuration);
        }

        /// <summary>
        /// Starts the hide and waits its duration. The wait only keeps this coroutine alive, since
        /// ExecuteStateChange applies the delay for the next god separately.
        /// </summary>
        IEnumerator PreviousGodHidePresentation(GodType targetGodType)
        {
            GodProperties targetGodProperties = GetGodProperties(targetGodType);

            PerformGodDisapearPresentation(targetGodType);

            yield return new WaitForSeconds(targetGodProperties.godDisapearPresentDuration);
        }

        /// <summary>
        /// Zeroes all three delays so a delay set on an earlier spin does not carry over.
        /// </summary>
        private void ResetAllPrePresentDuration()
        {
            zeusPresenter.SetPrePresentDelay(0);
            poseidonPresenter.SetPrePresentDelay(0);
            hadesPresenter.SetPrePresentDelay(0);
        }

        /// <summary>
        /// Applies the delay only to the presenter of the given god; None changes nothing.
        /// </summary>
        private void SetPrePresentDuration(GodType targetGodType, float duration)
        {
            if (targetGodType == GodType.Zeus)
            {
                zeusPresenter.SetPrePresentDelay(duration);
            }
            else if (targetGodType == GodType.Poseidon)
            {
                poseidonPresenter.SetPrePresentDelay(duration);
            }
            else if (targetGodType == GodType.Hades)
            {
                hadesPresenter.SetPrePresentDelay(duration);
            }
        }
    }
}
