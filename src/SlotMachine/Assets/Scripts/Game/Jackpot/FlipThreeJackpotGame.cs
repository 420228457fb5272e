using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    public abstract class FlipThreeJackpotGame : JackpotGameManagerV2
    {
        [Header("Flip Three Jackpot Game")]
        //Sound to play when clickableResponse is called.
        public AudioClip onClickClickableSfx;

        //Sound to play when Progression Bar is updated.
        public AudioClip progressCollectableRevealSfx;

        [Space(10)]
        //The selection holders
        //For this game, this game object will hold
        // - clickable (an object that player can click)
        // - collectable frame (a wrapper that shows that player has collected the currency)
        // - collectable currency (the amount of coin, tokens collected)
        // - confetti effects
        //at the child index of 0 to n (as defined)
        public GameObject[] selectionHolder;

        [Space(5)]
        //Sprite to show for collectable currency
        public CollectableSprite collectableSprite;

        [Space(5)]
        //Progression player will earn during the game, bar style will be
        // - empty at index 0
        // - highlighted at index 1
        // - medal centered at index 2 (optional)
        public Progression progressionBar;

        //internal var
        protected int clickCounter;
        protected bool disableClick;
        protected int[] progressionIndex;
        protected GameSpaceObject[] selection;
        public float progressionUpdateDelayTime = 1.5f;
        public float progressionEffectDestroyTime = 2f;

        protected override void Awake()
        {
            // Builds selection before base.Awake runs, so any reset or listener setup reached from
            // there already finds the array filled.
            SetSelectionChildrenIndex();

            base.Awake();
        }

        //Setup the selection, from the holder, get the children and assign to selection array.
        protected virtual void SetupSelection(int clickableIndex = -1, int collectableIndex = -1, int effectIndex = -1)
        {
            // Every holder gets an entry even when an index is out of range. The clickable index
            // must still resolve, since ResetSelectionObject and buttonComponent use clickable
            // without a null check.
            selection = new GameSpaceObject[selectionHolder.Length];
            for (int i = 0; i < selection.Length; i++)
            {
                int numberOfChildren = selectionHolder[i].transform.childCount;
                selection[i] = new GameSpaceObject();

                if (clickableIndex >= 0 && clickableIndex < numberOfChildren)
                {
                    selection[i].clickable = selectionHolder[i].transform.GetChild(clickableIndex).gameObject;
                    // Stored so ResetSelectionObject can put the alpha back. A clickable with no
                    // Image records 1.
                    selection[i].defaultClickableAlpha = selection[i].clickable.GetComponent<Image>() == null ? 1 : selection[i].clickable.GetComponent<Image>().color.a;
                }

                if (collectableIndex >= 0 && collectableIndex < numberOfChildren)
                    selection[i].collectable = selectionHolder[i].transform.GetChild(collectableIndex).gameObject;

                if (effectIndex >= 0 && effectIndex < numberOfChildren)
                    selection[i].effect = selectionHolder[i].transform.GetChild(effectIndex).gameObject;

            }
        }

        //this virtual function being called when game has finished for this round.
        protected override void ResetGame()
        {
            clickCounter = 0;
            disableClick = false;

            winIsShowed = false;

            //reset our Progression data
            progressionIndex = new int[4];

            for (int i = 0; i < progressionIndex.Length; i++)
                progressionIndex[i] = 0;

            ResetSelectionObject();
            ResetProgressionBar();

            AddClickListener();
        }

        protected virtual void ResetSelectionObject()
        {
            //traverse thru all selection, hide all the unnecessary stuff, restore clickability.
            for (int i = 0; i < selection.Length; i++)
            {
                selection[i].clickable.SetActive(true);

                if (selection[i].collectable != null)
                    selection[i].collectable.SetActive(false);

                if (selection[i].effect != null)
                    selection[i].effect.SetActive(false);

                selection[i].hasClicked = false;

                if (selection[i].clickable.GetComponent<Image>() != null)
                {
                    Color tempColor = selection[i].clickable.GetComponent<Image>().color;
                    tempColor.a = selection[i].defaultClickableAlpha;
                    selection[i].clickable.GetComponent<Image>().color = tempColor;
                }

            }
        }

        protected virtual void ResetProgressionBar()
        {
            //reset all progression object to deactivate.
            foreach (var t in progressionBar.grandProgressObject)
                t.SetActive(false);

            foreach (var t in progressionBar.majorProgressObject)
                t.SetActive(false);

            foreach (var t in progressionBar.minorProgressObject)
                t.SetActive(false);

            foreach (var t in progressionBar.miniProgressObject)
                t.SetActive(false);
        }

        protected virtual void AddClickListener()
        {
            for (int i = 0; i < selection.Length; i++)
            {
                int index = i; // Capture current value in closure
                // Clearing first keeps repeated resets from stacking listeners on the same button.
                selection[i].buttonComponent.onClick.RemoveAllListeners();
                selection[i].buttonComponent.onClick.AddListener(() => {
                    OnClickSelectionRespond(index);
                });
            }
        }

        protected virtual void OnClickSelectionRespond(int index)
        {
            if (selection[index].hasClicked || disableClick)
                return;

            selection[index].hasClicked = true;
            // With the listener removed, this selection does not call back again until
            // AddClickListener runs on the next reset.
            selection[index].buttonComponent.onClick.RemoveAllListeners();

            clickCounter++;
            // Clicking stops as soon as the count reaches totalClickNeeded. With 3 needed, the
            // third click sets this, and a fourth is ignored even while the delayed bar updates
            // are still pending.
            disableClick = clickCounter >= jackpotHandler.totalClickNeeded ? true : false;


            //pick up a collectable type (randomly)
            //here we are using the randomized jackpot handler system.
            CollectableType newEntryType = (CollectableType)jackpotHandler.PickOneFromTheGame();

            //Show correct currency amount.



            if (selection[index].collectable != null)
            {
                // The collectable needs an Image component here; its sprite is set before it is
                // activated.
                selection[index].collectable.GetComponent<Image>().sprite = collectableSprite.GetSprite(newEntryType);
            }

            //Turn on the clickable portion
            ClickableRespond(selection[index].clickable);

            //Turn some collectable frame indicator
            if (selection[index].collectable != null)
                CollectableRespond(selection[index].collectable);

            if (selection[index].effect != null)
                EffectRespond(selection[index].effect);


            //Trigger the on click sound (if has).
            if (onClickClickableSfx != null)
                audioManager.PlaySfx(onClickClickableSfx);

            // The bar reveal and the win check run progressionUpdateDelayTime seconds later, not
            // within this click.
            UpdateProgressionBar(newEntryType);


        }

        //Update the progression bar according to the latest entry type.
        //Also, check the winnable
        protected virtual void UpdateProgressionBar(CollectableType newEntryType)
        {
            //wait for few seconds

            LeanTween.delayedCall(gameObject, progressionUpdateDelayTime, () => {

                // Read inside the delayed callback and incremented only at its end. With two quick
                // Major picks, the first callback reveals majorProgressObject[0] and the second
                // reveals [1]. Each type can be revealed at most as many times as its bar array
                // has slots.
                int index = progressionIndex[(int)newEntryType];

                GameObject collectableToShow = null;
                GameObject effectPrefab = null;

                switch (newEntryType)
                {
                    case CollectableType.Grand:
                        collectableToShow = progressionBar.grandProgressObject[index];
                        effectPrefab = progressionBar.grandEffect;
                        break;

                    case CollectableType.Major:
                        collectableToShow = progressionBar.majorProgressObject[index];
                        effectPrefab = progressionBar.majorEffect;
                        break;

                    case CollectableType.Minor:
                        collectableToShow = progressionBar.minorProgressObject[index];
                        effectPrefab = progressionBar.minorEffect;
                        break;

                    case CollectableType.Mini:
                        collectableToShow = progressionBar.miniProgressObject[index];
                        effectPrefab = progressionBar.miniEffect;
                        break;
                }

                //reveal the collectable
                ShowCollectableAtProgressionBar(collectableToShow);

                //show the effect prefab if budget allow (optional)
                if (collectableToShow != null)
                    ShowEffectAtProgressionBar(effectPrefab, collectableToShow.transform.position);


                //also play any sound effect if defined.
                if (progressCollectableRevealSfx != null)
                    audioManager.PlaySfx(progressCollectableRevealSfx);


                progressionIndex[(int)newEntryType]++;

                // Runs after the counter increment, so the win check sees the count including this
                // reveal.
                CheckJackpotWin();

            });
        }

        /// <summary>
        /// Find the child index of selection to correct index (based on hierachy).
        /// </summary>
        protected virtual void SetSelectionChildrenIndex()
        {
            //INDEX 0 MEANS THE FIRST TO FAR LEFT
            //THE NUMBER MUST MATCH IN THE FIRST ARGUMENT.
            //FORMAT ---> SetupSelection(clickable index, collectable frame index, special effect index)
            SetupSelection(2, 0, 1);
        }

        protected virtual void ClickableRespond(GameObject clickable)
        {
            clickable.SetActive(true);
        }

        protected virtual void CollectableRespond(GameObject collectable)
        {
            //just quick code to reveal whatsover the collectable (after retrieve type from the handler)
            collectable.SetActive(true);
        }

        protected virtual void EffectRespond(GameObject effect)
        {
            //This effect can be anything from border particle animation, spark, etc...
            //You decide !!!!
            effect.SetActive(true);
        }

       

        protected virtual void ShowCollectableAtProgressionBar(GameObject collectable)
        {
            //Show one progression curreny (can animate here if you want)
            collectable.SetActive(true);
        }

       

        /// <summary>
        /// Show progression bar effect for newly revealed coin (in the bar).
        /// Altough the optional, it adds extra flavour to the game.
        /// </summary>
        /// <param name="effectPrefab">Effect prefab.</param>
        /// <param name="position">Position.</param>
        protected virtual GameObject ShowEffectAtProgressionBar(GameObject effectPrefab, Vector3 position)
        {
            if (effectPrefab == null)
                return null;

            GameObject go = Instantiate(effectPrefab);
            // Keeps the world position while parenting, then places the effect at the bar slot in
            // world space.
            go.transform.SetParent(gameObject.transform, true);
            go.transform.position = position;

            //play the effect....
            ParticleSystem p = go.GetComponentInChildren<ParticleSystem>();

            if (p != null)
                p.Play();

            // Removed after progressionEffectDestroyTime seconds whether or not the particles have
            // finished.
            Destroy(go, progressionEffectDestroyTime);

            return go;
        }

        //virtual function to show jackpot win here.
        protected override IEnumerator ShowJackpotWin()
        {
            // Set before the base coroutine starts, so no selection responds during the win
            // display.
            disableClick = true;

            return base.ShowJackpotWin();
        }



        #region defining class
        [System.Serializable]
        public class CollectableSprite
        {
            public Sprite grandSprite;
            public Sprite majorSprite;
            public Sprite minorSprite;
            public Sprite miniSprite;

            public Sprite GetSprite(CollectableType type)
            {
                switch (type)
                {
                    case CollectableType.Grand:
                        return grandSprite;

                    case CollectableType.Major:
                        return majorSprite;

                    case CollectableType.Minor:
                        return minorSprite;

                    case CollectableType.Mini:
                        return miniSprite;

                    // Any value outside the four cases falls back to the mini sprite.
                    default:
                        return miniSprite;
                }
            }
        }

        [System.Serializable]
        public class Progression
        {
            //holder to be assign
            [Space(15)]
            //the effect to show when one of the number is being added to the bar.
            //This is an optional one, but still a good addition as it will enhance the flavour of game
            public GameObject grandEffect;
            public GameObject majorEffect;
            public GameObject minorEffect;
            public GameObject miniEffect;

            //Each element here represent the collectable gameobject.
            public GameObject[] grandProgressObject = new GameObject[3];
            public GameObject[] majorProgressObject = new GameObject[3];
            public GameObject[] minorProgressObject = new GameObject[3];
            public GameObject[] miniProgressObject = new GameObject[3];
        }

        [System.Serializable]
        public class GameSpaceObject
        {
            //each gamespace will at least, has 1 clickable node;
            [SerializeField]
            public GameObject clickable;

            //not mandatory, but if defined will highlight the border.
            [SerializeField]
            public GameObject effect;

            //will reveal another gameobject which is the amount of currency early and after the clicking.
            [SerializeField]
            public GameObject collectable;

            public bool hasClicked;

            public float defaultClickableAlpha;

            private Button _buttonComponent;

            /// <summary>
            /// Looks up the Button on clickable once, adds one if absent, and caches it. clickable
            /// must be assigned before the first access.
            /// </summary>
            public Button buttonComponent
            {
                get
                {
                    //search within this object
                    if (_buttonComponent == null)
                    {
                        _buttonComponent = clickable.GetComponent<Button>();

                        //if not found, add new one.
                        if (_buttonComponent == null)
                            _buttonComponent = clickable.AddComponent<Button>();

                    }

                    return _buttonComponent;
                }

                set
                {
                    _buttonComponent = value;
                }
            }
        }
        #endregion
    }
}
