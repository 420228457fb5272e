/*
 * Tracks a token count that unlocks three reel areas one after another and drives how they look on
 * screen. RefreshLLockReelSetup rebuilds the areas from the game's custom data ("TotalTokenCount"
 * and "WildState"). Each UpdateLockReel call then adds one token and updates the countdown of the
 * current area. When the count reaches that area's trigger condition, coroutines open the area,
 * change the board and move on to the next one. presentPhase is the shared progress marker:
 * callers poll HasPresentComplete, and UpdateBackgroundBlocker waits on ChangeBackgroundBoard
 * through it. LockedReelArea wraps one area's blocker, porthole, count digits and animations.
 */
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Utils;
using System.Collections;

namespace ValbeTia.SlotMachine.UnityUI.Room7600
{
    public class Room7600LockReelController : MonoBehaviour
    {
        [SerializeField]
        private SlotMachineController smc;
        [SerializeField]
        private Room7600LayoutSwitcher layoutSwitch;
        /// <summary>
        /// Progress of the current UpdateLockReel presentation; it reaches presentComplete either
        /// at once or at the end of UpdateBackgroundBlocker.
        /// </summary>
        [SerializeField]
        private PresentPhaseType presentPhase;
        [SerializeField]
        private int currentTokenCount = 0;
        /// <summary>
        /// Index into lockReel of the area now counting tokens; it is -1 once every area has
        /// opened, and GetCurrentCoinPosition then returns Vector3.zero.
        /// </summary>
        [SerializeField]
        private int currentLockIndex = -1;

        public LockedReelArea[] lockReel;

        /// <summary>
        /// Fixed waits, in seconds, for the porthole open and close animations; they are not read
        /// from the animations themselves.
        /// </summary>
        private float openAnimationDuration = 2.25f;
        private float closeAnimationDuration = 2.25f;

        public enum PresentPhaseType
        {
            none,
            textPresenting,
            textPresentComplete,
            boardPresenting,
            boardPresentComplete,
            presentComplete,
        }

        public int GetCurrentTokenCount()
        {
            return currentTokenCount;
        }

        public int GetCurrentLockIndex()
        {
            return currentLockIndex;
        }

        public Vector3 GetCurrentCoinPosition()
        {
            if (currentLockIndex == -1)
                return Vector3.zero;

            return lockReel[currentLockIndex].GetCoinPosition();
        }

        public void RefreshLLockReelSetup()
        {
            ReSetup();
            UpdateSetup();
        }

        /// <summary>
        /// An empty array yields true. HideBackgroundBlocker sets isOpened, so an area counts as
        /// unlocked once its blocker is hidden.
        /// </summary>
        public bool IsAllReelUnlocked()
        {
            for (int i = 0; i < lockReel.Length; i++)
            {
                if (!lockReel[i].isOpened)
                    return false;
            }
            return true;
        }

        public bool HasPresentComplete()
        {
            if (presentPhase == PresentPhaseType.presentComplete)
                return true;

            return false;
        }

        /// <summary>
        /// The token count is cumulative and is not reset when the index advances, and
        /// HasMeetTriggerCondition needs exact equality. An area therefore opens only on the call
        /// where the running total equals its trigger condition.
        /// </summary>
        public void UpdateLockReel()
        {
            presentPhase = PresentPhaseType.textPresenting;
            if (currentLockIndex > -1)
            {
                currentTokenCount += 1;
                lockReel[currentLockIndex].UpdateText(currentTokenCount);
                if (lockReel[currentLockIndex].HasMeetTriggerCondition(currentTokenCount))
                {
                    // The phase stays boardPresenting until the coroutine finishes, so
                    // HasPresentComplete reports false during the animations.
                    presentPhase = PresentPhaseType.boardPresenting;
                    StartCoroutine(UpdateBackgroundBlocker(currentLockIndex));
                }
                else
                {
                    presentPhase = PresentPhaseType.presentComplete;
                }
            }
            else
            {
                presentPhase = PresentPhaseType.presentComplete;
            }
        }

        private IEnumerator UpdateBackgroundBlocker(int lockIndex)
        {
            // The last area skips the porthole close and the removal here; case 3 of
            // ChangeBackgroundBoard plays its removal instead.
            if (lockIndex != 2)
            {
                lockReel[lockIndex].PlayTriggerEvent("PlayCloseAnimation");
                yield return new WaitForSeconds(closeAnimationDuration);
                lockReel[lockIndex].PlayRemoveReelAnim();
            }

            lockReel[lockIndex].HideBackgroundBlocker();
            lockReel[lockIndex].HidePortHole();
            
            // For indices 0 to 2 this waits on ChangeBackgroundBoard, and each of its branches
            // sets boardPresentComplete, so the wait ends. Cases 2 and 3 have no yield, so they
            // set it as soon as StartCoroutine is called.
            if (lockIndex <= 2)
            {
                StartCoroutine(ChangeBackgroundBoard(lockIndex));
                yield return new WaitUntil(() => { return presentPhase == PresentPhaseType.boardPresentComplete; });
            }
            presentPhase = PresentPhaseType.presentComplete;
            // Moves to the next area, or to -1 after the last one (index 2 with three areas).
            currentLockIndex = (currentLockIndex + 1 < lockReel.Length) ? currentLockIndex + 1 : -1;
        }

        private void ReSetup()
        {
            presentPhase = PresentPhaseType.none;
            // The reset below is written for exactly three areas; any other length only logs an
            // error and leaves the areas as they are.
            if (lockReel.Length == 3)
            {
                lockReel[0].ResetAll();

                lockReel[1].ResetAll();
                lockReel[1].HideText();

                // HideBackgroundBlocker sets isOpened to true, so the explicit isOpened = false
                // below must come after it to keep the third area counted as locked.
                lockReel[2].ResetAll();
                lockReel[2].HideBackgroundBlocker();
                lockReel[2].HideText();
                lockReel[2].isOpened = false;
            }
            else
            {
                Debug.LogError("problem...");
            }
        }
        
        private void UpdateSetup()
        {
            // With no custom data, these defaults leave the first area active with zero tokens.
            currentTokenCount = 0;
            currentLockIndex = 0;
            if (smc.SlotDataHandler.GetGameData.customData == null)
                return;

            // int.Parse throws on a non-numeric value, so the custom data must hold integer
            // strings under these keys.
            currentTokenCount = int.Parse(smc.SlotDataHandler.GetGameData.customData["TotalTokenCount"]);
            var wildStat = int.Parse(smc.SlotDataHandler.GetGameData.customData["WildState"]);
            // WildState is read as a ladder: above 1 the first area is open, above 2 the second is
            // open too, and above 3 all areas are open. For example, WildState 3 opens areas 0 and
            // 1, shows area 2 with its blocker and sets the index to 2.
            if (wildStat > 1)
            {
                currentLockIndex = 1;
                lockReel[0].isOpened = true;
                lockReel[0].HideBackgroundBlocker();
                lockReel[0].HidePortHole();
                lockReel[0].HideText();
                
                lockReel[1].ShowText();
                // The open animation on area 1 plays only when area 1 is the current area; at
                // higher states it is marked opened in the next block instead.
                if (wildStat == 2)
                    lockReel[1].PlayTriggerEvent("PlayOpenAnimation");
            }
            if (wildStat > 2)
            {
                currentLockIndex = 2;
                lockReel[1].isOpened = true;
                lockReel[1].HideBackgroundBlocker();
                lockReel[1].HidePortHole();
                lockReel[1].HideText();
                
                lockReel[2].ShowText();
                lockReel[2].ShowBackgroundBlocker();
                lockReel[2].PlayAppearReelAnim();
            }

            if (wildStat > 3)
            {
                currentLockIndex = -1;
                lockReel[2].HideBackgroundBlocker();
                lockReel[2].HideText();

            }

            // Shows the remaining count for the current area. For example, trigger condition 10
            // with 4 tokens selects digit child 6; a negative result is skipped by SetupText.
            if (currentLockIndex != -1)
            {
                int val = lockReel[currentLockIndex].GetTriggerCondition() - currentTokenCount;
                SetupText(val, currentLockIndex);
            }
        }

        private void SetupText(int value, int index)
        {
            if (value < 0)
                return;
            lockReel[index].SetupText(value);
        }

        /// <summary>
        /// The parameter hides the field of the same name. It holds the index of the area just
        /// opened, and the method prepares the area after it.
        /// </summary>
        private IEnumerator ChangeBackgroundBoard(int currentLockIndex)
        {
            int advLockIndex = currentLockIndex + 1;
            switch (advLockIndex)
            {
                // For area 1, its count is shown only after the open animation's wait, so
                // boardPresentComplete is set after that delay.
                case 1:
                    layoutSwitch.ReplaceFreeSpinReelControllers();
                    lockReel[advLockIndex].PlayTriggerEvent("PlayOpenAnimation");
                    yield return new WaitForSeconds(openAnimationDuration);
                    lockReel[advLockIndex].ShowText();
                    presentPhase = PresentPhaseType.boardPresentComplete;
                    break;
                case 2:
                    layoutSwitch.ReplaceFreeSpinReelControllers();
                    // ShowBackgroundBlocker resets isOpened to false, so area 2 stays locked while
                    // its count runs.
                    lockReel[advLockIndex].PlayAppearReelAnim();
                    lockReel[advLockIndex].ShowBackgroundBlocker();
                    lockReel[advLockIndex].ShowText();
                    presentPhase = PresentPhaseType.boardPresentComplete;
                    break;
                // There is no fourth area; this case finishes the third one by playing its
                // removal.
                case 3:
                    lockReel[2].PlayRemoveReelAnim();
                    presentPhase = PresentPhaseType.boardPresentComplete;
                    break;
                default:
                    Debug.LogError("Out of range");
                    presentPhase = PresentPhaseType.boardPresentComplete;
                    break;
            }        
        }
    }

    [System.Serializable]
    public class LockedReelArea
    {
        [SerializeField]
        private Vector3 coinPosition;
        [SerializeField]
        private GameObject backgroundBoard;
        [SerializeField]
        private GameObject countNumber;
        [SerializeField]
        private GameObject portHole;
        /// <summary>
        /// Cumulative token total at which this area opens; it is compared with the controller's
        /// running count.
        /// </summary>
        [SerializeField]
        private int triggerCondition = 10;
        [SerializeField]
        private Animation boardAnimation;
        public bool isOpened = false;

        public GameObject GetObject()
        {
            return backgroundBoard;
        }

        public Vector3 GetCoinPosition()
        {
            return coinPosition;
        }

        public int GetTriggerCondition()
        {
            return triggerCondition;
        }

        /// <summary>
        /// Exact match only: a count that passes the condition without equalling it never triggers.
        /// </summary>
        public bool HasMeetTriggerCondition(int currentCount = 0)
        {
            if (currentCount == triggerCondition)
                return true;
            else
                return false;
        }

        public void ResetAll()
        {
            ShowBackgroundBlocker();
            ShowPortHole();
            ResetText();
            PlayTriggerEvent("Reset");
            isOpened = false;
            StopRemoveReelAnim();
        }

        /// <summary>
        /// Uses the Animation component if one is assigned. Otherwise it moves the parent's
        /// LeanTweenMotionHelper to local y 286.5, while PlayAppearReelAnim moves it to 199.5.
        /// </summary>
        public void PlayRemoveReelAnim()
        {
            if (boardAnimation != null)
            {
                boardAnimation.Play();
                return;
            }
            GetObject().GetComponentInParent<LeanTweenMotionHelper>().TweenMoveLocalPos(new Vector3(0f, 286.5f, 0f));
        }

        public void PlayAppearReelAnim()
        {
            GetObject().GetComponentInParent<LeanTweenMotionHelper>().TweenMoveLocalPos(new Vector3(0f, 199.5f, 0f));
        }

        /// <summary>
        /// Only zeroes the parent's rotation; a position set by the tween in PlayRemoveReelAnim is
        /// not undone here.
        /// </summary>
        public void StopRemoveReelAnim() 
        {
            backgroundBoard.transform.parent.gameObject.transform.eulerAngles = new Vector3(0f, 0f, 0f);
        }

        public void HideBackgroundBlocker()
        {
            // Blocker visibility and isOpened are kept in step here and in ShowBackgroundBlocker.
            backgroundBoard.SetActive(false);
            isOpened = true;
        }

        public void ShowBackgroundBlocker() 
        {
            backgroundBoard.SetActive(true);
            isOpened = false;
        }

        public void HidePortHole()
        {
            if (portHole != null)
                portHole.SetActive(false);
        }

        public void ShowPortHole()
        {
            if (portHole != null)
                portHole.SetActive(true);
        }

        /// <summary>
        /// Without a porthole the event is dropped; with one, the porthole must carry a
        /// GenericUnityEventTriggerHandler.
        /// </summary>
        public void PlayTriggerEvent(string key)
        {
            if (portHole != null)
                portHole.GetComponent<GenericUnityEventTriggerHandler>().TriggerEventWithKey(key);
        }


        public void HideText()
        {
            countNumber.transform.parent.gameObject.SetActive(false);
        }

        public void ShowText()
        {
            countNumber.transform.parent.gameObject.SetActive(true);
        }

        /// <summary>
        /// Activates only the child whose index equals the value and hides the others. A value of 0
        /// instead calls itself once with 10, which shows child 10, the same child ResetText shows.
        /// </summary>
        public void SetupText(int currentValue = 0) 
        {
            for (int i = 0; i < countNumber.transform.childCount; i++)
            {
                if (i == currentValue)
                {
                    countNumber.transform.GetChild(i).gameObject.SetActive(true);
                }
                else
                {
                    countNumber.transform.GetChild(i).gameObject.SetActive(false);
                }
            }

            if (currentValue == 0)
                SetupText(10);
        }

        /// <summary>
        /// Shows the child for the remaining count. With trigger 10, a value of 7 gives 3, and a
        /// value of 13 gives -3 + 10 = 7. When the remainder is 0 the whole count display is
        /// hidden.
        /// </summary>
        public void UpdateText(int currenValue = 0)
        {
            int totalCount = triggerCondition - currenValue;
            if (currenValue > triggerCondition)
                totalCount += triggerCondition;

            for (int i = 0; i < countNumber.transform.childCount; i++)
            {
                if (i == totalCount)
                {
                    countNumber.transform.GetChild(i).gameObject.SetActive(true);
                }
                else
                {
                    countNumber.transform.GetChild(i).gameObject.SetActive(false);
                }
            }

            if (totalCount == 0)
                HideText();
        }

        /// <summary>
        /// Re-enables the count display and shows only child 10; with fewer than 11 children, every
        /// digit stays hidden.
        /// </summary>
        public void ResetText()
        {
            countNumber.transform.parent.gameObject.SetActive(true);
            for (int i = 0; i < countNumber.transform.childCount; i++)
            {
                if (i == 10)
                {
                    countNumber.transform.GetChild(i).gameObject.SetActive(true);
                }
                else
                {
                    countNumber.transform.GetChild(i).gameObject.SetActive(false);
                }
            }
        }
    }
}
