/*
 * Shows a compact seat with an avatar and a win marker. ActiveSeat resets the seat and shows the
 * default avatar until LoadImage finishes; a failed download keeps the default. ShowWin turns the
 * marker on or off from the round's per-bet win/lose values.
 */
namespace CybeTra.Game
{
    using System.Collections;
    using UnityEngine;
    using UnityEngine.UI;

    public class Landscape_SubSeatView : MonoBehaviour
    {

        [SerializeField]
        private GameObject defaultAvatarObj;
        [SerializeField]
        private GameObject avatarObj;
        [SerializeField]
        private GameObject flagObj;
        [SerializeField]
        private GameObject winObj;
    

        int playerId;
        private int bankerValue;
        private int playerValue;
        private int tieValue;

        private int[] totalBetList = new int[5];

        public void ActiveSeat(int playerId, string playerName, double playerCredit,string avatarLink) { 
            gameObject.SetActive(true);
            // Clears the previous occupant's bet values and win marker before the new player is
            // stored.
            ResetBetStatus();
            HideWin();
            this.playerId = playerId;
            defaultAvatarObj.SetActive(true);
            avatarObj.SetActive(false);

            // Only an empty string skips loading.
            if (avatarLink != "")
            {
                StartCoroutine(LoadImage(avatarLink));
            }
        }

        IEnumerator LoadImage(string url)
        {
            WWW www = new WWW(url);
            yield return www;

            // A null error means the download succeeded, so the loaded texture replaces the
            // default avatar.
            if (www.error == null)
            {
                defaultAvatarObj.SetActive(false);
                avatarObj.SetActive(true);
                avatarObj.GetComponentInChildren<RawImage>().texture = www.texture;
            } else
            {
                defaultAvatarObj.SetActive(true);
                avatarObj.SetActive(false);
            }
           
        }

        public void DeactiveSeat() {
            gameObject.SetActive(false);
            // A fresh five-entry array replaces the stored totals.
            totalBetList = new int[5];
            playerId = 0;
        }
        public void UpdateTotalBet(int[] totalBetList) { 
            // Stores the caller's array itself, so later changes the caller makes to it show here.
            this.totalBetList = totalBetList;
        }

        public void UpdateBalance(double credit) { 
          
        }

        public void UpdateBankerBet(int value)
        {
            bankerValue = value;

        }

        public void UpdatePlayerBet(int value)
        {
            playerValue = value;
        }

        public void UpdateTieBet(int value)
        {
            tieValue = value;
        }
        public void ResetBetStatus()
        {
            bankerValue = 0;
            playerValue = 0;
            tieValue = 0;
        }

        public void HideWin()
        {
            winObj.SetActive(false);
        }
        public void ShowWin(Baccarat_GamePlayerResultData resultData, bool[] win)
        {

            // If no bet has a positive win/lose value, the marker is hidden. Example: banker 0,
            // player -50, tie 0 and both pairs 0 hides it.
            if (resultData.bankerWinLose <= 0 && resultData.playerWinLose <= 0 && resultData.tieWinLose <= 0 && resultData.playerPairWinLose <= 0 && resultData.bankerPairWinLose <= 0)
            {
                winObj.SetActive(false);
                return;
            }
          

            // When win[2] is set and tieWinLose is not positive, the marker is left as it was.
            if (win[2] && resultData.tieWinLose <= 0)
            {
                return;
            }
            winObj.SetActive(true);
        }

        public Texture ReturnAvatar()
        {
            // Returns null while the default avatar is shown, since only a successful load
            // activates avatarObj.
            if (avatarObj.activeInHierarchy) {
                return avatarObj.GetComponentInChildren<RawImage>().texture;
            }
            return null;
        }
     
    }
}
