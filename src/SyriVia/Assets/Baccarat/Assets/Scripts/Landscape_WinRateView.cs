/*
 * Fills a player card with a name, a win rate shown as a percentage, and an avatar. The default
 * avatar stays visible until an image from the given link has downloaded. A win rate of zero or
 * below leaves the card untouched and does not show it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
    public class Landscape_WinRateView : MonoBehaviour
    {
        [SerializeField]
        private GameObject defaultAvatarObj;

        [SerializeField]
        private GameObject loadAvatarObj;

        [SerializeField]
        private GameObject playerNameObj;

        [SerializeField]
        private GameObject winRateObj;

        public void ShowWinRate(string playerName, float winRate, string avatarLink)
        {
            if (winRate > 0)
            {
                gameObject.SetActive(true);

                playerNameObj.GetComponent<Text>().text = playerName;
                // The rate arrives as a fraction, so 0.62 becomes 62 and is shown as "62 %".
                winRateObj.GetComponent<Text>().text = (winRate * 100).ToString("##") + " %";

                defaultAvatarObj.SetActive(true);
                loadAvatarObj.SetActive(false);
                // An empty link keeps the default avatar.
                if (avatarLink!="")
                {
                    StartCoroutine(LoadImage(avatarLink));
                }
            }
        }

        private IEnumerator LoadImage(string url)
        {
            WWW www = new WWW(url);

            yield return www;

            // On a download error the default avatar is restored, so a failed load looks the same
            // as having no link.
            if (www.error == null)
            {
                defaultAvatarObj.SetActive(false);
                loadAvatarObj.SetActive(true);
                loadAvatarObj.GetComponentInChildren<RawImage>().texture = www.texture;
            }
            else
            {
                defaultAvatarObj.SetActive(true);
                loadAvatarObj.SetActive(false);
            }
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
