/*
 * Drives one table seat: player name, avatar, balance, flag, bet markers, win amount, top-win
 * highlight and win-streak badge. ActiveSeat fills the seat from player data and restores the
 * streak animation. UpdateBet and CheckBetStatus choose which bet markers show, and ShowWin plays
 * the round's win effects and advances or clears the streak counter. isPreviousTop carries the
 * top-winner state between rounds, so the top animation can start, continue or turn off.
 * winStreakAmount is shared by ActiveSeat, ShowWin, ChangeWinStreak and CheckWinStreak.
 */
namespace CybeTra.Game
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public class Landscape_SeatView : MonoBehaviour
    {

        [SerializeField]
        private GameObject baseObj;
        [SerializeField]
        private GameObject activeObj;
        [SerializeField]
        private GameObject playerNameObj;
        [SerializeField]
        private RawImage avatarObj;
        [SerializeField]
        private GameObject flagObj;
        [SerializeField]
        private GameObject playerBalanceObj;
        [SerializeField]
        private GameObject betObj;
        [SerializeField]
        private GameObject bankerBetObj;
        [SerializeField]
        private GameObject playerBetObj;
        [SerializeField]
        private GameObject tieBetObj;
        [SerializeField]
        private GameObject winObj;
        [SerializeField]
        private GameObject winAmtObj;
        [SerializeField]
        private GameObject winStreakBaseObj;
        [SerializeField]
        private GameObject winStreakObj;
        [SerializeField]
        private GameObject winStreakAmtObj;
        [SerializeField]
        private GameObject profileBtn;

        [SerializeField]
        private Landscape_ProfileView profileView;
        [SerializeField]
        private SpriteController spriteController;

        string playerName = "";
        string nickname = "";
        string message = "";
        string avatarLink = "";
        /// <summary>
        /// Set while this seat shows the top-win highlight; ShowWin uses it to choose between the
        /// start and continue animations, or to turn the highlight off.
        /// </summary>
        bool isPreviousTop = false;
        private int playerId;
        private bool isMySelf;
        string joinDate = "";

        string currency = "";
        string displayId = "";
        /// <summary>
        /// Count of consecutive qualifying wins; 3 or more counts as a streak for CheckWinStreak
        /// and the badge animations.
        /// </summary>
        private int winStreakAmount;
        private int biggestWin;
        private int biggestWinStreak;
        private float winRate;
        /// <summary>
        /// Copy of the latest bet array from UpdateBet; CheckBetStatus reads indices 0, 1 and 2.
        /// </summary>
        private int[] betValue;
        private int totalBet;
        /// <summary>
        /// Guards JumpBetting so only one bounce tween runs at a time.
        /// </summary>
        private bool jumping = false;

        private void Awake()
        {
            profileBtn.GetComponent<Button>().onClick.AddListener(ViewProfile);
        }

        public void ActiveSeat(int playerId, string playerName, double playerCredit, string avatarLink, string nickname, string message, bool isMySelf, bool topSeatId, int biggestWin, int biggestWinStreak, float winRate, int winStreak, string joinDate, string currency, string displayId)
        {

            // A different player id means the seat changed hands, so the previous occupant's view
            // and bet markers are cleared; the same id only refreshes the shown values.
            if (playerId != this.playerId)
            {
                DeactiveSeat();
                ResetBetStatus();
            }

            activeObj.SetActive(true);
            this.playerId = playerId;
            this.playerName = playerName;
            playerNameObj.GetComponent<Text>().text = playerName;
            playerBalanceObj.GetComponent<Text>().text = AmtDisplayCalculation.SplitAmount(playerCredit);
            this.isMySelf = isMySelf;

            this.avatarLink = avatarLink; 
            // An empty link leaves whatever texture the avatar already has.
            if (!string.IsNullOrEmpty(avatarLink))
            {
                StartCoroutine(LoadImage(avatarLink));
            }
            
            this.nickname = nickname;
            this.message = message;
            this.currency = currency;

            flagObj.GetComponent<Image>().sprite = spriteController.CheckFlagSprite(currency);

            // Only turns the highlight on; a false flag does not clear isPreviousTop, which
            // ShowWin handles.
            if (topSeatId)
            {
                isPreviousTop = true;
                winObj.GetComponent<Animator>().Play("TopWinAnimationInstant") ;
            }
            
            winStreakAmount = winStreak;

            // Rebuilds the streak display from the given count. A count of 3 sets the label to X3
            // and plays the start animation. Above 3 it restarts the continue animation from time
            // 0 without touching the label, and below 3 both animators are reset.
            if (winStreakAmount >= 3)
            {
                winStreakBaseObj.GetComponent<Animator>().Play("NormalWinStreak");

                if (winStreakAmount == 3)
                {
                    winStreakAmtObj.GetComponent<Text>().text = "X" + winStreakAmount;
                    GetComponent<Animator>().Play("StartWinStreak");
                } else
                {
                    GetComponent<Animator>().Play("ContinueWinStreak",-1,0);
                }
            }
            else
            {
                winStreakBaseObj.GetComponent<Animator>().Play("NullWinStreak",-1,0);
                GetComponent<Animator>().Play("NullWinStreak", -1, 0);
            }

            this.biggestWinStreak = biggestWinStreak;
            this.biggestWin = biggestWin;
            this.winRate = winRate;
            this.joinDate = joinDate;
            this.displayId = displayId;
        }

        IEnumerator LoadImage(string url)
        {
            // The using block disposes the WWW after the texture is applied; SetNativeSize then
            // resizes the RawImage to the texture's pixel size.
            using (WWW www = new WWW(url)) {

                yield return www;
                avatarObj.texture = www.texture;
                avatarObj.texture.filterMode = FilterMode.Bilinear;
                avatarObj.SetNativeSize();
            }
            
        }

        public void ViewProfile()
        {

            // The nickname is shown when set, otherwise the account name; the balance is passed as
            // the already formatted text.
            if (!string.IsNullOrEmpty(nickname))
            {
                profileView.Show(displayId, nickname, avatarLink, message,playerBalanceObj.GetComponent<Text>().text, biggestWin, biggestWinStreak, winRate, joinDate,currency);
            } else
            {
                profileView.Show(displayId, playerName, avatarLink, message, playerBalanceObj.GetComponent<Text>().text, biggestWin, biggestWinStreak, winRate, joinDate,currency);
            }
            
        }

        public void DeactiveSeat()
        {
            activeObj.SetActive(false);
            // Zeroing playerId makes the next ActiveSeat for any nonzero player id clear the seat
            // first.
            playerId = 0;
            winStreakAmount = 0;
        }

        public void UpdateBalance(double credit)
        {
            playerBalanceObj.GetComponent<Text>().text = AmtDisplayCalculation.SplitAmount(credit);
        }
        public void UpdateBet(int[] value)
        {
            // value needs at least five entries, and only the first five are copied and summed.
            // Example: [100, 0, 50, 0, 0] gives totalBet 150.
            this.betValue = new int[] {value[0],value[1],value[2],value[3],value[4]};
            totalBet = value[0] + value[1] + value[2] + value[3] + value[4];
            // With no bet at all, the markers and amount are hidden and the name comes back;
            // CheckBetStatus is skipped.
            if (totalBet == 0)
            {
                betObj.SetActive(false);
                tieBetObj.SetActive(false);
                bankerBetObj.SetActive(false);
                playerBetObj.SetActive(false);
                playerNameObj.SetActive(true);
                return;
            }
            CheckBetStatus();
        }   

        /// <summary>
        /// Reads betValue, so UpdateBet must have run first.
        /// </summary>
        public void CheckBetStatus()
        {
            tieBetObj.SetActive(false);
            bankerBetObj.SetActive(false);
            playerBetObj.SetActive(false);
            if (totalBet > 0)
            {
                betObj.SetActive(true);
                betObj.GetComponentInChildren<Text>().text = AmtDisplayCalculation.SplitAmount(totalBet);
                playerNameObj.SetActive(false);
            } else
            {
                betObj.SetActive(false);
                playerNameObj.SetActive(true);
            }
            // The banker and player markers each need a nonzero stake at least as large as index
            // 2, and the index-2 marker needs a stake strictly above both. Example: [100, 0, 50]
            // shows only banker, [100, 100, 50] shows banker and player, and [0, 0, 50] shows only
            // index 2. Indices 3 and 4 count toward the total but not toward any marker.
            if (betValue[0] >= betValue[2] && betValue[0] != 0)
            {
                bankerBetObj.SetActive(true);
            }
            if (betValue[1] >= betValue[2] && betValue[1] != 0)
            {
                playerBetObj.SetActive(true);
            }
            if (betValue[2] > betValue[0] && betValue[2] > betValue[1])
            {
                tieBetObj.SetActive(true);
            }
        }
        /// <summary>
        /// Clears only the shown markers and the total; betValue keeps its last contents. Also
        /// brings back the name and balance that ShowWin hides.
        /// </summary>
        public void ResetBetStatus()
        {
            totalBet = 0;
            bankerBetObj.SetActive(false);
            playerBetObj.SetActive(false);
            tieBetObj.SetActive(false);
            betObj.SetActive(false);

            playerNameObj.SetActive(true);
            playerBalanceObj.SetActive(true);
        }

    

        /// <summary>
        /// A payout counts as a win unless win[2] is set and totalPayout equals bankerWinLose or
        /// playerWinLose. The same test is repeated for the highlight, the amount and the streak.
        /// </summary>
        public void ShowWin(Baccarat_GamePlayerResultData resultData, List<int> resultType,bool[] win,bool topSeatId)
        {

            // Non-top seats drop an earlier top highlight and play the normal win animation on a
            // qualifying payout. They always show the payout amount, including 0.
            if (!topSeatId)
            {
                if (isPreviousTop)
                {
                    isPreviousTop = false;
                    winObj.GetComponent<Animator>().Play("TopWinAnimationOff");
                }
                if (resultData.totalPayout > 0)
                {
                    if (!win[2] || resultData.bankerWinLose != resultData.totalPayout)
                    {
                        if (!win[2] || resultData.playerWinLose != resultData.totalPayout)
                        {
                            winObj.GetComponent<Animator>().Play("NormalWinAnimation");
                        }
                    }
                }

                var amt = resultData.totalPayout;
                winAmtObj.GetComponent<Text>().text = AmtDisplayCalculation.SplitAmount(amt); 

            } else
            {
                // The top seat shows its amount only on a qualifying payout. The first such round
                // plays the start animation and later ones the continue animation.
                if (resultData.totalPayout > 0)
                {
                    if (!win[2] || resultData.bankerWinLose != resultData.totalPayout)
                    {
                        if (!win[2] || resultData.playerWinLose != resultData.totalPayout)
                        {
                            if (!isPreviousTop)
                            {
                                isPreviousTop = true;
                                winObj.GetComponent<Animator>().Play("TopWinAnimation");
                            } else
                            {
                                winObj.GetComponent<Animator>().Play("TopWinAnimationContinue");
                            }
                            var amt = resultData.totalPayout;
                            winAmtObj.GetComponent<Text>().text = AmtDisplayCalculation.SplitAmount(amt);
                        }
                    }
                }
            }

            /////////WIN STREAK 


            if (resultData.totalPayout > 0)
            {
                // Records whether this round added to the streak, so a streak above 3 restarts its
                // continue animation only on a new win.
                bool isGetWin = false;
                if (!win[2] || resultData.bankerWinLose != resultData.totalPayout)
                {
                    if (!win[2] || resultData.playerWinLose != resultData.totalPayout)
                    {
                        winStreakAmount = winStreakAmount + 1;
                        isGetWin = true;
                    }
                }
                // Example: a streak of 2 plus a qualifying win reaches 3, sets the label to X3 and
                // plays the start animation. A positive payout that does not qualify leaves the
                // count unchanged.
                if (winStreakAmount >= 3)
                {
                    winStreakBaseObj.GetComponent<Animator>().Play("NormalWinStreak");

                    if (winStreakAmount == 3)
                    {
                        winStreakAmtObj.GetComponent<Text>().text = "X" + winStreakAmount;
                        GetComponent<Animator>().Play("StartWinStreak");
                    } else if (isGetWin)
                    {
                        GetComponent<Animator>().Play("ContinueWinStreak",-1,0);
                    }
                }
                else
                {
                    winStreakBaseObj.GetComponent<Animator>().Play("NullWinStreak");
                    GetComponent<Animator>().Play("NullWinStreak");
                }
            }
            else if (resultData.totalPayout != resultData.totalWinLose)
            {
                winStreakAmount = 0;
                GetComponent<Animator>().Play("NullWinStreak");
                winStreakBaseObj.GetComponent<Animator>().Play("NullWinStreak");
                return;
            }

            // The steps below run only for a positive payout, and not when win[2] is set with a
            // nonpositive tieWinLose. They hide the name, balance and bet markers.
            if (win[2] && resultData.tieWinLose <= 0)
            {
                return;
            }
            if (resultData.totalPayout == 0)
            {
                return;
            }
            playerNameObj.SetActive(false);
            playerBalanceObj.SetActive(false);
            bankerBetObj.SetActive(false);
            playerBetObj.SetActive(false);
            tieBetObj.SetActive(false);
            betObj.SetActive(false);
        }
        public void ChangeWinStreak()
        {
            // Refreshes the label from the current count; ActiveSeat and ShowWin set the label
            // only when the count is exactly 3.
            winStreakAmtObj.GetComponent<Text>().text = "X" + winStreakAmount;

        }

        public Texture ReturnAvatar()
        {
            return avatarObj.texture;
        }

        public void JumpBetting()
        {
            if (jumping)
            {
                return;
            }

            jumping = true;
            // Moves the seat content to y 10 over 0.05 seconds and back once, then clears the
            // guard.
            LeanTween.moveY(activeObj.GetComponent<RectTransform>(), 10,0.05f).setLoopPingPong(1).setOnComplete(() =>
            {
                jumping = false;
            });
        }

        public bool CheckWinStreak()
        {
            return (winStreakAmount >= 3);
        }

        public void ShowHighWin()
        {
            // Set even when winObj is inactive, so the next ShowWin treats this seat as the
            // previous top.
            isPreviousTop = true;
            if (winObj.activeInHierarchy) {
                winObj.GetComponent<Animator>().Play("TopWinAnimationInstant",-1,0f);
            }
          
        }

        public void HideHighWin()
        {
            // Does not clear isPreviousTop.
            if (winObj.activeInHierarchy)
            {
                winObj.GetComponent<Animator>().Play("NullWinAnimation");
            }
          
        }
    }
}
