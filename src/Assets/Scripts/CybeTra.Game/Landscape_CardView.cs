/*
 * Drives the card table of a baccarat round, from dealing through totals, pair and third-card
 * checks to settling the bets. InsertCards stores the hands and result codes and sets which
 * third-card branch applies, then starts the shuffle animation. Its public step methods each play
 * a sound, pause the animator while a total is voiced, or start a coroutine. The steps chain
 * forward: CheckPair leads to CheckExtraPlayerCards, PlayerExtraCheck to ShowWinner or
 * CheckExtraBankerCards, and BankerExtraCheck to ShowWinner. ShowWinner turns the result codes
 * into dealer reactions, win animations, chip moves and the win/lose flags handed to the main
 * view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CybeTra.Sound;

namespace CybeTra.Game
{
    public class Landscape_CardView : MonoBehaviour
    {

        /// <summary>
        /// Records which deal layout was played. Index 0 is two cards each, 1 is a player third
        /// card, 2 is a banker third card and 3 is both. InsertCards leaves exactly one set, and
        /// ResetCards and Reset read it to pick the clear animation.
        /// </summary>
        private bool[] cardActive = new bool[4];

        [Header("Info Content")]
        [SerializeField] private GameObject cardCountObj;

        [Header("Card Content")]
        [SerializeField] private Animator cardAnimator;
        [SerializeField] private GameObject[] playerCards;
        [SerializeField] private GameObject[] bankerCards;
        [SerializeField] private GameObject playerAmtObj;
        [SerializeField] private GameObject bankerAmtObj;
        [SerializeField] private GameObject playerNaturalObj;
        [SerializeField] private GameObject bankerNaturalObj;
        [SerializeField] private GameObject bankerWinObj;
        [SerializeField] private GameObject playerWinObj;
        [SerializeField] private GameObject tieWinObj;
        [SerializeField] private SpriteController spriteController;

        [SerializeField] private Landscape_ChipsView chipView;
        [SerializeField] private Landscape_BetView betView;
        [SerializeField] private Landscape_GameMainView mainView;
        [SerializeField] private Landscape_DealerView dealerView;

        /// <summary>
        /// These two arrays run in parallel: the rank prefix at cardDic[j] is worth numberDic[j]
        /// points, so "T", "J", "Q" and "K" all count 10.
        /// </summary>
        private string[] cardDic = { "A", "2", "3", "4", "5", "6", "7", "8", "9", "T", "J", "Q", "K" };
        private int[] numberDic = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 10, 10, 10 };

        /// <summary>
        /// These hold the lists passed to InsertCards as they were given, and every later step of
        /// the round reads them.
        /// </summary>
        private List<string> playerList;
        private List<string> bankerList;
        private List<int> resultList;

        [SerializeField] private Baccarat_SfxController sfxController;

        /// <summary>
        /// At most one of these three flags is true after InsertCards, and extraBoth excludes the
        /// other two.
        /// </summary>
        private bool extraPlayer;
        private bool extraBanker;
        private bool extraBoth;

        /// <summary>
        /// The denominator is fixed, so a count of 300 shows as "300/416".
        /// </summary>
        public void InitCardCount(int remainingCard)
        {
            cardCountObj.GetComponent<Text>().text = remainingCard + "/" + (416).ToString();
        }

        /// <summary>
        /// Each card list needs no more entries than the matching playerCards or bankerCards array,
        /// or the sprite loop indexes past the array. Cards beyond a hand's count keep their
        /// earlier sprites.
        /// </summary>
        public void InsertCards(List<string> playerCardsValue,List<string> bankerCardsValue, List<int> resultType)
        {
            dealerView.ShowSurprise();
            // The layout state is cleared first so a previous round's third-card branch cannot
            // carry over into this one.
            cardActive = new bool[4] { false, false, false, false };
            extraPlayer = false;
            extraBanker = false;
            extraBoth = false;

            playerList = playerCardsValue;
            bankerList = bankerCardsValue;
            resultList = resultType;

            for(int i = 0; i < playerCardsValue.Count; i++)
            {
                playerCards[i].GetComponent<Image>().sprite = spriteController.CheckCardSprite(playerCardsValue[i]);
            }

            for (int i = 0; i < bankerCardsValue.Count; i++)
            {
                bankerCards[i].GetComponent<Image>().sprite = spriteController.CheckCardSprite(bankerCardsValue[i]);
            }

            // Index 0 is set by default and cleared again when a third-card case applies. For 3
            // player cards and 2 banker cards, only cardActive[1] and extraPlayer stay true.
            cardActive[0] = true;
            if (playerCardsValue.Count == 3 && bankerCardsValue.Count == 3)
            {
                extraBoth = true;
                cardActive[3] = true;
                cardActive[0] = false;
            }
            else if (playerCardsValue.Count == 3)
            {
                extraPlayer = true;
                cardActive[1] = true;
                cardActive[0] = false;
            }
            else if (bankerCardsValue.Count == 3)
            {
                extraBanker = true;
                cardActive[2] = true;
                cardActive[0] = false;
            }

            cardAnimator.Play("ShuffleCardAnimation");
            sfxController.PlayDistCard();
        }

        public void CardFlip(){
          sfxController.PlayCardFlip();
        }

        public void SlidePlayer(){
          sfxController.PlayCardSlideLeft();
        }

        public void SlideBanker(){
          sfxController.PlayCardSlideRight();
        }

        public void ExtraCard()
        {
            sfxController.PlayThirdCard();
        }

        public void ExtraCardSlide()
        {
          sfxController.PlayThirdCardSlide();
        }

        public void PlayerCheck()
        {
          // Speed 0 freezes the deal animation. The tween is used only as a timer whose length is
          // the duration returned by PlayerHas, and its completion sets speed back to 1.
          cardAnimator.speed = 0.0f;
          int playerValue = CheckValue(playerList, 2);
          playerAmtObj.SetActive(true);
          playerAmtObj.transform.Find("AmtText").GetComponent<Text>().text = playerValue.ToString();
          // On a two-card natural of 8 or 9, the sound call gets the total plus 2 (10 or 11). This
          // keeps a natural apart from the 0–9 totals passed in the else branch.
          if (playerValue == 8 || playerValue == 9)
          {
              playerNaturalObj.SetActive(true);
              float delayValue = sfxController.PlayerHas(playerValue + 2, true);
              LeanTween.value(this.gameObject, 0.0f, 1.0f, delayValue).setOnComplete(() => {
                  cardAnimator.speed = 1.0f;
              });
          }
          else
          {
              playerNaturalObj.SetActive(false);
              float delayValue = sfxController.PlayerHas(playerValue, true);
              LeanTween.value(this.gameObject, 0.0f, 1.0f, delayValue).setOnComplete(() => {

                  cardAnimator.speed = 1.0f;
              });
          }
          
        }

        public void PlayerExtraCard()
        {
            sfxController.CardForPlayer();
          ExtraCard();
        }

        /// <summary>
        /// Recounts the player with all three cards. If the banker does not draw, the result
        /// follows after 2.5 seconds. Otherwise the banker's third-card step follows after 3
        /// seconds. Unlike PlayerCheck, this does not pause the animator.
        /// </summary>
        public void PlayerExtraCheck()
        {
            int playerValue = CheckValue(playerList, 3);
            playerAmtObj.SetActive(true);
            playerAmtObj.transform.Find("AmtText").GetComponent<Text>().text = playerValue.ToString();
            sfxController.PlayerHas(playerValue, true);
            if (!extraBanker && !extraBoth){
              StartCoroutine(ShowWinner(2.5f));
            }else{
              StartCoroutine(CheckExtraBankerCards(3f));
            }
        }

        public void BankerCheck()
        {
            // This is the same pause-and-resume pattern as PlayerCheck, here driven by the
            // duration returned by BankerHas.
            cardAnimator.speed = 0.0f;
            int bankerValue = CheckValue(bankerList, 2);
            bankerAmtObj.SetActive(true);
            bankerAmtObj.transform.Find("AmtText").GetComponent<Text>().text = bankerValue.ToString();
            if (bankerValue == 8 || bankerValue == 9)
            {
                bankerNaturalObj.SetActive(true);
                float delayValue = sfxController.BankerHas(bankerValue + 2, true);
                LeanTween.value(this.gameObject, 0.0f, 1.0f, delayValue).setOnComplete(() => {
                    cardAnimator.speed = 1.0f;
               });
            }
            else
            {
                bankerNaturalObj.SetActive(false);
                float delayValue = sfxController.BankerHas(bankerValue, true);
                LeanTween.value(this.gameObject, 0.0f, 1.0f, delayValue).setOnComplete(() => {
                    cardAnimator.speed = 1.0f;
                });
            }
               
        }

        public void BankerExtraCard()
        {
            sfxController.CardForBanker();
            ExtraCard();
        }

        /// <summary>
        /// The banker's third card always comes last in the sequence, so this step goes straight to
        /// the result after 2.5 seconds.
        /// </summary>
        public void BankerExtraCheck()
        {
            int bankerValue = CheckValue(bankerList, 3);
            bankerAmtObj.SetActive(true);
            bankerAmtObj.transform.Find("AmtText").GetComponent<Text>().text = bankerValue.ToString();
            sfxController.BankerHas(bankerValue, true);
            StartCoroutine(ShowWinner(2.5f));
        }

        /// <summary>
        /// A pair means the first characters of a hand's first two cards are equal, for example two
        /// card strings that both start with "7". It needs at least two cards in each list.
        /// </summary>
        public void CheckPair()
        {
            bool playerPair = false;
            bool bankerPair = false;
            if (playerList[0][0] == playerList[1][0])
            {
                playerPair = true;
            }
            if (bankerList[0][0] == bankerList[1][0]){
              bankerPair = true;
            }

            sfxController.Pair(playerPair, bankerPair);

            // The wait before the third-card check grows with the number of pairs: 4 seconds for
            // two, 2 for one and 0 for none. This leaves time for the pair sound started just
            // before.
            if(playerPair && bankerPair){
              StartCoroutine(CheckExtraPlayerCards(4f));
            }else if(playerPair || bankerPair){
              StartCoroutine(CheckExtraPlayerCards(2f));
            }else{
              StartCoroutine(CheckExtraPlayerCards(0f));
            }

        }

        /// <summary>
        /// Picks the next animation after the pair check. If the player draws, with or without the
        /// banker, the player third-card animation plays. If only the banker draws, the banker-only
        /// animation plays. If neither draws, the result follows after 0.5 seconds.
        /// </summary>
        public IEnumerator CheckExtraPlayerCards(float timer){
          yield return new WaitForSeconds(timer);
          if ( extraPlayer || extraBoth)
          {
              cardAnimator.Play("PlayerExtraCardAnimation");
          }
          else if (extraBanker)
          {
              cardAnimator.Play("BankerWithoutPlayerExtraCardAnimation");
          }
          else
          {
              StartCoroutine(ShowWinner(0.5f));
          }
        }

        /// <summary>
        /// This runs after the player's third-card total. Both drawing leads to the combined banker
        /// animation, and otherwise the result follows after the delay.
        /// </summary>
        public IEnumerator CheckExtraBankerCards(float timer){
          yield return new WaitForSeconds(timer);
          if (extraBoth)
          {
              cardAnimator.Play("BankerWithPlayerExtraCardAnimation");
          }
          else if (extraBanker)
          {
              cardAnimator.Play(" BankerWithoutPlayerExtraCardAnimation");
          }
          else
          {
              StartCoroutine(ShowWinner(2.5f));
          }
        }

        public void HideCheck()
        {
            playerAmtObj.SetActive(false);
            playerNaturalObj.SetActive(false);
            bankerAmtObj.SetActive(false);
            bankerNaturalObj.SetActive(false);
        }

        /// <summary>
        /// Result codes 0–4 set the matching gameWinLose index. 0, 1 and 2 are banker, player and
        /// tie, and they also trigger dealer and win animations. 3 and 4 only drive the PP and BP
        /// chip outcomes. A repeated code sets the same flag again and replays that code's
        /// animations.
        /// </summary>
        public IEnumerator ShowWinner(float timer)
        {
            yield return new WaitForSeconds(timer);
            bool[] gameWinLose = new bool[5] { false,false,false,false,false };
            for (int generationWin= 0; generationWin < resultList.Count; generationWin++)
            {
                if (resultList[generationWin] == 0)
                {
                    // When both sides drew three, extraBanker is false, so a banker win in that
                    // case uses ShowBankerWin rather than the three-card reaction.
                    if (extraBanker)
                    {
                        dealerView.ShowThreeCardsBankerWin();
                    }
                    else
                    {
                        dealerView.ShowBankerWin();
                    }
                    // Any language value other than "En" uses the Cn variant of the win animation.
                    if (WelleNia.Localization.Localization.language == "En")
                        bankerWinObj.GetComponent<Animator>().Play("BankerWinAnimation");
                    else
                        bankerWinObj.GetComponent<Animator>().Play("BankerWinAnimationCn");
                    gameWinLose[0] = true;
                }
                if (resultList[generationWin] == 1)
                {
                    if (extraPlayer) {
                        dealerView.ShowThreeCardsPlayerWin();
                    }
                    else
                    {
                        dealerView.ShowPlayerWin();
                    }
                    if(WelleNia.Localization.Localization.language == "En")
                        playerWinObj.GetComponent<Animator>().Play("PlayerWinAnimation");
                    else
                        playerWinObj.GetComponent<Animator>().Play("PlayerWinAnimationCn");
                    gameWinLose[1] = true;
                }
                if (resultList[generationWin]==2)
                {
                    dealerView.ShowTieWin();
                    if (WelleNia.Localization.Localization.language == "En")
                        tieWinObj.GetComponent<Animator>().Play("TieWinAnimation");
                    else
                        tieWinObj.GetComponent<Animator>().Play("TieWinAnimationCn");
                    gameWinLose[2] = true;
                }
                if (resultList[generationWin] == 3)
                {
                    gameWinLose[3] = true;
                }
                if (resultList[generationWin] ==4)
                {
                    gameWinLose[4] = true;
                }
            }

            // Banker and player bets each settle one of three ways: a win if their own flag is
            // set, returned chips on a tie, and lost chips otherwise. For resultList {2}, both
            // main bets are returned, the tie bet wins, and PP and BP lose.
            if (gameWinLose[0])
            {
                StartCoroutine(chipView.BankerWinChip());
                sfxController.BankerWin();
            }
            else if (!gameWinLose[2])
            {
                StartCoroutine(chipView.BankerLoseChip());
            }
            else
            {
                StartCoroutine(chipView.BankerReturnChip());
            }

            if (gameWinLose[1])
            {
                StartCoroutine(chipView.PlayerWinChip());
                sfxController.PlayerWin();
            }
            else if (!gameWinLose[2])
            {
                StartCoroutine(chipView.PlayerLoseChip());
            }
            else
            {
                StartCoroutine(chipView.PlayerReturnChip());
            }

            if (gameWinLose[2])
            {
                StartCoroutine(chipView.TieWinChip());
                sfxController.Tie();
            }
            else
            {
                StartCoroutine(chipView.TieLoseChip());
            }

            if (gameWinLose[3])
            {
                StartCoroutine(chipView.PPWinChip());
            }
            else
            {
                StartCoroutine(chipView.PPLoseChip());
            }

            if (gameWinLose[4])
            {
                StartCoroutine(chipView.BPWinChip());
            }
            else
            {
                StartCoroutine(chipView.BPLoseChip());
            }
           

            // The full five-flag array goes to the main view once all chip coroutines have been
            // started.
            mainView.ShowWinLose(gameWinLose);
        }

        public void InstantResetCards()
        {
            HideCheck();
        }

        /// <summary>
        /// The index checks run from 3 down to 0, so the layout that was actually dealt picks its
        /// matching clear animation. If no round was dealt since the array was created, all flags
        /// are false and the idle animation plays. The win overlays are then set to their Null
        /// states and the totals are hidden.
        /// </summary>
        public void ResetCards()
        {
            sfxController.PlayCardClear();
            if (cardActive[3])
            {
                cardAnimator.Play("ResetCardWBothAnimation");
            }
            else if (cardActive[2])
            {
                cardAnimator.Play("ResetCardWBAnimation");
            }
            else if (cardActive[1])
            {
                cardAnimator.Play("ResetCardWPAnimation");
            }
            else if (cardActive[0])
            {
                cardAnimator.Play("ResetCardAnimation");
            }
            else
            {
                cardAnimator.Play("IdleCardAnimation");
            }
            bankerWinObj.GetComponent<Animator>().Play("NullBankerWinAnimation");
            playerWinObj.GetComponent<Animator>().Play("NullPlayerWinAnimation");
            tieWinObj.GetComponent<Animator>().Play("NullTieWinAnimation");
            HideCheck();
        }

        /// <summary>
        /// Reset does the same as ResetCards except that it plays no card-clear sound.
        /// </summary>
        public void Reset()
        {
            if (cardActive[3])
            {
                cardAnimator.Play("ResetCardWBothAnimation");
            }
            else if (cardActive[2])
            {
                cardAnimator.Play("ResetCardWBAnimation");
            }
            else if (cardActive[1])
            {
                cardAnimator.Play("ResetCardWPAnimation");
            }
            else if (cardActive[0])
            {
                cardAnimator.Play("ResetCardAnimation");
            }
            else {
                cardAnimator.Play("IdleCardAnimation");
            }
            bankerWinObj.GetComponent<Animator>().Play("NullBankerWinAnimation");
            playerWinObj.GetComponent<Animator>().Play("NullPlayerWinAnimation");
            tieWinObj.GetComponent<Animator>().Play("NullTieWinAnimation");
            HideCheck();
        }

        /// <summary>
        /// Adds up the first count cards of the list. Each card gets the points of every rank
        /// prefix it starts with, and the sum is reduced mod 10. For example, cards starting "9"
        /// and "7" give 9 + 7 = 16, which scores 6. The list must hold at least count cards.
        /// </summary>
        private int CheckValue(List<string> cardValue,int count)
        {
            int cardScore = 0;
            for(int i = 0; i < count; i++)
            {
                for (int j = 0; j < cardDic.Length; j++)
                {
                    if (cardValue[i].StartsWith(cardDic[j]))
                    {
                        cardScore += numberDic[j];
                    }
                }
            }
            cardScore %= 10;
            return cardScore;
        }
    }

}
