/*
 * Counts down a bet timer in fixed steps. StartTimer sets the remaining time and shows the view,
 * and DefaultTimer sets the full length the bar is measured against. FixedUpdate updates the fill
 * and text, plays the timer sound once in the last five seconds and hides the view once counting
 * stops.
 */
namespace CybeTra.Game
{
    using CybeTra.Sound;
    using UnityEngine;
    using UnityEngine.UI;

    public class Landscape_TimerView : MonoBehaviour
    {
        [SerializeField]
        private GameObject timerBar;
        [SerializeField]
        private GameObject timerText;

        private float timerCount = 15;
        private float timerBase = 15;
        bool timerC = false;
        bool timerSfx = false;
        private void FixedUpdate()
        {
            if (timerC)
            {
                timerCount = timerCount - Time.fixedDeltaTime;
                // Example: a base of 15 with 7.5 left gives a fill of 0.5; the "0" format rounds
                // 4.6 to 5.
                var progress = timerCount / timerBase;
                timerBar.GetComponent<Image>().fillAmount = progress;
                timerText.GetComponent<Text>().text = timerCount.ToString("0");
             

                // The timerSfx flag limits the sound to one play per StartTimer.
                if (timerCount <= 5 && timerCount > 0 && !timerSfx)
                {
                    timerSfx = true;
                    FindObjectOfType<Baccarat_SfxController>().PlayTimer();
                }


                if (timerCount <= 0)
                {
                    timerC = false;
                }

             

            } else
            {
                // Once hidden, FixedUpdate no longer runs until StartTimer reactivates the object.
                gameObject.SetActive(false);
            }



        }

    


        public void StartTimer(int timeDuration)
        {
            // The bar's base is not changed here, so DefaultTimer sets what a full bar means.
            timerCount = timeDuration;
            timerC = true;
            timerSfx = false;
            gameObject.SetActive(true);
        }


        public void DefaultTimer(int defaultTime)
        {
            timerBase = defaultTime;
            
        }

        public void StopTimer()
        {
            timerC = false;
            gameObject.SetActive(false);
        }
    }
}
