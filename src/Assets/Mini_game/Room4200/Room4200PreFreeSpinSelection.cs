/*
 * Runs a two-pick bonus screen shown before free spins. The player taps tiles, and each tap
 * reveals a free-spin or multiplier amount that is added to running totals, which start at 8 spins
 * and a multiplier of 2. InitializeGame must be called first: it builds the tile table from
 * selectionsHolder, resets the counters and loads the two preset results for the spin manager's
 * free-spin type. Taps go through OnClickSelectionRespond to AssignFreeTypeItem, which reads the
 * preset arrays by click order and tweens the totals. After the second pick, the remaining tiles
 * are dimmed and filled with display values one at a time, and then the spin manager's
 * DoPreFreeSpin(0) is called.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;
using System.Collections.Generic;

using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine.Game
{
    public class Room4200PreFreeSpinSelection : MonoBehaviour
    {
        /// <summary>
        /// The tk2dTextMesh on this object shows the running free-spin total; Awake caches it in
        /// txtTotalFreeSpin.
        /// </summary>
        public GameObject totalFreeSpinAmountTxt;
        public GameObject totalMultiplierTxt;
        /// <summary>
        /// Each holder must have its tap target at child 0 and its result object at child 1,
        /// because those are the indices InitializeGame passes to SetupSelection.
        /// </summary>
        public GameObject[] selectionsHolder;

        private ReelSpinManagerV3 spinManager;
        private PopUpManagerV2 popUpManager;

        /// <summary>
        /// Preset values for the picks, with index 0 used on click one and index 1 on click two.
        /// DefineFreeType replaces these with two-element arrays, and a zero means that pick takes
        /// its value from the other array.
        /// </summary>
        private int[] freeSpinResult = new int[1];
        private int[] multiplierResult = new int[1];
        /// <summary>
        /// Display values for unpicked tiles: indices 0 and 1 (7, 10) and index 2 (15) are shown as
        /// free spins, and indices 3 and 4 (5, 8) as multipliers, as chosen in
        /// RevealUnSelectedResult.
        /// </summary>
        private int[] othersResult = new int[] { 7, 10, 15, 5, 8 };

        /// <summary>
        /// Number of accepted picks this round; reaching 2 locks input and ends the pick phase.
        /// </summary>
        private int clickCounter;
        /// <summary>
        /// Running totals: ResetGame restores 8 and 2, and each pick adds its revealed amount.
        /// </summary>
        private int freeSpinCount = 8;
        private int multiplierCount = 2;

        /// <summary>
        /// Ids of the most recent LeanTween value tweens that animate the two totals.
        /// </summary>
        private int ltFreeSpinAmount;
        private int ltMultiplier;

        /// <summary>
        /// Blocks further picks once two have been made or the round is finishing.
        /// </summary>
        private bool disableClick;

        private tk2dTextMesh txtTotalMultiplier;
        private tk2dTextMesh txtTotalFreeSpin;

        protected Room4200AudioManager audioManager;

        private Dictionary<int, int> freeSpinType = new Dictionary<int, int>
        {
            {7, 10},
        };

        protected SelectionObjects[] selection;
        #region awake start & Reset
        /// <summary>
        /// Finds the spin, pop-up and audio managers by scene search and caches the two text meshes
        /// used for the totals.
        /// </summary>
        private void Awake()
        {
            spinManager = FindObjectOfType<ReelSpinManagerV3>();
            popUpManager = FindObjectOfType<PopUpManagerV2>();

            // Snaps the panel to its parent's origin.
            transform.localPosition = new Vector3(0, 0, 0);

            txtTotalMultiplier = totalMultiplierTxt.GetComponent<tk2dTextMesh>();
            txtTotalFreeSpin = totalFreeSpinAmountTxt.GetComponent<tk2dTextMesh>();
            audioManager = FindObjectOfType<Room4200AudioManager>();
        }
        private void Start()
        {

        }

        /// <summary>
        /// Clears the counters and result arrays, restores the displayed totals, unlocks input,
        /// then resets the tiles and rewires their listeners. The selection array must already have
        /// been built by SetupSelection.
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
            freeSpinCount = 8;
            multiplierCount = 2;

            txtTotalMultiplier.text = multiplierCount.ToString();
            txtTotalFreeSpin.text = freeSpinCount.ToString();
            disableClick = false;

            ResetSelectionObject();
            AddClickListener();

        }

        /// <summary>
        /// Returns each tile to its unpicked look: both result faces are hidden (child 0 for free
        /// spins, child 1 for multipliers), the tap target's touch effect child is shown again, and
        /// its Image goes back to opaque white.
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

                selection[i].clickable.transform.GetChild(0).gameObject.SetActive(true);
                selection[i].clickable.GetComponent<Image>().color = new Color(1, 1, 1, 1);

                // set all the bool lock
                selection[i].hasClicked = false;
            }
        }

        /// <summary>
        /// Replaces each button's listeners with a single one that routes to
        /// OnClickSelectionRespond; removing the old ones first prevents duplicate handlers after a
        /// reset.
        /// </summary>
        protected void AddClickListener()
        {
            for (int i = 0; i < selection.Length; i++)
            {
                // Copies the loop variable so each lambda keeps its own tile index instead of
                // sharing i.
                int index = i;
                selection[i].buttonComponent.onClick.RemoveAllListeners();
                selection[i].buttonComponent.onClick.AddListener(() => OnClickSelectionRespond(index));
            }
        }

        /// <summary>
        /// The order matters. SetupSelection builds the tile table that ResetGame walks, and
        /// DefineFreeType runs last because ResetGame zeroes the result arrays in place and would
        /// wipe values loaded earlier.
        /// </summary>
        public void InitializeGame()
        {
            audioManager.StopAudioSourceSFX();
            audioManager.EnterBonus();
            SetupSelection(0, 1);
            ResetGame();
            DefineFreeType(spinManager.GetFreeSpinType());

        }
        #endregion
        #region PlaySfx
        private void PlayShowSelectionSfx()
        {
            audioManager.PlayMultiSfx(audioManager.preFreeSpinShowSelection, audioManager.asMultiSource);
        }

        #endregion
        #region game Logic
        private void OnGameFinish()
        {
            disableClick = true;
            StartCoroutine(RevealOthersSelection());
        }

        /// <summary>
        /// Ignores taps on tiles already picked, taps while input is locked, and counts past 2. The
        /// second accepted pick sets disableClick so later taps return early, and
        /// AssignFreeTypeItem then ends the round.
        /// </summary>
        private void OnClickSelectionRespond(int index)
        {


            if (selection[index].hasClicked || disableClick || clickCounter > 2)
            {
                return;
            }

            clickCounter++;

            if (clickCounter == 2)
            {
                disableClick = true;
            }

            selection[index].hasClicked = true;
            // With its listener removed, the tile cannot fire again even apart from the hasClicked
            // check.
            selection[index].buttonComponent.onClick.RemoveAllListeners();

            // Shrinks the tile to 0.8 and tweens it back to full size over 0.5 s as press
            // feedback.
            selection[index].clickable.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            LeanTween.scale(selection[index].clickable, new Vector3(1f, 1f, 1f), .5f).setEaseInCubic();

            AssignFreeTypeItem(index, clickCounter);

        }

        /// <summary>
        /// Builds one SelectionObjects per holder, taking child clickableIndex as the tap target
        /// and child resultIndex as the reveal object. An index of -1, or one at or past the
        /// holder's child count, leaves that field null; defaultClickableAlpha falls back to 1 when
        /// the tap target has no Image.
        /// </summary>
        protected void SetupSelection(int clickableIndex = -1, int resultIndex = -1)
        {
            selection = new SelectionObjects[selectionsHolder.Length];

            for (int i = 0; i < selection.Length; i++)
            {
                int c = selectionsHolder[i].transform.childCount;

                selection[i] = new SelectionObjects();

                if (clickableIndex >= 0 && clickableIndex < c)
                {
                    selection[i].clickable = selectionsHolder[i].transform.GetChild(clickableIndex).gameObject;
                    selection[i].defaultClickableAlpha = selection[i].clickable.GetComponent<Image>() == null
                        ? 1 : selection[i].clickable.GetComponent<Image>().color.a;
                }

                if (resultIndex >= 0 && resultIndex < c)
                {
                    selection[i].result = selectionsHolder[i].transform.GetChild(resultIndex).gameObject;
                }

            }
        }

        /// <summary>
        /// Maps free-spin types 1 to 10 to preset picks. Types 1-3 give two free-spin amounts (7
        /// and 10, 7 and 15, 10 and 15). Types 4-9 give one free-spin amount (7, 10 or 15) followed
        /// by a multiplier (5 or 8). Type 10 gives two multipliers, 5 then 8. Any other type leaves
        /// both arrays at zero.
        /// </summary>
        private void DefineFreeType(int freeType)
        {
            freeSpinResult = new int[2];
            multiplierResult = new int[2];
            switch (freeType)
            {
                case 1:
                    freeSpinResult[0] = 7;
                    freeSpinResult[1] = 10;
                    multiplierResult[0] = 0;
                    multiplierResult[1] = 0;
                    break;
                case 2:
                    freeSpinResult[0] = 7;
                    freeSpinResult[1] = 15;
                    multiplierResult[0] = 0;
                    multiplierResult[1] = 0;
                    break;
                case 3:
                    freeSpinResult[0] = 10;
                    freeSpinResult[1] = 15;
                    multiplierResult[0] = 0;
                    multiplierResult[1] = 0;
                    break;
                case 4:
                    freeSpinResult[0] = 7;
                    multiplierResult[0] = 5;
                    freeSpinResult[1] = 0;
                    multiplierResult[1] = 0;
                    break;
                case 5:
                    freeSpinResult[0] = 10;
                    multiplierResult[0] = 5;
                    freeSpinResult[1] = 0;
                    multiplierResult[1] = 0;
                    break;
                case 6:
                    freeSpinResult[0] = 15;
                    multiplierResult[0] = 5;
                    freeSpinResult[1] = 0;
                    multiplierResult[1] = 0;
                    break;
                case 7:
                    freeSpinResult[0] = 7;
                    multiplierResult[0] = 8;
                    freeSpinResult[1] = 0;
                    multiplierResult[1] = 0;
                    break;
                case 8:
                    freeSpinResult[0] = 10;
                    multiplierResult[0] = 8;
                    freeSpinResult[1] = 0;
                    multiplierResult[1] = 0;
                    break;
                case 9:
                    freeSpinResult[0] = 15;
                    multiplierResult[0] = 8;
                    freeSpinResult[1] = 0;
                    multiplierResult[1] = 0;
                    break;
                case 10:
                    multiplierResult[0] = 5;
                    multiplierResult[1] = 8;
                    freeSpinResult[0] = 0;
                    freeSpinResult[1] = 0;
                    break;
            }

        }

        /// <summary>
        /// Shows the preset value for this pick on the tile's matching face and adds it to the
        /// totals. For type 5, click one shows 10 free spins (8 to 18) and click two a multiplier
        /// of 5 (2 to 7). For type 10, both picks are multipliers, taking the multiplier from 2 to
        /// 7 to 15 while spins stay at 8.
        /// </summary>
        private void AssignFreeTypeItem(int selectionIndex, int clickCount)
        {
            audioManager.PlayMultiSfx(audioManager.preFreeSpinRevealSelected, audioManager.asMultiSource);

            int multiplierAmount = 0;
            int freeSpinAmount = 0;

            int previousMultiplierAmount = multiplierCount;
            int previousFreeSpinAmount = freeSpinCount;
            //disable touch effect invoke
            selection[selectionIndex].clickable.transform.GetChild(0).gameObject.SetActive(false);

            if (clickCount == 1)
            {
                if (spinManager.GetFreeSpinType() != 10)
                {
                    freeSpinAmount = freeSpinResult[0];
                    selection[selectionIndex].result.transform.GetChild(1).gameObject.SetActive(false);
                    selection[selectionIndex].result.transform.GetChild(0).gameObject.SetActive(true);
                    selection[selectionIndex].result.transform.GetChild(0).transform.GetChild(0)
                                                                .GetComponent<tk2dTextMesh>().text = freeSpinAmount.ToString();
                }
                else
                {
                    multiplierAmount = multiplierResult[0];
                    selection[selectionIndex].result.transform.GetChild(1).gameObject.SetActive(true);
                    selection[selectionIndex].result.transform.GetChild(0).gameObject.SetActive(false);
                    selection[selectionIndex].result.transform.GetChild(1).transform.GetChild(0)
                                                                .GetComponent<tk2dTextMesh>().text = multiplierAmount.ToString();
                }

            }
            else if (clickCount == 2)
            {

                // Types 1-3 take the second free-spin amount and type 10 the second multiplier.
                // All other types, including 4-9, take multiplierResult[0], because their
                // multiplier is stored at index 0.
                if (spinManager.GetFreeSpinType() > 0 && spinManager.GetFreeSpinType() <= 3)
                {
                    freeSpinAmount = freeSpinResult[1];
                    selection[selectionIndex].result.transform.GetChild(1).gameObject.SetActive(false);
                    selection[selectionIndex].result.transform.GetChild(0).gameObject.SetActive(true);
                    selection[selectionIndex].result.transform.GetChild(0).transform.GetChild(0)
                                                                .GetComponent<tk2dTextMesh>().text = freeSpinAmount.ToString();
                }
                else if (spinManager.GetFreeSpinType() == 10)
                {
                    multiplierAmount = multiplierResult[1];
                    selection[selectionIndex].result.transform.GetChild(1).gameObject.SetActive(true);
                    selection[selectionIndex].result.transform.GetChild(0).gameObject.SetActive(false);
                    selection[selectionIndex].result.transform.GetChild(1).transform.GetChild(0)
                                                               .GetComponent<tk2dTextMesh>().text = multiplierAmount.ToString();
                }
                else
                {
                    multiplierAmount = multiplierResult[0];
                    selection[selectionIndex].result.transform.GetChild(1).gameObject.SetActive(true);
                    selection[selectionIndex].result.transform.GetChild(0).gameObject.SetActive(false);
                    selection[selectionIndex].result.transform.GetChild(1).transform.GetChild(0)
                                                                .GetComponent<tk2dTextMesh>().text = multiplierAmount.ToString();
                }

                // The second pick ends the round by starting the reveal of the remaining tiles.
                OnGameFinish();
            }
            else
            {
                Debug.LogWarning("clickCount: " + clickCount + " is invalid click");
            }
            // At most one of the two amounts is nonzero per pick, so only one total actually
            // moves, though both tweens still run.
            multiplierCount += multiplierAmount;
            freeSpinCount += freeSpinAmount;
            // Animates the displayed number from the old total to the new one over 0.5 s. The
            // format prints the interpolated float as a whole number with group separators.
            ltFreeSpinAmount = LeanTween.value(txtTotalFreeSpin.gameObject, previousFreeSpinAmount, freeSpinCount, 0.5f).setOnUpdate((float amount) =>
            {
                txtTotalFreeSpin.text = amount.ToString("###,###,###,##0");
            }).id;

            ltMultiplier = LeanTween.value(txtTotalMultiplier.gameObject, previousMultiplierAmount, multiplierCount, 0.5f).setOnUpdate((float amount) =>
            {
                txtTotalMultiplier.text = amount.ToString("###,###,###,##0");
            }).id;

        }

        /// <summary>
        /// Fills an unpicked tile with a display value by its reveal order. The first gets 7 or 10
        /// free spins at random (Random.Range(0, 2) on ints never returns 2), the second gets 15
        /// free spins, and the third and later get a multiplier of 5 or 8 (index 3 or 4). None of
        /// these values is added to the totals.
        /// </summary>
        private void RevealUnSelectedResult(GameObject unselectedObject, int count)
        {
            int selectedValue = 0;
            audioManager.PlayMultiSfx(audioManager.preFreeSpinRevealOthers, audioManager.asMultiSource);

            if (count == 1)
            {
                selectedValue = Random.Range(0, 2);
                //sert value to object based on the result
                unselectedObject.transform.GetChild(0).gameObject.SetActive(true);
                unselectedObject.transform.GetChild(1).gameObject.SetActive(false);
                unselectedObject.transform.GetChild(0).transform.GetChild(0).GetComponent<tk2dTextMesh>().text = othersResult[selectedValue].ToString();


            }
            else if (count == 2)
            {
                //assign 15 to select object.
                unselectedObject.transform.GetChild(0).gameObject.SetActive(true);
                unselectedObject.transform.GetChild(1).gameObject.SetActive(false);
                unselectedObject.transform.GetChild(0).transform.GetChild(0).GetComponent<tk2dTextMesh>().text = othersResult[2].ToString();
            }
            else // reveal 5 or 8 multiplier
            {
                selectedValue = Random.Range(3, 5);
                unselectedObject.transform.GetChild(0).gameObject.SetActive(false);
                unselectedObject.transform.GetChild(1).gameObject.SetActive(true);
                unselectedObject.transform.GetChild(1).transform.GetChild(0).GetComponent<tk2dTextMesh>().text = othersResult[selectedValue].ToString();
            }
        }

        private void StopPopUpSfx()
        {
            audioManager.StopAudioSourceSFX();

        }

        #endregion

        #region IEnumerator

        /// <summary>
        /// After the result sound, waits 2 s, then steps through the tiles 0.2 s apart. Each
        /// unpicked tile is disabled, grayed and revealed, with a running count that drives
        /// RevealUnSelectedResult's choice. After 3 s more it hands control to the spin manager, if
        /// one was found.
        /// </summary>
        IEnumerator RevealOthersSelection()
        {
            int selectionCount = 0;
            audioManager.StopAudioSourceBGM();
            audioManager.PlayMultiSfx(audioManager.preFreeSpinResult, audioManager.asMultiSource);
            yield return new WaitForSeconds(2f);
            // selectionsHolder and selection have the same length because SetupSelection sizes one
            // from the other.
            for (int i = 0; i < selectionsHolder.Length; i++)
            {
                yield return new WaitForSeconds(0.2f);
                if (!selection[i].hasClicked)
                {
                    selectionCount++;
                    selection[i].buttonComponent.onClick.RemoveAllListeners();

                    selection[i].clickable.transform.GetChild(0).gameObject.SetActive(false);
                    selection[i].clickable.GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, 1f);

                    RevealUnSelectedResult(selection[i].result, selectionCount);
                }
            }
            yield return new WaitForSeconds(3f);

            //프리필리쉬 시작 호출.
            if (spinManager != null)
            {
                spinManager.DoPreFreeSpin(0);
            }
        }

        #endregion

        /// <summary>
        /// Per-tile state: the tap target, the result object, whether the tile was picked, and the
        /// tap target's original alpha.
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
            /// Gets the Button from clickable on first use and caches it, adding a Button if none
            /// exists; clickable must be set before this is read.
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
    }
}
