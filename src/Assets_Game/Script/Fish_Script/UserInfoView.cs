/*
 * Shows one seat's player name and balance, and spawns coin effects for wins. InitPlayerInfo
 * destroys coins left from the previous fill, writes the seat data, mirrors the panel when rotateC
 * is set and, when isPlayer is set, bobs an arrow. Remove empties the seat and cancels that arrow
 * tween. UpdatePlayerCredit refreshes only the balance.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.BranoNex
{
    public class UserInfoView : MonoBehaviour
    {
        [SerializeField]
        private GameObject userHolder;

        [SerializeField]
        private Text coinText;

        [SerializeField]
        private Text nameText;

        [SerializeField]
        private GameObject playerArrow;

        public int playerId;

        public double balance;

        public GameObject waitingObj;
        public GameObject waitingObj2;

        private int tweenId;

        /// <summary>
        /// Coins spawned by PlayAddCoinEffect, kept so InitPlayerInfo can destroy them when the
        /// seat is filled again.
        /// </summary>
        public List<GameObject> coinsPre = new List<GameObject>();
        public GameObject CoinPrefab;
        public Transform coinParent;
        public Transform coinFly;

        public void Reset()
        {
            nameText.text = "";
            coinText.text = "";
            gameObject.SetActive(false);
        }

        public void PlayAddCoinEffect(double amount, int type)
        {
            GameObject coin = Instantiate(CoinPrefab, coinParent);
            if (waitingObj2 != null)
            {
                coin.transform.localScale = new Vector3(-1, 1, 1);
            }
            coin.GetComponent<CoinChild>().WinAmountAnim(amount, type);
            coinsPre.Add(coin);
        }

        public void InitPlayerInfo(SeatInfo seatInfo, bool isPlayer, bool rotateC)
        {
            for(int i = 0; i < coinsPre.Count; i++)
            {
                Destroy(coinsPre[i]);
            }
            coinsPre.Clear();
            gameObject.SetActive(true);

            balance = seatInfo.balance;
            // The custom format groups thousands with the culture's separator, rounds away
            // decimals and shows 0 for zero; e.g. 1234567.8 becomes 1,234,568.
            coinText.text = seatInfo.balance.ToString("###,###,###,##0");
            nameText.text = seatInfo.playerName;
            playerId = seatInfo.playerId;
          
            this.waitingObj.SetActive(false);
            if (rotateC)
            {
                // Negative scale on both axes turns the panel 180 degrees in its plane while
                // keeping the 1.4 size.
                userHolder.transform.localScale = new Vector3(-1.4f, -1.4f, 1);
                waitingObj.transform.localScale = new Vector3(-1f, -1f, 1);
                if(waitingObj2 != null)
                    waitingObj2.transform.localScale = new Vector3(-1, -1, 1);
            }
            else
            {
                userHolder.transform.localScale = new Vector3(1.4f, 1.4f, 1);
                waitingObj.transform.localScale = new Vector3(1, 1, 1);
            }
            if (isPlayer)
            {
                this.playerArrow.SetActive(true);
                // Moves the arrow one unit up and back in half-second legs, looping 5 times, then
                // hides it. The stored id lets Remove cancel it early.
                tweenId = LeanTween.moveY(playerArrow, playerArrow.transform.position.y + 1f, 0.5f).setLoopPingPong(5).setOnComplete(() => {
                    playerArrow.SetActive(false);
                }).id;

            }
        }

        /// <summary>
        /// Changes only the panel orientation and leaves the waiting objects as they are.
        /// </summary>
        public void CheckIsRotate(bool rotateC)
        {
            if (rotateC)
            {
                userHolder.transform.localScale = new Vector3(-1.4f, -1.4f, 1);
            }
            else
            {
                userHolder.transform.localScale = new Vector3(1.4f, 1.4f, 1);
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
            playerArrow.SetActive(false);
        }

        public void UpdatePlayerCredit(double credit)
        {
            this.balance = credit;
            this.coinText.text = credit.ToString("###,###,###,##0");
        }
    }
}
