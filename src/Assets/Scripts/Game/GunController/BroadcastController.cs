/*
 * Shows win broadcasts one at a time from a queue. HandleBroadcast appends the data, and when the
 * queue has just gone from empty to one item, it starts a coroutine. The coroutine fills the texts
 * and icon from the head item, shows the holder for broadcastAliveTime seconds, hides it, removes
 * the item and repeats until the queue is empty. Items pushed while one is showing wait their turn
 * and do not restart the coroutine.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish10
{
    public class BroadcastController : MonoBehaviour
    {
        public enum WinType
        {
            GoldenFrog, GoldenPot, Chaishen, Roulette, Envelope, //荷包 
        }

        public class BroadcastData
        {
            public string userName;

            public WinType winType; //使用哪個圖
            public float winRatio; //倍數
            public float winAmount; //獲得的金額數

            public BroadcastData(string userName, WinType winType, float winRatio, float winAmount)
            {
                this.userName = userName;

                this.winType = winType;
                this.winRatio = winRatio;
                this.winAmount = winAmount;
            }
        }

        [System.Serializable]
        public class WinTypeSpriteData
        {
            public WinType winType;
            public Sprite sprite;
        }

        [SerializeField]
        private float broadcastAliveTime = 1;
        [SerializeField]
        private GameObject holder;
        [SerializeField]
        private Text userNameText;
        [SerializeField]
        private Text winRatioText;
        [SerializeField]
        private Image iconIamge;
        [SerializeField]
        private Text winAmountText;
        [SerializeField]
        private WinTypeSpriteData[] winTypeSpriteDatas;

        /// <summary>
        /// Pending broadcasts; index 0 is the one on screen and stays in the list until its display
        /// time ends, so Count is at least 1 while the loop runs.
        /// </summary>
        private List<BroadcastData> broadcastDataList = new List<BroadcastData>();

        private Coroutine executeCoroutine;

        private void Awake()
        {
            holder.SetActive(false);
        }

        /// <summary>
        /// Queues a fixed sample entry through the normal HandleBroadcast path.
        /// </summary>
        public void TestPush()
        {
            HandleBroadcast(new BroadcastData("TestUser", WinType.Envelope, 200, 8000));
        }

        public void HandleBroadcast(BroadcastData data)
        {
            broadcastDataList.Add(data);

            Debug.LogError(broadcastDataList.Count);

            // Count is 1 only when the list was empty before this Add, meaning no display loop is
            // running; pushes made during a display see a Count of 2 or more.
            if(broadcastDataList.Count == 1)
            {
                if(executeCoroutine != null)
                {
                    StopCoroutine(executeCoroutine);
                }
                executeCoroutine = StartCoroutine(CoroutineBroadcastExecution());
            }
        }

        private IEnumerator CoroutineBroadcastExecution()
        {
            holder.SetActive(false);

            while(broadcastDataList.Count != 0)
            {
                var currentData = broadcastDataList[0];

                userNameText.text = currentData.userName;
                // Ratio and amount are cast to int, which truncates fractions: 12.9 shows as 12.
                winRatioText.text = ((int)currentData.winRatio).ToString();
                // Null when no WinTypeSpriteData entry matches the type.
                iconIamge.sprite = GetIconSprite(currentData.winType);
                winAmountText.text = ((int)currentData.winAmount).ToString();

                holder.SetActive(true);

                // WaitForSeconds counts scaled game time, so the display length follows
                // Time.timeScale.
                yield return new WaitForSeconds(broadcastAliveTime);

                holder.SetActive(false);

                broadcastDataList.RemoveAt(0);

                Debug.LogError("erm.....");
            }
        }

        /// <summary>
        /// Linear search returning the first sprite configured for the type, or null.
        /// </summary>
        private Sprite GetIconSprite(WinType targetWinType)
        {
            for(int i = 0; i < winTypeSpriteDatas.Length; i++)
            {
                if(winTypeSpriteDatas[i].winType == targetWinType)
                {
                    return winTypeSpriteDatas[i].sprite;
                }
            }

            return null;
        }
    } 
}
