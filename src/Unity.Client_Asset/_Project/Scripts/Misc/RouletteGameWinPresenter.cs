/*
 * Runs the roulette presentation for a special win. The player picks one of several buttons, and a
 * wheel spins until the node holding the payout multiplier (win divided by bet) lines up with the
 * picked pointer angle. HandlePresentation shuffles the multipliers onto the wheel nodes and
 * resets the pointer and the wheel. HandleOnPresentationMatured then starts cycling the pointer
 * and enables the buttons. A click freezes the pointer; after preRotateDuration the Update-driven
 * spin accelerates, holds maxSpeed, decelerates over decelerationAngleThreshold degrees and ends
 * with a short tween to the exact target. Completion shows the result panel, then hides it and
 * calls NotifyCompleted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace MinoDex.Fish10
{
    public class RouletteGameWinPresenter : SpecialWinPresenter
    {
        [SerializeField] private TriggerEventHandler triggerEventHandler;
        [SerializeField] private Text betAmountText;
        /// <summary>
        /// Kept as an int, so StartRotate divides a float by an int. A zero bet yields an infinite
        /// or NaN multiplier; every comparison in GetResultAngle is then false, so the first
        /// shuffled node is chosen.
        /// </summary>
        private int betAmount;
        private double winAmount;

        [Header("Selection")]
        [SerializeField] private Button[] selectableReference;

        [Header("Pointer")]
        [SerializeField] private Transform pointerPivotObject;
        [SerializeField] private float pointInterval;
        /// <summary>
        /// Pointer z angles: ExecutePointing cycles through them in order, and EndPointing takes
        /// the clicked button's entry as originAngle.
        /// </summary>
        [SerializeField] private float[] availablePointAngle;
        private int pointIndex;
        /// <summary>
        /// Held so EndPointing can stop the cycling coroutine.
        /// </summary>
        private Coroutine pointingCR;

        [Header("Result Angle")]
        [SerializeField] private GameObject[] resultNodeMultiplierHodler;
        [SerializeField] private float[] availableMultipliers;
        [SerializeField] private GameObject resultDimmer;
        /// <summary>
        /// Node k sits at angle k * -interval, so with the default 36, node 3 is at -108.
        /// </summary>
        [SerializeField] private float angleIntervalBetweenResultNode = 36f;
        [SerializeField] private float minRotateAngle = 360f;
        [SerializeField] private float decelerationTotalDuration = 2f;
        /// <summary>
        /// Rebuilt by ShuffleResultAngle for each presentation and searched by GetResultAngle.
        /// </summary>
        private List<ResultAngleProperties> resultAngleProperties;
        /// <summary>
        /// Pointer angle of the clicked button, subtracted in GetResultAngle so the spin length
        /// accounts for where the pointer stands.
        /// </summary>
        private float originAngle;

        [Header("Rotator")]
        [SerializeField] private float preRotateDuration;
        [SerializeField] private Transform rotator;
        [SerializeField] private float acceleration;
        [SerializeField] private float maxSpeed;
        /// <summary>
        /// Degrees before the target at which deceleration begins; SetupRotation derives the
        /// deceleration rate from it.
        /// </summary>
        [SerializeField] private float decelerationAngleThreshold;
        private bool rotating;
        private bool accelerating;
        private float speed;
        /// <summary>
        /// Total spin in degrees for this round; totalRotatedAngle accumulates the per-frame steps
        /// toward it.
        /// </summary>
        private float targetAngleToBeRotated;
        private float totalRotatedAngle;
        private float deceleration;
        private bool decelerating;
        private float decelerationStartingAngle;

        [Header("Result Panel")]
        [SerializeField] private SpecialWinResultPanel resultPanel;
        [SerializeField] private float preShowResultDelay = 2.5f;
        [SerializeField] private float preHideDelay = 5.5f;

		[Header("Audios")]
		[SerializeField] private FishMusicController musicController;
		[SerializeField] private FishSfxController sfxController;

        /// <summary>
        /// Must run before the first presentation: it wires the button listeners and precomputes
        /// the deceleration. Each call adds another listener to every button.
        /// </summary>
        public override void Setup()
        {
            SetupSelection();
            SetupRotation();
        }

        /// <summary>
        /// Drives the spin every frame, but only while StartRotate has set rotating.
        /// </summary>
        private void Update()
        {
            HandleRotationUpdate();
        }

        protected override void HandlePresentation(int betAmount, double winAmount)
        {
            // Zeroes the wheel so its visual angle matches totalRotatedAngle, which starts at 0.
            ResetRotation();
            // Buttons stay disabled until HandleOnPresentationMatured, so no click can arrive
            // before the pointer starts cycling.
            SetSelectionInteractable(false);

            gameObject.SetActive(true);

            this.betAmount = betAmount;
            this.betAmountText.text = betAmount.ToString();

            this.winAmount = winAmount;

            triggerEventHandler.onStartPresent.Invoke();
            // Shuffling also hides the dimmer left on by the previous result.
            ShuffleResultAngle();
            ResetPointing();

			StartCoroutine (CoroutineEnterAudio ());
        }

        /// <summary>
        /// Public second phase: starts the pointer cycling and opens the selection.
        /// </summary>
        public void HandleOnPresentationMatured()
        {
            StartPointing();
            SetSelectionInteractable(true);
        }

        public void DisableGameObject()
        {
            gameObject.SetActive(false);
        }

        private void SetupSelection()
        {
            for(int i = 0; i < selectableReference.Length; i++)
            {
                // Copies i for each iteration; otherwise every lambda would share the loop
                // variable and see its final value.
                int targetIndex = i;

                selectableReference[i].onClick.AddListener(() => 
                { 
                    OnSelectableClicked(targetIndex);
                });
            }
        }

        private void OnSelectableClicked(int index)
        {
            // Disabling first keeps it to one click per round; a second click would stop the
            // pointing again and start a second spin coroutine.
            SetSelectionInteractable(false);
            EndPointing(index);

            triggerEventHandler.onSelectionClicked.Invoke();

            // The spin begins after preRotateDuration, not at once.
            RequestRotate();

			sfxController.PlayRouletteGameClicked ();

			// Ticks follow a fixed schedule, not the wheel's real speed.
			StartCoroutine (CoroutineRotateTickAudio ());
        }

        private void SetSelectionInteractable(bool toInteractable)
        {
            for(int i = 0; i < selectableReference.Length; i++)
            {
                selectableReference[i].interactable = toInteractable;
            }
        }

        private void ResetPointing()
        {
            pointerPivotObject.transform.eulerAngles = new Vector3(0f, 0f, 0f);
        }

        private void StartPointing()
        {
            pointIndex = 0;
            pointingCR = StartCoroutine(ExecutePointing());
        }

        private void EndPointing(int targetIndex)
        {
            if (pointingCR != null)
            {
                StopCoroutine(pointingCR);
                pointingCR = null;
            }

            // The pointer snaps to the clicked button's angle, whatever angle the cycling was
            // showing.
            pointerPivotObject.transform.eulerAngles = new Vector3(0f, 0f, availablePointAngle[targetIndex]);

            originAngle = availablePointAngle[targetIndex];

            // The dimmer is aligned with the chosen angle but stays hidden until the spin
            // completes.
            resultDimmer.transform.localEulerAngles = new Vector3(0f, 0f, originAngle);
        }

        /// <summary>
        /// Waits before each step, so the first change comes one pointInterval after the start. The
        /// index wraps to 0 after the last angle, and the loop ends only when stopped.
        /// </summary>
        private IEnumerator ExecutePointing()
        {
            while(true)
            {
                yield return new WaitForSeconds(pointInterval);

                pointerPivotObject.transform.eulerAngles = new Vector3(0f, 0f, availablePointAngle[pointIndex]);

                pointIndex++;
                if(pointIndex >= availablePointAngle.Length)
                {
                    pointIndex = 0;
                }
            }
        }

        private void ShuffleResultAngle()
        {
            // Drawing without replacement from a copy gives a random permutation. Example with {2,
            // 5, 10} and interval 36: the draws 5, 2, 10 give (5, 0), (2, -36), (10, -72).
            List<float> unsetted = new List<float>(availableMultipliers);
            resultAngleProperties = new List<ResultAngleProperties>();

            int settedCount = 0;
            while(unsetted.Count != 0)
            {
                int randomIndex = UnityEngine.Random.Range(0, unsetted.Count);

                resultAngleProperties.Add(new ResultAngleProperties(unsetted[randomIndex], settedCount * -angleIntervalBetweenResultNode));

                // Activates the holder child whose name equals the multiplier's ToString text,
                // which is formatted with the current culture.
                SetResultNodeMultiplier(resultNodeMultiplierHodler[settedCount], unsetted[randomIndex]);

                settedCount++;

                unsetted.RemoveAt(randomIndex);
            }

            resultDimmer.SetActive(false);
        }

        private float GetResultAngle(float multiplier)
        {
            // Picks the node whose multiplier is nearest to the requested one; on a tie, the
            // earlier node stays.
            int closestIndex = -1;
            for(int i = 0; i < resultAngleProperties.Count; i++)
            {
                if(closestIndex < 0 || Mathf.Abs(resultAngleProperties[i].multiplier - multiplier) < Mathf.Abs(resultAngleProperties[closestIndex].multiplier - multiplier))
                {
                    closestIndex = i;
                }
            }

            if(closestIndex >= 0)
            {
                // Example: minRotateAngle 360, originAngle 36 and node angle -108 give 360 - 36 +
                // 108 = 432 degrees of spin.
                return minRotateAngle - originAngle - resultAngleProperties[closestIndex].angle;
            }

            // Reached only when resultAngleProperties is empty; the returned 0 keeps StartRotate
            // from spinning.
            Debug.LogError("Error: on ROuletteGameWinPreseter, dint found matched payout multiplier! multiplier = " + multiplier);
            return 0f;
        }

        private void SetResultNodeMultiplier(GameObject resultMultiplierHolder, float multiplier)
        {
            string stringfiedMultiplier = multiplier.ToString();

            for (int i = 0; i < resultMultiplierHolder.transform.childCount; i++)
            {
                // Every non-matching child is deactivated, so only label children named exactly
                // like the multiplier stay visible.
                if (resultMultiplierHolder.transform.GetChild(i).name == stringfiedMultiplier)
                {
                    resultMultiplierHolder.transform.GetChild(i).gameObject.SetActive(true);
                }
                else
                {
                    resultMultiplierHolder.transform.GetChild(i).gameObject.SetActive(false);
                }
            }
        }

        private void SetupRotation()
        {
            // Constant deceleration from v² = v0² + 2ad with a final speed of 0, so a spin at
            // maxSpeed stops after exactly decelerationAngleThreshold degrees. Example: maxSpeed
            // 720 and threshold 180 give -1440 deg/s², which stops the wheel in 0.5 s over 180
            // degrees.
            deceleration = ((0f - Mathf.Pow(maxSpeed, 2)) / (2 * decelerationAngleThreshold));
        }

        private void ResetRotation()
        {
            rotator.localEulerAngles = Vector3.zero;
        }

        private void RequestRotate()
        {
            StartCoroutine(RotateExecutionCR());
        }

        private IEnumerator RotateExecutionCR()
        {
            yield return new WaitForSeconds(preRotateDuration);

            StartRotate();
        }

        private void StartRotate()
        {
            accelerating = true;
            decelerating = false;

            speed = 0f;

            // Multiplier = win / bet; for example, a win of 500 on a bet of 50 gives 10, matched
            // to the nearest shuffled node.
            targetAngleToBeRotated = GetResultAngle((float)winAmount / betAmount);

            totalRotatedAngle = 0f;

            // The spin keeps its speed until this angle, leaving the threshold for deceleration.
            decelerationStartingAngle = targetAngleToBeRotated - decelerationAngleThreshold;

            // Spinning starts only for a positive target.
            if(targetAngleToBeRotated > 0)
            {
                rotating = true;
            }
        }

        private void HandleRotationUpdate()
        {
            if(rotating == false)
            {
                return;
            }

            if (accelerating == true)
            {
                speed += acceleration * Time.deltaTime;

                if (speed >= maxSpeed)
                {
                    speed = maxSpeed;
                    accelerating = false;
                }
            }

            if (decelerating == false)
            {
                // On reaching the deceleration point, speed is forced to maxSpeed so the
                // precomputed deceleration covers the full threshold, even if acceleration had not
                // finished.
                if (totalRotatedAngle >= decelerationStartingAngle)
                {
                    decelerating = true;
                    accelerating = false;

                    if (speed < maxSpeed)
                    {
                        speed = maxSpeed;
                    }
                }
            }
            else
            {
                // Frame steps leave totalRotatedAngle slightly off target, so a 0.3 s tween moves
                // the wheel from its accumulated angle to exactly -target before completion runs.
                if (speed <= 0f)
                {
                    speed = 0f;

                    decelerating = false;
                    rotating = false;

                    LeanTween.value(rotator.gameObject, -totalRotatedAngle, -targetAngleToBeRotated, 0.3f)
                        .setOnUpdate((float value) =>
                        {
                            rotator.transform.eulerAngles = new Vector3(0f, 0f, value);
                        })
                        .setOnComplete(() =>
                        {
                            HandleOnRotationCompleted();
                        });
                }
                else
                {
                    speed += deceleration * Time.deltaTime;
                }
            }

            // Rotation runs in negative z; this step is skipped on the stopping frame because
            // rotating was just cleared.
            if (rotating == true)
            {
                float rotatingAngle = speed * Time.deltaTime;
                rotator.transform.localEulerAngles -= new Vector3(0f, 0f, rotatingAngle);
                totalRotatedAngle += rotatingAngle;
            }
        }

        /// <summary>
        /// The show and hide timers start together, so with the defaults the panel shows at 2.5 s
        /// and hides at 5.5 s. This order holds only while preHideDelay exceeds preShowResultDelay.
        /// </summary>
        private void HandleOnRotationCompleted()
        {
            resultDimmer.gameObject.SetActive(true);

            triggerEventHandler.onRotationCompleted.Invoke();

            StartCoroutine(ShowResultCoroutine());
            StartCoroutine(HideCoroutine());

			sfxController.PlayRouletteGameLanded ();
        }

        private IEnumerator ShowResultCoroutine()
        {
            yield return new WaitForSeconds(preShowResultDelay);

			sfxController.PlayRouletteGameEnd ();

            // The panel receives the win truncated to an int.
            resultPanel.Show((int)winAmount);
        }

        private IEnumerator HideCoroutine()
        {
            yield return new WaitForSeconds(preHideDelay);

            resultPanel.Hide();
            triggerEventHandler.onHide.Invoke();

			musicController.ResumeBGM (this);

            // Called last, after the panel is hidden and the BGM is resumed.
            NotifyCompleted();
        }

		private IEnumerator CoroutineEnterAudio(){

			sfxController.PlayRouletteGameStart ();
			sfxController.PlayRouletteGameStartMusic ();
			sfxController.PlayRouletteGameStartVO ();

			// The roulette BGM starts 1.6 s after the entry sounds.
			yield return new WaitForSeconds (1.6f);

			musicController.PlayRouletteGameBGM (this);
		}

		private IEnumerator CoroutineRotateTickAudio(){

			yield return new WaitForSeconds (1.5f);

			sfxController.PlayRouletteGameTick ();

			yield return new WaitForSeconds (0.4f);

			sfxController.PlayRouletteGameTick ();

			yield return new WaitForSeconds (0.3f);

			sfxController.PlayRouletteGameTick ();

			// Schedule: ticks at 1.5, 1.9 and 2.2 s, ten more every 0.2 s up to 4.2 s, then 4.5
			// and 4.9 s, for 15 ticks in all.
			for (int i = 0; i < 10; i++) {
				yield return new WaitForSeconds (0.2f);
				sfxController.PlayRouletteGameTick ();
			}

			yield return new WaitForSeconds (0.3f);

			sfxController.PlayRouletteGameTick ();

			yield return new WaitForSeconds (0.4f);

			sfxController.PlayRouletteGameTick ();
		}

        /// <summary>
        /// Serializable so the four events can be wired in the Inspector; they fire at start,
        /// click, wheel stop and hide.
        /// </summary>
        [System.Serializable]
        public class TriggerEventHandler
        {
            public UnityEvent onStartPresent;
            public UnityEvent onSelectionClicked;
            public UnityEvent onRotationCompleted;
            public UnityEvent onHide;
        }

        /// <summary>
        /// Pairs a shuffled multiplier with its node's angle.
        /// </summary>
        public class ResultAngleProperties
        {
            public float multiplier;
            public float angle;

            public ResultAngleProperties(float multiplier, float angle)
            {
                this.multiplier = multiplier;
                this.angle = angle;
            }
        }
    }
}
