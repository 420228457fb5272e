/*
 * Shows one seat's player panel: its name, a formatted balance, a frame sprite and, for the local
 * player, a bouncing arrow. InitPlayerInfo fills in the panel and shows it, UpdatePlayerCredit and
 * PlayAddCoinEffect refresh the balance text, and Remove and Reset clear it. PlayAddCoinEffect and
 * Update share countCoin and time: each popup is raised by countCoin * countCoinDis. Update puts
 * the count back to zero once more than a second has passed since the first popup of a burst.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish4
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
        /// <summary>
        /// Local Y step between stacked popups; with 0.1, the third popup in a burst (countCoin 2)
        /// sits 0.2 higher.
        /// </summary>
        public float countCoinDis = 0.1f;
        public int playerId;
        /// <summary>
        /// PlayAddCoinEffect shows this field, not balance plus amount, so callers must update it
        /// before calling that method.
        /// </summary>
        public double balance;
        /// <summary>
        /// Index 0 is the local player's frame and index 1 the frame for others, so at least two
        /// sprites are needed.
        /// </summary>
        public Sprite[] spriteArr;
        public GameObject waitingObj;
        public GameObject waitingObj2;
        public Animator winEffect;
        public GameObject coinPos;
        public bool rotate = false;
        public int countCoin = 0;
        public float time = 0f;
        int tweenId;
        /// <summary>
        /// Hides the panel and clears its text, but unlike Remove it leaves playerId, the waiting
        /// object and the arrow as they are.
        /// </summary>
        public void Reset()
        {
            nameText.text = "";
            coinText.text = "";
            gameObject.SetActive(false);
        }
        public void PlayWinEffect()
        {
            winEffect.Play("play");
        }
        private void Update()
        {
            if (countCoin > 0)
            {
                time += Time.deltaTime;
                // The timer only counts up while popups are pending and is not restarted by new
                // ones, so a burst stacks for about one second from its first popup.
                if (time > 1)
                {
                    countCoin = 0;
                    time = 0;
                }
            }
        }
        public void PlayAddCoinEffect(GameObject payOut, double amount)
        {
            // The popup is created as a child of this panel, so it moves and flips with the panel.
            GameObject gb = GameObject.Instantiate(payOut, gameObject.transform);

            Animator animator = gb.GetComponentInChildren<Animator>();
            animator.Play("play2");
            Text text = gb.GetComponentInChildren<Text>();
            // The format adds thousands separators and no decimals: 1234567 gives "+1,234,567",
            // and 0 gives "+0" because the last placeholder is a 0.
            text.text = "+" + amount.ToString("###,###,###,##0");
            gb.transform.localPosition =
                new Vector3(gb.transform.localPosition.x, gb.transform.localPosition.y + countCoin * countCoinDis, 0);
            if (rotate)
            {
                // A scale of -1 on every axis turns the popup half a turn, to match a rotated
                // seat.
                gb.gameObject.transform.localScale = -Vector3.one;
            }
            Destroy(gb, 3);
            coinText.text = balance.ToString("###,###,###,##0");
            coinText.gameObject.GetComponent<Animator>().Play("Play");
            countCoin++;

        }
        public void InitPlayerInfo(SeatInfo seatInfo, bool isPlayer, bool rotateC)
        {
            rotate = rotateC;
            gameObject.SetActive(true);
            balance = seatInfo.balance;
            coinText.text = seatInfo.balance.ToString("###,###,###,##0");
            nameText.text = seatInfo.playerName;
            playerId = seatInfo.playerId;

            waitingObj.SetActive(false);

            if (rotateC)
            {
                // Scaling X and Y by -1 turns the panel half a turn for seats on the far side.
                userHolder.transform.localScale = new Vector3(-1, -1, 1);
                waitingObj.transform.localScale = new Vector3(-1, -1, 1);
                if (waitingObj2 != null)
                {
                    waitingObj2.transform.localScale = new Vector3(-1, -1, 1);
                }
            }
            else
            {
                userHolder.transform.localScale = new Vector3(1, 1, 1);
            }
            // The others' frame is set first; the local player's branch below replaces it.
            userHolder.GetComponent<Image>().sprite = spriteArr[1];

            if (isPlayer)
            {
                userHolder.GetComponent<Image>().sprite = spriteArr[0];
                playerArrow.SetActive(true);
                // The arrow moves one world unit up over half a second and ping-pongs a few times.
                // When it finishes it hides itself, and Remove can cancel it through tweenId.
                tweenId = LeanTween.moveY(playerArrow, playerArrow.transform.position.y + 1, 0.5f).setLoopPingPong(5).setOnComplete(() =>
                {
                    playerArrow.SetActive(false);
                }).id;
            }
        }

        public void Remove()
        {
            // The waiting object is shown while the panel is hidden, and the coin text goes back
            // to "0".
            waitingObj.SetActive(true);
            gameObject.SetActive(false);

            coinText.text = "0";
            nameText.text = "";
            playerId = 0;
            LeanTween.cancel(tweenId);
            playerArrow.SetActive(false);
        }

        /// <summary>
        /// Sets the balance and its text at once, with no popup or animation.
        /// </summary>
        public void UpdatePlayerCredit(double credit)
        {
            balance = credit;
            coinText.text = credit.ToString("###,###,###,##0");

        }

    }
}
