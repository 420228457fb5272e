/*
 * Shows one seat's panel with the player name and a formatted balance. It also plays floating
 * "+amount" coin pop-ups for that seat's wins. PlayAddCoinEffect adds wins to two parallel queues,
 * and Update takes at most one entry from both every 0.2 seconds. InitPlayerInfo fills the panel
 * and may mirror it for a rotated seat. Remove and Reset hide it again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace MinoDex.Fish9
{
    public class UserInfoView : MonoBehaviour
    {
        /// <summary>
        /// This list and winAmountTypeList are parallel queues and must stay the same length, with
        /// index 0 as the next pop-up to show.
        /// </summary>
        public List<double> winAmountList = new List<double>();
        public List<int> winAmountTypeList = new List<int>();

        [SerializeField]
        GameObject userHolder;
        [SerializeField]
        Text coinText, nameText;
        public int playerId;
        public double balance;
        float timer = 0;
        int tweenId;

        public GameObject waitingObj;
        public GameObject waitingObj2;
        public GameObject coinPos;
        public GameObject[] coinPrefab;

        public GameObject betAmtObj;

        bool isPlayer;

        public FishSfxController sfx;

        public void Reset()
        {
            nameText.text = "";
            coinText.text = "";
            this.gameObject.SetActive(false);
        }

        public void InitPlayerInfo(SeatInfo seatInfo, bool isPlayer, bool rotateC)
        {
            this.gameObject.SetActive(true);
            balance = seatInfo.balance;
            // The format adds thousands separators and drops the fraction: 1234567.8 shows as
            // "1,234,568", and 0 shows as "0".
            coinText.text = seatInfo.balance.ToString("###,###,###,##0");
            nameText.text = seatInfo.playerName;
            playerId = seatInfo.playerId;

            winAmountList.Clear();
            winAmountTypeList.Clear();

            this.isPlayer = isPlayer;

            waitingObj.SetActive(false);


            if (rotateC == true)
            {
                // A scale of -1 on both axes turns the panel 180 degrees for a seat on the
                // opposite side. betAmtObj keeps its doubled size of 2.
                userHolder.transform.localScale = new Vector3(-1, -1, 1);
                waitingObj.transform.localScale = new Vector3(-1, -1, 1);
                if (waitingObj2 != null)
                {
                    waitingObj2.transform.localScale = new Vector3(-1, -1, 1);
                }

                if (betAmtObj != null)
                {
                    betAmtObj.transform.localScale = new Vector3(-2, -2, 1);
                }

            }
            else
            {
                userHolder.transform.localScale = new Vector3(1, 1, 1);
                waitingObj.transform.localScale = new Vector3(1, 1, 1);
                if (betAmtObj != null)
                {
                    betAmtObj.transform.localScale = new Vector3(2, 2, 1);
                }
               
            }
        }

        /// <summary>
        /// type is used as an index into coinPrefab, so it must be within that array's bounds.
        /// </summary>
        public void PlayAddCoinEffect(double amount, int type)
        {
            winAmountList.Add(amount);
            winAmountTypeList.Add(type);
        }

        // Update is called once per frame
        void Update()
        {
            // The timer only grows while it is at or below 1, which stops it from growing forever
            // when the queue is idle. A newly queued win therefore shows on the next frame.
            if (timer <= 1f)
            {
                timer += Time.deltaTime;
            }

            if (winAmountList.Count > 0)
            {
                // With queued wins, resetting the timer to 0 spaces pop-ups at least 0.2 s apart.
                // Five wins queued together take about a second to show.
                if (timer >= 0.2f)
                {
                    timer = 0;

                    //gna add coin & audio
                    if (isPlayer == true)
                    {
                        sfx.PlayCoinGet();
                    }

                    GameObject newObj = Instantiate(coinPrefab[winAmountTypeList[0]], coinPos.transform);
                    if(waitingObj2 != null)
                    {
                        // When waitingObj2 is set, the pop-up is mirrored on the x axis.
                        newObj.transform.localScale = new Vector3(-1, 1, 1);
                    }
                    newObj.GetComponent<Text>().text ="+"+ winAmountList[0].ToString();
                    Destroy(newObj, 1.5f);
                    // Both queues drop their head together so amounts and prefab types stay
                    // paired.
                    winAmountList.RemoveAt(0);
                    winAmountTypeList.RemoveAt(0);
                }
            }
        }

        public void Remove()
        {
            waitingObj.SetActive(true);
            this.gameObject.SetActive(false);
            coinText.text = "0";
            nameText.text = "";
            playerId = 0;
            LeanTween.cancel(tweenId);

            winAmountList.Clear();
            winAmountTypeList.Clear();
        }

        public void UpdatePlayerCredit(double credit)
        {
            balance = credit;
            coinText.text = credit.ToString("###,###,###,##0");
        }



    }
}
