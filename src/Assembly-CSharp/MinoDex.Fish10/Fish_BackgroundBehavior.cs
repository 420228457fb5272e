/*
 * Shows one background at a time by a map number, with a switch overlay that ChangeBackground
 * raises and the next CheckBackground lowers, plus an optional marker placed at the player's gun
 * position.
 */
using UnityEngine;

namespace MinoDex.Fish10
{
    // The sea behind the fish: one background a map, the switch between rounds, and the marker that
    // shows the player where their own gun sits.
    public class Fish_BackgroundBehavior : MonoBehaviour
    {
        public GameObject[] bg;
        public GameObject switchBackground;
        public GameObject firstLoading;
        public Transform playerLocator;

        private bool switchBg;

        public void CheckBackground(int i, float time)
        {
            if (firstLoading != null)
            {
                // Any background check, even one with a negative number, hides the first loading
                // screen.
                firstLoading.SetActive(false);
            }
            if (i < 0)
            {
                // A negative number also leaves a raised switch overlay showing.
                return;
            }
            if (i > 100)
            {
                // Numbers above 100 fold back, so 102 selects the same background as 2.
                i -= 100;
            }

            for (int j = 0; j < bg.Length; j++)
            {
                // The number is 1-based: i = 2 activates bg[1] and hides the rest, while i = 0
                // hides every background.
                bg[j].SetActive(j == i - 1);
            }

            if (switchBg)
            {
                switchBg = false;
                switchBackground.SetActive(false);
            }
        }

        public void CheckBackground(int i)
        {
            CheckBackground(i, 300);
        }

        public void ChangeBackground()
        {
            // The flag lets the next CheckBackground know the overlay is up and take it down once
            // the new background is set.
            switchBg = true;
            switchBackground.SetActive(true);
        }

        public void SetPlayerLocator(Vector3 position)
        {
            if (playerLocator != null)
            {
                playerLocator.position = position;
                playerLocator.gameObject.SetActive(true);
            }
        }
    }
}
