/*
 * Keeps exactly one registered Toggle on and reports the index of the newly chosen one through a
 * single callback. Each toggle's value listener goes to ToggleActivationChangedHandler, which
 * turns the other toggles off, makes the chosen one non-interactable so a click cannot switch it
 * off, and re-enables the rest. ManualSetActive selects a toggle by index through the same
 * handler, using toggleCallbackLock to skip the pass that its own isOn assignment triggers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Events;

namespace ValbeTia.Utils.UI
{
    public class SingleActiveToggleGroup : MonoBehaviour
    {
        [SerializeField]
        Toggle[] defaultToggles;

        /// <summary>
        /// Kept in registration order, so a toggle's position in this list is the index passed to
        /// the callback.
        /// </summary>
        List<Toggle> registeredToogles = new List<Toggle>();

        Action<int> ToggleActiveCallback;

        //when using manual set active, we don't neeed API callback
        bool toggleCallbackLock = false;

        void Awake()
        {
            if (defaultToggles != null && defaultToggles.Length > 0)
            {
                Setup(new List<Toggle>(defaultToggles));
            }
        }

        public void RegisterCallback(Action<int> toggleActiveCallback)
        {
            ToggleActiveCallback = toggleActiveCallback;
        }

        public void Setup(List<Toggle> toggles)
        {
            registeredToogles = new List<Toggle>();
            for (int i = 0; i < toggles.Count; i++)
            {
                RegisterToggle(toggles[i]);
            }
        }

        public void RegisterToggle(Toggle toggle)
        {
            // Cleared before the listener is added, so registering a toggle never fires the
            // handler.
            toggle.isOn = false;
            toggle.onValueChanged.AddListener((bool isOn) =>
            {
                ToggleActivationChangedHandler(toggle, isOn);
            });
            registeredToogles.Add(toggle);
        }

        public void ManualSetActive(int index)
        {
            // If the toggle was off, setting isOn fires its listener while the lock is set, and
            // that call only clears the lock; the explicit call below then runs the full exclusive
            // pass and the callback. If the toggle was already on, no listener fires, and the
            // explicit call just clears the lock.
            if (index < registeredToogles.Count)
            {
                toggleCallbackLock = true;
                registeredToogles[index].isOn = true;
                ToggleActivationChangedHandler(registeredToogles[index], true);
            }
        }

        public void SetRegisteredTogglesEnable(bool toEnable)
        {
            for (int i = 0; i < registeredToogles.Count; i++)
            {
                registeredToogles[i].interactable = toEnable;
            }
        }

        private void ToggleActivationChangedHandler(Toggle toggle, bool isOn)
        {
            // Turn-off events are ignored, including those raised when this loop switches the
            // other toggles off.
            if (isOn)
            {
                if (!toggleCallbackLock)
                {
                    int invokedIndex = -1;
                    for (int i = 0; i < registeredToogles.Count; i++)
                    {
                        if (registeredToogles[i] == toggle)
                        {
                            registeredToogles[i].interactable = false;
                            invokedIndex = i;
                        }
                        else
                        {
                            registeredToogles[i].isOn = false;
                            registeredToogles[i].interactable = true;
                        }
                    }
                    if (ToggleActiveCallback != null && invokedIndex != -1)
                    {
                        ToggleActiveCallback.Invoke(invokedIndex);
                    }
                }
                toggleCallbackLock = false;
            }
        }
    }
}
