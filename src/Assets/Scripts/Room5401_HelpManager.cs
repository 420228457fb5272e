/*
 * Shows a paged help panel whose pages are stacked under pageHolder and switched by scaling rather
 * than deactivation. Show(bool) plays the show or hide clip on showAnimator in paging mode, with
 * the previous and next buttons and the normal background. Show(int, bool) opens a given page in
 * continue mode, with the continue buttons and the extended background; if the panel is already
 * open, it first waits animationTime. Button listeners are attached in OnEnable and removed in
 * OnDisable. The continue button clears the top bar popups and starts the jpEnterTransition
 * animation with a voice over.
 */
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class Room5401_HelpManager : HelpManager
    {
        [Header("Animator")]
        [Space(5)]
        public Animator showAnimator;
        /// <summary>
        /// Seconds that Show(int, bool) waits before reopening an already open panel on the new
        /// page.
        /// </summary>
        public float animationTime = 0.3f;
        public string idleClip = "idle";
        public string showClip = "show";
        public string hideClip = "hide";

        [Header("Layout")]
        public GameObject normalBackground;
        public GameObject extendedBackground;
        public GameObject[] pageHolder;

        [Header("Button")]
        public GameObject[] previousPageButton; 
        public GameObject[] nextPageButton; 
        public GameObject[] continueButton;

        private int currentPage = 0;
        /// <summary>
        /// Holds the panel state as last requested; Show(bool) compares against it to ignore
        /// repeated calls.
        /// </summary>
        private bool isActive = false;
        private AnimationCurve openPageCurve;
        private AnimationCurve closePageCurve;
        /// <summary>
        /// Holds only the opening page tween, so ShowPage can stop it before starting another;
        /// closing tweens are not tracked.
        /// </summary>
        private Coroutine openPageCo;
        public GameObject jpEnterTransition;
        public Room5401AudioManager room5401audioManager;

        #region MonoBehaviour functions
        protected override void OnEnable()
        {
            base.OnEnable();

            AddListenerToButton(previousPageButton, OnClickPreviousPage);
            AddListenerToButton(nextPageButton, OnClickNextPage);
            AddListenerToButton(continueButton, OnClickContinue);
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            RemoveClickListener(previousPageButton);
            RemoveClickListener(nextPageButton);
            RemoveClickListener(continueButton);
        }

        void Awake()
        {

            room5401audioManager = FindObjectOfType<Room5401AudioManager>();
            // openPageCurve rises from 0 to 1.05 by 0.9 of its time and settles at 1 with a flat
            // end. closePageCurve dips to -0.05 at 0.1 before rising to 1. ShowPage passes them to
            // CommonFunction.TweenScale for the opening and closing tweens.
            openPageCurve = new AnimationCurve();
            openPageCurve.AddKey(new Keyframe(0, 0, 2, 2));
            openPageCurve.AddKey(new Keyframe(0.9f, 1.05f));
            openPageCurve.AddKey(new Keyframe(1, 1, 0, 0));

            closePageCurve = new AnimationCurve();
            closePageCurve.AddKey(new Keyframe(0, 0, 0, 0));
            closePageCurve.AddKey(new Keyframe(0.1f, -0.05f));
            closePageCurve.AddKey(new Keyframe(1, 1, 2, 2));
        }

        /// <summary>
        /// Every page is activated, then every page but currentPage is scaled to zero, so pages
        /// stay active and are shown or hidden only by scale.
        /// </summary>
        void Start()
        {
            this.gameObject.SetActive(true);

            if (showAnimator != null)
            {
                showAnimator.Play(idleClip);
            }

            foreach (GameObject page in pageHolder)
            {
                if (page != null)
                    page.SetActive(true);
            }
            ShowPage(currentPage, true);
        }
        #endregion

        public static new Room5401_HelpManager GetInstance()
        {
            return (Room5401_HelpManager)instance;
        }

        /// <summary>
        /// Reroute from the base Show() function. This toggles
        /// </summary>
        /// <param name="isShow"></param>
        public override void Show(bool isShow = true)
        {
            // Instructed to do something while in the same transition state. Ignore.
            if (isShow == isActive)
                return;

            // Opening puts the panel into paging mode and leaves the current page as it was.
            if (isShow)
            {
                ToggleContinueButton(false);

                showAnimator.Play(showClip);
                isActive = true;
            }
            else
            {
                showAnimator.Play(hideClip);
                isActive = false;
            }
        }

        /// <summary>
        /// currentPage is set at once, so paging afterwards starts from pageIndex. When already
        /// open, the panel is marked closed and reopened on the page after animationTime; during
        /// that delay a Show(bool) call treats it as closed.
        /// </summary>
        public override void Show(int pageIndex, bool useCloseButton = false)
        {
            currentPage = pageIndex;
            if (isActive)
            {
                SM_TopUIBarManager.Instance.ClearAllPopUp();
                GameAudioManager.instance.UIButtonSfx(GameAudioManager.instance.clip.topUIBtnSfx);
                isActive = false;
                CommonFunction.DelayCall(this, animationTime, () =>
                {
                    ShowPage(pageIndex, true);
                    ToggleContinueButton(true);

                    showAnimator.Play(showClip);
                    isActive = true;
                });
            }
            else
            {
                ShowPage(pageIndex, true);
                ToggleContinueButton(true);

                showAnimator.Play(showClip);
                isActive = true;
            }
        }

        /// <summary>
        /// Instant mode sets scales directly, (1,1,1) on the target and (0,0,1) on the rest, with
        /// no sound. Otherwise each page tweens from its current x scale, the target to 1 and the
        /// others to 0. An out of range targetPage leaves every page at scale zero.
        /// </summary>
        private void ShowPage(int targetPage, bool isInstant = false)
        {
            if (openPageCo != null)
            {
                StopCoroutine(openPageCo);
            }
            if (!isInstant)
            {
                GameAudioManager.instance.UIButtonSfx(GameAudioManager.instance.clip.paytablePaging);
            }
            for (int index = 0; index < pageHolder.Length; index++)
            {
                if (pageHolder[index] != null)
                {
                    // Show immediately.
                    if (isInstant)
                    {
                        pageHolder[index].transform.localScale = (index == targetPage) ? Vector3.one : new Vector3(0, 0, 1);
                        continue;
                    }

                    if (index == targetPage)
                    {
                       openPageCo =  CommonFunction.TweenScale(this,pageHolder[index], Axis.XY, pageHolder[index].transform.localScale.x, 1, 0.1f, 0.1f, null, openPageCurve);
                    }
                    else
                    {
                        CommonFunction.TweenScale(pageHolder[index], Axis.XY, pageHolder[index].transform.localScale.x, 0, 0.1f, 0, null, closePageCurve);
                    }
                }
            }
        }

        /// <summary>
        /// isShow true is continue mode: continue buttons on, paging buttons off, extended
        /// background on; false is the reverse. The backgrounds switch only when both are assigned.
        /// </summary>
        private void ToggleContinueButton(bool isShow)
        {
            foreach (GameObject button in continueButton)
            {
                if (button != null)
                    button.SetActive(isShow);
            }

            foreach (GameObject button in previousPageButton)
            {
                if (button != null)
                    button.SetActive(!isShow);
            }

            foreach (GameObject button in nextPageButton)
            {
                if (button != null)
                    button.SetActive(!isShow);
            }

            if (normalBackground != null && extendedBackground != null)
            {
                normalBackground.SetActive(!isShow);
                extendedBackground.SetActive(isShow);
            }
        }

        /// <summary>
        /// uGUI buttons get a wrapping lambda and tk2d buttons get call itself. A GameObject
        /// carrying both components gets only the uGUI listener.
        /// </summary>
        private void AddListenerToButton(GameObject[] buttonArray, System.Action call)
        {
            foreach (GameObject buttonGO in buttonArray)
            {
                if (buttonGO.GetComponent<Button>() != null)
                    buttonGO.GetComponent<Button>().onClick.AddListener(() => {call(); });
                else if (buttonGO.GetComponent<tk2dUIItem>() != null)
                    buttonGO.GetComponent<tk2dUIItem>().OnClick += call;
                else
                    Debug.LogError("No button component found in GameObject : " + buttonGO.name);
            }
        }

        /// <summary>
        /// A wrapping lambda cannot be removed by reference, so uGUI buttons lose all their runtime
        /// listeners. On tk2d buttons, the handler is chosen by comparing the array reference with
        /// the three button fields, and only that handler is removed.
        /// </summary>
        private void RemoveClickListener(GameObject[] buttonArray)
        {
            foreach (GameObject buttonGO in buttonArray)
            {
                if (buttonGO.GetComponent<Button>() != null)
                    buttonGO.GetComponent<Button>().onClick.RemoveAllListeners();
                else if (buttonGO.GetComponent<tk2dUIItem>() != null)
                    buttonGO.GetComponent<tk2dUIItem>().OnClick -= (buttonArray == previousPageButton) ? (System.Action)OnClickPreviousPage : (buttonArray == nextPageButton) ? (System.Action)OnClickNextPage : OnClickContinue;
                else
                    Debug.LogError("No button component found in GameObject : " + buttonGO.name);
            }
        }

        /// <summary>
        /// Paging wraps around: with three pages, previous from 0 goes to 2 and next from 2 goes to
        /// 0.
        /// </summary>
        private void OnClickPreviousPage()
        {
            currentPage = currentPage <= 0 ? pageHolder.Length - 1 : currentPage - 1;
            ShowPage(currentPage);
        }

        private void OnClickNextPage()
        {
            currentPage = currentPage >= pageHolder.Length - 1 ? 0 : currentPage + 1;
            ShowPage(currentPage);
        }

        /// <summary>
        /// jpEnterTransition must carry an Animator with a "Play" state, and room5401audioManager
        /// must have been found in Awake.
        /// </summary>
        private void OnClickContinue()
        {
            SM_TopUIBarManager.Instance.ClearAllPopUp();
            GameAudioManager.instance.UIButtonSfx(GameAudioManager.instance.clip.topUIBtnSfx);
            jpEnterTransition.GetComponent<Animator>().Play("Play");
            room5401audioManager.PlaySfx(room5401audioManager.clip.environmentVoiceOvers[2], room5401audioManager.asMultiSource[1],false);
        }
    }
}
