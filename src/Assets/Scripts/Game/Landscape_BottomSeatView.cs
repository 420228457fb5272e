/*
 * Drives one seat in the bottom row of the table. ActiveSeat fills the seat's labels, avatar and
 * profile data and sets the win-streak animation; UpdateBet and CheckBetStatus show the seat's bet
 * chip; ShowWin plays win animations, advances or clears the streak counter and shows the payout.
 * ResetBetStatus hides the chip and runs at the start of ActiveSeat. The streak counter and the
 * isPreviousTop flag persist on the component between rounds, so ShowWin's choice of animation
 * depends on earlier calls, and DeactiveSeat clears only the player id and the streak.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CybeTra.Game
{
    public class Landscape_BottomSeatView : MonoBehaviour
    {
        private string playerName = "";
        private string nickname = "";
        private string message = "";
        private string avatarLink = "";
        private string joinDate = "";
        private string currency = "";
        private string displayId = "";

        [SerializeField]
        private GameObject playerNameObj = null;
        [SerializeField]
        private RawImage avatarObj;
        [SerializeField]
        private GameObject playerBalanceObj = null;
        [SerializeField]
        private GameObject betObj = null;
        [SerializeField]
        private Sprite[] betSprite;
        [SerializeField]
        private GameObject winObj = null;
        [SerializeField]
        private GameObject winAmtObj = null;
        [SerializeField]
        private GameObject winStreakBaseObj = null;
        [SerializeField]
        private GameObject winStreakObj = null;
        [SerializeField]
        private GameObject winStreakAmtObj = null;
        [SerializeField]
        private GameObject profileBtn;
        [SerializeField]
        private Landscape_ProfileView profileView = null;
        private int playerId;
        private bool isMySelf;

        /// <summary>
        /// True when the last ShowWin call played the top-win animation. It decides between
        /// starting and continuing that animation, and lets a later non-top result turn it off.
        /// </summary>
        private bool isPreviousTop;

        /// <summary>
        /// Consecutive counted wins; 3 or more counts as a streak for the animations and for
        /// CheckWinStreak.
        /// </summary>
        private int winStreakAmount;
        private int biggestWin;
        private int biggestWinStreak;
        private float currentWinRate;

        private int[] betValue;
        private int totalBet;

        private void Awake()
        {
            // Registered once per component, so the profile button always opens the data that
            // ActiveSeat stored most recently.
            profileBtn.GetComponent<Button>().onClick.AddListener(() => ViewProfile());
        }

        public void ActiveSeat(int playerId, string playerName, double playerCredit, string avatarLink, string nickname, string message, bool isMySelf, int biggestWin, int biggestWinStreak, float winRate, int winStreak, int seatId, string joinDate, string currency, string displayId)
        {
            // Hides any bet chip left from the previous occupant and shows the name and balance
            // labels again.
            ResetBetStatus();

            this.playerId = playerId;
            this.playerName = playerName;
            playerNameObj.GetComponent<Text>().text = playerName;
            playerBalanceObj.GetComponent<Text>().text = AmtDisplayCalculation.SplitAmount((playerCredit));

            this.isMySelf = isMySelf;

            this.avatarLink = avatarLink;
            if (!string.IsNullOrEmpty(avatarLink))
            {
                StartCoroutine(LoadImage(avatarLink));
            }
            this.nickname = nickname;
            this.message = message;
            this.currency = currency;

            winStreakAmount = winStreak;
            this.biggestWinStreak = biggestWinStreak;
            this.biggestWin = biggestWin;
            this.currentWinRate = winRate;
            this.joinDate = joinDate;
            this.displayId = displayId;

            // Seats with an id below 9 return here and leave the streak animators untouched, so
            // the braced block below runs only for seat 9 and above.
            if (seatId < 9) return;
            {
                if (winStreakAmount >= 3)
                {
                    winStreakBaseObj.GetComponent<Animator>().Play("NormalWinStreak");

                    // A streak of exactly 3 starts the streak animation and writes the "X3" label.
                    // A longer streak restarts ContinueWinStreak from time 0 on all layers (layer
                    // -1) and leaves the label as it is.
                    if (winStreakAmount == 3)
                    {
                        winStreakAmtObj.GetComponent<Text>().text = "X" + winStreakAmount;
                        this.GetComponent<Animator>().Play("StartWinStreak");
                    }
                    else
                    {
                        this.GetComponent<Animator>().Play("ContinueWinStreak", -1, 0f);
                    }
                }
                else
                {
                    winStreakBaseObj.GetComponent<Animator>().Play("NullWinStreak");
                    this.GetComponent<Animator>().Play("NullWinStreak");
                }
            }
        }

        private IEnumerator LoadImage(string url)
        {
            using (var www = new WWW(url))
            {
                // Suspends the coroutine until the download finishes, before the texture is read.
                yield return www;
                avatarObj.texture = www.texture;
                avatarObj.texture.filterMode = UnityEngine.FilterMode.Bilinear;
                // Resizes the RawImage to the downloaded texture's pixel size.
                avatarObj.SetNativeSize();
            }
        }      

        public void DeactiveSeat()
        {
            playerId = 0;
            winStreakAmount = 0;
        }

        public void UpdateBalance(double credit)
        {
            playerBalanceObj.GetComponent<Text>().text = AmtDisplayCalculation.SplitAmount((credit));
        }

        public void UpdateBet(int[] value)
        {
            // Copies the first five entries, so the array must hold at least five. The copy keeps
            // later changes to the caller's array out of CheckBetStatus.
            betValue = new int[] { value[0], value[1], value[2], value[3], value[4] };
            totalBet = value[0] + value[1] + value[2] + value[3] + value[4];

            // A zero total hides the chip and leaves the sprite unchanged.
            if (totalBet == 0)
            {
                betObj.SetActive(false);
                return;
            }

            CheckBetStatus();
        }

        public void CheckBetStatus()
        {
            betObj.SetActive(true);
            // The default look is black text on sprite 2, and the two checks below may replace it;
            // when both pass, the second wins. Example: values {100, 200, 50, 0, 0} pass both
            // checks and give sprite 1 with white text, while {0, 0, 50, 0, 0} keeps sprite 2.
            betObj.GetComponentInChildren<Text>().color = new Color32(000, 000, 000, 255);
            betObj.GetComponent<Image>().sprite = betSprite[2];
            betObj.GetComponentInChildren<Text>().text = AmtDisplayCalculation.SplitAmount((totalBet));
            if (betValue[0] >= betValue[2] && betValue[0] != 0)
            {
                betObj.GetComponentInChildren<Text>().color = new Color32(255, 255, 255, 255);
                betObj.GetComponent<Image>().sprite = betSprite[0];
            }

            if (betValue[1] >= betValue[2] && betValue[1] != 0)
            {
                betObj.GetComponentInChildren<Text>().color = new Color32(255, 255, 255, 255);
                betObj.GetComponent<Image>().sprite = betSprite[1];
            }
        }

        public void ResetBetStatus()
        {
            totalBet = 0;
            betObj.SetActive(false);
            playerNameObj.SetActive(true);
            playerBalanceObj.SetActive(true);
        }

        public void ShowWin(Baccarat_GamePlayerResultData resultData, System.Collections.Generic.List<int> resultType, bool[] win, bool topSeatId, int seatId)
        {
            betObj.SetActive(false);

            // A non-top result ends a running top-win animation before it plays the normal one.
            if (!topSeatId)
            {
                if (isPreviousTop)
                {
                    isPreviousTop = false;
                    winObj.GetComponent<Animator>().Play("TopWinAnimationOff");
                }

                if (resultData.totalPayout > 0)
                {
                    winObj.GetComponent<Animator>().Play("NormalWinAnimation");
                }
            }
            else
            {
                if (resultData.totalPayout > 0)
                {
                    if (!isPreviousTop)
                    {
                        isPreviousTop = true;
                        winObj.GetComponent<Animator>().Play("TopWinAnimation");
                    }
                    else
                    {
                        winObj.GetComponent<Animator>().Play("TopWinAnimationContinue");
                    }

                }
            }

            if (resultData.totalPayout > 0)
            {
                bool isIncrease = false;
                // A positive payout adds to the streak unless win[2] is set and the whole payout
                // equals the banker or player win/lose amount. Example: streak 2, payout 300 and
                // win[2] false give a streak of 3, which starts the streak animation.
                if (!(win[2] && resultData.bankerWinLose == resultData.totalPayout))
                {
                    if (!(win[2] && resultData.playerWinLose == resultData.totalPayout))
                    {
                        winStreakAmount++;
                        isIncrease = true;
                    }
                }

                // Uses the same thresholds as ActiveSeat, except that a streak above 3 replays
                // ContinueWinStreak only when this round increased it.
                if (winStreakAmount >= 3)
                {
                    winStreakBaseObj.GetComponent<Animator>().Play("NormalWinStreak");

                    if (winStreakAmount == 3)
                    {
                        winStreakAmtObj.GetComponent<Text>().text = "X" + winStreakAmount;
                        this.GetComponent<Animator>().Play("StartWinStreak");
                    }
                    else if (isIncrease)
                    {
                        this.GetComponent<Animator>().Play("ContinueWinStreak", -1, 0f);
                    }
                }
                else
                {
                    winStreakBaseObj.GetComponent<Animator>().Play("NullWinStreak");
                    this.GetComponent<Animator>().Play("NullWinStreak");
                }

            }
            else if (resultData.totalPayout != resultData.totalWinLose)
            {
                // Reached when nothing was paid out and the payout differs from the total
                // win/lose; this clears the streak and skips the win amount. When the two are
                // equal, for example both 0, the streak is kept and the checks below return.
                winStreakAmount = 0;
                this.GetComponent<Animator>().Play("NullWinStreak");
                winStreakBaseObj.GetComponent<Animator>().Play("NullWinStreak");
                return;
            }

            // The win amount text is set only for a positive payout, and not when win[2] is set
            // while tieWinLose is zero or less.
            if (win[2] && resultData.tieWinLose <= 0) return;

            if (resultData.totalPayout == 0) return;

            winAmtObj.GetComponent<Text>().text = AmtDisplayCalculation.SplitAmount((resultData.totalPayout));
        }

        public void ChangeWinStreak()
        {
            // The label is otherwise set only when the streak reaches exactly 3, so this call
            // writes the current count, such as X5.
            winStreakAmtObj.GetComponent<Text>().text = "X" + winStreakAmount;
        }

        public Texture ReturnAvatar()
        {
            return avatarObj.texture;
        }
        
        public void ViewProfile()
        {
            // Shows the nickname when one is present and falls back to the player name. The
            // balance passed on is the formatted label text, not a number.
            if (!string.IsNullOrEmpty(nickname))
            {
                profileView.Show(displayId, nickname, avatarLink, message, playerBalanceObj.GetComponent<Text>().text, biggestWin, biggestWinStreak, currentWinRate, joinDate, currency);
            }
            else
            {
                profileView.Show(displayId, playerName, avatarLink, message, playerBalanceObj.GetComponent<Text>().text, biggestWin, biggestWinStreak, currentWinRate, joinDate, currency);
            }
        }

        public bool CheckWinStreak()
        {
            // Uses the same threshold of 3 as the streak animations.
            return winStreakAmount >= 3;
        }
    }
}
