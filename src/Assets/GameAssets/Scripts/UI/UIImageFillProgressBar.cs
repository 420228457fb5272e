using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class UIImageFillProgressBar : MonoBehaviour
    {
        [SerializeField]
        private Image imageComponent;

        [SerializeField]
        private float transitionDuration;

        [SerializeField]
        private AnimationCurve transitionCurve;

        [SerializeField]
        private float[] indexProgress;

        [SerializeField]
        private bool holdTransition; // used for making alterntion without applying yet!!!

        #region VARIABLES FOR INTRENAL USAGE!

        private bool transitioning;

        private float startRatio;
        private float endRatio;
        private float transitionCounter;

        #endregion

        private void Awake()
        {
            // obtain in case we haven't set manually!
            if (imageComponent == null)
            {
                imageComponent = GetComponent<Image>();
            }

            if (imageComponent == null)
            {
                return;
            }

            // to make sure outside affect can't change it(because this component is required in current version
            // except this another place that is using is FIXED!
            if (imageComponent.type != Image.Type.Filled)
            {
                imageComponent.type = Image.Type.Filled;
            }
        }

        private void Update()
        {
            if (transitioning)
            {
                if (transitionCounter >= transitionDuration)
                {
                    transitioning = false;
                }

                UpdateFillAmount(Mathf.Lerp(startRatio, endRatio, transitionCurve.Evaluate(transitionCounter / transitionDuration)));

                transitionCounter += Time.deltaTime;
            }
        }
        #region PUBLIC API......

        // might not need inside, but why not according game logic!
        public void UpdateProgressWithIndex(int targetIndex)
        {
            if (targetIndex < 0 || targetIndex >= indexProgress.Length)
            {
                return;
            }

            StartTransition(indexProgress[targetIndex]);
        }

        public void UpdateProgressWithRatio(float targetRatio)
        {
            StartTransition(targetRatio);
        }

        public void Reset()
        {
            imageComponent.fillAmount = 0;
        }

        public void StrongUpdateProgressWithIndex(int targetIndex)
        {
            StartTransition(indexProgress[targetIndex]);
        }


        // combined with "holdTransition" can be used to chained progress bar together when multiple of them exist in the
        // sane transition stage!
        public void DoTransition()
        {
            transitioning = true;
        }
        #endregion

        #region LOGIC STARTS FROM HERE......

        private void StartTransition(float targetRatio)
        {
            startRatio = imageComponent.fillAmount;
            endRatio = targetRatio;

            // if there is no transition required, we could just act rough with immediate update
            if (transitionDuration == 0)
            {
                UpdateFillAmount(targetRatio);
                return;
            }

            transitionCounter = 0;

            // IF THERE IS ALTERNATION REQUIRED TO SEPERATE WITH ADDING A BOOLEAN SET TO CHANGE , THE CHANGE IT SELF, 
            if (!holdTransition)
            {
                transitioning = true;
            }
            else
            {
                transitioning = false;
            }
        }

        private void UpdateFillAmount(float amount)
        {
            imageComponent.fillAmount = amount;
        }
        #endregion

    }
}
