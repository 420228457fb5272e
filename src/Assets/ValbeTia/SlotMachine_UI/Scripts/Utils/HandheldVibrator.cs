/*
 * Vibrates the handheld device on Execute, but only when the shared game manager reports vibration
 * is on.
 */
using UnityEngine;

using Shell.Stucture;
using Integrate;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class HandheldVibrator : MonoBehaviour {

        public void Execute() {
            if (Singleton<AdaptiveGameManager>.Instance.GetVibrationOn())
            {
                Handheld.Vibrate();
            }
        }
    }

}
