using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
    /// <summary>
    /// Countdown bar and number driven by FixedUpdate. StartTimer sets the remaining time and
    /// activates the object. Each physics step subtracts the fixed delta and redraws the bar and
    /// text. When time runs out, or the timer is stopped, the object deactivates itself.
    /// </summary>
    public class Portrait_TimerView : MonoBehaviour
    {
        private float timerCount = 15f;
        /// <summary>
        /// The fill divides by this constant 15, not by the started duration. StartTimer(10)
        /// therefore begins with a fill of about 0.67.
        /// </summary>
        private float timerBase = 15f;
        private bool timerC;
        [SerializeField]
        private GameObject timerBar;
        [SerializeField]
        private GameObject timerText;

        private void FixedUpdate()
        {
            if (timerC)
            {
                timerCount -= Time.fixedDeltaTime;
                float value = (timerCount / timerBase);
                timerBar.GetComponent<Image>().fillAmount = value;
                // The "0" format rounds to whole seconds, so 9.6 shows "10".
                timerText.GetComponent<Text>().text = timerCount.ToString("0");
                if (timerCount <= 0)
                {
                    // After this flag clears, the next fixed step takes the else branch and
                    // deactivates the object, which stops FixedUpdate.
                    timerC = false;
                    return;
                }
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        public void StartTimer(int timeDuration)
        {
            timerCount = timeDuration;
            timerC = true;
            gameObject.SetActive(true);
        }

        public void StopTimer()
        {
            timerC = false;
            gameObject.SetActive(false);
        }
    }
}
