/*
 * Shows either a timed emoji or a localized chat bubble over one seat. Each show call activates
 * the object, cancels any tween running on it and switches which children are visible. It then
 * starts a 3-second tween whose completion hides the object again.
 */
namespace CybeTra.Game
{
    using WelleNia.Localization;
    using UnityEngine;

    public class Landscape_SeatEmojiView : MonoBehaviour
    {

        [SerializeField]
        private GameObject baseObj;

        [SerializeField]
        private GameObject emoji;

        [SerializeField]
        private GameObject dialog;


        public void ShowEmoji(int value)
        {
            gameObject.SetActive(true);
            // Cancelling first keeps an earlier show's timer from hiding this one early.
            LeanTween.cancel(gameObject);
            baseObj.SetActive(false);
            dialog.SetActive(false);
            // Example: value 3 plays the animator state Emoji03.
            emoji.GetComponent<Animator>().Play("Emoji0"+value);
            LeanTween.value(gameObject, 0, 1, 3).setOnComplete(() =>
            {
                gameObject.SetActive(false);
            });

        }
        private string[] dialogEnglishList = new string[] {
            "Follow my bet !", "Awesome!", "Thanks!", "No way!"
        };

        private string[] dialogChineseList = new string[] {
            "跟我下注！","太好了！","谢谢啦！","不好！"
        };

        public void ShowDialog(int value)
        {
            gameObject.SetActive(true);
            LeanTween.cancel(gameObject);
            baseObj.SetActive(true);
            dialog.SetActive(true);
            emoji.GetComponent<Animator>().Play("NullEmoji");
            // value is one-based and must be 1 to 4 to index these four-entry lists.
            dialog.GetComponent<UILocalization>().englishText = dialogEnglishList[value - 1];
            dialog.GetComponent<UILocalization>().chineseText = dialogChineseList[value - 1];
            dialog.GetComponent<UILocalization>().ReceiveLocalization();
            LeanTween.value(gameObject, 0, 1, 3).setOnComplete(() =>
            {
                gameObject.SetActive(false);
            });

        }
    }
}
