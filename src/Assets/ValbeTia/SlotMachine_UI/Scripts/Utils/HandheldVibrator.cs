using UnityEngine;

using Shell.Stucture;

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
