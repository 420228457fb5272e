/*
 * Shows a slot machine panel's win amount and presents per-situation toast message objects by
 * fading their UI graphics in and out. TriggerMessageState looks up the configured entry for a
 * situation and fills format placeholders in its texts from templates captured per locale. It then
 * hands the objects to the nested MessagePromptHandler, which runs a fade coroutine on this panel.
 * Priority decides whether a new situation replaces the running one, and returnable situations
 * schedule an Invoke back to Idle after durationMessageToEnterIdle. The win amount animates
 * through a UITextNumberSlider on the same object when one exists; otherwise the text is set
 * directly.
 */
namespace ValbeTia.SlotMachine.UnityUI
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    using UnityEngine;
    using UnityEngine.UI;

    using ValbeTia.Utils;
    using BriveMex.Language;

    public class BetInfoPanel : MonoBehaviour, ILocaleUpdated
    {
        /// <summary>
        /// Searched linearly by situation; the first entry whose situation matches is the one used,
        /// and later duplicates are never reached.
        /// </summary>
        [SerializeField]
        private MessageProperties[] toastMessageProperties;

        [SerializeField]
        private Text winAmountText;
        [SerializeField]
        private MessagePromptHandler messagePromptHandler;
        [SerializeField]
        private GenericUnityEventTriggerHandler externalEventTriggerer;

        /// <summary>
        /// Seconds to wait after a returnable situation starts, or after a presentation is stopped,
        /// before the Idle situation is triggered again.
        /// </summary>
        [SerializeField]
        private float durationMessageToEnterIdle = 5.0f;

        /// <summary>
        /// Maps each Text holding a format template to its unformatted template, so that each
        /// trigger formats from the template and not from text already formatted by an earlier
        /// trigger.
        /// </summary>
        private Dictionary<Text, string> parametricDefaultDictionary;

        private Action slideCompletedCallback;
        /// <summary>
        /// Lets StopToastMessagePresent(situation) stop only a presentation that this situation
        /// started.
        /// </summary>
        private Situation lastToastMessageSituation;

        /// <summary>
        /// When on, slides use the overload without a start value, and ResetWinAmount leaves the
        /// displayed text unchanged.
        /// </summary>
        private bool winTextAccumulateMode;
        private bool hasWinTextSlider;
        private UITextNumberSlider winTextSliderComponent;

        /// <summary>
        /// The dictionary must exist and the handler must know its coroutine host before Reset
        /// runs, because Reset triggers the Idle situation. Templates are captured for the current
        /// locale, or for EN when no localization handler is present.
        /// </summary>
        private void Awake()
        {
            parametricDefaultDictionary = new Dictionary<Text, string>();
            messagePromptHandler.Setup(this);
            Reset();
            if (Integrate.AdaptiveGameManager.mLocalizationManagerHandler != null)
            {
                Integrate.AdaptiveGameManager.mLocalizationManagerHandler.RegisterListener(this);
                ChangeLanguage(Integrate.AdaptiveGameManager.mLocalizationManagerHandler.CurrentLocale);
            }
            else
            {
                ChangeLanguage(LocaleType.EN);
            }

            winTextSliderComponent = winAmountText.GetComponent<UITextNumberSlider>();
            hasWinTextSlider = winTextSliderComponent != null;
        }

        private void OnEnable()
        {
            Reset();
        }

        /// <summary>
        /// Graphics are hidden by zero alpha and not by deactivation, so that the handler's
        /// cross-fades can make them visible. The false argument becomes parameters[0] for any Idle
        /// text template.
        /// </summary>
        private void Reset()
        {
            HideAllMessageObjects();

            winAmountText.text = "0";
            TriggerMessageState(Situation.Idle, false);
        }
        public void RegisterCallbacks(Action slideCompletedCallback)
        {
            this.slideCompletedCallback = slideCompletedCallback;
        }
        /// <summary>
        /// The duration is set before sliding so that the slide lasts presentDuration. Without a
        /// slider, WinSlideCompleted never runs, so the registered callback is not invoked,
        /// although WinSlideStarted still fires.
        /// </summary>
        public void ShowWinAmount(long amount, float presentDuration)
        {
            if (hasWinTextSlider)
            {
                winTextSliderComponent.SlideDuration = presentDuration;

                if (winTextAccumulateMode)
                {
                    winTextSliderComponent.SlideNumber(amount, WinSlideCompleted);
                }
                else
                {
                    winTextSliderComponent.SlideNumber(0, amount, WinSlideCompleted);
                }
            }
            else
            {
                winAmountText.text = amount.ToString();
            }

            externalEventTriggerer.TriggerEvent("WinSlideStarted");
        }
        /// <summary>
        /// Finishes any running slide first; text is zeroed only outside accumulate mode.
        /// </summary>
        public void ResetWinAmount()
        {
            if (hasWinTextSlider)
            { 
                winTextSliderComponent.SkipSlide();
            }
            if (!winTextAccumulateMode)
            {
                winAmountText.text = "0";
            }
        }
        public bool IsWinAmountSliding()
        {
            if (!hasWinTextSlider)
            {
                return false;
            }
            return winTextSliderComponent.Sliding;
        }

        /// <summary>
        /// The callback runs for every completed slide, but WinSlideEnded fires only for a nonzero
        /// result, so a slide that ends at 0 raises no ended event.
        /// </summary>
        private void WinSlideCompleted(long finalAmount)
        {
            if (slideCompletedCallback != null)
            {
                slideCompletedCallback();
            }

            if (finalAmount != 0)
            {
                externalEventTriggerer.TriggerEvent("WinSlideEnded");
            }
        }
        public void SkipWinAmountPresentation()
        {
            if (hasWinTextSlider)
            {
                winTextSliderComponent.SkipSlide();
            }
        }
        public void UpdateWinAmountPresentationDuration(float duration)
        {
            if (hasWinTextSlider)
            { 
                winTextSliderComponent.UpdateSlideDuration(duration);
            }
        }
        public void OnLocaleUpdated(LocaleDataAdapter data)
        {
            ChangeLanguage(data.GetLocaleType());
        }
        private void ChangeLanguage(LocaleType locale)
        {
            RecaptureParametericDefaultDictionary(locale);
        }
        /// <summary>
        /// Changes the alive time of the first entry for the situation. It takes effect on the next
        /// TriggerMessageState, which copies these times into fresh arrays. An alive time of 0
        /// keeps the object shown until it is stopped or replaced.
        /// </summary>
        public void UpdateToastMessageAliveTime(Situation situation, int itemIndex, float duration)
        {
            for (int i = 0; i < toastMessageProperties.Length; i++)
            {
                if (toastMessageProperties[i].situation == situation)
                {
                    toastMessageProperties[i].objectActionPropertieses[itemIndex].aliveTime = duration;
                    break;
                }
            }
        }
        /// <summary>
        /// CancelInvoke before Invoke keeps at most one pending Idle return.
        /// </summary>
        public void StopToastMessagePresent()
        {
            messagePromptHandler.StopPresent();
            CancelInvoke("TriggerMessageIdleState");
            Invoke("TriggerMessageIdleState", durationMessageToEnterIdle);
        }
        /// <summary>
        /// Does nothing when the handler has finished or when another situation has taken over
        /// since this one started.
        /// </summary>
        public void StopToastMessagePresent(Situation situation)
        {
            if (messagePromptHandler.Executing && lastToastMessageSituation == situation)
            {
                messagePromptHandler.StopPresent();
                CancelInvoke("TriggerMessageIdleState");
                Invoke("TriggerMessageIdleState", durationMessageToEnterIdle);
            }
        }
        public void SetWinTextAccumulateMode(bool isOn)
        {
            winTextAccumulateMode = isOn;
        }
        /// <summary>
        /// Compares with the literal "0" that Reset and ResetWinAmount write.
        /// </summary>
        public bool IsWinAmountTextEmpty()
        {
            return winAmountText.text == "0";
        }

        /// <summary>
        /// Returns while inactive in the hierarchy, because starting a coroutine on an inactive
        /// object fails. Parameters are substituted into each template; for example, the template
        /// "Win {0}" with parameters {500} becomes "Win 500".
        /// </summary>
        public void TriggerMessageState(Situation situation, params object[] parameters)
        {
            if (!gameObject.activeInHierarchy)
            {
                return;
            }

            for (int i = 0; i < toastMessageProperties.Length; i++)
            {
                MessageProperties properties = toastMessageProperties[i];
                if (properties.situation == situation)
                {
                    // Equal priority replaces the running action. When nothing is executing, the
                    // current priority reads as 0, so any non-negative priority starts.
                    if (properties.priority >= messagePromptHandler.GetCurrentActionPriority())
                    {
                        GameObject[] objectToPresent = new GameObject[properties.objectActionPropertieses.Length];
                        float[] objectsAlivePresentTime = new float[objectToPresent.Length];
                        for (int d = 0; d < properties.objectActionPropertieses.Length; d++)
                        {
                            Graphic[] graphic = properties.objectActionPropertieses[d].gameObject.GetComponentsInChildren<Graphic>();
                            for (int k = 0; k < graphic.Length; k++)
                            {
                                if (graphic[k].GetComponent<Text>() != null)
                                {
                                    // Text without a stored template is formatted in place, so its
                                    // placeholders are consumed by this call.
                                    if (parametricDefaultDictionary.ContainsKey(graphic[k].GetComponent<Text>()))
                                    {
                                        graphic[k].GetComponent<Text>().text = string.Format(parametricDefaultDictionary[graphic[k].GetComponent<Text>()], parameters);
                                    }
                                    else
                                    {
                                        graphic[k].GetComponent<Text>().text = string.Format(graphic[k].GetComponent<Text>().text, parameters);
                                    }
                                }
                            }
                            objectToPresent[d] = properties.objectActionPropertieses[d].gameObject;
                            objectsAlivePresentTime[d] = properties.objectActionPropertieses[d].aliveTime;
                        }

                        // Arrays are built fresh on each call, so the handler's in-place shuffle
                        // never reorders the serialized configuration.
                        messagePromptHandler.StartExecuteAction(objectToPresent, objectsAlivePresentTime, properties.looping, properties.priority, properties.randomize);
                        lastToastMessageSituation = situation;
                    }


                    // This check runs even when the priority test rejected the presentation, so a
                    // rejected returnable situation still restarts the Idle timer.
                    if (!properties.returnableToIdle || situation == Situation.Idle)
                    {
                        break;
                    }
                    CancelInvoke("TriggerMessageIdleState");
                    Invoke("TriggerMessageIdleState", durationMessageToEnterIdle);
                    break;
                }
            }

        }
        
        /// <summary>
        /// Invoked by name from the scheduling calls above. The active check is repeated because
        /// the panel may be deactivated before the delay ends.
        /// </summary>
        private void TriggerMessageIdleState()
        {
            if (gameObject.activeInHierarchy)
            {
                TriggerMessageState(Situation.Idle);
            }
        }
        /// <summary>
        /// Objects stay active with all graphics at alpha 0, so visibility depends only on the
        /// canvas renderer alpha.
        /// </summary>
        private void HideAllMessageObjects()
        {
            for (int i = 0; i < toastMessageProperties.Length; i++)
            {
                for (int j = 0; j < toastMessageProperties[i].objectActionPropertieses.Length; j++)
                {
                    toastMessageProperties[i].objectActionPropertieses[j].gameObject.SetActive(true);
                    foreach (var item in toastMessageProperties[i].objectActionPropertieses[j].gameObject.GetComponentsInChildren<Graphic>())
                    {
                        item.canvasRenderer.SetAlpha(0);
                    }
                }
            }
        }
        /// <summary>
        /// A text is captured if it is already known or if it contains both braces. Its template
        /// comes from a LanguageDependantUITextHardAssigner for the locale when one is present.
        /// Otherwise a stored template is kept once the current text has lost its braces through
        /// formatting, and the current text is used while it still has them.
        /// </summary>
        private void RecaptureParametericDefaultDictionary(LocaleType locale)
        {
            parametricDefaultDictionary = new Dictionary<Text, string>(parametricDefaultDictionary);
            for (int i = 0; i < toastMessageProperties.Length; i++)
            {
                for (int j = 0; j < toastMessageProperties[i].objectActionPropertieses.Length; j++)
                {
                    // Activating the object lets GetComponentsInChildren, which skips inactive
                    // objects by default, find its graphics.
                    toastMessageProperties[i].objectActionPropertieses[j].gameObject.SetActive(true);
                    foreach (var item in toastMessageProperties[i].objectActionPropertieses[j].gameObject.GetComponentsInChildren<Graphic>())
                    {
                        Text text = item.GetComponent<Text>();
                        if (text != null && (parametricDefaultDictionary.ContainsKey(text) || (text.text.Contains("{") && text.text.Contains("}"))))
                        {
                            string currentText;

                            if (text.GetComponent<LanguageDependantUITextHardAssigner>() != null)
                            {
                                currentText = text.GetComponent<LanguageDependantUITextHardAssigner>().GetText(locale);
                            }
                            else
                            {
                                currentText = parametricDefaultDictionary.ContainsKey(text) && !(text.text.Contains("{") && text.text.Contains("}")) ? parametricDefaultDictionary[text] : text.text;
                            }
                            
                            parametricDefaultDictionary[text] = currentText;
                        }
                    }
                }
            }
        }

        public enum Situation
        {
            Idle,
            PreSpin,
            WinBet,
            ShowWinLine,
            NotWinBet,
            EventWin,
        }

        /// <summary>
        /// Serialized settings for one situation: the objects shown in turn, whether the sequence
        /// loops or is shuffled, its priority, and whether it returns to Idle.
        /// </summary>
        [Serializable]
        private class MessageProperties
        {
            public Situation situation;
            public bool looping;
            public bool randomize;
            public ObjectActionProperties[] objectActionPropertieses;

            public int priority;
            public bool returnableToIdle = true;

            [Serializable]
            public class ObjectActionProperties
            {
                public GameObject gameObject;
                /// <summary>
                /// Seconds counted from the start of the fade-in; 0 means the object never expires
                /// on its own.
                /// </summary>
                public float aliveTime;
            }
        }
        /// <summary>
        /// Presents a queue of objects one at a time, each fading in, staying for its alive time
        /// and fading out. It runs as a coroutine on the MonoBehaviour given to Setup, which must
        /// be called before StartExecuteAction.
        /// </summary>
        [Serializable]
        public class MessagePromptHandler
        {
            private MonoBehaviour monoAuthority;
            /// <summary>
            /// Parallel to queuedObjects and queuedObjectsAliveTime by index; the shuffle swaps all
            /// three together to keep them aligned.
            /// </summary>
            private Graphic[][] queuedObjectsComponents;
            private GameObject[] queuedObjects; 
            private float[] queuedObjectsAliveTime;
            private int executingIndex;
            private Coroutine currentExecutedCoroutine;
            [SerializeField]
            private float fadeDuration = 0.3f;

            private int currentActionPriority;
            /// <summary>
            /// Set by StartExecuteAction, even for an empty queue where no coroutine starts, and
            /// cleared by StopPresent or at the end of a non-looping pass.
            /// </summary>
            private bool executing;

            private float objectStartFadeTime;

            public bool Executing
            {
                get
                {
                    return executing;
                }
            }

            public void Setup(MonoBehaviour monoAuthority)
            {
                this.monoAuthority = monoAuthority;
            }

            /// <summary>
            /// The previous action's graphics are hidden at once, and their coroutines are stopped
            /// so that any CrossFadeAlpha still running cannot bring them back. The given
            /// alive-time array is kept and may be shuffled in place.
            /// </summary>
            public void StartExecuteAction(GameObject[] queuedObjects, float[] objectsAliveTime, bool looping, int priority, bool randomize)
            {
                this.queuedObjects = queuedObjects;
                queuedObjectsAliveTime = objectsAliveTime;
                currentActionPriority = priority;
                if (queuedObjectsComponents != null)
                {
                    if (queuedObjectsComponents.Length != 0)
                    {
                        for (int i = 0; i < queuedObjectsComponents.Length; i++)
                        {
                            for (int j = 0; j < queuedObjectsComponents[i].Length; j++)
                            {
                                queuedObjectsComponents[i][j].canvasRenderer.SetAlpha(0);
                                queuedObjectsComponents[i][j].StopAllCoroutines();
                            }
                        }
                    }
                }

                PopulateQueuedObjectsComponents(randomize);

                executingIndex = 0;
                if (currentExecutedCoroutine != null)
                {
                    monoAuthority.StopCoroutine(currentExecutedCoroutine);
                }
                if (queuedObjectsComponents.Length != 0)
                {
                    currentExecutedCoroutine = monoAuthority.StartCoroutine(ExecutePresentQueuedObjects(looping, randomize));
                }
                executing = true;
            }

            /// <summary>
            /// A Fisher–Yates shuffle; with 3 objects, index 2 swaps with a random index from 0 to
            /// 2, then index 1 swaps with 0 or 1.
            /// </summary>
            private void PopulateQueuedObjectsComponents(bool randomize)
            {
                queuedObjectsComponents = new Graphic[queuedObjects.Length][];
                for (int i = 0; i < queuedObjects.Length; i++)
                {
                    queuedObjectsComponents[i] = queuedObjects[i].gameObject.GetComponentsInChildren<Graphic>();
                }

                if (randomize)
                {
                    for (int i = queuedObjectsComponents.Length - 1; i > 0; i--)
                    {
                        int r = UnityEngine.Random.Range(0, i + 1);
                        Graphic[] tempComponents = queuedObjectsComponents[i];
                        queuedObjectsComponents[i] = queuedObjectsComponents[r];
                        queuedObjectsComponents[r] = tempComponents;
                        GameObject tempObject = queuedObjects[i];
                        queuedObjects[i] = queuedObjects[r];
                        queuedObjects[r] = tempObject;
                        float tempTime = queuedObjectsAliveTime[i];
                        queuedObjectsAliveTime[i] = queuedObjectsAliveTime[r];
                        queuedObjectsAliveTime[r] = tempTime;
                    }
                }
            }

            public int GetCurrentActionPriority()
            {
                if (executing)
                {
                    return currentActionPriority;
                }
                else
                {
                    return 0;
                }
            }
            /// <summary>
            /// Fades out only the object at the current index; graphics already faded stay at alpha
            /// 0.
            /// </summary>
            public void StopPresent()
            {
                if (executing)
                {
                    if (currentExecutedCoroutine != null)
                    {
                        monoAuthority.StopCoroutine(currentExecutedCoroutine);
                    }

                    CrossFade(queuedObjectsComponents[executingIndex], false);
                    executing = false;
                }
            }
            /// <summary>
            /// Timeline per object with fadeDuration 0.3 and aliveTime 2: fade-in starts at 0,
            /// fade-out starts at 2.3, and the next object begins at 2.6. A
            /// GenericUnityEventTriggerHandler on the object receives BetInfoTriggered as its turn
            /// begins.
            /// </summary>
            private IEnumerator ExecutePresentQueuedObjects(bool loop, bool randomize)
            {
                while (true)
                {
                    if (queuedObjects[executingIndex].GetComponent<GenericUnityEventTriggerHandler>() != null)
                    {
                        queuedObjects[executingIndex].GetComponent<GenericUnityEventTriggerHandler>().TriggerEvent("BetInfoTriggered");
                    }

                    CrossFade(queuedObjectsComponents[executingIndex], true);
                    objectStartFadeTime = Time.time;
                    yield return new WaitUntil(CurrentObjectAliveExpired);
                    CrossFade(queuedObjectsComponents[executingIndex], false);
                    yield return new WaitForSeconds(fadeDuration);

                    executingIndex++;
                    if (executingIndex >= queuedObjectsComponents.Length)
                    {
                        executingIndex = 0;
                        if (!loop)
                        {
                            break;
                        }
                        else
                        {
                            if (randomize)
                            {
                                // A looping randomized queue is reshuffled on each pass, and the
                                // alive times move with their objects.
                                PopulateQueuedObjectsComponents(randomize);
                            }
                        }
                    }

                }
                executing = false;
            }

            /// <summary>
            /// The alive time is measured from the start of the fade-in, so the fade duration is
            /// added on top of it.
            /// </summary>
            private bool CurrentObjectAliveExpired()
            {
                float objectAliveTime = queuedObjectsAliveTime[executingIndex];
                if (objectAliveTime == 0)
                {
                    return false;
                }
                else
                {
                    return Time.time - objectStartFadeTime >= (fadeDuration + objectAliveTime);
                }
            }
            /// <summary>
            /// Fades ignore the time scale, while CurrentObjectAliveExpired measures with the
            /// scaled Time.time.
            /// </summary>
            private void CrossFade(Graphic[] components, bool toVisible)
            {
                for (int i = 0; i < components.Length; i++)
                {
                    components[i].CrossFadeAlpha(toVisible ? 1 : 0, fadeDuration, true);
                }
            }
        }
    }
}
