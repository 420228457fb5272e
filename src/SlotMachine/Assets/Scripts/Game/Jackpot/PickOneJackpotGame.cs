/*
 * Runs a jackpot game of one pick. The board is dealt with a single click needed, so the place the
 * player picks always shows the server's jackpot type and wins at once. Each prepared game resets
 * the places and their click listeners. A click locks the board, shows the pick, starts revealing
 * the unpicked places one by one in gray with the other types, and asks the base for the win. The
 * win waits for that reveal to finish before the base's delay and the jackpot animation run, and
 * the shown sprites follow the language the LanguageManager hands in.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    /// <summary>
    /// Jackpot game where the player picks one place of the board: it reveals the server's jackpot,
    /// then the other places are revealed (unselected) and the win is shown.
    /// </summary>
    public abstract class PickOneJackpotGame : JackpotGameManagerV2
    {
        [Header("Pick One Jackpot Game")]
        //Sound to play when a place is picked.
        public AudioClip onClickClickableSfx;

        //Sound to play when the other places are revealed.
        public AudioClip unselectRevealSfx;
        /// <summary>
        /// Seconds after the pick before the unpicked places start to show. With 12 places the
        /// defaults give 1 + 11 × 0.1 = 2.1 seconds of reveal before the win's own delay starts.
        /// </summary>
        public float unselectRevealDelay = 1f;
        public float unselectRevealInterval = 0.1f;

        [Space(10)]
        //The selection holders, each holding the clickable, the collectable and the effect at the child indexes set in SetSelectionChildrenIndex.
        public GameObject[] selectionHolder;

        [Space(5)]
        public CollectableSprite englishCollectableSprite;
        /// <summary>
        /// Used for CN only when set; otherwise the English set stands.
        /// </summary>
        public CollectableSprite chineseCollectableSprite;

        //internal var
        protected CollectableSprite collectableSprite;
        /// <summary>
        /// Set by the first click and by the win so a game takes only one pick; cleared in
        /// ResetGame.
        /// </summary>
        protected bool disableClick;
        protected GameSpaceObject[] selection;
        /// <summary>
        /// The running reveal, held so the win can wait on it and a new game can stop it.
        /// </summary>
        protected Coroutine revealOtherResultCo;

        protected override void Awake()
        {
            // English goes first, then base.Awake, whose language registration calls
            // ChangeLanguage at once and may switch to the Chinese set; assigning it after
            // base.Awake would undo that choice. The selection is built here, before any game
            // resets it.
            collectableSprite = englishCollectableSprite;
            SetSelectionChildrenIndex();

            base.Awake();
        }

        /// <summary>
        /// With one click needed the handler deals the jackpot type as the first draw and only
        /// other types after it: a grand jackpot on 12 places gives the pick grand and 11 draws of
        /// major, minor or mini. InitializeJackpot passes no size, so this default of 12 applies,
        /// not the base's 9.
        /// </summary>
        protected override void PrepareJackpotGame(int jackpotType, int size = 12, int clickNeeded = 3)
        {
            //one pick reveals the jackpot
            base.PrepareJackpotGame(jackpotType, size, 1);
        }

        //Setup the selection, from the holder, get the children and assign to selection array.
        protected virtual void SetupSelection(int clickableIndex = -1, int collectableIndex = -1, int effectIndex = -1)
        {
            // One entry per holder; a child index out of range leaves that field null.
            selection = new GameSpaceObject[selectionHolder.Length];
            for (int i = 0; i < selection.Length; i++)
            {
                Transform holder = selectionHolder[i].transform;
                selection[i] = new GameSpaceObject();

                if (clickableIndex >= 0 && clickableIndex < holder.childCount)
                {
                    selection[i].clickable = holder.GetChild(clickableIndex).gameObject;
                    Image image = selection[i].clickable.GetComponent<Image>();
                    // Saved so ResetSelectionObject can restore the alpha; 1 when the clickable
                    // has no Image.
                    selection[i].defaultClickableAlpha = image == null ? 1 : image.color.a;
                }

                if (collectableIndex >= 0 && collectableIndex < holder.childCount)
                {
                    selection[i].collectable = holder.GetChild(collectableIndex).gameObject;
                    Image collectableImage = selection[i].collectable.GetComponent<Image>();
                    // Saved because the unpicked reveal grays the collectable.
                    selection[i].defaultCollectableColor = collectableImage == null ? Color.white : collectableImage.color;
                }

                if (effectIndex >= 0 && effectIndex < holder.childCount)
                    selection[i].effect = holder.GetChild(effectIndex).gameObject;
            }
        }

        protected virtual void SetSelectionChildrenIndex()
        {
            //FORMAT ---> SetupSelection(clickable index, collectable index, effect index)
            SetupSelection(2, 0, 1);
        }

        protected override void ResetGame()
        {
            base.ResetGame();
            disableClick = false;

            // Stops a reveal left from the previous game so it does not draw from the new board.
            if (revealOtherResultCo != null)
            {
                StopCoroutine(revealOtherResultCo);
                revealOtherResultCo = null;
            }

            ResetSelectionObject();
            AddClickListener();
        }

        protected virtual void ResetSelectionObject()
        {
            for (int i = 0; i < selection.Length; i++)
            {
                selection[i].clickable.SetActive(true);

                if (selection[i].collectable != null)
                {
                    selection[i].collectable.SetActive(false);
                    Image collectableImage = selection[i].collectable.GetComponent<Image>();
                    if (collectableImage != null)
                        collectableImage.color = selection[i].defaultCollectableColor;
                }

                if (selection[i].effect != null)
                    selection[i].effect.SetActive(false);

                selection[i].hasClicked = false;

                Image image = selection[i].clickable.GetComponent<Image>();
                if (image != null)
                {
                    Color color = image.color;
                    color.a = selection[i].defaultClickableAlpha;
                    image.color = color;
                }
            }
        }

        protected virtual void AddClickListener()
        {
            for (int i = 0; i < selection.Length; i++)
            {
                // Copied so each listener keeps its own place, not the loop's last value.
                int index = i;
                // Cleared first so each reset leaves one listener per place instead of stacking
                // them.
                selection[i].buttonComponent.onClick.RemoveAllListeners();
                selection[i].buttonComponent.onClick.AddListener(() => OnClickSelectionRespond(index));
            }
        }

        protected virtual void OnClickSelectionRespond(int index)
        {
            if (selection[index].hasClicked || disableClick)
                return;

            // Marks the place so the reveal skips it, and disableClick below locks the board
            // against a second pick.
            selection[index].hasClicked = true;
            selection[index].buttonComponent.onClick.RemoveAllListeners();
            disableClick = true;

            //the pick shows the server's jackpot
            CollectableType collectableType = (CollectableType)jackpotHandler.PickOneFromTheGame();
            // The board's first draw is always the jackpot type, so the picked place must draw
            // before the reveal does.
            if (selection[index].collectable != null)
                selection[index].collectable.GetComponent<Image>().sprite = collectableSprite.GetSprite(collectableType);

            ClickableRespond(selection[index].clickable);

            if (selection[index].collectable != null)
                CollectableRespond(selection[index].collectable);

            if (selection[index].effect != null)
                EffectRespond(selection[index].effect);

            if (onClickClickableSfx != null && audioManager != null)
                audioManager.PlaySfx(onClickClickableSfx);

            // The reveal is stored before CheckJackpotWin because the win coroutine runs at once
            // up to its first wait and looks for it there; with the order swapped it would find
            // null and show the win before the other places.
            revealOtherResultCo = StartCoroutine(RevealOtherCollectable());
            CheckJackpotWin();
        }

        //Reveal what the places the player did not pick held.
        public virtual IEnumerator RevealOtherCollectable()
        {
            yield return new WaitForSeconds(unselectRevealDelay);

            if (unselectRevealSfx != null && audioManager != null)
                audioManager.PlaySfx(unselectRevealSfx);

            for (int i = 0; i < selection.Length; i++)
            {
                if (selection[i].hasClicked)
                    continue;

                // Each unpicked place takes the next draw, never the jackpot type; past the dealt
                // board the handler draws more of the other types.
                CollectableType collectableType = (CollectableType)jackpotHandler.PickOneFromTheGame();
                if (selection[i].collectable != null)
                    selection[i].collectable.GetComponent<Image>().sprite = collectableSprite.GetSprite(collectableType);

                ClickableRespond_UnSelect(selection[i].clickable);

                if (selection[i].collectable != null)
                    CollectableRespond_UnSelect(selection[i].collectable);

                if (selection[i].effect != null)
                    EffectRespond_UnSelect(selection[i].effect);

                // The wait follows every place, the last one included.
                yield return new WaitForSeconds(unselectRevealInterval);
            }
        }

        protected virtual void ClickableRespond(GameObject clickable)
        {
            clickable.SetActive(false);
        }

        protected virtual void CollectableRespond(GameObject collectable)
        {
            collectable.SetActive(true);
        }

        protected virtual void EffectRespond(GameObject effect)
        {
            effect.SetActive(true);
        }

        protected virtual void ClickableRespond_UnSelect(GameObject clickable)
        {
            clickable.SetActive(false);
        }

        protected virtual void CollectableRespond_UnSelect(GameObject collectable)
        {
            collectable.SetActive(true);
            Image image = collectable.GetComponent<Image>();
            // Grayed so the unpicked places read apart from the pick; ResetSelectionObject brings
            // back the saved color.
            if (image != null)
                image.color = Color.gray;
        }

        protected virtual void EffectRespond_UnSelect(GameObject effect)
        {
            effect.SetActive(false);
        }

        protected override IEnumerator ShowJackpotWin()
        {
            disableClick = true;

            //let the other places show before the win
            if (revealOtherResultCo != null)
                yield return revealOtherResultCo;

            // Then the base waits winSoundPlayDelay and shows the jackpot animation.
            yield return base.ShowJackpotWin();
        }

        public override void ChangeLanguage(LanguageData data)
        {
            base.ChangeLanguage(data);

            // The sprite set is read at each reveal, so a change shows on places revealed after
            // it.
            collectableSprite = data.localeCode == LocaleCode.CN && chineseCollectableSprite != null ? chineseCollectableSprite : englishCollectableSprite;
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
                    // Mini and any other value take the mini sprite; the upper-case aliases share
                    // the same values.
                    default:
                        return miniSprite;
                }
            }
        }

        [System.Serializable]
        public class GameSpaceObject
        {
            public GameObject clickable;
            public GameObject effect;
            public GameObject collectable;

            public bool hasClicked;

            public float defaultClickableAlpha;

            public Color defaultCollectableColor = Color.white;

            private Button _buttonComponent;

            /// <summary>
            /// Fetched from the clickable on first use, added there when missing, then cached.
            /// </summary>
            public Button buttonComponent
            {
                get
                {
                    if (_buttonComponent == null)
                    {
                        _buttonComponent = clickable.GetComponent<Button>();
                        if (_buttonComponent == null)
                            _buttonComponent = clickable.AddComponent<Button>();
                    }
                    return _buttonComponent;
                }
                set { _buttonComponent = value; }
            }
        }
        #endregion
    }
}
