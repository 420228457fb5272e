/*
 * Runs a pick-the-tiles bonus round. On enable it wires every selection button to
 * OnClickSelection, resets the counters and replays any values stored through RestoreBonusNumber.
 * Each click disables its tile, records the tile index in clickedList and asks the controller for
 * a value. That value comes back through UpdateValue, which fills tiles in click order using
 * currentReceive. When totalClick values have arrived, a delayed coroutine shows random amounts on
 * the unpicked tiles and passes the summed win to the pop-up view.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using TMPro;

namespace Fenrivia.Slot
{
    public class BaseBonusMainView : MonoBehaviour
    {
        [Header("Selection Object")]
        [SerializeField] public GameObject[] selectionObj;
        [SerializeField] private GameObject[] clickActionObj;
        [SerializeField] protected int totalClick = 3;

        protected int currentClick;
        protected int currentReceive;
        protected int totalWin;
        protected List<int> clickedList = new List<int>();
        protected List<int> bonusNumber = new List<int>();

        [SerializeField] protected GameObject totalWinText;

        [SerializeField] float delayComplete;

        protected BaseController controller;
        protected BasePopUpMainView popUpMainView;
        public AudioClip bonusSelectClip;
        public int bonusValue;
        public float updateTotalWinTime;

        private void Start()
        {
            controller = FindObjectOfType<BaseController>();
            popUpMainView = FindObjectOfType<BasePopUpMainView>();
        }

        /// <summary>
        /// After assignment bonusNumber is the caller's list itself, so the Clear in OnEnable also
        /// empties the caller's list.
        /// </summary>
        public virtual void RestoreBonusNumber(List<int> _bonus)
        {
            bonusNumber.Clear();
            bonusNumber = _bonus;
        }

        protected virtual void OnEnable()
        {
            for (int i = 0; i < selectionObj.Length; i++)
            {
                // Copying the index gives each lambda its own value; capturing i directly would
                // give every listener the loop's final value.
                int closureIndex = i;
                selectionObj[i].GetComponent<Button>().interactable = true;
                selectionObj[i].GetComponentInChildren<Button>().onClick.AddListener(() => OnClickSelection(closureIndex));
            }

            if (totalWinText != null)
            {
                totalWinText.SetActive(false);
            }

            currentClick = 0;
            currentReceive = 0;
            totalWin = 0;

            clickedList.Clear();
            UpdateActionText(currentClick);

            // Restored values are assigned to tiles 0, 1, 2… in order, and clickedList is filled
            // to match so UpdateValue's lookups line up; restoring totalClick values completes the
            // game at once.
            if (bonusNumber.Count > 0) // restore case
            {
                for (int i = 0; i < bonusNumber.Count; i++)
                {
                    selectionObj[i].GetComponent<Button>().interactable = false;
                    currentClick++;
                    UpdateActionText(currentClick);
                    clickedList.Add(i);
                    UpdateValue(bonusNumber[i]);
                }

                bonusNumber.Clear();
            }
        }

        protected virtual void OnDisable()
        {
            for (int i = 0; i < selectionObj.Length; i++)
            {
                // Removing the listeners keeps the next OnEnable from adding a second listener to
                // each button.
                selectionObj[i].GetComponentInChildren<Button>().onClick.RemoveAllListeners();
            }
        }

        /// <summary>
        /// Shows only the prompt object at position index; with three objects, index 1 shows the
        /// second and hides the rest.
        /// </summary>
        private void UpdateActionText(int index)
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

            // Once index is past the end, every object was hidden above, so the last one is shown
            // again.
            if (index > clickActionObj.Length)
            {
                clickActionObj[clickActionObj.Length - 1].SetActive(true);
            }
        }

        public virtual void OnClickSelection(int index)
        {
            // Ignores clicks once totalClick picks have been made.
            if (currentClick >= totalClick)
            {
                return;
            }

            selectionObj[index].GetComponent<Button>().interactable = false;
            currentClick++;
            UpdateActionText(currentClick);
            clickedList.Add(index);
            // The value arrives later through UpdateValue, and values are matched to tiles by
            // click order, so replies are expected in the order the requests were sent.
            controller.RequestBonusData(index, totalClick); 

            if (bonusSelectClip != null)
            {
                BaseSoundMainView.instance.PlayCustomSoundEffect(bonusSelectClip);
            }
        }

        public virtual void UpdateValue(int bonus)
        {
            bonusValue = bonus;

            if (selectionObj[clickedList[currentReceive]].GetComponentInChildren<TextMeshProUGUI>(true) != null)
            {
                selectionObj[clickedList[currentReceive]].GetComponentInChildren<TextMeshProUGUI>(true).text = bonus.ToString();
            }

            totalWin += bonus;

            // The callback reads totalWin when it runs, so it shows the total at that moment.
            LeanTween.delayedCall(gameObject, updateTotalWinTime, () => { 
                if (totalWinText != null)
                {
                    totalWinText.SetActive(true);
                    totalWinText.GetComponentInChildren<TextMeshProUGUI>(true).text = totalWin.ToString();
                }

            });

            selectionObj[clickedList[currentReceive]].GetComponentInChildren<Animator>().Play("Selected");

            currentReceive++;

            // With totalClick 3, the third received value triggers completion.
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

            for (int i = 0; i < selectionObj.Length; i++)
            {
                // Still-interactable tiles are the unpicked ones; Random.Range(2, 5) on ints
                // returns 2, 3 or 4, so a last bonus of 50 shows 100, 150 or 200, one tile every
                // half second.
                if (selectionObj[i].GetComponent<Button>().IsInteractable())
                {
                    int rndMul = Random.Range(2, 5);
                    Debug.Log(rndMul);
                    Debug.LogWarning(bonusValue);
                    selectionObj[i].GetComponentInChildren<TextMeshProUGUI>(true).text = (rndMul * bonusValue).ToString();
                    selectionObj[i].GetComponentInChildren<Animator>().Play("Disable");

                    yield return new WaitForSeconds(0.5f);
                }
            }

            // Only the picked values are counted; the amounts revealed on other tiles are not
            // added.
            popUpMainView.StartExitBonus(totalWin);
        }

        /// <summary>
        /// Passing 0 or no argument keeps the current totalClick.
        /// </summary>
        public void UpdateTotalClick(int num = 0)
        {
            if (num != 0)
            {
                totalClick = num;
            }
        }
    }
}
