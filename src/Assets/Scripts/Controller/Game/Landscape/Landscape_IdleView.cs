/*
 * Shows a 15-second countdown panel over the game. Pressing the yes button closes it and tells the
 * main view to reset its idle count. Letting the countdown finish leaves the table through the
 * leave view. Show starts a LeanTween value tween and keeps its id in leaveId, so Hide or the
 * completion handler can cancel it.
 */
using WelleNia.Localization;
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
    public class Landscape_IdleView : MonoBehaviour
    {
        [SerializeField]
        GameObject yesBtn;
        [SerializeField]
        GameObject[] timerText;
        [SerializeField]
        Landscape_GameMainView mainView;
        [SerializeField]
        Landscape_LeaveView leaveView;

        int leaveId;
        int[] tweenId = new int[2];

        private void Awake()
        {
            yesBtn.GetComponent<Button>().onClick.AddListener(Hide);
        }

        public void Show()
        {
            // The labels are rewritten only when the integer part of the tween value changes. For
            // example, v = 9.7 gives count 9 and the labels read "9"; "#0" prints zero as "0".
            int count = 15;

            gameObject.SetActive(true);
            leaveId = LeanTween.value(gameObject, 15, 0, 15).setOnUpdate((float v) =>
            {
                if(count != (int)v)
                {
                    count = (int)v;
                    for (int i = 0; i < timerText.Length; i++)
                    {
                        LeanTween.cancel(tweenId[i]);
                        timerText[i].GetComponent<Text>().text = count.ToString("#0");
                    }
                }
            }).setOnComplete(LeaveSelected).id;
        }

        public void Hide()
        {
            LeanTween.cancel(leaveId);
            mainView.ResetIdleCount();
            gameObject.SetActive(false);
        }

        void LeaveSelected()
        {
            LeanTween.cancel(leaveId);
            leaveView.QuitSelected();
        }
    }
}
