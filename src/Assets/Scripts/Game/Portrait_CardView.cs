/*
 * Drives the card-reveal sequence of a baccarat round in the portrait layout. InsertCards stores
 * the dealt hands and the result codes, sets the card sprites, records which third cards exist and
 * starts the deal animation. The public check methods, which are not called from within this
 * class, then show hand totals, pause the animator while the total's sound plays, and pick the
 * next animation or the winner reveal from the flags InsertCards set. ShowWinner turns the stored
 * result codes into win, lose or return chip effects and glows, and ResetCards or
 * InstantResetCards clear the table for the next round.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using CybeTra.Sound;

namespace CybeTra.Game{
    public class Portrait_CardView : MonoBehaviour{
        [Header("Info Content")]
        [SerializeField] GameObject cardCountObj;
        
        [Header("Card Content")]
        [SerializeField] Animator cardAnimator;
        [SerializeField] GameObject[] playerCards;
        [SerializeField] GameObject[] bankerCards;
        [SerializeField] GameObject playerAmtNormalObj, bankerAmtNormalObj;
        [SerializeField] GameObject playerAmtNaturalObj, bankerAmtNaturalObj;

        [SerializeField] GameObject bankerWinObj, playerWinObj, tieWinObj;

        [SerializeField] Portrait_ResultPlayerAvatar playerTop, bankerTop;
        [SerializeField] SpriteController spriteController;
        

        [SerializeField] Portrait_ChipsView chipView;
        [SerializeField] Portrait_BetView betView;
        [SerializeField] Portrait_GameMainView mainView;



        // data
        bool[] cardActive = new bool[4];
        /// <summary>
        /// Parallel tables: the rank prefix at each index of cardDic scores the value at the same
        /// index of numberDic, so "T", "J", "Q" and "K" all count 10 and "A" counts 1.
        /// </summary>
        string[] cardDic = { "A", "2", "3", "4", "5", "6", "7", "8", "9", "T", "J", "Q", "K"};
        int[] numberDic = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 10, 10, 10};
        List<string> playerList, bankerList;
        List<int> resultList;

        Baccarat_SfxController sfxController;
        
        /// <summary>
        /// Exactly one of the three extra flags is set per round, or none when both hands have two
        /// cards; InsertCards clears them first so a previous round's third card cannot leak into
        /// this one.
        /// </summary>
        bool extraPlayer = false;
        bool extraBanker = false;
        bool extraBoth = false;
        
        void Awake() {
            sfxController = FindObjectOfType<Baccarat_SfxController>();
        }
        /// <summary>
        /// Shows the remaining count against a fixed total of 8 * 52 = 416, for example "300 /
        /// 416".
        /// </summary>
        public void InitCardCount(int remainingCard) {
            cardCountObj.GetComponent<Text>().text = remainingCard + " / " + 8 * 52;
        }

        /// <summary>
        /// The card lists must have no more entries than the playerCards and bankerCards slots, or
        /// the sprite loops index past the arrays. Only received cards get a new sprite, so an
        /// unused third slot keeps whatever it last showed.
        /// </summary>
        public void InsertCards(List<string> playerCardsValue, List<string> bankerCardsValue, List<int> resultType, bool bankerAvatar, bool playerAvatar, Texture bankerAvatarTex, Texture playerAvatarTex) {
            // A fresh array ensures only one cardActive entry ends up true: index 0 for a two-card
            // deal, 1 for a player third card, 2 for a banker third card, 3 for both. ResetCards
            // reads these to choose the matching reset animation.
            cardActive = new bool[4];
            
            extraPlayer = false;
            extraBanker = false;
            extraBoth = false;
            
            playerList = playerCardsValue;
            bankerList = bankerCardsValue;
            resultList = resultType;
            
            for(int i = 0 ; i < playerCardsValue.Count ; i++) {
                playerCards[i].GetComponent<Image>().sprite = spriteController.CheckCardSprite(playerCardsValue[i]);
            }

            for(int i = 0 ; i < bankerCardsValue.Count ; i++) {
                bankerCards[i].GetComponent<Image>().sprite = spriteController.CheckCardSprite(bankerCardsValue[i]);
            }
            
            // Starts as the two-card case and is switched off below whenever a third card is
            // found.
            cardActive[0] = true;
            
            if (playerCardsValue.Count == 3 && bankerCardsValue.Count == 3) {
                // both player and banker have 3 cards
                extraBoth = true;
                cardActive[3] = true;
                cardActive[0] = false;
            } else if (playerCardsValue.Count == 3) {
                // player has 3 cards
                extraPlayer = true;
                cardActive[1] = true;
                cardActive[0] = false;
            } else if (bankerCardsValue.Count == 3) {
                // banker has 3 cards
                extraBanker = true;
                cardActive[2] = true;
                cardActive[0] = false;
            }

            bankerTop.InsertPlayerInfo(bankerAvatar, bankerAvatarTex);
            playerTop.InsertPlayerInfo(playerAvatar, playerAvatarTex);
            
            cardAnimator.Play("ShuffleCardAnimation");
        }

        /// <summary>
        /// Totals only the first two player cards. The animator is frozen and a tween of length
        /// sfxDelay restores speed 1 when it completes, so the next animation step waits for the
        /// announcement.
        /// </summary>
        public void PlayerCheck() {
            cardAnimator.speed = 0; // pause the card animation until the sound effect finishes
            
            int result = CheckValue(playerList, 2);
            // A two-card total of 8 or 9 uses the natural display and passes result + 2 to the
            // sound call, so a natural 8 passes 10 and a natural 9 passes 11, values an ordinary
            // total of 0 to 9 never reaches.
            if(result == 8 || result == 9) {
                playerAmtNormalObj.SetActive(false);
                playerAmtNaturalObj.SetActive(true);
                playerAmtNaturalObj.transform.Find("AmtText").GetComponent<Text>().text = result.ToString();
                float sfxDelay = sfxController.PlayerHas(result+2, false);
                LeanTween.value(gameObject, 0, 1, sfxDelay).setOnComplete(() => {
                    cardAnimator.speed = 1; // unpause card animation
                });
            } else {
                playerAmtNaturalObj.SetActive(false);
                playerAmtNormalObj.SetActive(true);
                playerAmtNormalObj.transform.Find("AmtText").GetComponent<Text>().text = result.ToString();
                float sfxDelay = sfxController.PlayerHas(result, false);
                LeanTween.value(gameObject, 0, 1, sfxDelay).setOnComplete(() => {
                    cardAnimator.speed = 1; // unpause card animation
                });
            }
            
        }

        /// <summary>
        /// Totals all three player cards and always uses the normal display, since a natural only
        /// applies to two cards. If the banker also drew a third card, its reveal is started after
        /// 3 seconds instead of the winner.
        /// </summary>
        public void PlayerExtraCheck() {
            int result = CheckValue(playerList, 3);
            
            playerAmtNaturalObj.SetActive(false);
            playerAmtNormalObj.SetActive(true);
            playerAmtNormalObj.transform.Find("AmtText").GetComponent<Text>().text = result.ToString();
            
            if(!extraBanker && !extraBoth) {    // reveal result
                StartCoroutine(ShowWinner(2.5f));
            }
            else {   // reveal only banker extra card if it exists
                StartCoroutine(CheckExtraBankerCards(3f));
            }
        }

        /// <summary>
        /// Mirrors PlayerCheck for the banker hand, using the banker sound call with the same
        /// result + 2 offset for naturals.
        /// </summary>
        public void BankerCheck() {
            cardAnimator.speed = 0; // pause the card animation until the sound effect finishes
            
            int result = CheckValue(bankerList, 2);
            if(result == 8 || result == 9) {
                bankerAmtNormalObj.SetActive(false);
                bankerAmtNaturalObj.SetActive(true);
                bankerAmtNaturalObj.transform.Find("AmtText").GetComponent<Text>().text = result.ToString();
                float sfxDelay = sfxController.BankerHas(result+2, false);
                LeanTween.value(gameObject, 0, 1, sfxDelay).setOnComplete(() => {
                    cardAnimator.speed = 1; // unpause card animation
                });
            } else {
                bankerAmtNaturalObj.SetActive(false);
                bankerAmtNormalObj.SetActive(true);
                bankerAmtNormalObj.transform.Find("AmtText").GetComponent<Text>().text = result.ToString();
                float sfxDelay = sfxController.BankerHas(result, false);
                LeanTween.value(gameObject, 0, 1, sfxDelay).setOnComplete(() => {
                    cardAnimator.speed = 1; // unpause card animation
                });
            }
        }

        /// <summary>
        /// Banker's third card is the last card revealed in any round, so the winner always follows
        /// here.
        /// </summary>
        public void BankerExtraCheck() {
            int result = CheckValue(bankerList, 3);
            
            bankerAmtNaturalObj.SetActive(false);
            bankerAmtNormalObj.SetActive(true);
            bankerAmtNormalObj.transform.Find("AmtText").GetComponent<Text>().text = result.ToString();
            
            // reveal result and play chip effect after 2.5 seconds
            StartCoroutine(ShowWinner(2.5f));
        }

        /// <summary>
        /// A pair is found by comparing only the first character of the first two cards, so "K"
        /// with "K" is a pair whatever follows the rank. Each hand needs at least two entries or
        /// the index throws.
        /// </summary>
        public void CheckPair() {
            bool playerPair = false;
            bool bankerPair = false;
            
            if(playerList[0][0] == playerList[1][0]) {
                playerPair = true;
            }

            if(bankerList[0][0] == bankerList[1][0]) {
                bankerPair = true;
            }

            // wait longer when there are pairs before checking the extra player card
            if(playerPair && bankerPair) {
                StartCoroutine(CheckExtraPlayerCards(4));
            }
            else if(playerPair || bankerPair) {
                StartCoroutine(CheckExtraPlayerCards(2));
            }
            else {
                StartCoroutine(CheckExtraPlayerCards(0));
            }
        }

        /// <summary>
        /// Chooses the next step after the two-card reveal: the player third-card animation when
        /// the player drew, the banker-only third-card animation when only the banker drew,
        /// otherwise the winner after half a second.
        /// </summary>
        public IEnumerator CheckExtraPlayerCards(float timer) {
            yield return new WaitForSeconds(timer);

            if(extraPlayer || extraBoth) {
                cardAnimator.Play("PlayerExtraCardAnimation");
            }
            else if(extraBanker) {
                cardAnimator.Play("BankerWithoutPlayerExtraCardAnimation");
            }
            else { // reveal result
                StartCoroutine(ShowWinner(0.5f));
            }
        }

        /// <summary>
        /// Reached from PlayerExtraCheck when the banker also has or may have a third card;
        /// extraBoth plays the banker animation that follows a player third card.
        /// </summary>
        public IEnumerator CheckExtraBankerCards(float timer) {
            yield return new WaitForSeconds(timer);

            if(extraBoth) {
                cardAnimator.Play("BankerWithPlayerExtraCardAnimation");
            }
            else if(extraBanker) {
                cardAnimator.Play(" BankerWithoutPlayerExtraCardAnimation");
            }
            else { // reveal result
                StartCoroutine(ShowWinner(2.5f));
            }
        }

        public void HideCheck() {
            playerAmtNaturalObj.SetActive(false);
            playerAmtNormalObj.SetActive(false);
            bankerAmtNaturalObj.SetActive(false);
            bankerAmtNormalObj.SetActive(false);
        }

        /// <summary>
        /// Result codes are 0 banker, 1 player, 2 tie, 3 player pair, 4 banker pair. Codes outside
        /// 0 to 4 are ignored and repeats just set the same flag again.
        /// </summary>
        public IEnumerator ShowWinner(float timer) {
            yield return new WaitForSeconds(timer);

            bool[] result = new bool[5]; // 0 banker, 1 player, 2 tie, 3 player pair, 4 banker pair
            
            for(int i = 0 ; i < resultList.Count ; i++) {
                if(resultList[i] == 0) {
                    // announce banker
                    bankerWinObj.SetActive(true);
                    result[0] = true;
                }

                if(resultList[i] == 1) {
                    // announce player
                    playerWinObj.SetActive(true);
                    result[1] = true;
                }

                if(resultList[i] == 2) {
                    // announce tie
                    tieWinObj.SetActive(true);
                    result[2] = true;
                }

                if(resultList[i] == 3) {
                    result[3] = true;
                }

                if(resultList[i] == 4) {
                    result[4] = true;
                }
            }

            // Banker and player chips each win, return on a tie, or are lost otherwise. For result
            // codes [2, 3], banker and player return chips, tie wins, player pair wins and banker
            // pair loses. The tie check comes second, so a list holding both 0 and 2 still counts
            // banker as a win.
            if(result[0]) { // there is a banker result, play chip transfer effect
                StartCoroutine(chipView.BankerWinChip());
                betView.BankerGlow();
            } else if(!result[2]) {
                StartCoroutine(chipView.BankerLoseChip());
            } else {
                StartCoroutine(chipView.BankerReturnChip());
            }

            if(result[1]) {
                StartCoroutine(chipView.PlayerWinChip());
                betView.PlayerGlow();
            } else if(!result[2]) {
                StartCoroutine(chipView.PlayerLoseChip());
            } else {
                StartCoroutine(chipView.PlayerReturnChip());
            }

            if(result[2]) {
                StartCoroutine(chipView.TieWinChip());
                betView.TieGlow();
            } else {
                StartCoroutine(chipView.TieLoseChip());
            }

            if(result[3]) {
                StartCoroutine(chipView.PPWinChip());
                betView.PPGlow();
            } else {
                StartCoroutine(chipView.PPLoseChip());
            }

            if(result[4]) {
                StartCoroutine(chipView.BPWinChip());
                betView.BPGlow();
            } else {
                StartCoroutine(chipView.BPLoseChip());
            }
            
            // Runs only after every chip coroutine has been started, not after they finish.
            mainView.ShowWinLose();
        }

        /// <summary>
        /// Clears winner banners, totals and glows without playing a card animation or touching
        /// cardActive, unlike ResetCards.
        /// </summary>
        public void InstantResetCards() {
            bankerWinObj.SetActive(false);
            playerWinObj.SetActive(false);
            tieWinObj.SetActive(false);
            
            HideCheck();
            betView.ResetAllGlow();
        }

        /// <summary>
        /// Checks from index 3 down so the reset matches the largest deal; before any InsertCards
        /// all entries are false and the idle animation plays.
        /// </summary>
        public void ResetCards() {
            if(cardActive[3]) {
                cardAnimator.Play("ResetCardWBothAnimation");
            }
            else if(cardActive[2]) {
                cardAnimator.Play("ResetCardWBAnimation");
            }
            else if(cardActive[1]){
                cardAnimator.Play("ResetCardWPAnimation");
            }
            else if(cardActive[0]) {
                cardAnimator.Play("ResetCardAnimation");
            }
            else {
                cardAnimator.Play("IdleCardAnimation");
            }

            bankerWinObj.SetActive(false);
            playerWinObj.SetActive(false);
            tieWinObj.SetActive(false);

            HideCheck();
            betView.ResetAllGlow();
        }

        /// <summary>
        /// Adds the value of the first count cards by prefix match, then keeps the last digit. For
        /// example "K" and "7" give 10 + 7 = 17, and 17 % 10 = 7. A card whose string starts with
        /// no listed rank adds nothing, and count must not exceed the list length.
        /// </summary>
        int CheckValue(List<string> cardValue, int count) {
            int result = 0;
			for(int i = 0 ; i < count ; i++) {
				for(int a = 0 ; a < cardDic.Length ; a++) {
					if(cardValue[i].StartsWith(cardDic[a])) {
						result += numberDic[a];
					}
				}
			}
				
			result %= 10;
            return result;
        }
    }
}
