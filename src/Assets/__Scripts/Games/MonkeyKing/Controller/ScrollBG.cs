/*
 * Scrolls this object's material texture sideways, faster once the game controller's timer reaches
 * zero. Awake finds the controller before OnEnable subscribes BoostRollSpeed to its ticks.
 */
using UnityEngine;

namespace ValbeTia.Arcade.MonkeyKing
{
    public class ScrollBG : MonoBehaviour
    {
        private MonkeyKingGameController gameController = null;
        public GameObject cloud1;
        public float speed;

        private void OnEnable()
        {
            gameController.onTimerTick += BoostRollSpeed;
        }

        private void OnDisable()
        {
            gameController.onTimerTick -= BoostRollSpeed;
        }

        private void Awake()
        {
            gameController = FindObjectOfType<MonkeyKingGameController>();
            speed = -0.05f;
        }

        /// <summary>
        /// A time above zero restores the slow scroll at once; zero or below switches to the fast
        /// scroll and double-speed clouds after a one second delay.
        /// </summary>
        public void BoostRollSpeed(int time)
        {
            if(time > 0)
            {
                speed = -0.05f;
                cloud1.GetComponent<Animator>().speed = 1;
            }
            else
            {
                LeanTween.delayedCall(gameObject, 1f, () =>
                {
                    speed = -0.2f;
                    cloud1.GetComponent<Animator>().speed = 2;
                });
            }
        }
        // Update is called once per frame
        void Update()
        {
            // The offset is Time.time times speed, not a running sum, so at Time.time 100 a speed
            // change moves it straight from -5 to -20.
            GetComponent<Renderer>().material.mainTextureOffset = new Vector2(Time.time * speed, 0);
        }
    }
}
