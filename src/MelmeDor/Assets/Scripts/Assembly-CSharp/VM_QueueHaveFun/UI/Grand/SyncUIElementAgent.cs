/*
 * Turns a configured list of UI selectables into indexed click events. ActivateButtonsListener
 * hooks each element's Button click or, failing that, its SelectableEventReactor pointer-up event,
 * and reports the element's array index to one callback. NotifyButtonClick replays a click on an
 * element by its index.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.Tournament.Grand
{
    public class SyncUIElementAgent : MonoBehaviour
    {
        [SerializeField] private Selectable[] buttonReference;

        private Action<int> onListenedButtonClicked;

        public void ActivateButtonsListener(Action<int> onListenedButtonClicked)
        {
            this.onListenedButtonClicked = onListenedButtonClicked;
            for (int i = 0; i < buttonReference.Length; i++)
            {
                // Copy of i, so each lambda captures its own index rather than the loop variable's
                // final value.
                int index = i;
                // A Button takes precedence over a SelectableEventReactor; an element with neither
                // gets no listener but still keeps its index.
                if (buttonReference[i].GetComponent<Button>() != null)
                {
                    buttonReference[i].GetComponent<Button>().onClick.AddListener(() => { OnButtonClicked(index); });
                }
                else if (buttonReference[i].GetComponent<SelectableEventReactor>() != null)
                {
                    buttonReference[i].GetComponent<SelectableEventReactor>()
                        .RegisterEventCallback(
                            SelectableEventReactor.EventType.OnPointerUp, 
                            (x, y) => { OnButtonClicked(index); });
                }
            }
            
        }

        private void OnButtonClicked(int index)
        {
            onListenedButtonClicked(index);
        }

        /// <summary>
        /// Does nothing when the element is not interactable. For a Button, Invoke runs every
        /// onClick listener, including the one added above, so the index is also reported to the
        /// callback.
        /// </summary>
        public void NotifyButtonClick(int index)
        {
            if (buttonReference[index].interactable)
            {
                if (buttonReference[index].GetComponent<Button>() != null)
                {
                    buttonReference[index].GetComponent<Button>().onClick.Invoke();
                }
                else if (buttonReference[index].GetComponent<SelectableEventReactor>() != null)
                {
                    buttonReference[index].GetComponent<SelectableEventReactor>()
                        .FireEvent(SelectableEventReactor.EventType.OnPointerUp);
                }
            }
        }
    }
}
