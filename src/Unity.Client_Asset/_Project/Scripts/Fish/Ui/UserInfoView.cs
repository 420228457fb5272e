/*
 * Shows one seat's balance and keeps that seat's player id and balance in public fields. Reset
 * clears and hides the view and sets the flip of the listed objects. InitPlayerInfo shows it with
 * a seat's values, UpdatePlayerCredit replaces the balance, and Remove hides it and zeroes the id.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish10
{
    public class UserInfoView : MonoBehaviour
    {

        [SerializeField] private Text coinText;
        [SerializeField] private GameObject[] objectsToFollowRotate;
        public int playerId;
        public double balance;
        int tweenId;

        public void Reset(bool rotateC)
        {
            coinText.text = "";
            gameObject.SetActive(false);
            if (rotateC)
            {
                for (int i = 0; i < objectsToFollowRotate.Length; i++)
                {
                    // A scale of -1 on X and Y turns each object 180 degrees in its plane. The
                    // else branch restores unit scale, so each call sets the scale outright rather
                    // than toggling it.
                    objectsToFollowRotate[i].transform.localScale = new Vector3(-1f, -1f, 1f);
                }
            }
            else
            {
                for (int i = 0; i < objectsToFollowRotate.Length; i++)
                {
                    objectsToFollowRotate[i].transform.localScale = new Vector3(1f, 1f, 1f);
                }
            }
        }
        public void InitPlayerInfo(SeatInfo seatInfo, bool isPlayer, bool rotateC)
        {
            gameObject.SetActive(true);

            balance = seatInfo.balance;
            // The custom format rounds to a whole number and groups the digits, so 1234567.6 shows
            // as 1,234,568 when the group separator is a comma.
            coinText.text = seatInfo.balance.ToString("###,###,###,##0");
            playerId = seatInfo.playerId;
        }
        public void Remove()
        {
            gameObject.SetActive(false);
            coinText.text = "0";
            playerId = 0;
            LeanTween.cancel(tweenId);
        }

        public void UpdatePlayerCredit(double credit, bool doPresentation)
        {
            balance = credit;
            coinText.text = credit.ToString("###,###,###,##0");
        }
    }
}
