/*
 * Runs a pick game over nine selections, laid out as rows 0-2, 3-5 and 6-8, where the jackpot type
 * sets how many picks are allowed: types 0 and 1 get three, type 2 gets two and type 3 gets one.
 * Awake builds the selection array from the selectionHolder children. ResetGame restores the
 * visuals and wires one listener per selection. Each click goes through OnClickSelectionRespond,
 * which hides the clickable and plays a reveal chosen from the count before the click. It then
 * decrements clickRemains and dims and locks the finished row, and after the reveal delay it
 * either advances the dim layer or, with no picks left, locks everything and starts the win
 * display. clickRemains and jackpotType together choose the branch in each level-dependent method,
 * so both must stay in step. ChangeLanguage swaps the prize sprites shown in the result images.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using Random = UnityEngine.Random;

using ValbeTia.Utils;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine.Game
{
    public class Room5700JackpotGame : JackpotGameManagerV2
    {
        /// <summary>
        /// Its Animator is driven through the states Level1, Level2 and Level3 as picks advance,
        /// and ResetSelectionObject returns it to Level1.
        /// </summary>
        public GameObject levelDimLayer;
        public GameObject[] leftResultText;
        public GameObject[] rightResultText;
        /// <summary>
        /// Picks still allowed in the current game. PrepareJackpotGame sets it from the jackpot
        /// type and each accepted click decrements it, so it reads 2 or 1 between picks and 0 or
        /// less once the game is over.
        /// </summary>
        [SerializeField]
        private int clickRemains;

        [Header("Progressive Jackpot Game")]
        public AudioClip onClickClickableSfx;
        public AudioClip progressCollectableRevealSfx;
        public float progressionUpdateDelayTime = 1.5f;
        public float progressionEffectDestroyTime = 2f;
        [Space(10)]
        public GameObject[] selectionHolder;
        /// <summary>
        /// The sprite set used for result images. Only ChangeLanguage assigns it, so EffectRespond
        /// needs ChangeLanguage to have run with a handled locale first.
        /// </summary>
        [Space(5)]

        [Space(5)]
        private CollectableSprite collectableSprite;

        public CollectableSprite englishCollectableSprite;
        public CollectableSprite chineseCollectableSprite;

        /// <summary>
        /// Counts accepted clicks from zero each game. It is compared with the handler's
        /// totalClickNeeded to set disableClick, separately from the clickRemains countdown.
        /// </summary>
        protected int clickCounter;
        protected bool disableClick;
        protected int[] progressionIndex;

        protected GameSpaceObject[] selection;

        /// <summary>
        /// Per-selection bundle of the three child objects plus click state. hasClicked is the
        /// guard OnClickSelectionRespond checks before accepting a click, and the row locks also
        /// set it.
        /// </summary>
        [Serializable]
        public class GameSpaceObject
        {
            public GameObject clickable;
            public GameObject effect;
            public GameObject collectable;

            public bool hasClicked;
            /// <summary>
            /// Alpha of the clickable's Image at setup, or 1 when it has no Image.
            /// </summary>
            public float defaultClickableAlpha;

            private Button _buttonComponent;
            /// <summary>
            /// Finds the Button on clickable, adds one if none exists, and caches it. clickable
            /// must already be set or the lookup throws.
            /// </summary>
            public Button buttonComponent
            {
                get
                {
                    if (_buttonComponent == null)
                        _buttonComponent = clickable.GetComponent<Button>();
                    if (_buttonComponent == null)
                        _buttonComponent = clickable.AddComponent<Button>();
                    return _buttonComponent;
                }
                set
                {
                    _buttonComponent = value;
                }
            }
        }

        /// <summary>
        /// Builds the selection array before the base Awake runs, so it is already populated during
        /// base setup.
        /// </summary>
        protected override void Awake()
        {
            SetSelectionChildrenIndex();
            base.Awake();
        }

        /// <summary>
        /// Overrides clickNeeded by jackpot type: 0 and 1 give 3, 2 gives 2 and 3 gives 1. Any
        /// other type keeps the value passed in, which defaults to 3. clickRemains takes the same
        /// value the base receives.
        /// </summary>
        protected override void PrepareJackpotGame(int jackpotType, int size = 9, int clickNeeded = 3)
        {
            if (jackpotType == 0)
            {
                clickNeeded = 3; //3
            }
            if (jackpotType == 1)
            {
                clickNeeded = 3; //3
            }
            if (jackpotType == 2)
            {
                clickNeeded = 2;
            }
            if (jackpotType == 3)
            {
                clickNeeded = 1;
            }
            
            clickRemains = clickNeeded;
            Debug.LogWarning("clickNeeded: " + clickNeeded +
                             ",clickRemains: " + clickRemains);
            base.PrepareJackpotGame(jackpotType, size, clickNeeded);

            // Shows help page 1 and plays the intro voice-over. The cast requires audioManager to
            // be a Room5700AudioManager, otherwise it throws InvalidCastException.
            HelpManagerV3.GetInstance().Show(1, true);
            ((Room5700AudioManager)audioManager).PlaySfxJackpotIntroVO();

        }

        /// <summary>
        /// Restores per-game state so the same selection objects can be reused. Counters and the
        /// win flag return to their start values, the visuals are reset, and listeners are rewired
        /// because clicks and row locks remove them. Clearing winIsShowed lets CheckJackpotWin
        /// start the win display again.
        /// </summary>
        protected override void ResetGame()
        {
            clickCounter = 0;
            disableClick = false;
            winIsShowed = false;
            progressionIndex = new int[4];

            for (int i = 0; i < progressionIndex.Length; i++)
            {
                progressionIndex[i] = 0;
            }

            ResetSelectionObject();
            AddClickListener();
        }

        /// <summary>
        /// clickable has no null check here, unlike collectable and effect, so every selection
        /// needs one.
        /// </summary>
        protected void ResetSelectionObject()
        {
            for (int i = 0; i < selection.Length; i++)
            {   
                selection[i].clickable.SetActive(true);

                if (selection[i].collectable != null)
                {
                    selection[i].collectable.SetActive(false);
                }
                if (selection[i].effect != null)
                {
                    // The effect's Animator goes back to Idle and its first child's Image tint
                    // back to white, undoing the reveal and dim states from the last game.
                    selection[i].effect.GetComponent<Animator>().Play("Idle");
                    selection[i].effect.SetActive(false);
                    selection[i].effect.transform.GetChild(0).GetComponent<Image>().color = Color.white;
                }
                selection[i].hasClicked = false;

                // Child 0 of the clickable must carry an Image, and its tint is reset to white.
                selection[i].clickable.transform.GetChild(0).GetComponent<Image>().color = Color.white;
            }

            levelDimLayer.GetComponent<Animator>().Play("Level1");
            
        }

        /// <summary>
        /// Copies i into index so each lambda captures its own value; capturing the shared loop
        /// variable would make every button report selection.Length. RemoveAllListeners runs first
        /// so repeated resets do not stack duplicate handlers.
        /// </summary>
        protected virtual void AddClickListener()
        {
            for (int i = 0; i < selection.Length; i++)
            {
                int index = i;
                selection[i].buttonComponent.onClick.RemoveAllListeners();
                selection[i].buttonComponent.onClick.AddListener(() => OnClickSelectionRespond(index));
            }
        }

        #region Override Respond function Step
        #region Jackpot Specific
        protected virtual void SetSelectionChildrenIndex()
        {
            // Maps holder children: clickable at 0, collectable at 2 and effect at 1.
            SetupSelection(0, 2, 1);
        }

        /// <summary>
        /// An index that is negative, or not below the holder's child count, leaves that member
        /// null, so a -1 default means the part is absent. Example: for a holder with two children,
        /// index 2 is skipped and collectable stays null.
        /// </summary>
        protected virtual void SetupSelection(int clickableIndex = -1, int collectableIndex = -1, int effectIndex = -1)
        {
            // Setup Selection Active Object [Jackpot Background]
            selection = new GameSpaceObject[selectionHolder.Length];

            for (int i = 0; i < selection.Length; i++)
            {
                Transform selectionTransform = selectionHolder[i].transform;
                int childCount = selectionTransform.childCount;
                selection[i] = new GameSpaceObject();
                if (clickableIndex >= 0 && clickableIndex < childCount)
                {
                    selection[i].clickable = selectionTransform.GetChild(clickableIndex).gameObject;
                    selection[i].defaultClickableAlpha = selection[i].clickable.GetComponent<Image>() == null ? 1 : selection[i].clickable.GetComponent<Image>().color.a;
                }
                if (collectableIndex >= 0 && collectableIndex < childCount)
                {
                    selection[i].collectable = selectionTransform.GetChild(collectableIndex).gameObject;
                }
                if (effectIndex >= 0 && effectIndex < childCount)
                {
                    selection[i].effect = selectionTransform.GetChild(effectIndex).gameObject;
                }
            }
        }

        protected virtual void ClickableRespond(GameObject clickable)
        {
            clickable.SetActive(false);
        }
        #endregion

        #region Jackpot Predefine 

        #region General Predefine
        /// <summary>
        /// Order matters here. EffectRespond reads clickRemains before the decrement, while
        /// DimSameLevelItem and MoveDimLayer read it after. Example for type 0: the first click
        /// reveals with 3 and then dims with 2, and the third click reveals Grand with 1 and ends
        /// with 0.
        /// </summary>
        protected virtual void OnClickSelectionRespond(int index)
        {
            if (selection[index].hasClicked || disableClick)
            {
                return;
            }

            float destroyTime = 0;
            selection[index].hasClicked = true;
            // Marks and unhooks this selection first, so a second tap before the delayed callback
            // cannot count twice.
            selection[index].buttonComponent.onClick.RemoveAllListeners();


            clickCounter++;
            // Once clickCounter reaches the handler's totalClickNeeded, later clicks on any
            // selection are ignored.
            disableClick = clickCounter >= jackpotHandler.totalClickNeeded;

            ClickableRespond(selection[index].clickable);

            if (selection[index].effect != null)
            {
                // Without an effect, destroyTime stays 0 and the level advance is scheduled with
                // no delay.
                destroyTime = EffectRespond(selection[index].effect);
            }


            if (onClickClickableSfx != null)
            {
                audioManager.PlaySfx(onClickClickableSfx);
            }


            clickRemains--;
            DimSameLevelItem(index);
            Debug.LogWarning("Jackpot Type: " + jackpotType);

            // MoveDimLayer runs after the reveal delay, so the dim layer moves and the win check
            // happens only after the effect has had its time.
            LeanTween.delayedCall(gameObject, destroyTime, MoveDimLayer);
        }
        #endregion

        /// <summary>
        /// The switch dims the other two items in the clicked item's row; for example, index 4 dims
        /// 3 and 5. The lock below is chosen by remainClick and jackpot type, not by the clicked
        /// index. effect must be set on every selection.
        /// </summary>
        private void DetermineItemClick(int index, int remainClick)
        {
            switch (index)
            {
                case 0:
                    selection[1].effect.SetActive(true);
                    selection[2].effect.SetActive(true);
                    selection[1].effect.GetComponent<Animator>().Play("EffectDim");
                    selection[2].effect.GetComponent<Animator>().Play("EffectDim");
                    break;
                case 1:
                    selection[0].effect.SetActive(true);
                    selection[2].effect.SetActive(true);
                    selection[0].effect.GetComponent<Animator>().Play("EffectDim");
                    selection[2].effect.GetComponent<Animator>().Play("EffectDim");
                    break;
                case 2:
                    selection[0].effect.SetActive(true);
                    selection[1].effect.SetActive(true);
                    selection[0].effect.GetComponent<Animator>().Play("EffectDim");
                    selection[1].effect.GetComponent<Animator>().Play("EffectDim");
                    break;
                case 3:
                    selection[4].effect.SetActive(true);
                    selection[5].effect.SetActive(true);
                    selection[4].effect.GetComponent<Animator>().Play("EffectDim");
                    selection[5].effect.GetComponent<Animator>().Play("EffectDim");
                    break;
                case 4:
                    selection[3].effect.SetActive(true);
                    selection[5].effect.SetActive(true);
                    selection[3].effect.GetComponent<Animator>().Play("EffectDim");
                    selection[5].effect.GetComponent<Animator>().Play("EffectDim");
                    break;
                case 5:
                    selection[4].effect.SetActive(true);
                    selection[3].effect.SetActive(true);
                    selection[3].effect.GetComponent<Animator>().Play("EffectDim");
                    selection[4].effect.GetComponent<Animator>().Play("EffectDim");
                    break;
                case 6:
                    selection[7].effect.SetActive(true);
                    selection[8].effect.SetActive(true);
                    selection[7].effect.GetComponent<Animator>().Play("EffectDim");
                    selection[8].effect.GetComponent<Animator>().Play("EffectDim");
                    break;
                case 7:
                    selection[6].effect.SetActive(true);
                    selection[8].effect.SetActive(true);
                    selection[6].effect.GetComponent<Animator>().Play("EffectDim");
                    selection[8].effect.GetComponent<Animator>().Play("EffectDim");
                    break;
                case 8:
                    selection[6].effect.SetActive(true);
                    selection[7].effect.SetActive(true);
                    selection[6].effect.GetComponent<Animator>().Play("EffectDim");
                    selection[7].effect.GetComponent<Animator>().Play("EffectDim");
                    break;
                default:
                    Debug.LogError("Wrong Selection Click: " + index);
                    break;
            }

            ///////////// Remove the last click listeners /////////////
            if (remainClick == 2)
            {
                // remainClick 2 means the first of three picks was made, so row 0-2 is locked.
                selection[0].hasClicked = true;
                selection[0].buttonComponent.onClick.RemoveAllListeners();
                selection[1].hasClicked = true;
                selection[1].buttonComponent.onClick.RemoveAllListeners();
                selection[2].hasClicked = true;
                selection[2].buttonComponent.onClick.RemoveAllListeners();
            }
            else if (remainClick == 1 && (jackpotType == 0 || jackpotType == 1))
            {
                // Types 0 and 1 with one pick left have finished the second row, so row 3-5 is
                // locked.
                selection[3].hasClicked = true;
                selection[3].buttonComponent.onClick.RemoveAllListeners();
                selection[4].hasClicked = true;
                selection[4].buttonComponent.onClick.RemoveAllListeners();
                selection[5].hasClicked = true;
                selection[5].buttonComponent.onClick.RemoveAllListeners();
            }
            else if (remainClick == 1 && jackpotType == 2)
            {
                // Type 2 starts with two picks, so one left means its first row, 0-2, is done.
                selection[0].hasClicked = true;
                selection[0].buttonComponent.onClick.RemoveAllListeners();
                selection[1].hasClicked = true;
                selection[1].buttonComponent.onClick.RemoveAllListeners();
                selection[2].hasClicked = true;
                selection[2].buttonComponent.onClick.RemoveAllListeners();
            }
            else
            {
                // Covers zero or fewer remaining picks, and any unmatched combination, by locking
                // all nine selections.
                for (int i = 0; i < selection.Length; i++)
                {
                    selection[i].hasClicked = true;
                    selection[i].buttonComponent.onClick.RemoveAllListeners();
                }
            }
            
        }

        /// <summary>
        /// Calls DetermineItemClick only for the level states it knows: 2 left, 1 left for types 0
        /// to 2, or none left. Other combinations, such as an unhandled type with 1 left, play the
        /// sound but dim and lock nothing.
        /// </summary>
        private void DimSameLevelItem(int index)
        {
            ((Room5700AudioManager)audioManager).PlayDimFadeSfx();
            Debug.LogWarning("Selection Click: " + index + ", clickRemains: " + clickRemains);

            if (clickRemains == 2)
            {
                Debug.LogWarning("clickRemains0: " + clickRemains);
                DetermineItemClick(index, clickRemains);
            }
            else if (clickRemains == 1 && (jackpotType == 0 || jackpotType == 1))
            {
                Debug.LogWarning("clickRemains1: " + clickRemains);
                DetermineItemClick(index, clickRemains);
            }
            else if (clickRemains == 1 && jackpotType == 2)
            {
                Debug.LogWarning("clickRemains2: " + clickRemains);
                DetermineItemClick(index, clickRemains);
            }
            else if (clickRemains < 1)
            {
                Debug.LogWarning("clickRemains3: " + clickRemains);
                DetermineItemClick(index, clickRemains);
            }
        }

        /// <summary>
        /// Advances the dim layer after each pick. Types 0 and 1 go to Level2 with 2 left and to
        /// Level3 with 1 left, and type 2 goes to Level2 with 1 left. At zero or fewer it locks
        /// every selection and asks CheckJackpotWin to finish.
        /// </summary>
        private void MoveDimLayer()
        {
            if (clickRemains == 2)
            {
                Debug.LogWarning("clickRemains: " + clickRemains);
                levelDimLayer.GetComponent<Animator>().Play("Level2");
            }
            else if (clickRemains == 1 && (jackpotType == 0 || jackpotType == 1))
            {
                Debug.LogWarning("clickRemains: " + clickRemains);
                levelDimLayer.GetComponent<Animator>().Play("Level3");
            }
            else if (clickRemains == 1 && jackpotType == 2)
            {
                Debug.LogWarning("clickRemains: " + clickRemains);
                levelDimLayer.GetComponent<Animator>().Play("Level2");
            } else if(clickRemains < 1)
            {
                Debug.LogWarning("clickRemains: " + clickRemains);
                for (int i = 0; i < selection.Length; i++)
                {
                    selection[i].hasClicked = true;
                    selection[i].buttonComponent.onClick.RemoveAllListeners();
                }
                CheckJackpotWin();
            }
        }

        /// <summary>
        /// winIsShowed stops a second ShowJackpotWin coroutine if this runs more than once in a
        /// game; ResetGame clears it.
        /// </summary>
        protected override void CheckJackpotWin()
        {
            if (clickRemains <= 0)
            {
                if (!winIsShowed)
                {
                    winIsShowed = true;
                    StartCoroutine(ShowJackpotWin());
                }

            }
        }
        #endregion
        #region Child Predefine
        /// <summary>
        /// Receives clickRemains before the click's decrement, so 3 or 2 plays Up and 1, the last
        /// pick, plays the prize animation. The result images must sit at Left/Skull/ResultText and
        /// Right/Flower/ResultText; if a step is missing, Find returns null and the chained access
        /// throws.
        /// </summary>
        protected float EffectRespond(GameObject effect)
        {
            effect.SetActive(true);
            effect.GetComponent<Animator>().Play("Idle");

            GameObject leftResultGO = effect.transform.Find("Left").transform.Find("Skull").transform.Find("ResultText").gameObject;
            GameObject rightResultGO = effect.transform.Find("Right").transform.Find("Flower").transform.Find("ResultText").gameObject;

            Image leftResult = leftResultGO.GetComponentInChildren<Image>();
            Image rightResult = rightResultGO.GetComponentInChildren<Image>();

            leftResult.SetNativeSize();
            rightResult.SetNativeSize();

            if (jackpotType == 0)
            {
                if (clickRemains == 3)
                {
                    effect.GetComponent<Animator>().Play("Up");
                }
                else if(clickRemains == 2)
                {
                    effect.GetComponent<Animator>().Play("Up");
                }
                else if (clickRemains == 1)
                {
                    // Type 0 puts the grand sprite on the right (flower) image, while types 1 to 3
                    // put their prize on the left (skull) image.
                    effect.GetComponent<Animator>().Play("Grand");
                    rightResult.sprite = collectableSprite.grandSprite;
                }
            }
            else if (jackpotType == 1)
            {
                if (clickRemains == 3)
                {
                    effect.GetComponent<Animator>().Play("Up");
                }
                else if (clickRemains == 2)
                {
                    effect.GetComponent<Animator>().Play("Up");
                }
                else if (clickRemains == 1)
                {
                    effect.GetComponent<Animator>().Play("Major");
                    leftResult.sprite = collectableSprite.majorSprite;
                }
            }
            else if (jackpotType == 2)
            {
                if (clickRemains == 2)
                {
                    effect.GetComponent<Animator>().Play("Up");
                }
                else if (clickRemains == 1)
                {
                    effect.GetComponent<Animator>().Play("Minor");
                    leftResult.sprite = collectableSprite.minorSprite;
                }
            }
            else if (jackpotType == 3)
            {
                if (clickRemains == 1)
                {
                    effect.GetComponent<Animator>().Play("Mini");
                    leftResult.sprite = collectableSprite.miniSprite;
                }
            }

            // This fixed 3 becomes the delay in seconds before MoveDimLayer runs.
            return 3;
        }
        #endregion
        #endregion
        /// <summary>
        /// One language's set of prize sprites. GetSprite returns miniSprite for any type other
        /// than Grand, Major or Minor.
        /// </summary>
        [Serializable]
        public class CollectableSprite
        {
            public Sprite grandSprite;
            public Sprite majorSprite;
            public Sprite minorSprite;
            public Sprite miniSprite;

            public Sprite GetSprite(CollectableType type)
            {
                if (type == CollectableType.Grand)
                    return grandSprite;
                else if (type == CollectableType.Major)
                    return majorSprite;
                else if (type == CollectableType.Minor)
                    return minorSprite;
                else
                    return miniSprite;
            }
        }

        /// <summary>
        /// Only EN and CN swap the sprite set, and any other locale keeps the current one. The loop
        /// then remaps every result image by a keyword in its current sprite's name. For this to
        /// work, sprites in both sets must carry grand, major, minor or mini in lowercase, because
        /// Contains is case-sensitive. Example: an image whose sprite name contains grand gets this
        /// set's grandSprite, while a name with none of the keywords is kept.
        /// </summary>
        public override void ChangeLanguage(LanguageData data)
        {
            LocaleCode lc = data.localeCode;

            switch (lc)
            {
                case LocaleCode.EN:
                    collectableSprite = englishCollectableSprite;
                    break;
                case LocaleCode.CN:
                    collectableSprite = chineseCollectableSprite;
                    break;
            }

            for(int i = 0; i < selection.Length; i++)
            {
                GameObject leftResultGO = selection[i].effect.transform.Find("Left").transform.Find("Skull").transform.Find("ResultText").gameObject;
                GameObject rightResultGO = selection[i].effect.transform.Find("Right").transform.Find("Flower").transform.Find("ResultText").gameObject;

                Image leftResult = leftResultGO.GetComponentInChildren<Image>();
                Image rightResult = rightResultGO.GetComponentInChildren<Image>();

                //Left Result (skull)
                if (leftResult.sprite.name.Contains("grand")){
                    leftResult.sprite = collectableSprite.grandSprite;
                }
                else if (leftResult.sprite.name.Contains("major")){
                    leftResult.sprite = collectableSprite.majorSprite;
                }
                else if (leftResult.sprite.name.Contains("minor")){
                    leftResult.sprite = collectableSprite.minorSprite;
                }
                else if (leftResult.sprite.name.Contains("mini")){
                    leftResult.sprite = collectableSprite.miniSprite;
                }
                // Resizes the image to whichever sprite it now holds.
                leftResult.SetNativeSize();

                //Right Result (flower)
                if (rightResult.sprite.name.Contains("grand")){
                    rightResult.sprite = collectableSprite.grandSprite;
                }
                else if (rightResult.sprite.name.Contains("major")){
                    rightResult.sprite = collectableSprite.majorSprite;
                }
                else if (rightResult.sprite.name.Contains("minor")){
                    rightResult.sprite = collectableSprite.minorSprite;
                }
                else if (rightResult.sprite.name.Contains("mini")){
                    rightResult.sprite = collectableSprite.miniSprite;
                }
                rightResult.SetNativeSize();
            }

            
        }
    }
}
