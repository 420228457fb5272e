/*
 * Shows the MonkeyKing betting countdown. It subscribes to the game controller's onTimerTick event
 * while enabled. On each tick it updates the number, picks a green, yellow or red background,
 * turns the dial a quarter turn with LeanTween and plays countdown sounds. The panel starts hidden
 * in Start and is shown only while ticks carry non-negative times. A MonkeyKingGameController and
 * a MonkeyKingAudioManager must exist in the scene, since Awake looks both up and OnEnable
 * subscribes right after.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.Arcade.MonkeyKing
{

    public class MonkeyKingTimerManager : MonoBehaviour
    {
        /// <summary>
        /// Values index timerBGs, so that array needs three sprites in green, yellow, red order.
        /// </summary>
        private enum TIME_STATE
        {
            Green = 0,
            Yellow = 1,
            Red = 2
        }

        public GameObject timerPanel;
        public GameObject timerObject;
        public GameObject timerBG;
        public Text timerTxt;

        public Sprite[] timerBGs;

        /// <summary>
        /// Accumulated dial angle. Each tick subtracts 90 and takes % 360, which keeps the sign in
        /// C#, so it cycles -90, -180, -270, 0.
        /// </summary>
        private float currentPosZ;
        //Setter and Getter
        public float countDownTimer;

        [SerializeField]
        public float CountDownTimer
        {
            set
            {
                countDownTimer = value;
            }
            get
            {
                return countDownTimer;
            }
        }

        private MonkeyKingGameController gameController;
        private Image timerBackgroundImage;
        private MonkeyKingAudioManager audioManager;

        void Awake()
        {
            gameController = FindObjectOfType<MonkeyKingGameController>();
            audioManager = FindObjectOfType<MonkeyKingAudioManager>();
            timerBackgroundImage = timerBG.GetComponent<Image>();
        }

        // Use this for initialization
        void Start()
        {
            timerPanel.GetComponent<CanvasGroup>().alpha = 0;
        }

        private void OnEnable()
        {
            gameController.onTimerTick += ActiveTimer;
        }

        private void OnDisable()
        {
            gameController.onTimerTick -= ActiveTimer;
        }

        /// <summary>
        /// E.g. time 7 gives yellow, shows "7" with no sound; 3 gives red and the countdown sound;
        /// 0 shows "0" and plays both stop sounds. A negative time gives red, leaves the text
        /// unchanged, resets the stored value to 30 so no sound plays, and hides the panel.
        /// </summary>
        private void ActiveTimer(int time)
        {
            countDownTimer = time;
            currentPosZ -= 90;
            currentPosZ %= 360;

            if (countDownTimer <= 5f)
                timerBackgroundImage.sprite = timerBGs[(int)TIME_STATE.Red];
            else if (countDownTimer <= 10)
                timerBackgroundImage.sprite = timerBGs[(int)TIME_STATE.Yellow];
            else
                timerBackgroundImage.sprite = timerBGs[(int)TIME_STATE.Green];

                if (countDownTimer >= 0)
            {
                timerTxt.text = countDownTimer.ToString();
                // Tweens the dial's local Z rotation to the new angle over 0.3 seconds.
                LeanTween.rotateLocal(timerObject, new Vector3(0, 0, currentPosZ), 0.3f);                
        }
        else
            countDownTimer = 30;

            if (countDownTimer <= 5 && countDownTimer != 0)
            {
                audioManager.PlayGeneralSfx(audioManager.clip.betCountdownSfx);
            }
            else if (countDownTimer == 0)
            {
                audioManager.PlayGeneralSfx(audioManager.clip.betCoundownStopSfx);
                audioManager.PlayUISfx(audioManager.clip.playerStopBetSfx);
            }

            // Uses the raw tick value, because countDownTimer has already been reset to 30 for
            // negative times.
            EnableTimer(time >= 0);
        }

        /// <summary>
        /// Defaults to showing the panel; false hides it through the CanvasGroup alpha.
        /// </summary>
        public void EnableTimer(bool isShow = true)
        {
            if (isShow)
                timerPanel.GetComponent<CanvasGroup>().alpha = 1;
            else
                timerPanel.GetComponent<CanvasGroup>().alpha = 0;
        }
    }
}
