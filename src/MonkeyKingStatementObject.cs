/*
 * Fills one bet-history row from a GameData.BetHistoryData record. It copies the text fields
 * straight across and turns the numeric and string codes into sprite lookups. The row background
 * is tinted only when the caller passes alternateRow as true.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.Arcade.MonkeyKing
{
    public class MonkeyKingStatementObject : MonoBehaviour
    {
        [Header("Object")]
        public Image characterColorBg;
        public Image characterIcon;
        public Image bonusType;
        public Image sideBet;
        public Image rowBgImg;

        [Header("TextData")]
        public Text txtBetId;
        public Text txtDateTime;
        public Text txtTotalBet;
        public Text txtTotalWin;
        public Text txtMultiplier;

        public Color alternateRowColor;

        public Sprite[] betColorSprite;
        public Sprite[] betCharacterSprite;
        public Sprite[] betTypeSideBetSprite;
        public Sprite[] betBonusTypeSprite;

        public void SetStatementData(GameData.BetHistoryData betHistoryStatementData, bool alternateRow = true)
        {
            txtBetId.text = betHistoryStatementData.BetID;
            txtDateTime.text = betHistoryStatementData.BetDateTime;
            txtTotalBet.text = betHistoryStatementData.TotalBet.ToString();
            txtTotalWin.text = betHistoryStatementData.TotalWin.ToString();
            txtMultiplier.text = betHistoryStatementData.IconPayout.ToString();

            // Icon packs two 1-based codes: the tens digit picks the character and the units digit
            // picks the colour. For example, Icon 23 gives character sprite 1 and colour sprite 2.
            characterIcon.sprite = betCharacterSprite[(betHistoryStatementData.Icon / 10) - 1];
            characterColorBg.sprite = betColorSprite[(betHistoryStatementData.Icon % 10) - 1];

            // A BonusType of 0 hides the bonus image. Values from 1 up are 1-based indexes into
            // betBonusTypeSprite.
            bonusType.gameObject.SetActive(betHistoryStatementData.BonusType == 0 ? false : true);
            if (betHistoryStatementData.BonusType != 0)
            {
                bonusType.sprite = betBonusTypeSprite[betHistoryStatementData.BonusType - 1];
            }

            string tempSideBet = betHistoryStatementData.SideBet;

            // Only the first letter is checked: B, T and P map to sprites 0, 1 and 2. Any other
            // string leaves the previous sprite in place.
            if (tempSideBet.StartsWith("B")) { sideBet.sprite = betTypeSideBetSprite[0]; }
            else if (tempSideBet.StartsWith("T")) { sideBet.sprite = betTypeSideBetSprite[1]; }
            else if (tempSideBet.StartsWith("P")) { sideBet.sprite = betTypeSideBetSprite[2]; }

            // When alternateRow is false, the background colour is not set here, so it keeps its
            // current value.
            if (alternateRow)
            {
                rowBgImg.color = alternateRowColor;
            }
        }
    }
}
