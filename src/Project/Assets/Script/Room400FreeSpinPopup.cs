using UnityEngine;

namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// The free spin pop-up of Room400 (PopUpManagerV1.OnFreeSpinPopupEvent, handed on by the room): it drops the
    /// pop-up in showing the enter or the exit message, and takes it away.
    /// </summary>
    public class Room400FreeSpinPopup : MonoBehaviour
    {
        [SerializeField]
        private Vector3 shownPosition = new Vector3(0, 0, -2.5f);
        [SerializeField]
        private Vector3 hiddenPosition = new Vector3(0, -3.5f, -2.5f);

        public void Handle(bool isShow, bool exitMode, GameObject popUp, float delay)
        {
            if (isShow)
                LeanTween.move(popUp, shownPosition, 1f).setEase(LeanTweenType.easeOutBounce).setDelay(delay);
            else
                LeanTween.move(popUp, hiddenPosition, 0.1f);

            popUp.GetComponent<tk2dSprite>().SetSprite(exitMode ? "popUpExit" : "popUpEnter");
        }
    }
}
