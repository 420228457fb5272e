/*
 * Runs a pick-two bonus screen that appears before free spins. Each element of selectionsHolder is
 * a card: its first child is clicked and its second child reveals a free-spin or multiplier value.
 * Start calls InitializeGame, which builds the selection array, resets the counters, text and
 * listeners, and then fills the result tables from the spin manager's free-spin type. Each click
 * runs OnClickSelectionRespond, which flips the card and calls AssignFreeTypeItem to show a value
 * and tween the running totals. After the second pick, RevealOthersSelection shows the leftover
 * values on the unpicked cards and hands control back with DoPreFreeSpin.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    public class Room6000PreFreeSpinSelection : MonoBehaviour
    {

        /// <summary>
        /// One card of the picker: the object the player clicks, the result panel beside it, and
        /// whether this card has already been picked this round.
        /// </summary>
        [System.Serializable]
        public class SelectionObjects
        {
            public GameObject clickable;
            public GameObject result;
            public bool hasClicked;
            public float defaultClickableAlpha;
            private Button _buttonComponent;

            /// <summary>
            /// Lazily finds the Button on clickable, adds one if the object has none, and caches
            /// it. clickable must be assigned before the first read or the getter throws.
            /// </summary>
            public Button buttonComponent
            {
                get
                {
                    if (_buttonComponent == null)
                    {
                        _buttonComponent = clickable.GetComponent<Button>();
                        if (_buttonComponent == null)
                        {
                            _buttonComponent = clickable.AddComponent<Button>();
                        }
                    }
                    return _buttonComponent;
                }
                set
                {
                    _buttonComponent = value;
                }
            }
        }

        public GameObject totalFreeSpinAmountTxt;
        public GameObject totalMultiplierTxt;
        public GameObject[] selectionsHolder;
        public GameObject[] instructionText_1;
        public GameObject[] instructionText_2;

        private Room6000SpinManager spinManager;
        private PopUpManagerV2 popUpManager;
        /// <summary>
        /// Free-spin values for the first and second pick (index 0 and 1). DefineFreeType replaces
        /// this one-slot array with a two-slot array.
        /// </summary>
        private int[] freeSpinResult = new int[1];
        /// <summary>
        /// Multiplier values for the first and second pick, sized and filled the same way as
        /// freeSpinResult.
        /// </summary>
        private int[] multiplierResult = new int[1];
        private int[] othersResult = { 7, 10, 15, 5, 8 };
        /// <summary>
        /// Picks made this round: 1 switches the instruction text and 2 ends picking.
        /// </summary>
        private int clickCounter = 0;
        /// <summary>
        /// Running free-spin total shown in txtTotalFreeSpin; it starts at 8 and each pick adds the
        /// free spins it reveals.
        /// </summary>
        private int freeSpinCount = 8;
        /// <summary>
        /// Running multiplier total shown in txtTotalMultiplier; it starts at 2 and each pick adds
        /// the multiplier it reveals.
        /// </summary>
        private int multiplierCount = 2;
        private int ltFreeSpinAmount = 0;
        private int ltMultiplier = 0;
        /// <summary>
        /// Set on the second pick so no further card responds until ResetGame clears it.
        /// </summary>
        private bool disableClick = false;

        private TextMeshProUGUI txtTotalMultiplier;
        private TextMeshProUGUI txtTotalFreeSpin;
        /// <summary>
        /// Leftover values for the unpicked cards, consumed front to back by
        /// RevealUnSelectedResult; all free spins are used before any multiplier.
        /// </summary>
        private List<int> othersFreeSpin = new List<int>();
        private List<int> othersMultiplier = new List<int>();

        protected Room6000AudioManager audioManager;
        private Dictionary<int, int> freeSpinType = new Dictionary<int, int>
        {
            {7, 10}
        };

        /// <summary>
        /// Built by SetupSelection with one entry per selectionsHolder element, in the same order.
        /// </summary>
        protected SelectionObjects[] selection;

        /// <summary>
        /// Caches the managers and the two total text components. Start runs after Awake, so these
        /// are ready before InitializeGame uses them.
        /// </summary>
        private void Awake()
        {

            spinManager = FindObjectOfType<Room6000SpinManager>();
            popUpManager = FindObjectOfType<PopUpManagerV2>();
            transform.localPosition = new Vector3(0, 0, 0);
            txtTotalMultiplier = totalMultiplierTxt.GetComponent<TextMeshProUGUI>();
            txtTotalFreeSpin = totalFreeSpinAmountTxt.GetComponent<TextMeshProUGUI>();
            audioManager = FindObjectOfType<Room6000AudioManager>();
        }


        private void Start()
        {
            InitializeGame();
        }

        /// <summary>
        /// Returns the screen to its pre-pick state: zeroes the result arrays, shows the first
        /// instruction set, writes the starting totals 8 and 2, unlocks clicks and rebinds every
        /// card. It walks selection, so SetupSelection must run first.
        /// </summary>
        private void ResetGame()
        {
            clickCounter = 0;
            for (int i = 0; i < freeSpinResult.Length; i++)
            {
                freeSpinResult[i] = 0;
            }
            for (int i = 0; i < multiplierResult.Length; i++)
            {
                multiplierResult[i] = 0;
            }
            for (int i = 0; i < instructionText_1.Length; i++)
            {
                instructionText_1[i].SetActive(true);
            }
            for (int i = 0; i < instructionText_2.Length; i++)
            {
                instructionText_2[i].SetActive(false);
            }

            freeSpinCount = 8;
            multiplierCount = 2;
            txtTotalMultiplier.text = multiplierCount.ToString();
            txtTotalFreeSpin.text = freeSpinCount.ToString();
            disableClick = false;
            ResetSelectionObject();
            AddClickListener();
        }

        /// <summary>
        /// The result's child 0 is the free-spin panel and child 1 is the multiplier panel; both
        /// are hidden. A card built without a result child is skipped here.
        /// </summary>
        protected void ResetSelectionObject()
        {
            for (int i = 0; i < selection.Length; i++)
            {
                if (selection[i].result != null)
                {
                    selection[i].result.transform.GetChild(1).gameObject.SetActive(false);
                }
                if (selection[i].result != null)
                {
                    selection[i].result.transform.GetChild(0).gameObject.SetActive(false);
                }
                // Leaves the Image enabled but almost fully transparent (alpha 0.01). The card art
                // comes from the Animator below, which needs an Animator on the clickable or one
                // of its children.
                selection[i].clickable.GetComponent<Image>().enabled = true;
                selection[i].clickable.GetComponent<Image>().color = new Color(
                    1f,
                    1f,
                    1f,
                    0.01f);
                selection[i].hasClicked = false;
                selection[i].clickable.GetComponentInChildren<Animator>().Play("Idle");
            }
        }
        protected void AddClickListener()
        {
            for (int i = 0; i < selection.Length; i++)
            {
                // Copies i so each lambda keeps its own index. A for loop shares one i, so without
                // the copy every listener would read selection.Length and index out of range.
                var index = i;
                // Clearing first stops repeated resets from stacking listeners, which would run
                // the click handler more than once per click.
                selection[i].buttonComponent.onClick.RemoveAllListeners();
                selection[i].buttonComponent.onClick.AddListener(() => OnClickSelectionRespond(index));
            }
        }

        public void InitializeGame()
        {
            audioManager.StopAudioSourceSFX();
            audioManager.PlayBonusIntro();
            audioManager.EnterBonus();
            // Holder child 0 becomes the clickable and child 1 becomes the result.
            SetupSelection(0, 1);
            ResetGame();
            // Runs after ResetGame because ResetGame zeroes the result arrays and would wipe the
            // values assigned here.
            DefineFreeType(spinManager.GetFreeSpinType());
        }

        private void PlayShowSelectionSfx()
        {

        }

        /// <summary>
        /// Locks clicks and starts the timed reveal of the cards that were not picked.
        /// </summary>
        void OnGameFinish()
        {
            disableClick = true;
            StartCoroutine(RevealOthersSelection());
        }

        void OnClickSelectionRespond(int index)
        {
            // Ignores a card that was already picked, any click after picking is locked, and any
            // click past the second.
            if (selection[index].hasClicked == true || disableClick == true || clickCounter > 2)
            {
                return;
            }

            clickCounter++;
            audioManager.PlayBonusReveal();

            if (clickCounter == 1)
            {
                for (int i = 0; i < instructionText_1.Length; i++)
                {
                    instructionText_1[i].SetActive(false);
                }
                for (int i = 0; i < instructionText_2.Length; i++)
                {
                    instructionText_2[i].SetActive(true);
                }
            }

            // The second pick hides both instruction sets and locks clicks before its value is
            // shown.
            if (clickCounter == 2)
            {
                disableClick = true;
                for (int i = 0; i < instructionText_1.Length; i++)
                {
                    instructionText_1[i].SetActive(false);
                }
                for (int i = 0; i < instructionText_2.Length; i++)
                {
                    instructionText_2[i].SetActive(false);
                }
            }

            // Marking the card and dropping its listener keeps one card from counting twice.
            selection[index].hasClicked = true;
            selection[index].buttonComponent.onClick.RemoveAllListeners();
            // do animation on change of image translate
            StartCoroutine(ChangeSprite(index));
            LeanTween.scale(selection[index].clickable, new Vector3(1, 1, 1), .5f).setEaseInCubic();
            // clickCounter has already been incremented, so the count passed here is 1 or 2.
            AssignFreeTypeItem(index, clickCounter);
        }

        /// <summary>
        /// Hides the flat Image, plays "Animate", then after 1 second switches the Animator to the
        /// "Selected" state.
        /// </summary>
        IEnumerator ChangeSprite(int index)
        {
            selection[index].clickable.GetComponent<Image>().enabled = false;
            selection[index].clickable.GetComponentInChildren<Animator>().Play("Animate");
            yield return new WaitForSeconds(1f);
            selection[index].clickable.GetComponentInChildren<Animator>().Play("Selected");
        }


        /// <summary>
        /// Rebuilds selection from scratch on each call. An index that is negative or not below the
        /// holder's child count leaves that field null. For example, with resultIndex 1 and a
        /// holder that has only one child, result stays null; AssignFreeTypeItem needs result set
        /// on any card that is clicked.
        /// </summary>
        protected void SetupSelection(int clickableIndex = -1, int resultIndex = -1)
        {
            selection = new SelectionObjects[selectionsHolder.Length];
            for (int i = 0; i < selection.Length; i++)
            {
                int maxChildIndex = selectionsHolder[i].transform.childCount;
                selection[i] = new SelectionObjects();
                if (clickableIndex >= 0 && clickableIndex < maxChildIndex)
                {
                    selection[i].clickable = selectionsHolder[i].transform.GetChild(clickableIndex).gameObject;
                    selection[i].defaultClickableAlpha = selection[i].clickable.GetComponent<Image>() == null ? 1f :
                    selection[i].clickable.GetComponent<Image>().color.a;
                }
                if (resultIndex >= 0 && resultIndex < maxChildIndex)
                {
                    selection[i].result = selectionsHolder[i].transform.GetChild(resultIndex).gameObject;
                }
            }
        }

        /// <summary>
        /// Maps the free-spin type to the outcome of each pick and to the leftover values. For
        /// types 1 to 10 the leftovers are whichever of 7, 10 and 15 free spins and 5 and 8
        /// multipliers the picks do not reveal. Types 1–3 give two free-spin picks. Types 4–6 give
        /// a free-spin pick then multiplier 5, and types 7–9 give a free-spin pick then multiplier
        /// 8. Type 10 gives multipliers 5 and 8. Any other value leaves both picks at 0 and no
        /// leftovers.
        /// </summary>
        private void DefineFreeType(int freeType)
        {
            othersFreeSpin.Clear();
            othersMultiplier.Clear();
            freeSpinResult = new int[2];
            multiplierResult = new int[2];

            switch (freeType)
            {
                case 1:
                    freeSpinResult[0] = 7;
                    freeSpinResult[1] = 10;
                    multiplierResult[0] = 0;
                    multiplierResult[1] = 0;
                    othersFreeSpin.Add(15);
                    othersMultiplier.Add(5);
                    othersMultiplier.Add(8);
                    break;
                case 2:
                    freeSpinResult[0] = 7;
                    freeSpinResult[1] = 15;
                    multiplierResult[0] = 0;
                    multiplierResult[1] = 0;
                    othersFreeSpin.Add(10);
                    othersMultiplier.Add(5);
                    othersMultiplier.Add(8);
                    break;
                case 3:
                    freeSpinResult[0] = 10;
                    freeSpinResult[1] = 15;
                    multiplierResult[0] = 0;
                    multiplierResult[1] = 0;
                    othersFreeSpin.Add(7);
                    othersMultiplier.Add(5);
                    othersMultiplier.Add(8);
                    break;
                case 4:
                    freeSpinResult[0] = 7;
                    multiplierResult[0] = 5;
                    freeSpinResult[1] = 0;
                    multiplierResult[1] = 0;
                    othersFreeSpin.Add(15);
                    othersFreeSpin.Add(10);
                    othersMultiplier.Add(8);
                    break;
                case 5:
                    freeSpinResult[0] = 10;
                    multiplierResult[0] = 5;
                    freeSpinResult[1] = 0;
                    multiplierResult[1] = 0;
                    othersFreeSpin.Add(15);
                    othersFreeSpin.Add(7);
                    othersMultiplier.Add(8);
                    break;
                case 6:
                    freeSpinResult[0] = 15;
                    multiplierResult[0] = 5;
                    freeSpinResult[1] = 0;
                    multiplierResult[1] = 0;
                    othersFreeSpin.Add(10);
                    othersFreeSpin.Add(7);
                    othersMultiplier.Add(8);
                    break;
                case 7:
                    freeSpinResult[0] = 7;
                    multiplierResult[0] = 8;
                    freeSpinResult[1] = 0;
                    multiplierResult[1] = 0;
                    othersFreeSpin.Add(15);
                    othersFreeSpin.Add(10);
                    othersMultiplier.Add(5);
                    break;
                case 8:
                    freeSpinResult[0] = 10;
                    multiplierResult[0] = 8;
                    freeSpinResult[1] = 0;
                    multiplierResult[1] = 0;
                    othersFreeSpin.Add(15);
                    othersFreeSpin.Add(7);
                    othersMultiplier.Add(5);
                    break;
                case 9:
                    freeSpinResult[0] = 15;
                    multiplierResult[0] = 8;
                    freeSpinResult[1] = 0;
                    multiplierResult[1] = 0;
                    othersFreeSpin.Add(10);
                    othersFreeSpin.Add(7);
                    othersMultiplier.Add(5);
                    break;
                case 10:
                    multiplierResult[0] = 5;
                    multiplierResult[1] = 8;
                    freeSpinResult[0] = 0;
                    freeSpinResult[1] = 0;
                    othersFreeSpin.Add(15);
                    othersFreeSpin.Add(7);
                    othersFreeSpin.Add(10);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Pick 1 shows freeSpinResult[0], except for type 10, which shows multiplierResult[0].
        /// Pick 2 shows freeSpinResult[1] for types 1–3, multiplierResult[1] for type 10 and
        /// multiplierResult[0] otherwise, and then ends the game. Example for type 5: pick 1
        /// reveals 10 free spins (total 8→18) and pick 2 reveals multiplier 5 (total 2→7).
        /// </summary>
        private void AssignFreeTypeItem(int selectionIndex, int clickCount)
        {
            int multiplierToShow = 0;
            int freeSpinToShow = 0;

            int targetMultiplierCount = multiplierCount;
            int targetFreeSpinCount = freeSpinCount;

            if (clickCount == 1)
            {
                // First click.
                if (spinManager.GetFreeSpinType() != 10)
                {
                    freeSpinToShow = freeSpinResult[0];
                    selection[selectionIndex].result.transform.GetChild(1).gameObject.SetActive(false);
                    selection[selectionIndex].result.transform.GetChild(0).gameObject.SetActive(true);
                    selection[selectionIndex].result.transform.GetChild(0).transform.GetChild(0).
                    GetComponent<TextMeshProUGUI>().text = CommonFunction.TranslateNumberToText(freeSpinToShow);
                }
                else
                {
                    // Get multiplier result
                    multiplierToShow = multiplierResult[0];
                    selection[selectionIndex].result.transform.GetChild(1).gameObject.SetActive(true);
                    selection[selectionIndex].result.transform.GetChild(0).gameObject.SetActive(false);
                    selection[selectionIndex].result.transform.GetChild(1).transform.GetChild(0).
                    GetComponent<TextMeshProUGUI>().text = CommonFunction.TranslateNumberToText(multiplierToShow);
                }
            }
            else if (clickCount == 2)
            {
                // Second click. Everything deisplayed, popup done and can do state change.
                if (spinManager.GetFreeSpinType() >= 1 && spinManager.GetFreeSpinType() <= 3)
                {
                    // Get Free Spin result
                    freeSpinToShow = freeSpinResult[1];
                    selection[selectionIndex].result.transform.GetChild(1).gameObject.SetActive(false);
                    selection[selectionIndex].result.transform.GetChild(0).gameObject.SetActive(true);
                    selection[selectionIndex].result.transform.GetChild(0).transform.GetChild(0).
                    GetComponent<TextMeshProUGUI>().text = CommonFunction.TranslateNumberToText(freeSpinToShow);
                }
                else if (spinManager.GetFreeSpinType() == 10)
                {
                    // Get multiplier result
                    multiplierToShow = multiplierResult[1];
                    selection[selectionIndex].result.transform.GetChild(1).gameObject.SetActive(true);
                    selection[selectionIndex].result.transform.GetChild(0).gameObject.SetActive(false);
                    selection[selectionIndex].result.transform.GetChild(1).transform.GetChild(0).
                    GetComponent<TextMeshProUGUI>().text = CommonFunction.TranslateNumberToText(multiplierToShow);
                }
                else
                {
                    // Get multiplier result
                    multiplierToShow = multiplierResult[0];
                    selection[selectionIndex].result.transform.GetChild(1).gameObject.SetActive(true);
                    selection[selectionIndex].result.transform.GetChild(0).gameObject.SetActive(false);
                    selection[selectionIndex].result.transform.GetChild(1).transform.GetChild(0).
                    GetComponent<TextMeshProUGUI>().text = CommonFunction.TranslateNumberToText(multiplierToShow);
                }
                OnGameFinish();
            }
            else
            {
                Debug.LogWarning("clickCount: " + clickCount + " is invalid click");
            }
            // Each branch sets at most one of the two values, so on a pick one total moves and the
            // other stays the same.
            multiplierCount = multiplierCount + multiplierToShow;
            freeSpinCount = freeSpinCount + freeSpinToShow;
            audioManager.PlayCounterLoop();
            // Counts up over 1 second from the total before this pick (new total minus the added
            // value). The format adds group separators and rounds the float to a whole number, so
            // 17.6 shows as 18. When the added value is 0 the tween runs from the total to itself
            // but still fires its completion.
            ltFreeSpinAmount = LeanTween.value(txtTotalFreeSpin.gameObject, freeSpinCount - freeSpinToShow, freeSpinCount, 1f).setOnUpdate((float amount) =>
            {
                txtTotalFreeSpin.text = amount.ToString("###,###,###,##0");
            }).setOnComplete(() =>
            {
                audioManager.PlayCounterEnd();
            }).id;
            // Each of the two tweens calls PlayCounterEnd when it finishes, so that sound plays
            // twice per pick.
            ltMultiplier = LeanTween.value(txtTotalMultiplier.gameObject, multiplierCount - multiplierToShow, multiplierCount, 1f).setOnUpdate((float amount) =>
            {
                txtTotalMultiplier.text = amount.ToString("###,###,###,##0");
            }).setOnComplete(() =>
            {
                audioManager.PlayCounterEnd();
            }).id;
        }

        /// <summary>
        /// Fills one unpicked card with the next leftover value and removes it from its list. Once
        /// both lists are empty, the card's panels stay hidden. For type 5 the leftovers are 15 and
        /// 7 free spins, then multiplier 8, so the first three unpicked cards in holder order show
        /// 15, 7 and 8.
        /// </summary>
        private void RevealUnSelectedResult(GameObject unselectedObject, int count)
        {
            if (othersFreeSpin.Count > 0)
            {
                audioManager.PlayBonusReveal();
                unselectedObject.transform.GetChild(0).gameObject.SetActive(true);
                unselectedObject.transform.GetChild(1).gameObject.SetActive(false);
                unselectedObject.transform.GetChild(0).transform.GetChild(0).
                GetComponent<TextMeshProUGUI>().text = CommonFunction.TranslateNumberToText(othersFreeSpin[0]);
                othersFreeSpin.RemoveAt(0);
            }
            else if (othersMultiplier.Count > 0)
            {
                audioManager.PlayBonusReveal();
                unselectedObject.transform.GetChild(0).gameObject.SetActive(false);
                unselectedObject.transform.GetChild(1).gameObject.SetActive(true);
                unselectedObject.transform.GetChild(1).transform.GetChild(0).
                GetComponent<TextMeshProUGUI>().text = CommonFunction.TranslateNumberToText(othersMultiplier[0]);
                othersMultiplier.RemoveAt(0);
            }
        }

        private void StopPopUpSfx()
        {
            audioManager.StopAudioSourceSFX();
        }

        /// <summary>
        /// Waits 2 s after the second pick, then steps through the holders 0.2 s apart. Each
        /// unpicked card gets a gray tint (still nearly transparent), a leftover value and the
        /// "Unselected" state. After 3 s more it calls DoPreFreeSpin(0). With five holders, for
        /// example, the sequence lasts 2 + 5×0.2 + 3 = 6 seconds.
        /// </summary>
        private IEnumerator RevealOthersSelection()
        {
            int count = 0;

            yield return new WaitForSeconds(2f);

            for (int i = 0; i < selectionsHolder.Length; i++)
            {
                yield return new WaitForSeconds(0.2f);
                if (selection[i].hasClicked == false)
                {
                    count = count + 1;
                    selection[i].buttonComponent.onClick.RemoveAllListeners();
                    selection[i].clickable.GetComponent<Image>().color = new Color(
                    0.5f,
                    0.5f,
                    0.5f,
                    0.01f);
                    RevealUnSelectedResult(selection[i].result, count);
                    selection[i].clickable.GetComponentInChildren<Animator>().Play("Unselected");
                }
            }
            yield return new WaitForSeconds(3f);

            // The hand-off is skipped when Awake found no spin manager in the scene.
            if (spinManager != null)
            {
                spinManager.DoPreFreeSpin(0);
            }
        }
    }
}
