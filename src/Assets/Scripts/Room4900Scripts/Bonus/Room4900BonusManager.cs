/*
 * Runs a three-tier pick bonus. Entering resets every tile and the curtain, derives a win
 * multiplier from the bonus amount and total bet, fades the panel in and binds each tile's button.
 * A pick locks its own tier. A go-up result slides the dark curtain to the next tier, while a pick
 * on the tier holding the entry for the win multiplier reveals it, dims the other tiles and ends
 * the bonus. The nested helper owns the tiles and the multiplier table and calls back into the
 * manager for audio, clips and the ending. Init must run after winMultiplier is set, because it
 * looks up the ending entry by that value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    public class Room4900BonusManager : SM_BaseBonusManager, ILanguageManager
    {
        [Space(15f)]
        public CanvasGroup gameHolder;
        public ParticleSystem particle;

        [Space(10f)]
        public tk2dTextMesh totalWinAmount;

        [Header("Language")]
        public GameObject[] englishObject;
        public GameObject[] chineseObject;

        [Header("Sound")]
        [SerializeField] private AudioClip clickTileClip;
        [SerializeField] private AudioClip revealTileClip;
        [SerializeField] private AudioClip nextLevelClip;

        /// <summary>
        /// Used for both the fade in and the fade out.
        /// </summary>
        private float fadeInTime = 0.5f;
        private float startWaitTime = 0.5f;
        private float showRowTweenTime = 0.5f;
        private float showPauTweenTime = 0.5f;
        private float totalWinTweenTime = 1f;
        private int selectedFontSize = 36;

        private Color pauTextDefaultColor;
        private int[] totalPayoutInRow;
        private int[][] pauTypeCount;
        private Dictionary<int, List<int[]>> resultPattern;

        private int currentRow;
        private int totalWin;
        private int defaultFontSize;

        /// <summary>
        /// Whole multiple of the total bet, truncated: a bonus of 525 on a bet of 50 gives 10.
        /// </summary>
        private int winMultiplier;
        private int accumulateMultiplier;
        private int[] targetPattern;

        private Coroutine totalWinCo;

        [SerializeField] private GameObject targetToHide;

        /// <summary>
        /// Assigned in Start, so any pick or tier advance needs Start to have run first.
        /// </summary>
        private GameAudioManager audioManager;

        [Serializable]
        private class MultiplierData
        {
            public int multiplier;
            public int tier;
            public Sprite sprite;
            public Sprite spriteDim;
        }

        [Serializable]
        private class Bonus4900Utility
        {

            private Room4900BonusManager bonusManager;

            [Header("4900-Specific Needs")]
            [SerializeField] private GameObject darkCurtain;
            /// <summary>
            /// Curtain Y for each stage: index 0 is read on reset, 1 on entry and tier + 1 after a
            /// go-up, so indexes up to 3 are read.
            /// </summary>
            [SerializeField] private float[] darkCurtainPositions;
            [SerializeField] private Room4900BonusTile[] tier1Selections;
            [SerializeField] private Room4900BonusTile[] tier2Selections;
            [SerializeField] private Room4900BonusTile[] tier3Selections;

            private Room4900BonusTile[][] allTierSelections;

            /// <summary>
            /// Needs an entry matching each possible winMultiplier plus one matching
            /// goUpMultiplierValue; List.Find returns null when nothing matches, and the click
            /// handler reads fields of both results.
            /// </summary>
            [SerializeField] private List<MultiplierData> multiplierTable;

            private MultiplierData endGameMultiplierData;
            private MultiplierData goUpMultiplierData;

            [Header("Sample Sprites")]
            [SerializeField] private int goUpMultiplierValue = -99;

            private Vector2 defaultCurtainPosition = Vector2.zero;


            public void Init(Room4900BonusManager bonusManager)
            {
                this.bonusManager = bonusManager;
                // The curtain keeps this X; MoveCurtain changes only Y.
                defaultCurtainPosition = darkCurtain.GetComponent<RectTransform>().anchoredPosition;
                BindingTheButtons();

                endGameMultiplierData = multiplierTable.Find(x => x.multiplier == bonusManager.winMultiplier);
                goUpMultiplierData = multiplierTable.Find(x => x.multiplier == goUpMultiplierValue);

                // Indexed by tier - 1 in the click handler.
                allTierSelections = new Room4900BonusTile[][] { tier1Selections, tier2Selections, tier3Selections };
            }

            public void ResetSelections()
            {

                // Makes every tile clickable with an opaque button again; the sprite of an earlier
                // reveal stays in the content image.
                foreach (Room4900BonusTile bTile in tier1Selections)
                    bTile.Reset();

                foreach (Room4900BonusTile bTile in tier2Selections)
                    bTile.Reset();

                foreach (Room4900BonusTile bTile in tier3Selections)
                    bTile.Reset();

            }

            public void MoveCurtain(int stage, bool playSound = false)
            {
                Debug.Log("curtain moved to stage: " + stage);
                Vector2 dest = new Vector2(defaultCurtainPosition.x, darkCurtainPositions[stage]);

                // Tier advances tween Y over 1.5 s with the level sound; reset and entry place the
                // curtain at once.
                if (playSound)
                {
                    bonusManager.audioManager.PlaySfx(bonusManager.nextLevelClip);
                    LeanTween.moveY(darkCurtain.GetComponent<RectTransform>(), dest.y, 1.5f);
                }
                else
                {
                    darkCurtain.GetComponent<RectTransform>().anchoredPosition = dest;
                }
            }

            private void BindingTheButtons()
            {

                foreach (Room4900BonusTile gObj in tier1Selections)
                {
                    // Init runs on every bonus entry, so old listeners are cleared to keep one
                    // handler per button.
                    gObj.TileButton.onClick.RemoveAllListeners();
                    // Each foreach iteration has its own gObj, so each lambda passes its own tile.
                    gObj.TileButton.onClick.AddListener(() =>
                    {
                        HandleTargetButton(1, gObj);
                    });
                }

                foreach (Room4900BonusTile gObj in tier2Selections)
                {
                    gObj.TileButton.onClick.RemoveAllListeners();
                    gObj.TileButton.onClick.AddListener(() =>
                    {
                        HandleTargetButton(2, gObj);
                    });
                }

                foreach (Room4900BonusTile gObj in tier3Selections)
                {
                    gObj.TileButton.onClick.RemoveAllListeners();
                    gObj.TileButton.onClick.AddListener(() =>
                    {
                        HandleTargetButton(3, gObj);
                    });
                }

            }

            private void HandleTargetButton(int tier, Room4900BonusTile bonusTile)
            {

                Debug.Log("a button clicked");
                bonusManager.audioManager.PlaySfx(bonusManager.clickTileClip);



                // Locking the whole tier allows one pick per tier, also during the delayed calls
                // below.
                foreach (Room4900BonusTile bObj in allTierSelections[tier - 1])
                {
                    bObj.Lock();
                }

                // The game ends on the tier that holds the winning entry; every pick on an earlier
                // tier shows go-up.
                if (tier == endGameMultiplierData.tier)
                {

                    /*
                    1. Show Selected BonusTile Result as EndGameMultiplierData.Sprite
                    2. Show The Rest of BonusTiles as endGameMultiplierData.SpriteDim
                    3. End Bonus Game
                    */

                    bonusTile.Reveal(endGameMultiplierData.sprite);

                    // Example: if tier 1 holds entries 5 and 10 and the win is 10, the list
                    // becomes [5], then [5, go-up] after the Add below.
                    List<MultiplierData> currentTierMultiplierDataList = multiplierTable.FindAll(obj => obj.tier == tier);
                    currentTierMultiplierDataList.Remove(endGameMultiplierData);

                    if (tier < 3)
                    {
                        // Tiers below 3 list a go-up among the dimmed outcomes.
                        currentTierMultiplierDataList.Add(goUpMultiplierData);
                    }

                    LeanTween.delayedCall(bonusTile.gameObject, 2f, () =>
                    {

                        // Each unpicked tile takes and removes the list's first entry, so the list
                        // needs at least one entry per unpicked tile or RemoveAt throws.
                        foreach (Room4900BonusTile bTile in allTierSelections[tier - 1])
                        {
                            if (bonusTile != bTile)
                            {
                                bTile.Reveal(currentTierMultiplierDataList[0].spriteDim);
                                currentTierMultiplierDataList.RemoveAt(0);
                            }
                        }

                        // Hands the close to the base manager with a 3 s delay.
                        bonusManager.EndBonusGame(3f);

                    });


                }
                else
                {

                    /*
                    1. Show Selected BonusTile Result as goUpMultiplierData.Sprite
                    2. Show curtain to next stage
                    3. Unlock next tier bonus tiles
                    */

                    bonusTile.Reveal(goUpMultiplierData.sprite);
                    bonusManager.audioManager.PlaySfx(bonusManager.revealTileClip);

                    // A go-up on tier 3 is followed by nothing.
                    if (tier < 3)
                    {
                        LeanTween.delayedCall(bonusTile.gameObject, 1f, () =>
                        {
                            MoveCurtain(tier + 1, true);
                        });
                    }

                }


            }
        }

        [SerializeField] private Bonus4900Utility bonus4900Util;

        private void Awake()
        {
            // Registers for language changes so ChangeLanguage gets called.
            LanguageManager.Register(this);
            gameObject.transform.localPosition = Vector3.zero;
        }

        public override void Start()
        {
            base.Start();
            // Safe before audioManager is assigned because MoveCurtain(0) plays no sound.
            ResetGame();
            gameHolder.gameObject.SetActive(false);
            audioManager = GameAudioManager.FindObjectOfType<GameAudioManager>();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
        }

        public override IEnumerator EnterBonusMode()
        {
            
            // Hidden for the bonus and shown again in ExitBonusMode.
            targetToHide.SetActive(false);
            ResetGame();

            yield return new WaitForSeconds(.5f);

            // Must come before Init, which finds the ending entry by this value.
            winMultiplier = spinManager.slotdata.bonusAmount / spinManager.slotdata.totalBet;
            FadeInGame();
            bonus4900Util.Init(this);
            // Opens tier 1 at once, with no tween or sound.
            bonus4900Util.MoveCurtain(1);

            Debug.Log("Enter bonus game 4900.");
        }

        public override void EndBonusGame(float delay = 0f)
        {
            base.EndBonusGame(delay);
        }

        public override void ExitBonusMode()
        {
            particle.Stop();
            // Fades panel and total win text together from 1 to 0.
            LeanTween.value(gameObject, 1f, 0f, fadeInTime).setOnUpdate((float value) =>
            {
                gameHolder.alpha = value;
                totalWinAmount.SetAlpha(value);

            }).setOnComplete(() =>
            {
                gameHolder.gameObject.SetActive(false);
                // Runs only once the fade ends, so the panel stays visible until then.
                spinManager.inChecking = false;
                SM_PlayControllerManager.Show(true);
            });

            // Runs at once, while the fade is still playing.
            audioManager.EnterDefault(); //Go back to the Base, Play MG Music

            // Cleared so the next spin carries no bonus amount.
            spinManager.slotdata.bonusAmount = 0;
            SlotMachineEvent.DoInputDisabled(false);
            targetToHide.SetActive(true);
        }

        private void ResetGame()
        {
            currentRow = 0;
            totalWin = 0;
            totalWinAmount.text = "0";
            accumulateMultiplier = 0;

            // Puts the curtain at its stage 0 position.
            bonus4900Util.MoveCurtain(0);
            bonus4900Util.ResetSelections();
        }

        private void FadeInGame()
        {
            gameHolder.gameObject.SetActive(true);
            gameHolder.alpha = 0;
            totalWinAmount.SetAlpha(0f);
            // Fades in the panel together with the total win text.
            LeanTween.value(gameObject, 0f, 1f, fadeInTime).setOnUpdate((float value) =>
            {
                gameHolder.alpha = value;
                totalWinAmount.SetAlpha(value);
            });
        }

        public void ChangeLanguage(LanguageData data)
        {
            // Locales other than EN and CN hide both sets.
            for (int i = 0; i < englishObject.Length; i++)
            {
                englishObject[i].SetActive(data.localeCode == LocaleCode.EN);
            }

            for (int j = 0; j < chineseObject.Length; j++)
            {
                chineseObject[j].SetActive(data.localeCode == LocaleCode.CN);
            }
        }
    }
}
