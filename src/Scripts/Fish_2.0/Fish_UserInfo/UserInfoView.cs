/*
 * Displays one seat's player name and balance, and spaces out the win popups for that seat.
 * PlayAddCoinEffect queues amounts and prefab indexes in two parallel lists. Update takes one pair
 * from the front of the lists at least 0.2 s apart and spawns a short-lived coin text under
 * coinPos. InitPlayerInfo fills the seat and clears the queue, and Remove hides the seat and
 * clears the queue as well.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish5 {
    public class UserInfoView : MonoBehaviour {

        [SerializeField]
        GameObject userHolder;
        [SerializeField]
        Text coinText;
        [SerializeField]
        Text nameText;
        public List<double> winAmountList = new List<double>();
        public List<int> winAmountTypeList = new List<int>();

        public int playerId;
        public double balance;
        public GameObject waitingObj;
        public GameObject waitingObj2;
        public GameObject coinPos;
        public GameObject[] coinPrefab;
        public GameObject betAmtObj;
        float timer;
        int tweenId;
        private bool isPlayer;

        public FishSfxController sfx;

        public void Reset() {
            nameText.text = "";
            coinText.text = "";
            gameObject.SetActive(false);
        }

        public void InitPlayerInfo(SeatInfo seatInfo, bool isPlayer, bool rotateC) {
            gameObject.SetActive(true);
            balance = seatInfo.balance;
            // With this format 1234567.8 shows as "1,234,568", and the final 0 placeholder makes a
            // zero balance show as "0" rather than an empty string.
            coinText.text = seatInfo.balance.ToString("###,###,###,##0");
            nameText.text = seatInfo.playerName;
            playerId = seatInfo.playerId;
            winAmountList.Clear();
            winAmountTypeList.Clear();
            this.isPlayer = isPlayer;
            waitingObj.SetActive(false);

            // A scale of -1 on both axes turns the panel 180 degrees for a rotated seat, and
            // betAmtObj keeps its magnitude of 2 in either orientation.
            if (rotateC) {
                userHolder.transform.localScale = new Vector3(-1f, -1f, 1f);
                waitingObj.transform.localScale = new Vector3(-1f, -1f, 1f);
                if (waitingObj2 != null) {
                    waitingObj2.transform.localScale = new Vector3(-1f, -1f, 1f);
                }
                if(betAmtObj!=null)
                {
                    betAmtObj.transform.localScale = new Vector3(-2f, -2f, 1f);
                }
            } else {
                userHolder.transform.localScale = new Vector3(1f, 1f, 1f);
                waitingObj.transform.localScale = new Vector3(1f, 1f, 1f);
                if (betAmtObj != null)
                {
                    betAmtObj.transform.localScale = new Vector3(2f, 2f, 1f);
                }
            }
        }

        public void PlayAddCoinEffect(double amount, int type) {
            winAmountList.Add(amount);
            winAmountTypeList.Add(type);
        }

        void Update() {
            // The timer stops growing once it passes 1 s, so the first win after a pause appears
            // on the next frame.
            if (timer <= 1f) {
                timer += Time.deltaTime;
            }

            if (winAmountList.Count > 0 && timer >= 0.2f) {
                timer = 0;
                if (isPlayer) {
                    sfx.PlayCoinGet();
                }

                // The queued type is used as an index into coinPrefab, so it must fall within that
                // array.
                GameObject coinPrefabClone = Instantiate(coinPrefab[winAmountTypeList[0]], coinPos.transform);
                if (waitingObj2 != null)
                {
                    coinPrefabClone.transform.localScale = new Vector3(-1f, 1f, 1);
                }
                coinPrefabClone.GetComponent<UnityEngine.UI.Text>().text = "+"+winAmountList[0];
                // The popup lives for 1.5 s. Removing index 0 from both lists keeps each amount
                // paired with its type.
                Destroy(coinPrefabClone, 1.5f);
                winAmountList.RemoveAt(0);
                winAmountTypeList.RemoveAt(0);
            }
        }

        public void Remove() {
            waitingObj.SetActive(true);
            gameObject.SetActive(false);
            coinText.text = "0";
            nameText.text = "";
            playerId = 0;

            LeanTween.cancel(tweenId);
            winAmountList.Clear();
            winAmountTypeList.Clear();
        }

        /// <summary>
        /// This changes only the stored and displayed balance, and it leaves queued popups alone.
        /// </summary>
        public void UpdatePlayerCredit(double credit) {
            balance = credit;
            coinText.text = credit.ToString("###,###,###,##0");
        }
    }
}
