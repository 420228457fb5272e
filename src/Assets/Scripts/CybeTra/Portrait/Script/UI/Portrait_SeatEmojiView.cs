/*
 * Shows one emoji animation or one dialog sprite above a seat for two seconds, then hides the
 * whole object. The two methods share a single LeanTween timer on this object.
 */
using CybeTra.Sound;
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
    public class Portrait_SeatEmojiView : MonoBehaviour
    {
        [SerializeField]
        private GameObject emoji;
        [SerializeField]
        private GameObject dialog;
        [SerializeField]
        private Sprite[] dialogSprite;

        public void ShowEmoji(int value)
        {
            gameObject.SetActive(true);
            // Cancelling the previous tween stops an older timer from hiding this newer emoji
            // early, so each new emoji gets a full two seconds.
            LeanTween.cancel(gameObject);
            dialog.SetActive(false);
            // The state name is "Emoji0" plus the id, so 3 plays "Emoji03" and 12 plays
            // "Emoji012".
            emoji.GetComponent<Animator>().Play("Emoji0" + value);
            LeanTween.value(gameObject, 0f, 1f, 2f).setOnComplete(() =>
            {
                gameObject.SetActive(false);
            });
        }

        public void ShowDialog(int value)
        {
            gameObject.SetActive(true);
            LeanTween.cancel(gameObject);
            dialog.SetActive(true);
            emoji.GetComponent<Animator>().Play("NullEmoji");
            // Message ids start at 1, so id 1 uses element 0. Valid ids run from 1 to the array
            // length.
            dialog.GetComponent<Image>().sprite = dialogSprite[value - 1];
            LeanTween.value(gameObject, 0f, 1f, 2f).setOnComplete(() =>
            {
                gameObject.SetActive(false);
            });
        }
    }
}
