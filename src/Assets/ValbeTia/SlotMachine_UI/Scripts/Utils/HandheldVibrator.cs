using UnityEngine;

using Shell.Stucture;
using ValbeTia.SlotMachine.Integrate;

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
