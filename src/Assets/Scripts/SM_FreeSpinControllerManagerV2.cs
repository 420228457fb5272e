using UnityEngine;

namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// The free-spin panel whose boards stand left and right of the reels with a stop button beside the
    /// free-spin button: the room lays them out for the screen in PlayScale, once the panel starts.
    /// </summary>
    public class SM_FreeSpinControllerManagerV2 : SM_FreeSpinControllerManager
    {
        public GameObject freeSpinLeft;
        public GameObject freeSpinRight;
        public GameObject stopSpin;

        protected override void Start()
        {
            base.Start();
            PlayScale();
        }

        protected virtual void PlayScale()
        {
        }

        public override void ShowStopBtn(bool show)
        {
            stopSpin.SetActive(show);
        }
    }
}
