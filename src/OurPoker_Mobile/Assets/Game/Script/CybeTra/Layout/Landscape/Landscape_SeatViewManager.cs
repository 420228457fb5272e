/*
 * Routes seat updates from game data to the seat views by seat id. Awake maps ids 1 to 8 onto the
 * eight main views, and InsertMySeat maps one extra id onto the bottom view. An id can be in both
 * maps, so updates reach both views. ShowWinner and ShowHighWin store topSeatId, which ActiveSeat
 * later reads to mark the top winner.
 */
namespace CybeTra.Game
{
    using System.Collections.Generic;
    using UnityEngine;

    public class Landscape_SeatViewManager : MonoBehaviour
    {

        [Header("Main Seat Content")]
        [SerializeField]
        private Landscape_SeatView[] mainSeatView;

        [SerializeField]
        private Landscape_BottomSeatView bottomSeatView;
        private Dictionary<int,Landscape_SeatView> seat = new Dictionary<int, Landscape_SeatView>();
        private Dictionary<int, Landscape_BottomSeatView> bottomSeat = new Dictionary<int, Landscape_BottomSeatView>();
        private int topSeatId;

        private void Awake()
        {
            seat = new Dictionary<int, Landscape_SeatView>();
            // mainSeatView needs at least eight entries; seat id i + 1 maps to index i.
            for (int i = 0;i < 8;i++)
            {
                var tempSeatId = i + 1;
                seat.Add(tempSeatId, mainSeatView[i]);
            }
        }

        public void InsertMySeat(int seatId)
        {
            if (seatId != 0)
            {
                // The map is rebuilt on each call, so only the latest nonzero id points at the
                // bottom view; an id of 0 leaves the previous mapping.
                bottomSeat = new Dictionary<int, Landscape_BottomSeatView>();
                bottomSeat.Add(seatId, bottomSeatView);
            }
        }

        public void ActiveSeat(Baccarat_GamePlayerData playerData, int playerId)
        {

            // Refills the main map if it is empty before the seat is looked up.
            if (seat.Count == 0)
            {
                seat = new Dictionary<int, Landscape_SeatView>();
                for (int i = 0; i < 8; i++)
                {
                    var tempSeatId = i + 1;
                    seat.Add(tempSeatId, mainSeatView[i]);
                }
            }


            if (seat.ContainsKey(playerData._seatId))
            {
                // isMySelf compares against the local player id. The top flag uses topSeatId from
                // the last ShowWinner or ShowHighWin.
                seat[playerData._seatId].ActiveSeat(playerData._playerId, playerData._userName,playerData._credit, playerData._avatarLink,playerData._nickname,playerData._message, playerId == playerData._playerId,playerData._seatId == topSeatId,playerData._biggestWin,playerData._biggestWinStreak,playerData._biggestWinRate,playerData._winStreak,playerData._joinDate,playerData._currency,playerData._displayId);
            }
            if (bottomSeat.ContainsKey(playerData._seatId))
            {
                bottomSeat[playerData._seatId].ActiveSeat(playerData._playerId, playerData._userName,playerData._credit, playerData._avatarLink,playerData._nickname, playerData._message, playerId == playerData._playerId, playerData._biggestWin, playerData._biggestWinStreak, playerData._biggestWinRate, playerData._winStreak, playerData._seatId,playerData._joinDate,playerData._currency,playerData._displayId);
            }
                

            // Always applied after activation; Landscape_SeatView.UpdateBet reads five entries
            // from the bet list.
            UpdateBet(playerData._seatId, playerData._betList);
        }

        public void DeactiveSeat(int seatId)
        {
            if (seat.ContainsKey(seatId))
            {
                seat[seatId].DeactiveSeat();
            }

            if (bottomSeat.ContainsKey(seatId))
            {
                bottomSeat[seatId].DeactiveSeat();
            }
            
        }

        /// <summary>
        /// Clears only the main seats; the bottom view keeps its state.
        /// </summary>
        public void ResetSeat()
        {
            foreach(Landscape_SeatView view in mainSeatView)
            {
                view.DeactiveSeat();
            }
        }

        public void UpdateBalance(int seatId, double credit)
        {
            if (seat.ContainsKey(seatId))
                seat[seatId].UpdateBalance(credit);

            if (bottomSeat.ContainsKey(seatId))
                bottomSeat[seatId].UpdateBalance(credit);
        }

        public void UpdateBet(int seatId, int[] value)
        {

            if (seat.ContainsKey(seatId))
                seat[seatId].UpdateBet(value);

            if (bottomSeat.ContainsKey(seatId))
                bottomSeat[seatId].UpdateBet(value);
        }

        public void ResetBetStatus()
        {
            foreach(Landscape_SeatView view in mainSeatView)
            {
                view.ResetBetStatus();
            }
            bottomSeatView.ResetBetStatus();
        }

  

        /// <summary>
        /// Entries with seat id -1, and ids outside the main map, are skipped, so the bottom view
        /// gets no win display here.
        /// </summary>
        public void ShowWinner(List<Baccarat_GamePlayerResultData> playerResultData, Baccarat_ShowHandData showHandData, bool[] win,int topSeatId)
        {
            this.topSeatId = topSeatId;
            foreach(var result in playerResultData)
            {
                if (result.seatId != -1)
                {
                    if (seat.ContainsKey(result.seatId))
                    {
                        seat[result.seatId].ShowWin(result, showHandData.resultType, win,result.seatId == topSeatId);
                    }
                }
            }
        }

        public void ShowHighWin(int seatId)
        {
            topSeatId = seatId;

       
            foreach(Landscape_SeatView view in mainSeatView)
            {
                view.HideHighWin();
            }

            // All main highlights are cleared first. Ids 1 to 8 then highlight mainSeatView[seatId
            // - 1], while 9 and above only clear. Ids below 1 are not valid here.
            if (seatId < 9)
            {
                mainSeatView[seatId-1].ShowHighWin();
                
            }
        }

        public void HideHighWin()
        {
            foreach(Landscape_SeatView view in mainSeatView)
            {
                view.HideHighWin();
            }
            topSeatId = 0;
        }

        public Texture ReturnAvatar(List<int> seatId)
        {
           

            // Only the first id is used, and only main seats are looked up; an empty list or an
            // unmapped id gives null.
            if (seatId.Count == 0)
            {
                return null;
            } else
            {
                if (seat.ContainsKey(seatId[0]))
                {
                    return seat[seatId[0]].ReturnAvatar();
                }
            }
           
            return null;
        }

        public void JumpingBetting(int seatId)
        {
            if (seat.ContainsKey(seatId))
            {
                seat[seatId].JumpBetting();
            }
        }

        public bool CheckWinStreak(int seatId)
        {
            // Main seats are checked before the bottom seat; an unknown id reports no streak.
            if (seat.ContainsKey(seatId))
            {
                 return seat[seatId].CheckWinStreak();
            } else if (bottomSeat.ContainsKey(seatId))
            {
                return bottomSeat[seatId].CheckWinStreak();
            } 


          
            return false;
        }
    }
}
