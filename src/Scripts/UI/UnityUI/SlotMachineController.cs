/*
 * Runs the slot machine's post-spin result presentation and its startup loading screen.
 * ResultPresentHandler picks an ordered step list by variant key and turns each step into a
 * coroutine. It runs them through a GenericActionListExecutor, deciding up front which steps are
 * active through the condition callbacks passed to Setup. While the list runs it reports each
 * active step as it starts and decides, once per presentation, when the result has "matured",
 * holding that report back until a minimum presentation time has passed. Pop-out and line steps
 * wait on flags set from outside. LoadingHandler shows the loading indicator at setup and hides it
 * after login once a minimum time has elapsed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Line;
using ValbeTia.SlotMachine.UnityUI.PopOut;
using ValbeTia.SlotMachine.Component;
using ValbeTia.Utils;
using Shell.Stucture;
using DarkTonic.MasterAudio;
using Shell;
using ValbeTia.SlotMachine.UnityUI.ResultPresent;

namespace ValbeTia.SlotMachine.UnityUI
{
    public partial class SlotMachineController : DrataVik.Slot.SlotMachineGame
    {
        public partial class ResultPresentHandler
        {
            /// <summary>
            /// One ordered list of presentation steps, selected when variantKey equals the key
            /// passed to ExecutePresentation, plus two indices that decide when the result counts
            /// as matured while the list is still running.
            /// </summary>
            [Serializable]
            public class ActionPropertiesSet
            {
                [Serializable]
                public class Properties
                {
                    /// <summary>
                    /// Chooses which coroutine GenerateActionList binds this step to.
                    /// </summary>
                    public ActionIdentifier actionIdentifier;
                    /// <summary>
                    /// Free text read by the step itself: Delay parses it as seconds, and
                    /// CustomPresentation compares it with each candidate's PresentGroupKey.
                    /// </summary>
                    public string customParameter;
                    /// <summary>
                    /// Not used for running the step; it is only forwarded to
                    /// OnResultPresentActionTriggered when an active step starts.
                    /// </summary>
                    public bool skipable;
                    /// <summary>
                    /// When true and the step is active, it holds back maturity at
                    /// blockableExitIndex (or at maturedOnwardIndex when -1 is not set) until this
                    /// step, if it comes later, is reached.
                    /// </summary>
                    public bool blockable = true;
                }
                public string variantKey;
                public Properties[] propertieses;
                /// <summary>
                /// -1 disables it; otherwise, once any step at or after this index completes, the
                /// result is matured no matter what follows.
                /// </summary>
                public int maturedOnwardIndex = -1;
                /// <summary>
                /// -1 never equals a real step index, so it disables the exit check.
                /// </summary>
                public int blockableExitIndex = -1;
                /// <summary>
                /// Replaced by GenerateActionList on every run; entry i is true when step i's
                /// trigger condition held while the list was built, and it has the same length as
                /// propertieses.
                /// </summary>
                [HideInInspector]
                public bool[] presentationActivatedQueue;

                public void Setup()
                {

                }

                /// <summary>
                /// True as soon as one step has blockable switched off; an empty list yields false.
                /// </summary>
                public bool HasCustomBlockableProperties()
                {
                    for (int i = 0; i < propertieses.Length; i++)
                    {
                        if (!propertieses[i].blockable)
                        {
                            return true;
                        }
                    }

                    return false;
                }

                /// <summary>
                /// Example with four steps, maturedOnwardIndex 2 and blockableExitIndex 0:
                /// completing step 2 or 3 returns true at once; completing step 0 scans steps 1 to
                /// 3 and returns false if any of them is both blockable and active; completing step
                /// 1 matches neither rule and returns false.
                /// </summary>
                public bool PresentationMaturedChecking(int completedIndex)
                {
                    if (maturedOnwardIndex != -1 && completedIndex >= maturedOnwardIndex)
                    {
                        return true;
                    }
                    else if (completedIndex == blockableExitIndex || completedIndex == maturedOnwardIndex)
                    {
                        bool result = true;

                        // Only steps after the completed one are checked, since earlier ones have
                        // already run.
                        for (int i = completedIndex + 1; i < presentationActivatedQueue.Length; i++)
                        {
                            if (propertieses[i].blockable && presentationActivatedQueue[i])
                            {
                                result = false;
                                break;
                            }
                        }

                        return result;
                    }

                    return false;
                }
            }

            /// <summary>
            /// Maps each Variant to the variantKey of the step list that should present it; the
            /// table is serialized and can be edited in the inspector.
            /// </summary>
            [Serializable]
            public class VariantKeyBindingHandler
            {
                [Serializable]
                public class BindProperties
                {
                    public Variant variant;
                    public string key;
                    public BindProperties()
                    {
                    }
                    public BindProperties(Variant variant, string key)
                    {
                        this.variant = variant;
                        this.key = key;
                    }
                }

                /// <summary>
                /// Defaults send every crucial variant and Initialize to "Crucial" and every
                /// non-crucial one to "Normal"; several variants may share one key.
                /// </summary>
                [SerializeField]
                private BindProperties[] propertieses = new BindProperties[] {
                    new BindProperties(Variant.Normal_Crucial, "Crucial"),
                    new BindProperties(Variant.Normal_NonCrucial_Win, "Normal"),
                    new BindProperties(Variant.Normal_NonCrucial_NonWin, "Normal"),
                    new BindProperties(Variant.FreeSpin_Crucial, "Crucial"),
                    new BindProperties(Variant.FreeSpin_NonCrucial_Win, "Normal"),
                    new BindProperties(Variant.FreeSpin_NonCrucial_NonWin, "Normal"),
                    new BindProperties(Variant.Initialize, "Crucial"),
                };
                [SerializeField]
                private string fallBackKey = "Crucial";

                /// <summary>
                /// Linear search that returns the first matching entry, so a later duplicate for
                /// the same variant is never reached; a variant with no entry, such as Custom, gets
                /// fallBackKey.
                /// </summary>
                public string GetKey(Variant targetVariant)
                {
                    for (int i = 0; i < propertieses.Length; i++)
                    {
                        if (targetVariant == propertieses[i].variant)
                        {
                            return propertieses[i].key;
                        }
                    }

                    return fallBackKey;
                }
            }

            /// <summary>
            /// Custom marks a call where the caller gave the key directly instead of one derived
            /// from the binding table.
            /// </summary>
            public enum Variant
            {
                Custom,
                Normal_Crucial,
                Normal_NonCrucial_Win,
                Normal_NonCrucial_NonWin,
                FreeSpin_Crucial,
                FreeSpin_NonCrucial_Win,
                FreeSpin_NonCrucial_NonWin,
                Initialize,
            }

            /// <summary>
            /// Each value is bound to exactly one coroutine in GenerateActionList's switch.
            /// </summary>
            public enum ActionIdentifier
            {
                PreFreeSpin,
                FreeSpin,
                FreeSpinFinish,
                Jackpot,
                BigWin,
                FiveOfKind,
                PresentLineShowAll,
                PresentLineNormal,
                PresentLineFullFlow,
                Delay,
                FreeSpinRetrigger,
                ReSpin,
                CustomPresentation,
                BonusGame
            }

            /// <summary>
            /// Returns whether the crucial event fired for this result; the out value is passed to
            /// triggerCrucialEventHandlerAction as its int argument.
            /// </summary>
            public delegate bool TriggerCrucialEventDelegate(CrucialEventConditionChecker.CrucialEventType eventType, out int variant);

            [SerializeField]
            private VariantKeyBindingHandler keyBindingHandler = new VariantKeyBindingHandler();
            /// <summary>
            /// Read only by EnterFreeSpinPresentationHandler, which stops the running list when
            /// this is on.
            /// </summary>
            [SerializeField]
            private bool stopPresentationWhenEnterFreespin = true;

            /// <summary>
            /// Must run before any ExecutePresentation call. It stores every callback, hooks the
            /// executor's start and completion reports, calls Setup on each step list, and re-arms
            /// the first-presentation rule so the next ExecutePresentation runs the Initialize
            /// list. The delay dictionary is read with its indexer, so it needs an entry for each
            /// crucial event type a step may trigger, unless the delay is skipped.
            /// </summary>
            public void Setup(MonoBehaviour monoAuthority, float minPresentMatureTime, Dictionary<CrucialEventConditionChecker.CrucialEventType, float> crucialEventTriggerDelayDictionary, TriggerCrucialEventDelegate checkCrucialEventTriggeredAction, Action<CrucialEventConditionChecker.CrucialEventType, int> triggerCrucialEventHandlerAction, Action<LinePresentVariant> triggerShowLineAction, Action completedCallback, Action resultMaturedCallback, Action<ActionIdentifier, bool> OnResultPresentActionTriggered, Func<bool> checkLinePresentationAvailableAction)
            {
                this.crucialEventTriggerDelayDictionary = crucialEventTriggerDelayDictionary;
                this.monoAuthority = monoAuthority;
                this.minPresentMatureTime = minPresentMatureTime;
                this.checkCrucialEventTriggeredAction = checkCrucialEventTriggeredAction;
                this.triggerCrucialEventHandlerAction = triggerCrucialEventHandlerAction;
                this.triggerShowLineAction = triggerShowLineAction;
                this.completedCallback = completedCallback;
                this.resultMaturedCallback = resultMaturedCallback;
                this.OnResultPresentActionTriggered = OnResultPresentActionTriggered;
                this.checkLinePresentationAvailableAction = checkLinePresentationAvailableAction;

                // The executor reports the index of each step as it starts and finishes; action
                // notifications and the maturity check depend on these two hooks.
                actionListExecutor.progreeStartingCallback = CurrentActionProgressStarted;
                actionListExecutor.progressReportingCallback = CurrentActionProgressComplete;

                firstPresentChecker = true;
                for (int i = 0; i < actionPropertieses.Length; i++)
                {
                    actionPropertieses[i].Setup();
                }
            }

            /// <summary>
            /// Stops a pending delayed maturity report so a previous presentation cannot report
            /// maturity during this one. It then builds the list afresh, so trigger conditions are
            /// checked against the current result. startPresentTime is the base that
            /// CurrentActionProgressComplete measures against minPresentMatureTime.
            /// </summary>
            public void ExecuteCurrentPresentation()
            {
                if (delayCr != null)
                {
                    monoAuthority.StopCoroutine(delayCr);
                }
                actionListExecutor.ExecuteAction(GenerateActionList(), false, PresentationCompleted);
                startPresentTime = Time.time;
            }

            /// <summary>
            /// The first call after Setup ignores its arguments and presents the Initialize variant
            /// with its bound key. If no step list has the key, currentProperties keeps whatever it
            /// held before.
            /// </summary>
            public void ExecutePresentation(string targetKey, Variant targetVariant = Variant.Custom)
            {
                if (firstPresentChecker)
                {
                    targetKey = keyBindingHandler.GetKey(Variant.Initialize);
                    targetVariant = Variant.Initialize;
                }

                presentationMatured = false;
                currentVariant = targetVariant;
                currentVariantKey = targetKey;

                //Find matched presentation and setupit as current properties
                for (int i = 0; i < actionPropertieses.Length; i++)
                {
                    // Plain string comparison, so the first list whose variantKey matches wins.
                    if (actionPropertieses[i].variantKey == targetKey)
                    {
                        currentProperties = actionPropertieses[i];
                        break;
                    }
                }

                // The first-presentation rule is used up here whether or not it is held. When
                // holdFirstPresentation is set, the state is prepared but nothing runs until
                // ExecuteCurrentPresentation is called.
                if (firstPresentChecker)
                {
                    firstPresentChecker = false;
                    if (holdFirstPresentation)
                    {
                        return;
                    }
                }

                ExecuteCurrentPresentation();
            }

            /// <summary>
            /// Resolves the key through the binding table and keeps the variant, so
            /// IsCurrentVariantCrucial reflects it.
            /// </summary>
            public void ExecutePresentation(Variant variant)
            {
                ExecutePresentation(keyBindingHandler.GetKey(variant), variant);
            }

            /// <summary>
            /// Only the pop-out type that the running step set as listenedPopoutType releases its
            /// wait; completions of any other type are ignored.
            /// </summary>
            public void CurrentPopOutCompleted(PopOutController.PopOutType popOutType)
            {
                if (listenedPopoutType == popOutType)
                {
                    currentPopoutCompleted = true;
                }
            }

            /// <summary>
            /// Sets both wait flags, so a pop-out or line step that is waiting ends at its next
            /// WaitUntil check. Steps that have not started yet still clear the flags before they
            /// wait, so they are not skipped by this.
            /// </summary>
            public void SkipCurrentPresentation()
            {
                currentPopoutCompleted = true;
                currentLinePresentCompleted = true;
            }

            public void SetSkipCrucialEventTriggerDelay(bool isOn)
            {
                skipCrucialEventTriggerDelay = isOn;
            }

            /// <summary>
            /// Returns 0 while skipping is on, so crucial steps fire their handler as soon as
            /// WaitForSeconds(0) resumes.
            /// </summary>
            private float GetCrucialEventTriggerDelay(CrucialEventConditionChecker.CrucialEventType crucialEventType)
            {
                if (skipCrucialEventTriggerDelay)
                {
                    return 0f;
                }

                return crucialEventTriggerDelayDictionary[crucialEventType];
            }

            /// <summary>
            /// Stops only the delayed maturity report; the step list itself keeps running.
            /// </summary>
            public void CancelMatureCoroutine()
            {
                if (delayCr != null)
                {
                    monoAuthority.StopCoroutine(delayCr);
                }
            }

            public void CurrentLinePresentCompleted()
            {
                currentLinePresentCompleted = true;
            }

            public void StopPresentation()
            {
                actionListExecutor.StopExecution();
            }

            /// <summary>
            /// Only the two crucial variants count; Initialize does not, even though it is bound to
            /// the "Crucial" key by default.
            /// </summary>
            public bool IsCurrentVariantCrucial()
            {
                return currentVariant == Variant.Normal_Crucial || currentVariant == Variant.FreeSpin_Crucial;
            }

            public bool IsCurrentVariantHasCustomPresentationBlockState()
            {
                return currentProperties.HasCustomBlockableProperties();
            }

            private bool IsCurrentPopOutCompleted()
            {
                return currentPopoutCompleted;
            }

            /// <summary>
            /// Uses the index of the last step the executor started, recorded by
            /// CurrentActionProgressStarted.
            /// </summary>
            public ActionIdentifier CurrentPresentationAction()
            {
                return currentProperties.propertieses[currentExecutionActionIndex].actionIdentifier;
            }

            public void EnterFreeSpinPresentationHandler()
            {
                if (stopPresentationWhenEnterFreespin)
                {
                    StopPresentation();
                }
            }

            /// <summary>
            /// Returns the position of the first step with this identifier in the current list, or
            /// -1 if there is none.
            /// </summary>
            public int GetBelongIndexInCurrentPresentation(ActionIdentifier actionIdentifier)
            {
                for (int i = 0; i < currentProperties.propertieses.Length; i++)
                {
                    if (currentProperties.propertieses[i].actionIdentifier == actionIdentifier)
                    {
                        return i;
                    }
                }

                return -1;
            }
            #region ProgressCallback
            private bool IsCurrentLinePresentCompleted()
            {
                return currentLinePresentCompleted;
            }

            /// <summary>
            /// The index is recorded for every step, but only steps marked active in
            /// presentationActivatedQueue are announced through OnResultPresentActionTriggered.
            /// </summary>
            private void CurrentActionProgressStarted(int indexStarted)
            {
                currentExecutionActionIndex = indexStarted;

                if (currentProperties.presentationActivatedQueue[indexStarted])
                {
                    OnResultPresentActionTriggered(currentProperties.propertieses[indexStarted].actionIdentifier, currentProperties.propertieses[indexStarted].skipable);
                }
            }

            /// <summary>
            /// Maturity is reported at most once per presentation. Example: with
            /// minPresentMatureTime 3 and a qualifying step finishing 1.2 s after start,
            /// OnResultMatured runs through a 1.8 s DelayCall. Its handle is kept in delayCr so a
            /// new presentation or CancelMatureCoroutine can stop it.
            /// </summary>
            private void CurrentActionProgressComplete(int indexCompleted)
            {
                if (!presentationMatured && currentProperties.PresentationMaturedChecking(indexCompleted))
                {
                    presentationMatured = true;
                    float elapsedTime = Time.time - startPresentTime;

                    if (elapsedTime >= minPresentMatureTime)
                    {
                        OnResultMatured();
                    }
                    else
                    {
                        delayCr = monoAuthority.DelayCall(minPresentMatureTime - elapsedTime, OnResultMatured);
                    }
                }
            }

            /// <summary>
            /// The matured callback is optional and is simply not called when null.
            /// </summary>
            private void OnResultMatured()
            {
                if (resultMaturedCallback != null)
                {
                    resultMaturedCallback();
                }
            }
            #endregion
            #region Generate Custom ActionList
            /// <summary>
            /// For each step it creates an executor entry bound to the step's coroutine and
            /// evaluates that step's trigger condition now. Steps whose condition fails are marked
            /// to skip, except FreeSpin, which always runs and checks its own condition inside
            /// FreeSpinCr. The activation flags are then stored on the current list, where the
            /// start and maturity callbacks read them by index.
            /// </summary>
            private List<GenericActionListExecutor.ActionProperties> GenerateActionList()
            {
                List<GenericActionListExecutor.ActionProperties> generatedList = new List<GenericActionListExecutor.ActionProperties>();
                var actionProperty = default(GenericActionListExecutor.ActionProperties);
                // Indexed like propertieses, so step i's activation lines up with executor index
                // i.
                bool[] result = new bool[currentProperties.propertieses.Length];
                for (int i = 0; i < currentProperties.propertieses.Length; i++)
                {
                    // Cleared each pass so one step's entry cannot carry into the next.
                    actionProperty = null;
                    switch (currentProperties.propertieses[i].actionIdentifier)
                    {
                        case ActionIdentifier.PreFreeSpin:
                            actionProperty = new GenericActionListExecutor.ActionProperties(PreFreeSpinCr);
                            // The out value is discarded here; each coroutine asks again when it
                            // actually runs and uses the value it gets then.
                            result[i] = checkCrucialEventTriggeredAction(CrucialEventConditionChecker.CrucialEventType.PreFreespin, out int modifier);
                            break;
                        case ActionIdentifier.FreeSpin:
                            actionProperty = new GenericActionListExecutor.ActionProperties(FreeSpinCr);
                            result[i] = checkCrucialEventTriggeredAction(CrucialEventConditionChecker.CrucialEventType.FreeSpin, out modifier);
                            break;
                        case ActionIdentifier.FreeSpinFinish:
                            actionProperty = new GenericActionListExecutor.ActionProperties(FreeSpinFinishCr);
                            result[i] = checkCrucialEventTriggeredAction(CrucialEventConditionChecker.CrucialEventType.FreeSpinFinish, out modifier);
                            break;
                        case ActionIdentifier.Jackpot:
                            actionProperty = new GenericActionListExecutor.ActionProperties(JackpotCr);
                            result[i] = checkCrucialEventTriggeredAction(CrucialEventConditionChecker.CrucialEventType.Jackpot, out modifier);
                            break;
                        case ActionIdentifier.BigWin:
                            actionProperty = new GenericActionListExecutor.ActionProperties(BigWinCr);
                            result[i] = checkCrucialEventTriggeredAction(CrucialEventConditionChecker.CrucialEventType.BigWin, out modifier);
                            break;
                        case ActionIdentifier.FiveOfKind:
                            actionProperty = new GenericActionListExecutor.ActionProperties(FiveOfAKindCr);
                            result[i] = checkCrucialEventTriggeredAction(CrucialEventConditionChecker.CrucialEventType.FiveOfAKind, out modifier);
                            break;
                        case ActionIdentifier.PresentLineShowAll:
                            actionProperty = new GenericActionListExecutor.ActionProperties(ShowAllLinePresentCr);
                            // All three line steps share the same availability check, so they are
                            // all active or all inactive for a given result.
                            result[i] = checkLinePresentationAvailableAction();
                            break;
                        case ActionIdentifier.PresentLineNormal:
                            actionProperty = new GenericActionListExecutor.ActionProperties(NormalLinePresentCr);
                            result[i] = checkLinePresentationAvailableAction();
                            break;
                        case ActionIdentifier.PresentLineFullFlow:
                            actionProperty = new GenericActionListExecutor.ActionProperties(FullFlowLinePresentCr);
                            result[i] = checkLinePresentationAvailableAction();
                            break;
                        case ActionIdentifier.Delay:
                            actionProperty = new GenericActionListExecutor.ActionProperties(DelayCr);
                            // Delay and CustomPresentation are always active; whether a custom
                            // presentation really shows is decided when its coroutine runs.
                            result[i] = true;
                            break;
                        case ActionIdentifier.FreeSpinRetrigger:
                            actionProperty = new GenericActionListExecutor.ActionProperties(FreeSpinRetriggerPresentCr);
                            result[i] = checkCrucialEventTriggeredAction(CrucialEventConditionChecker.CrucialEventType.FreeSpinRetrigger, out modifier);
                            break;
                        case ActionIdentifier.ReSpin:
                            actionProperty = new GenericActionListExecutor.ActionProperties(ReSpinCr);
                            result[i] = checkCrucialEventTriggeredAction(CrucialEventConditionChecker.CrucialEventType.ReSpin, out modifier);
                            break;
                        case ActionIdentifier.CustomPresentation:
                            actionProperty = new GenericActionListExecutor.ActionProperties(CustomPresentationCr);
                            result[i] = true;
                            break;
                        case ActionIdentifier.BonusGame:
                            actionProperty = new GenericActionListExecutor.ActionProperties(BonusGamePresentCr);
                            result[i] = checkCrucialEventTriggeredAction(CrucialEventConditionChecker.CrucialEventType.BonusGame, out modifier);
                            break;
                        default:
                            break;
                    }

                    // FreeSpin is never skipped by the executor, even when its flag in
                    // presentationActivatedQueue is false.
                    if (currentProperties.propertieses[i].actionIdentifier == ActionIdentifier.FreeSpin)
                    {
                        actionProperty.SetSkip(false);
                    }
                    else
                    {
                        actionProperty.SetSkip(!result[i]);
                    }

                    if (actionProperty != null)
                    {
                        generatedList.Add(actionProperty);
                    }
                }
                // Published only after every step is evaluated, replacing the flags from the
                // previous run.
                currentProperties.presentationActivatedQueue = result;

                return generatedList;
            }

            /// <summary>
            /// Common pattern for pop-out steps: re-check the trigger at run time and end at once
            /// if it no longer holds. Otherwise, set the pop-out type to listen for and clear the
            /// completion flag before the delay and the handler call, so a completion reported
            /// while the handler runs is not lost. Then wait until the pop-out is reported complete
            /// or skipped.
            /// </summary>
            private IEnumerator PreFreeSpinCr()
            {
                if (!checkCrucialEventTriggeredAction(CrucialEventConditionChecker.CrucialEventType.PreFreespin, out int modifier))
                {
                    yield break;
                }

                listenedPopoutType = PopOutController.PopOutType.PreFreeSpinFinal;
                currentPopoutCompleted = false;
                yield return new WaitForSeconds(GetCrucialEventTriggerDelay(CrucialEventConditionChecker.CrucialEventType.PreFreespin));
                triggerCrucialEventHandlerAction(CrucialEventConditionChecker.CrucialEventType.PreFreespin, modifier);
                yield return new WaitUntil(IsCurrentPopOutCompleted);
            }

            /// <summary>
            /// Same sequence as PreFreeSpinCr, waiting on the FreeSpinStarter pop-out.
            /// </summary>
            private IEnumerator FreeSpinCr()
            {
                if (!checkCrucialEventTriggeredAction(CrucialEventConditionChecker.CrucialEventType.FreeSpin, out int modifier))
                {
                    yield break;
                }

                listenedPopoutType = PopOutController.PopOutType.FreeSpinStarter;
                currentPopoutCompleted = false;
                yield return new WaitForSeconds(GetCrucialEventTriggerDelay(CrucialEventConditionChecker.CrucialEventType.FreeSpin));
                triggerCrucialEventHandlerAction(CrucialEventConditionChecker.CrucialEventType.FreeSpin, modifier);
                yield return new WaitUntil(IsCurrentPopOutCompleted);
            }

            private IEnumerator FreeSpinFinishCr()
            {
                if (!checkCrucialEventTriggeredAction(CrucialEventConditionChecker.CrucialEventType.FreeSpinFinish, out int modifier))
                {
                    yield break;
                }

                listenedPopoutType = PopOutController.PopOutType.FreeSpinFinal;
                currentPopoutCompleted = false;
                yield return new WaitForSeconds(GetCrucialEventTriggerDelay(CrucialEventConditionChecker.CrucialEventType.FreeSpinFinish));
                triggerCrucialEventHandlerAction(CrucialEventConditionChecker.CrucialEventType.FreeSpinFinish, modifier);
                yield return new WaitUntil(IsCurrentPopOutCompleted);
            }

            private IEnumerator BigWinCr()
            {
                if (!checkCrucialEventTriggeredAction(CrucialEventConditionChecker.CrucialEventType.BigWin, out int modifier))
                {
                    yield break;
                }

                listenedPopoutType = PopOutController.PopOutType.BigWin;
                currentPopoutCompleted = false;
                yield return new WaitForSeconds(GetCrucialEventTriggerDelay(CrucialEventConditionChecker.CrucialEventType.BigWin));
                triggerCrucialEventHandlerAction(CrucialEventConditionChecker.CrucialEventType.BigWin, modifier);
                yield return new WaitUntil(IsCurrentPopOutCompleted);
            }

            private IEnumerator FiveOfAKindCr()
            {
                if (!checkCrucialEventTriggeredAction(CrucialEventConditionChecker.CrucialEventType.FiveOfAKind, out int modifier))
                {
                    yield break;
                }

                listenedPopoutType = PopOutController.PopOutType.FiveOfAKind;
                currentPopoutCompleted = false;
                yield return new WaitForSeconds(GetCrucialEventTriggerDelay(CrucialEventConditionChecker.CrucialEventType.FiveOfAKind));
                triggerCrucialEventHandlerAction(CrucialEventConditionChecker.CrucialEventType.FiveOfAKind, modifier);
                yield return new WaitUntil(IsCurrentPopOutCompleted);
            }

            private IEnumerator BonusGamePresentCr()
            {
                if (!checkCrucialEventTriggeredAction(CrucialEventConditionChecker.CrucialEventType.BonusGame, out int modifier))
                {
                    yield break;
                }

                listenedPopoutType = PopOutController.PopOutType.BonusGame;
                currentPopoutCompleted = false;
                yield return new WaitForSeconds(GetCrucialEventTriggerDelay(CrucialEventConditionChecker.CrucialEventType.BonusGame));
                triggerCrucialEventHandlerAction(CrucialEventConditionChecker.CrucialEventType.BonusGame, modifier);
                yield return new WaitUntil(IsCurrentPopOutCompleted);
            }

            /// <summary>
            /// Jackpot waits on the JackpotFinal pop-out rather than on one named after the event
            /// itself.
            /// </summary>
            private IEnumerator JackpotCr()
            {
                if (!checkCrucialEventTriggeredAction(CrucialEventConditionChecker.CrucialEventType.Jackpot, out int modifier))
                {
                    yield break;
                }

                listenedPopoutType = PopOutController.PopOutType.JackpotFinal;
                currentPopoutCompleted = false;
                yield return new WaitForSeconds(GetCrucialEventTriggerDelay(CrucialEventConditionChecker.CrucialEventType.Jackpot));
                triggerCrucialEventHandlerAction(CrucialEventConditionChecker.CrucialEventType.Jackpot, modifier);
                yield return new WaitUntil(IsCurrentPopOutCompleted);
            }

            /// <summary>
            /// Line steps follow the pop-out pattern without a delay: clear the flag, ask for the
            /// given line display, then wait until CurrentLinePresentCompleted or
            /// SkipCurrentPresentation sets the flag.
            /// </summary>
            private IEnumerator ShowAllLinePresentCr()
            {
                if (!checkLinePresentationAvailableAction())
                {
                    yield break;
                }

                currentLinePresentCompleted = false;
                triggerShowLineAction(LinePresentVariant.ShowAll);
                yield return new WaitUntil(IsCurrentLinePresentCompleted);
            }

            private IEnumerator NormalLinePresentCr()
            {
                if (!checkLinePresentationAvailableAction())
                {
                    yield break;
                }

                currentLinePresentCompleted = false;
                triggerShowLineAction(LinePresentVariant.Normal);
                yield return new WaitUntil(IsCurrentLinePresentCompleted);
            }

            private IEnumerator FullFlowLinePresentCr()
            {
                if (!checkLinePresentationAvailableAction())
                {
                    yield break;
                }

                currentLinePresentCompleted = false;
                triggerShowLineAction(LinePresentVariant.Full);
                yield return new WaitUntil(IsCurrentLinePresentCompleted);
            }

            /// <summary>
            /// Parses the customParameter of the first Delay step in the list as seconds, using
            /// invariant culture so "1.5" means 1.5 s on every locale. Every Delay step in one list
            /// therefore waits the same time. Text that is not a number makes float.Parse throw.
            /// </summary>
            private IEnumerator DelayCr()
            {
                yield return new WaitForSeconds(float.Parse(GetActionPropertiesParameter(ActionIdentifier.Delay), System.Globalization.CultureInfo.InvariantCulture));
            }

            private IEnumerator FreeSpinRetriggerPresentCr()
            {
                if (!checkCrucialEventTriggeredAction(CrucialEventConditionChecker.CrucialEventType.FreeSpinRetrigger, out int modifier))
                {
                    yield break;
                }

                listenedPopoutType = PopOutController.PopOutType.FreeSpin_Retrigger;
                currentPopoutCompleted = false;
                yield return new WaitForSeconds(GetCrucialEventTriggerDelay(CrucialEventConditionChecker.CrucialEventType.FreeSpinRetrigger));
                triggerCrucialEventHandlerAction(CrucialEventConditionChecker.CrucialEventType.FreeSpinRetrigger, modifier);
                yield return new WaitUntil(IsCurrentPopOutCompleted);
            }

            /// <summary>
            /// Follows the pop-out pattern, listening for the FreeSpinFinal pop-out type.
            /// </summary>
            private IEnumerator ReSpinCr()
            {
                if (!checkCrucialEventTriggeredAction(CrucialEventConditionChecker.CrucialEventType.ReSpin, out int modifier))
                {
                    yield break;
                }

                listenedPopoutType = PopOutController.PopOutType.FreeSpinFinal;
                currentPopoutCompleted = false;
                yield return new WaitForSeconds(GetCrucialEventTriggerDelay(CrucialEventConditionChecker.CrucialEventType.ReSpin));
                triggerCrucialEventHandlerAction(CrucialEventConditionChecker.CrucialEventType.ReSpin, modifier);
                yield return new WaitUntil(IsCurrentPopOutCompleted);
            }

            /// <summary>
            /// Prepares the matching candidates, then starts those that can present. If none
            /// started, the step ends at once. Otherwise it waits until every candidate reports
            /// completion, including candidates outside this step's group.
            /// </summary>
            private IEnumerator CustomPresentationCr()
            {
                SetCustomPresentCandidatePrePresentation();
                if (!CheckAndFireCustomPresentation())
                {
                    yield break;
                }

                yield return new WaitUntil(IsCustomPresentationCompleted);
            }

            /// <summary>
            /// A candidate matches when its PresentGroupKey is empty or equals the customParameter
            /// of the step the executor is currently running.
            /// </summary>
            private void SetCustomPresentCandidatePrePresentation()
            {
                if (customPresentCandidates != null)
                {
                    for (int i = 0; i < customPresentCandidates.Length; i++)
                    {
                        var candidate = customPresentCandidates[i];
                        if (candidate.PresentGroupKey == "" || candidate.PresentGroupKey == GetActionPropertiesParameter(actionListExecutor.CurrentExecutingIndex))
                        {
                            customPresentCandidates[i].PrePresentation();
                        }
                    }
                }
            }

            /// <summary>
            /// Starts every matching candidate that is available, not only the first, and reports
            /// whether at least one started.
            /// </summary>
            private bool CheckAndFireCustomPresentation()
            {
                var fired = false;
                if (customPresentCandidates != null)
                {
                    for (int i = 0; i < customPresentCandidates.Length; i++)
                    {
                        var candidate = customPresentCandidates[i];
                        if (candidate.PresentGroupKey == "" || candidate.PresentGroupKey == GetActionPropertiesParameter(actionListExecutor.CurrentExecutingIndex))
                        {
                            if (candidate.PresentationAvailable())
                            {
                                candidate.StartPresentation();
                                fired = true;
                            }
                        }
                    }
                }
                return fired;
            }

            /// <summary>
            /// Checks every candidate, ignoring group keys.
            /// </summary>
            private bool IsCustomPresentationAvailable()
            {
                if (customPresentCandidates != null)
                {
                    for (int i = 0; i < customPresentCandidates.Length; i++)
                    {
                        if (customPresentCandidates[i].PresentationAvailable())
                        {
                            return true;
                        }
                    }
                }

                return false;
            }

            /// <summary>
            /// A null candidate array counts as complete, so the step would not wait at all in that
            /// case.
            /// </summary>
            private bool IsCustomPresentationCompleted()
            {
                if (customPresentCandidates != null)
                {
                    for (int i = 0; i < customPresentCandidates.Length; i++)
                    {
                        if (!customPresentCandidates[i].PresentationCompleted())
                        {
                            return false;
                        }
                    }
                }

                return true;
            }

            /// <summary>
            /// Returns the customParameter of the first step with this identifier, or "0" when none
            /// exists, which DelayCr reads as a zero-second wait.
            /// </summary>
            private string GetActionPropertiesParameter(ActionIdentifier identifier)
            {
                for (int i = 0; i < currentProperties.propertieses.Length; i++)
                {
                    if (currentProperties.propertieses[i].actionIdentifier == identifier)
                    {
                        return currentProperties.propertieses[i].customParameter;
                    }
                }

                return 0.ToString();
            }

            /// <summary>
            /// Reads by position, so actionIndex must be a valid index into the current list.
            /// </summary>
            public string GetActionPropertiesParameter(int actionIndex)
            {
                return currentProperties.propertieses[actionIndex].customParameter;
            }
            #endregion
            /// <summary>
            /// Called by the executor when the whole list has finished; the completion callback is
            /// optional.
            /// </summary>
            private void PresentationCompleted()
            {
                if (completedCallback != null)
                {
                    completedCallback();
                }
            }
        }

        /// <summary>
        /// Shows the loading indicator at startup and hides it no sooner than minLoadingTime after
        /// Setup, then calls the completion callback.
        /// </summary>
        [Serializable]
        public class LoadingHandler
        {
            [SerializeField]
            private bool startWithLoadingIndicator = true;
            [SerializeField]
            private bool bindLoadingToLogin = true;
            /// <summary>
            /// Minimum time in seconds between Setup and hiding the indicator when hiding is tied
            /// to login.
            /// </summary>
            [SerializeField]
            private float minLoadingTime = 2f;
            /// <summary>
            /// Receives progress as elapsed time divided by minLoadingTime, limited to 1 inside the
            /// wait loop.
            /// </summary>
            [SerializeField]
            private FloatEvent reportProgressEvent;

            private float startTime;
            private MonoBehaviour monoAuthority;
            private Action loadingCompletedCallback;

            /// <summary>
            /// Starts the clock that PostLoginHandler measures against; loadingCompletedCallback is
            /// later called without a null check, so it must be supplied.
            /// </summary>
            public void Setup(MonoBehaviour monoAuthority, Action loadingCompletedCallback)
            {
                if (startWithLoadingIndicator)
                {
                    LoadingController.Instance.ShowLoading(null);
                }

                startTime = Time.time;
                this.monoAuthority = monoAuthority;
                this.loadingCompletedCallback = loadingCompletedCallback;
            }

            /// <summary>
            /// Does nothing unless bindLoadingToLogin is on. Example: with minLoadingTime 2 and
            /// login at 0.5 s, the indicator stays up and reports progress until 2 s have passed; a
            /// login at 2.5 s hides it at once.
            /// </summary>
            public void PostLoginHandler()
            {
                if (!bindLoadingToLogin)
                {
                    return;
                }

                if (Time.time - startTime >= minLoadingTime)
                {
                    LoadingFinished();
                }
                else
                {
                    monoAuthority.StartCoroutine(ExecuteHideLoading());
                }
            }

            public void PostRequestBackLobbyHandler()
            {

            }

            /// <summary>
            /// Hides immediately, ignoring both the login binding and the minimum time.
            /// </summary>
            public void ManualHideLoading()
            {
                LoadingFinished();
            }

            /// <summary>
            /// The first report comes before any frame passes. It is below 1 because this coroutine
            /// starts only when less than minLoadingTime has elapsed.
            /// </summary>
            private IEnumerator ExecuteHideLoading()
            {
                ReportProgress(((Time.time - startTime) / minLoadingTime));

                while (Time.time - startTime < minLoadingTime)
                {
                    // Waits one frame per pass; the clamp covers the last frame, which can
                    // overshoot the minimum time.
                    yield return null;
                    float progressValue = ((Time.time - startTime) / minLoadingTime);
                    if (progressValue > 1f)
                    {
                        progressValue = 1f;
                    }
                    ReportProgress(progressValue);
                }

                LoadingFinished();
            }

            /// <summary>
            /// Hides the indicator before calling back, so the callback sees the loading screen
            /// already gone.
            /// </summary>
            private void LoadingFinished()
            {
                LoadingController.Instance.HideLoading();
                loadingCompletedCallback();
            }

            /// <summary>
            /// The progress event is optional; without one, progress is simply not reported.
            /// </summary>
            private void ReportProgress(float progress)
            {
                if (reportProgressEvent != null)
                {
                    reportProgressEvent.Invoke(progress);
                }
            }
        }
    }
}
