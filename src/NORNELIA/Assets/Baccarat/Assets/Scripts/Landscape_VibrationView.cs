/*
 * Keeps the player's vibration on/off choice both in memory and in PlayerPrefs under the key
 * "JalvaVelVibration", stored as 1 for on and 0 for off. Awake loads it once. The setters write it
 * back and save at once. Vibrate checks the in-memory flag, so the handheld only buzzes while the
 * setting is on.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
    public class Landscape_VibrationView : MonoBehaviour
    {
        private bool vibrate;

        private void Awake()
        {
            if (PlayerPrefs.HasKey("JalvaVelVibration"))
            {
                // Any stored value other than 1 counts as off.
                if (PlayerPrefs.GetInt("JalvaVelVibration") == 1)
                {
                    vibrate = true;
                }
                else
                {
                    vibrate = false;
                }
            }
            else
            {
                // On first run there is no key yet, so vibration defaults to on and that default
                // is written out immediately.
                vibrate = true;
                PlayerPrefs.SetInt("JalvaVelVibration", 1);
                PlayerPrefs.Save();
            }
        }

        public bool GetVibrationCondition()
        {
            return vibrate;
        }

        /// <summary>
        /// Flips the setting, saves the new value and returns it; two calls in a row restore the
        /// original state.
        /// </summary>
        public bool SetVibration()
        {
            if (vibrate)
            {
                vibrate = false;
                PlayerPrefs.SetInt("JalvaVelVibration", 0);
                PlayerPrefs.Save();
            }
            else
            {
                vibrate = true;
                PlayerPrefs.SetInt("JalvaVelVibration", 1);
                PlayerPrefs.Save();
            }
            return vibrate;
        }

        /// <summary>
        /// Writes and saves the given state even when it already matches the current one.
        /// </summary>
        public bool SetVibration(bool condition)
        {
            if (condition)
            {
                PlayerPrefs.SetInt("JalvaVelVibration", 1);
                PlayerPrefs.Save();
            }
            else
            {
                PlayerPrefs.SetInt("JalvaVelVibration", 0);
                PlayerPrefs.Save();
            }

            vibrate = condition;
            return vibrate;
        }

        public void Vibrate()
        {
            if (vibrate)
            {
                Handheld.Vibrate();
            }
        }
    }
}
