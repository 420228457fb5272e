/*
 * Shows a cover while the game switches to portrait, then a loading transition that stays up until
 * the login is reported and a minimum time has passed. Awake turns the covers on and requests the
 * switch through VerticalScreenSwitcher. Update then watches for Screen.width to change, which is
 * taken as the sign that the switch has happened. From there the transition is shown and a timer
 * for minLoadingShowTime starts. HideLoadingChecking is called by both NotifyLoginCompleted and
 * the timer, so whichever finishes last hides everything and deactivates this object.
 */
namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    using System.Collections;
    using ValbeTia.Utils.UI;
    using UnityEngine;
    using Shell;
    using Shell.Stucture;

    public class VerticalLoading : MonoBehaviour
    {
        [SerializeField] VerticalScreenSwitcher screenSwitcher = default;
        [SerializeField] GameObject[] coverObjects = null;
        [SerializeField] UITransitionHandler transition = default;
        [SerializeField] float minLoadingShowTime = default;
        [SerializeField] bool disableLoadingIndicator = false;
        [SerializeField] GenericUnityEventTriggerHandler stateReporter = null;
        [SerializeField] SlotMachineController coreController;

        bool checking;
        bool loginCompleted;
        bool minShowTimeFinished;
        /// <summary>
        /// Screen width at Awake; any later difference counts as the orientation change having
        /// taken effect.
        /// </summary>
        float screenChangeDeterminant;

        void Awake()
        {
            if (this.disableLoadingIndicator)
                Singleton<LoadingController>.Instance.HideLoading();

            this.SetCoverObjectsActive(true);

            // Until the width changes, the minimum-show timer never starts, so the loading cannot
            // be hidden even after login completes.
            this.screenChangeDeterminant = Screen.width;
            this.checking = true;
            // Even with a zero delay, WaitForSeconds defers the switch past this frame, so the
            // core controller lookup below runs first.
            StartCoroutine(this.ExecuteSwitchScreen(0.0f));

            if(coreController == null)
            {
                coreController = FindObjectOfType<SlotMachineController>();
            }
            
        }

        void Update()
        {
            // Clearing checking inside the handler makes the screen change run only once.
            if (this.checking && this.screenChangeDeterminant != Screen.width)
            {
                this.PostScrenChangeHandler();
            }
        }

        public void NotifyLoginCompleted()
        {
            this.loginCompleted = true;
            this.HideLoadingChecking();
        }

        void PostScrenChangeHandler()
        {
            this.checking = false;
            // The covers are turned off only once the transition is showing, so nothing is left
            // uncovered during the switch.
            this.transition.Show(() => {
                this.SetCoverObjectsActive(false);
                if (!this.disableLoadingIndicator)
                    Singleton<LoadingController>.Instance.ShowLoading(null);
            });

            // The minimum show time is counted from the screen change, not from Awake.
            StartCoroutine(this.ExecuteSetLoadingShowFinished(this.minLoadingShowTime));
        }

        IEnumerator ExecuteSetLoadingShowFinished(float delay)
        {
            yield return new WaitForSeconds(delay);

            this.minShowTimeFinished = true;
            this.HideLoadingChecking();
        }

        void HideLoadingChecking()
        {
            // Both flags must be set; for example, a login at 1s with a 3s minimum that began at
            // 0.5s hides the loading at 3.5s, when the timer sets the second flag.
            if (this.loginCompleted && this.minShowTimeFinished)
            {
                this.transition.Hide(() => {
                    // The object is deactivated only after the hide transition ends; when the
                    // indicator is disabled, neither LoadingController nor the core controller is
                    // told to hide.
                    this.gameObject.SetActive(false);
                });
                if (!this.disableLoadingIndicator)
                {
                    Singleton<LoadingController>.Instance.HideLoading();
                    coreController.HideLoading();
                }
            }
        }

        void SetCoverObjectsActive(bool toActive)
        {
            for (int i = 0; i < this.coverObjects.Length; i++)
                this.coverObjects[i].SetActive(toActive);
        }

        IEnumerator ExecuteSwitchScreen(float delay)
        {
            yield return new WaitForSeconds(delay);
            this.screenSwitcher.Execute();
        }
    }
}
