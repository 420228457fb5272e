/*
 * Routes seat emoji and chat-bubble messages to the per-seat views. Awake maps seat ids 1 to 8
 * onto the first eight entries of mainSeatEmojiView, and InsertMySeat adds the bottom view for an
 * id above 8. ReceiveMessage parses a JSON array holding seat id, emoji number and dialog number.
 * A nonzero emoji takes precedence over a dialog, and only ids in the map get a visual.
 */
namespace CybeTra.Game
{
    using System.Collections.Generic;
    using CybeTra.Sound;
    using SimpleJSON;
    using UnityEngine;

    public class Landscape_SeatEmojiManager : MonoBehaviour
    {


        [SerializeField]
        private Landscape_SeatEmojiView[] mainSeatEmojiView;
        [SerializeField]
        private Landscape_SeatEmojiView bottomSeatEmojiView;
        Dictionary<int, Landscape_SeatEmojiView> seat = new Dictionary<int, Landscape_SeatEmojiView>();

        private void Awake()
        {
            seat = new Dictionary<int, Landscape_SeatEmojiView>();
            for (int i = 0; i < 8; i++)
            {
                var tempSeatId = i + 1;
                seat.Add(tempSeatId, mainSeatEmojiView[i]);
            }
        }
        public void InsertMySeat(int seatId)
        {
            // Ids of 8 or below already map to main views; Dictionary.Add throws if the same id is
            // inserted twice.
            if (seatId> 8)
            {
                seat.Add(seatId, bottomSeatEmojiView);
            }
        }

        public void ReceiveMessage(string value, int mySeatId)
        {
            var msg = JSON.Parse(value);

            // Example: [3,2,0] shows emoji 2 at seat 3 and plays its sound, while [3,0,1] shows
            // dialog 1.
            var seatId = msg[0].AsInt;

            var emoji = msg[1].AsInt;
            var dialog = msg[2].AsInt;


            if (emoji != 0)
            {

                if (seat.ContainsKey(seatId))
                {
                    seat[seatId].ShowEmoji(emoji);
                }

                // The sound plays even when the seat id is not mapped.
                var sound = FindObjectOfType<Baccarat_SfxController>();
                sound.PlayEmoji(emoji);
                return;
            }
            if (dialog != 0)
            {
                if (seat.ContainsKey(seatId))
                {
                    seat[seatId].ShowDialog(dialog);
                }
            }

        }
    }
}
