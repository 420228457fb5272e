/*
 * Runs a pick-to-reveal screen shown before free spins, where the player taps a fixed number of
 * selection buttons to raise the spin count or multiplier. Each tap disables its button, records
 * the index in order and asks the controller for that pick's result. Results arrive later through
 * UpdateValue and are matched to the picks in the order they were made. When the last result
 * lands, the remaining buttons are revealed with random filler values and the pop-up view is told
 * to leave the selection. Restored picks queued before enabling are replayed in OnEnable against
 * preSelectionNum.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Fenrivia.Slot
{
    public class BasePreFreeSpinMainView : MonoBehaviour
    {
        [Header("Selection Object")]

        [SerializeField] protected GameObject[] selectionObj;
        /// <summary>
        /// One prompt object per pick stage; only the entry matching the current click count is
        /// shown.
        /// </summary>
        [SerializeField] protected GameObject[] clickActionObj;
        [SerializeField] protected int totalClick = 2;

        [SerializeField] protected int originalSpins = 8;
        [SerializeField] protected int originalMultiplier = 2;
        /// <summary>
        /// Working totals shown on screen; OnDisable resets them to the original values.
        /// </summary>
        protected int currentSpins = 8;
        protected int currentMultiplier = 2;
        /// <summary>
        /// currentClick counts taps sent, currentReceive counts results applied; the two advance
        /// independently because results arrive asynchronously.
        /// </summary>
        protected int currentClick;
        protected int currentReceive;

        [SerializeField] protected GameObject spinsText;
        [SerializeField] protected GameObject multiplierText;
        [SerializeField] protected float delayComplete;

        protected BaseController controller;
        protected BasePopUpMainView popUpMainView;
        protected List<int> clickedList = new List<int>();
        protected List<int> restoreFS = new List<int>();
        protected List<int> restoreMultiplier = new List<int>();

        /// <summary>
        /// Button indexes for restored picks, consumed in order: all restored spin values first,
        /// then multiplier values.
        /// </summary>
        public int[] preSelectionNum;

        protected virtual void Start()
        {
            controller = FindObjectOfType<BaseController>();
            popUpMainView = FindObjectOfType<BasePopUpMainView>();
        }

        /// <summary>
        /// Must run before OnEnable, which replays and then clears the queued values.
        /// </summary>
        public virtual void RestoreSectionFreeSpinNum(int _currentClick, int _number)
        {
            currentClick = _currentClick;
            restoreFS.Add(_number);
            currentSpins = _number;
        }

        public virtual void RestoreSectionFreeSpinMultiplier(int _currentClick, int _number)
        {
            currentClick = _currentClick;
            restoreMultiplier.Add(_number);
            currentMultiplier = _number;
        }

        protected virtual void OnEnable()
        {
            for (int i = 0; i < selectionObj.Length; i++)
            {
                // The for loop shares one variable across iterations, so each listener needs its
                // own copy or every button would report the final index.
                int x = i;

                selectionObj[i].GetComponent<Button>().interactable = true;
                selectionObj[i].GetComponentInChildren<Button>().onClick.AddListener(() => OnClickSelection(x));
            }

            if (spinsText != null)
            {
                spinsText.GetComponent<TextMeshProUGUI>().text = currentSpins.ToString();
            }

            if (multiplierText != null)
            {
                multiplierText.GetComponent<TextMeshProUGUI>().text = "x" + currentMultiplier.ToString();
            }

            clickedList.Clear();

            UpdateActionText(currentClick);

            // Each restored entry takes the next preSelectionNum index, disables that button and
            // feeds UpdateValue with the other field zero. This advances currentReceive exactly as
            // a live result would.
            if (currentClick != 0)
            {
                int c = 0;

                for (int i = 0; i < restoreFS.Count; i++)
                {
                    selectionObj[preSelectionNum[c]].GetComponent<Button>().interactable = false;
                    clickedList.Add(preSelectionNum[c]);
                    BaseSoundMainView.instance.PlayCustomSoundEffect(BaseSoundMainView.instance.preFSSelectionClip);
                    UpdateValue(restoreFS[i], 0);
                    c++;
                }

                for (int i = 0; i < restoreMultiplier.Count; i++)
                {
                    selectionObj[preSelectionNum[c]].GetComponent<Button>().interactable = false;
                    clickedList.Add(preSelectionNum[c]);
                    BaseSoundMainView.instance.PlayCustomSoundEffect(BaseSoundMainView.instance.preFSSelectionClip);
                    UpdateValue(0, restoreMultiplier[i]);
                    c++;
                }
            }

            // Cleared unconditionally so a later enable does not replay the same picks.
            restoreMultiplier.Clear();
            restoreFS.Clear();
        }

        protected virtual void OnDisable()
        {
            for (int i = 0; i < selectionObj.Length; i++)
            {
                selectionObj[i].GetComponentInChildren<Button>().onClick.RemoveAllListeners();
            }

            currentClick = 0;
            currentReceive = 0;
            currentSpins = originalSpins;
            currentMultiplier = originalMultiplier;
        }

        /// <summary>
        /// An index past the last prompt hides them all, e.g. after the final pick with two prompts
        /// and currentClick 2.
        /// </summary>
        void UpdateActionText(int index)
        {
            for (int i = 0; i < clickActionObj.Length; i++)
            {
                if (index == i)
                {
                    clickActionObj[i].SetActive(true);
                }
                else
                {
                    clickActionObj[i].SetActive(false);
                }
            }
        }

        public virtual void OnClickSelection(int index)
        {
            // Extra taps after the limit are ignored, but the listener stays attached until
            // OnDisable.
            if (currentClick >= totalClick)
            {
                return;
            }

            selectionObj[index].GetComponent<Button>().interactable = false;
            currentClick++;
            UpdateActionText(currentClick);
            clickedList.Add(index);
            controller.RequestFreeSpinSelectionData(index, totalClick);
            BaseSoundMainView.instance.PlayCustomSoundEffect(BaseSoundMainView.instance.preFSSelectionClip);
        }

        /// <summary>
        /// A zero argument means that field is not part of this result. The pick's own label shows
        /// the gain over the original: with originalSpins 8, UpdateValue(12, 0) sets the total to
        /// 12 and labels the button 4. With originalMultiplier 2, a multiplier of 3 shows x3 in
        /// total and x1 on the button.
        /// </summary>
        public virtual void UpdateValue(int freeSpinNum, int multiplier)
        {
            if (freeSpinNum != 0)
            {
                currentSpins = freeSpinNum;
                int spinNum = freeSpinNum - originalSpins;

                if (spinsText != null)
                {
                    spinsText.GetComponent<TextMeshProUGUI>().text = currentSpins.ToString();
                }

                // The bound check skips the label when more results arrive than picks were
                // recorded.
                if (currentReceive < clickedList.Count && selectionObj[clickedList[currentReceive]].GetComponentInChildren<TextMeshProUGUI>(true) != null)
                {
                    selectionObj[clickedList[currentReceive]].GetComponentInChildren<TextMeshProUGUI>(true).text = spinNum.ToString();
                }
            }

            if (multiplier != 0)
            {
                currentMultiplier = multiplier;
                int multipliers = multiplier - originalMultiplier;

                if (multiplierText != null)
                {
                    multiplierText.GetComponent<TextMeshProUGUI>().text = "x" + currentMultiplier.ToString();
                }

                if (currentReceive < clickedList.Count && selectionObj[clickedList[currentReceive]].GetComponentInChildren<TextMeshProUGUI>(true) != null)
                {
                    selectionObj[clickedList[currentReceive]].GetComponentInChildren<TextMeshProUGUI>(true).text = "x" + multipliers.ToString();
                }
            }

            if (currentReceive < clickedList.Count)
            {
                selectionObj[clickedList[currentReceive]].GetComponentInChildren<Animator>().Play("Selected");
            }

            // Advanced even when no pick matched, so completion still fires after totalClick
            // results.
            currentReceive++;

            if (currentReceive == totalClick)
            {
                CompleteGame();
            }
        }

        protected virtual void CompleteGame()
        {
            StartCoroutine(CompleteGameIE());
        }

        protected virtual IEnumerator CompleteGameIE()
        {
            yield return new WaitForSeconds(delayComplete);

            //Select remaining
            for (int i = 0; i < selectionObj.Length; i++)
            {
                if (selectionObj[i].GetComponent<Button>().IsInteractable())
                {
                    if (Random.Range(0, 2) == 0)
                    {
                        selectionObj[i].GetComponentInChildren<TextMeshProUGUI>(true).text = Random.Range(1, 16).ToString();
                    }   
                    else
                    {
                        selectionObj[i].GetComponentInChildren<TextMeshProUGUI>(true).text = "x" + Random.Range(1, 3);
                    }

                    selectionObj[i].GetComponentInChildren<Animator>().Play("Disable");
                    yield return new WaitForSeconds(0.5f);
                }
            }

            popUpMainView.ExitSelection();
        }

        /// <summary>
        /// Zero leaves the matching original untouched. The new value is not copied into the
        /// current totals; it applies to later result labels and to the reset in OnDisable.
        /// </summary>
        public void UpdateOriginalSpinNumber(int num = 0, int multi = 0)
        {
            if (num != 0)
            {
                originalSpins = num;
            }

            if (multi != 0)
            {
                originalMultiplier = multi;
            }
        }
    }
}
