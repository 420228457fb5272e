/*
 * Routes a seat chat message to the seat emoji view. The message is parsed as a JSON array of seat
 * id, emoji id and message id. A non-zero emoji id wins over the message id. Either is shown only
 * when the seat matches currentSeatId.
 */
using CybeTra.Sound;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
    public class Portrait_SeatEmojiManager : MonoBehaviour
    {
        [SerializeField]
        private Portrait_SeatEmojiView mainSeatEmojiVeiew;

        public void ReceiveMessage(string value, int currentSeatId)
        {
            JSONNode parsedData = JSON.Parse(value);
            int seatId = parsedData[0].AsInt,
                emojiId = parsedData[1].AsInt,
                messageId = parsedData[2].AsInt;
            // For example, "[2,0,3]" with currentSeatId 2 skips this branch and calls
            // ShowDialog(3). "[2,5,3]" shows emoji 5 only, and a seat of 1 shows nothing.
            if (emojiId != 0)
            {
                if (seatId == currentSeatId)
                {
                    mainSeatEmojiVeiew.ShowEmoji(emojiId);
                }

                return;
            }

            if (messageId != 0)
            {
                if (seatId == currentSeatId)
                {
                    mainSeatEmojiVeiew.ShowDialog(messageId);
                }

                return;
            }
        }
    }
}
