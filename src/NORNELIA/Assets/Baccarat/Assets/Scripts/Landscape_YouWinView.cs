/*
 * Shows a win popup: the amount is written at once, the panel appears two seconds later, and its
 * content bounces in, stays, then shrinks away.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
    public class Landscape_YouWinView : MonoBehaviour
    {
        [SerializeField]
        private GameObject contentObj;

        [SerializeField]
        private GameObject winAmountText;

        public void ShowWin(int amount)
        {
            gameObject.SetActive(false);
            winAmountText.GetComponent<Text>().text = amount.ToString();

            // This 0-to-1 tween over 2 seconds serves only as a timer; its completion callback
            // does the showing.
            LeanTween.value(gameObject, 0, 1, 2).setOnComplete(() => {
                gameObject.SetActive(true);
                contentObj.transform.GetComponent<RectTransform>().localScale = new Vector3(0, 0, 0);

                LeanTween.scale(contentObj.transform.GetComponent<RectTransform>(), new Vector3(1, 1, 1), 0.5f).setEaseOutBounce().setOnComplete(() => {
                    // After growing, waits 2.5 seconds and then shrinks the content back to zero;
                    // the panel object itself stays active.
                    LeanTween.scale(contentObj.transform.GetComponent<RectTransform>(), new Vector3(0, 0, 0), 0.5f).setDelay(2.5f).setEaseOutBounce();
                });
            });
        }
    }
}
