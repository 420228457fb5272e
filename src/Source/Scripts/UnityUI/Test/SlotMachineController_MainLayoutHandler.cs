/*
 * Switches the slot screen between a normal and a free-spin layout. Each layout is described by a
 * serialized LayoutProperties entry holding its play bar, event executor, background sprites and
 * the objects to toggle. Setup must run first: it caches both play bars, sets up their event
 * executors and registers them with the PlayBarEventController under ids 0 and 1, matching the
 * Layout enum values that SwitchLayout later passes on. RequestSwitchLayout hides the current play
 * bar through its UITransitionHandler when it has one and transitions are not skipped, and runs
 * SwitchLayout from the hide callback. SwitchLayout applies sprites and activation, makes the
 * entry current, shows the new bar, and reports the switch through the stored callback and a
 * Generic_SwitchLayout event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Utils.UI;
using ValbeTia.SlotMachine.UnityUI.Jackpot;
using ValbeTia.SlotMachine.UnityUI.PlayBar;

namespace ValbeTia.SlotMachine.UnityUI
{
    public partial class SlotMachineController
    {
        [Serializable]
        public class MainLayoutHandler : FlowExecutor
        {
            /// <summary>
            /// One entry per layout; GetLayoutProperties searches the array by the layout field and
            /// returns the first match.
            /// </summary>
            [Serializable]
            public class LayoutProperties
            {
                public Layout layout;
                public PlayBarInterface playBarInterface;
                public PlayBarEventExecutor eventExecutor;
                public Sprite backgroundSprite;
                public Sprite reelFullBackgroundSprite;
                public Sprite reelBackgroundSprite;
                public GameObject[] objectsToEnable;
            }

            /// <summary>
            /// The integer values (Normal 0, FreeSpin 1) double as the play bar ids registered in
            /// Setup and passed to UpdateCurrentActivePlaybarId, so reordering the enum would break
            /// that pairing.
            /// </summary>
            public enum Layout
            {
                Normal,
                FreeSpin
            }

            public NormalPlayBarInterface NormalPlayBar
            {
                get { return normalPlayBar; }
            }

            public FreeSpinPlayBarInterface FreeSpinPlayBar
            {
                get { return freeSpinPlayBar; }
            }

            /// <summary>
            /// Reads currentLayoutProperties, which is null until the first SwitchLayout, so this
            /// and CurrentPlayBarInterface throw before any layout has been switched to.
            /// </summary>
            public Layout CurrentLayout
            {
                get { return currentLayoutProperties.layout; }
            }

            public PlayBarInterface CurrentPlayBarInterface
            {
                get { return currentLayoutProperties.playBarInterface; }
            }

            /// <summary>
            /// Becomes false when a hide transition starts and true again only when a show
            /// transition completes or SetCurrentLayoutTransition sets it.
            /// </summary>
            public bool PlayBarShowed
            {
                get { return playBarShowed; }
            }

            /// <summary>
            /// When true, SwitchLayout activates only the matching layout's play bar GameObject and
            /// deactivates every other one; when false, play bar activation is left as it is.
            /// </summary>
            [UnityEngine.SerializeField]
            private bool bindPlayBarActivationWithLayout = true;

            [UnityEngine.SerializeField]
            private LayoutProperties[] layoutPropertieses;

            [UnityEngine.SerializeField]
            private PlayBarEventController playbarEventController;

            [UnityEngine.SerializeField]
            private Image backgroundImage;

            [UnityEngine.SerializeField]
            private Image reelFullBackgroundImage;

            [UnityEngine.SerializeField]
            private Image[] reelBackgroundImages;

            private NormalPlayBarInterface normalPlayBar;
            private FreeSpinPlayBarInterface freeSpinPlayBar;
            private LayoutProperties currentLayoutProperties;
            /// <summary>
            /// Receives the new layout once a switch finishes: after the Show transition completes
            /// when one runs, otherwise straight away.
            /// </summary>
            private Action<Layout> onLayoutSwitchedCallback;
            private bool playBarShowed;
            /// <summary>
            /// When set, the hide of the old play bar and the show of the new one are both skipped,
            /// so the whole switch completes inside RequestSwitchLayout.
            /// </summary>
            private bool skipPlayBarTransition;

            public void Setup(Action<Layout> onLayoutSwitchedCallback)
            {
                // The play bar is treated as shown from the start; only a hide transition in
                // RequestSwitchLayout or SetCurrentLayoutTransition clears the flag.
                playBarShowed = true;
                List<PlayBarEventController.EventExecutorProperties> controllerEvents =
                    new List<PlayBarEventController.EventExecutorProperties>();
                LayoutProperties normalLayoutProperties = GetLayoutProperties(Layout.Normal);
                // The Normal entry is required: if it is missing, GetLayoutProperties returns null
                // and this line throws. The cast also needs its play bar to be a
                // NormalPlayBarInterface.
                normalPlayBar = (NormalPlayBarInterface) normalLayoutProperties.playBarInterface;
                normalLayoutProperties.eventExecutor.Setup(normalPlayBar);
                controllerEvents.Add(new PlayBarEventController.EventExecutorProperties(0,
                    normalLayoutProperties.eventExecutor));
                LayoutProperties freeSpinLayoutProperties = GetLayoutProperties(Layout.FreeSpin);
                // FreeSpin is optional; without it freeSpinPlayBar stays null and only id 0 is
                // registered with the event controller.
                if (freeSpinLayoutProperties != null)
                {
                    freeSpinPlayBar = (FreeSpinPlayBarInterface) freeSpinLayoutProperties.playBarInterface;
                    freeSpinLayoutProperties.eventExecutor.Setup(freeSpinPlayBar);
                    controllerEvents.Add(new PlayBarEventController.EventExecutorProperties(1,
                        freeSpinLayoutProperties.eventExecutor));
                }

                playbarEventController.Setup(controllerEvents.ToArray());
                this.onLayoutSwitchedCallback = onLayoutSwitchedCallback;
            }

            public void RequestSlideWinAmountNumber(long amount, float duration)
            {
                // Goes to whichever layout is current, so the win amount slides on the play bar
                // that is active at that moment.
                currentLayoutProperties.playBarInterface.SetWinAmountText(amount, duration);
            }

            public void SetSkipPlayBarTransition(bool skip)
            {
                skipPlayBarTransition = skip;
            }

            public void RequestSwitchLayout(Layout targetedLayout)
            {
                // Before the first switch there is nothing to hide, so the layout is applied at
                // once.
                if (currentLayoutProperties != null)
                {
                    if (currentLayoutProperties.playBarInterface.GetComponent<UITransitionHandler>() != null)
                    {
                        if (!skipPlayBarTransition)
                        {
                            // SwitchLayout runs only from the hide callback; playBarShowed is
                            // cleared at once and stays false until the Show callback in
                            // SwitchLayout, and the return stops the immediate switch.
                            currentLayoutProperties.playBarInterface.GetComponent<UITransitionHandler>().Hide(() =>
                            {
                                SwitchLayout(targetedLayout);
                            });
                            playBarShowed = false;
                            return;
                        }
                        else
                        {
                            SwitchLayout(targetedLayout);
                        }
                    }
                    else
                    {
                        SwitchLayout(targetedLayout);
                    }
                }
                else
                {
                    SwitchLayout(targetedLayout);
                }
            }

            private void SwitchLayout(Layout layout)
            {
                // A single pass over every entry: the matching one supplies the sprites and
                // becomes current, and each entry's play bar (when bound) and objectsToEnable end
                // up active only if that entry matches.
                for (int q = 0; q < layoutPropertieses.Length; q++)
                {
                    bool belongToCurrentLayout = layoutPropertieses[q].layout == layout;
                    if (belongToCurrentLayout)
                    {
                        if (backgroundImage != null)
                            backgroundImage.sprite = layoutPropertieses[q].backgroundSprite;
                        if (reelFullBackgroundImage != null)
                            reelFullBackgroundImage.sprite = layoutPropertieses[q].reelFullBackgroundSprite;
                        // Unlike the two single images, this array and its elements are not
                        // null-checked, so it has to be assigned, though it may be empty.
                        for (int w = 0; w < reelBackgroundImages.Length; w++)
                        {
                            reelBackgroundImages[w].sprite = layoutPropertieses[q].reelBackgroundSprite;
                        }

                        currentLayoutProperties = layoutPropertieses[q];
                        playbarEventController.UpdateCurrentActivePlaybarId((int) layout);
                    }

                    if (bindPlayBarActivationWithLayout)
                        layoutPropertieses[q].playBarInterface.gameObject.SetActive(belongToCurrentLayout);
                    for (int w = 0; w < layoutPropertieses[q].objectsToEnable.Length; w++)
                    {
                        // Empty slots in objectsToEnable are skipped, but the array itself has to
                        // exist.
                        if (layoutPropertieses[q].objectsToEnable[w] != null)
                            layoutPropertieses[q].objectsToEnable[w].SetActive(belongToCurrentLayout);
                    }
                }

                // The requested layout needs an entry; otherwise currentLayoutProperties keeps its
                // earlier value, or on a first switch is still null and this line throws.
                if (currentLayoutProperties.playBarInterface.GetComponent<UITransitionHandler>() != null &&
                    !skipPlayBarTransition)
                {
                    currentLayoutProperties.playBarInterface.GetComponent<UITransitionHandler>().Show(() =>
                    {
                        playBarShowed = true;
                        onLayoutSwitchedCallback?.Invoke(layout);
                    });
                }
                else
                {
                    // On this path playBarShowed is left unchanged and the callback fires right
                    // away.
                    onLayoutSwitchedCallback?.Invoke(layout);
                }

                // Raised without waiting for the Show callback, so listeners can hear about the
                // switch before the play bar has finished appearing.
                TriggerEvent(SlotMachineEvent.Generic_SwitchLayout, layout);
            }

            public void ExecuteEvent(ValbeTia.SlotMachine.UnityUI.PlayBar.EventType eventType,
                params object[] parameters)
            {
                // Routes through the shared PlayBarEventController, whereas the overload below
                // calls one layout's executor directly.
                playbarEventController.FireEvent(eventType, parameters);
            }

            public void ExecuteEvent(Layout specificLayout, ValbeTia.SlotMachine.UnityUI.PlayBar.EventType eventType,
                params object[] parameters)
            {
                LayoutProperties specificLayoutProperties = GetLayoutProperties(specificLayout);
                // Does nothing when the layout has no entry, for example FreeSpin when it is not
                // configured.
                if (specificLayoutProperties != null)
                {
                    specificLayoutProperties.eventExecutor.ExecuteEvent(eventType, parameters);
                }
            }

            public void SetCurrentLayoutTransition(bool show)
            {
                // Does nothing before the first switch or when the current play bar has no
                // UITransitionHandler, leaving playBarShowed as it was; skipPlayBarTransition is
                // not consulted here.
                if (currentLayoutProperties != null &&
                    currentLayoutProperties.playBarInterface.GetComponent<UITransitionHandler>() != null)
                {
                    playBarShowed = show;
                    if (show) currentLayoutProperties.playBarInterface.GetComponent<UITransitionHandler>().Show();
                    else currentLayoutProperties.playBarInterface.GetComponent<UITransitionHandler>().Hide();
                }
            }

            public bool IsCurrentLayoutWinAmountSliding()
            {
                // Throws before the first switch, because currentLayoutProperties is still null.
                return currentLayoutProperties.playBarInterface.IsBetAmountTextSliding();
            }

            /// <summary>
            /// Linear search that returns the first entry whose layout matches, or null when none
            /// does.
            /// </summary>
            public LayoutProperties GetLayoutProperties(Layout layOut)
            {
                for (int q = 0; q < layoutPropertieses.Length; q++)
                {
                    if (layoutPropertieses[q].layout == layOut)
                        return layoutPropertieses[q];
                }

                return null;
            }
        }
    }
}
