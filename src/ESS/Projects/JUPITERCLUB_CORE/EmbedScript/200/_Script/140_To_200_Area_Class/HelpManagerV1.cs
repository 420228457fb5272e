/*
 * Runs a paged help and paytable panel for slot games. An ordered array of pages is kept, with
 * only the current page at full scale. The left and right buttons shrink that page and, when the
 * shrink tween finishes, grow the newly selected one. Button handlers are attached in OnEnable and
 * removed in OnDisable, which relies on Awake having cached the button components first. Show(int)
 * jumps straight to a page, and Start registers with LanguageManager so that ChangeLanguage can
 * refill every text mesh through HelpContent, choosing strings and paytable amount tables by the
 * numeric current game id.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;
using Integrate;

namespace ValbeTia.SlotMachine
{
    public class HelpManagerV1 : ValbeTia.SlotMachine.HelpManager, ILanguageManager
    {
        /// <summary>
        /// Casts the base class's shared instance to this type; the cast throws
        /// InvalidCastException if the stored instance is a different HelpManager subclass.
        /// </summary>
        public static HelpManagerV1 GetInstance()
        {
            return (HelpManagerV1)instance;
        }

        /// <summary>
        /// Pages in paging order; Start leaves only index 0 at its scale and zeroes the rest,
        /// matching the initial helpDetailsNumber of 0.
        /// </summary>
        public GameObject[] helpDetails;

        public GameObject slotMachineHelpLeftButton;
        public GameObject slotMachineHelpRightButton;

        public GameObject titleBonusSpin;
        public GameObject titleBonusSpinDescription;
        [SerializeField] private GameObject titleMultiplier;
        [SerializeField] private GameObject titleMultiplierDescription;

        public GameObject titleWild;
        public GameObject titlePaytableWild;
        public GameObject[] titleFreeSpins;
        public GameObject titlePaytableFreeSpins;
        public GameObject titleBonus;
        public GameObject titlePaytableBonus;
        public GameObject[] titleStackedWild;
        public GameObject titlePaytableStackedWildOne;
        public GameObject titlePaytableStackedWildTwo;
        public GameObject titleTermAndCondition;
        public GameObject titlePaytableJackpotTitle;
        public GameObject titlePaytableJackpotDescription;
        public GameObject titlePaytableTotalBet;
        public GameObject titlePaytableGrand;
        public GameObject titlePaytableMajor;
        public GameObject titlePaytableMinor;
        public GameObject titlePaytableMini;
        public GameObject[] paytableAmountTxtObject;

        /// <summary>
        /// Each table has 10 entries read by the same index as paytableAmountTxtObject in
        /// HelpContent, so that array must hold at most 10 elements or the lookup throws
        /// IndexOutOfRangeException.
        /// </summary>
        protected string[] paytableAmountTxtObjectBanana = { "10k", "20k", "30k", "40k", "50k", "60k", "70k", "80k", "90k", "100k" };
        protected string[] paytableAmountTxtObjectCoconut = { "12.5k", "25k", "37.5k", "50k", "62.5k", "75k", "87.5k", "100k", "112.5k", "125k" };
        protected string[] paytableAmountTxtObjectEgghead = { "15k", "30k", "45k", "60k", "75k", "90k", "105k", "120k", "135k", "150k" };
        protected string[] paytableAmountTxtObjectFrozen = { "9k", "18k", "27k", "36k", "45k", "54k", "63k", "72k", "81k", "90k" };
        /// <summary>
        /// One shared rate table is written into all four jackpot tiers' rate objects, so each tier
        /// array can use at most 10 entries.
        /// </summary>
        protected string[] paytableRateofJackpot = { "10%", "20%", "30%", "40%", "50%", "60%", "70%", "80%", "90%", "100%" };


        /// <summary>
        /// HelpContent loops over miniPayOutRateObject's length, so the grand, major and minor
        /// arrays need at least that many elements.
        /// </summary>
        public GameObject[] grandPayOutRateObject;
        public GameObject[] majorPayOutRateObject;
        public GameObject[] minorPayOutRateObject;
        public GameObject[] miniPayOutRateObject;

        public GameObject titleWinline;
        public GameObject titleWinlineDescription;

        /// <summary>
        /// Index of the page currently shown, shared by the paging handlers, both Show paths and
        /// the ShowHelpDetails tween callback.
        /// </summary>
        protected int helpDetailsNumber = 0;
        protected int TotalCamera { get { return Camera.allCamerasCount; } }

        private tk2dUIItem helpLeftButton;
        private tk2dUIItem helpRightButton;

        protected GameAudioManager audioManager;
        /// <summary>
        /// Looked up by name on every access; GameObject.Find returns null when no active object
        /// has that name, which would make Awake throw on AddComponent.
        /// </summary>
        private GameObject self { get { return GameObject.Find("HelpContent"); } }

        protected virtual void Awake()
        {

            // Cached here because Unity calls Awake before OnEnable on the same object, and
            // OnEnable subscribes to these items' click events.
            helpLeftButton = slotMachineHelpLeftButton.GetComponent<tk2dUIItem>();
            helpRightButton = slotMachineHelpRightButton.GetComponent<tk2dUIItem>();

            self.AddComponent<BoxCollider>();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Paired with the removals in OnDisable so that enable and disable cycles do not stack
            // handlers, which would make one click advance several pages.
            helpLeftButton.OnClick += PreviousHelpDetails;
            helpRightButton.OnClick += NextHelpDetails;
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            helpLeftButton.OnClick -= PreviousHelpDetails;
            helpRightButton.OnClick -= NextHelpDetails;
        }

        protected virtual void Start()
        {
            // Starts at 1 so the first page stays visible as the opening page.
            for (int i = 1; i < helpDetails.Length; i++)
            {
                helpDetails[i].transform.localScale = new Vector3(0, 0, 0);
            }
            LanguageManager.Register(this);

            // May be null in scenes without a GameAudioManager; PlayPaytablePagingSFX then falls
            // back to the lobby sound.
            audioManager = FindObjectOfType<GameAudioManager>();
        }

        private void PlayPaytablePagingSFX()
        {
            if (audioManager != null)
            {
                audioManager.UIButtonSfx(audioManager.clip.paytablePaging);
            }
            else
            {
                //Define at only events checking for none game-manager events.
                SoundBox.Instance.lobbySound.sound01.PlaySfx();
            }
        }

        /// <summary>
        /// Moves forward with wrap-around. With 3 pages, repeated clicks go 0→1→2→0.
        /// </summary>
        private void NextHelpDetails()
        {
            StartCoroutine(PressEffect(slotMachineHelpRightButton));
            if (helpDetailsNumber < helpDetails.Length - 1)
            {
                // The index changes right after the tween starts, so when the 0.1 s shrink
                // completes, ShowHelpDetails reads the new index and grows the next page instead
                // of the old one.
                LeanTween.scale(helpDetails[helpDetailsNumber], new Vector3(0, 0, 0), 0.1f).setEase(LeanTweenType.easeOutBounce).setOnComplete(ShowHelpDetails);
                helpDetailsNumber += 1;
            }
            else
            {
                LeanTween.scale(helpDetails[helpDetailsNumber], new Vector3(0, 0, 0), 0.1f).setEase(LeanTweenType.easeOutBounce).setOnComplete(ShowHelpDetails);

                helpDetailsNumber = 0;
            }

            PlayPaytablePagingSFX();
        }
        /// <summary>
        /// Moves backward with wrap-around. With 3 pages, repeated clicks go 0→2→1→0.
        /// </summary>
        private void PreviousHelpDetails()
        {
            StartCoroutine(PressEffect(slotMachineHelpLeftButton));
            if (helpDetailsNumber > 0)
            {
                LeanTween.scale(helpDetails[helpDetailsNumber], new Vector3(0, 0, 0), 0.1f).setEase(LeanTweenType.easeOutBounce).setOnComplete(ShowHelpDetails);

                helpDetailsNumber -= 1;
            }
            else
            {
                LeanTween.scale(helpDetails[helpDetailsNumber], new Vector3(0, 0, 0), 0.1f).setEase(LeanTweenType.easeOutBounce).setOnComplete(ShowHelpDetails);

                helpDetailsNumber = helpDetails.Length - 1;
            }

            PlayPaytablePagingSFX();
        }

        /// <summary>
        /// Rejects out-of-range indexes with a logged error and leaves the current page untouched.
        /// </summary>
        public override void Show(int index, bool useCloseButton = false)
        {
            if (index < 0 || index >= helpDetails.Length)
            {
                Debug.LogError("Index out of range - index : " + index);
                return;
            }

            // If the panel is already open, it slides out over 0.25 s. The delayed call then fires
            // once that move ends, swaps the page scales without tweening, and slides the panel
            // back in.
            if (SM_TopUIBarManager.Instance.inHelp)
            {
                Show(false);

                LeanTween.delayedCall(gameObject, 0.25f, delegate ()
                {
                    helpDetails[helpDetailsNumber].transform.localScale = Vector3.zero;
                    helpDetailsNumber = index;
                    helpDetails[helpDetailsNumber].transform.localScale = Vector3.one;

                    Show(true);
                });
            }
            else
            {
                // When the panel is closed, the pages are swapped at once, and opening is left to
                // the top bar's help button handling.
                helpDetails[helpDetailsNumber].transform.localScale = Vector3.zero;
                helpDetailsNumber = index;
                helpDetails[helpDetailsNumber].transform.localScale = Vector3.one;

                SM_TopUIBarManager.Instance.PressHelpButton();
            }
        }


        /// <summary>
        /// Completion callback of the shrink tween in the paging handlers; it grows whichever page
        /// helpDetailsNumber points at by then.
        /// </summary>
        private void ShowHelpDetails()
        {
            LeanTween.scale(helpDetails[helpDetailsNumber], new Vector3(1, 1, 1), 0.1f).setEase(LeanTweenType.easeOutBounce);
        }

        /// <summary>
        /// Tints the button sprite to half grey for 0.1 s as press feedback; the button object must
        /// carry a tk2dSprite.
        /// </summary>
        IEnumerator PressEffect(GameObject PressObject)
        {
            PressObject.GetComponent<tk2dSprite>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
            yield return new WaitForSeconds(0.1f);
            PressObject.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
        }

        public override void Show(bool isShow = true)
        {
            // Only the y position differs between states: 0.1 when shown and 3.5 when hidden, with
            // x at 0 and z at -3 in both.
            LeanTween.move(gameObject, new Vector3(0f, isShow ? 0.1f : 3.5f, -3f), 0.25f).setEase(LeanTweenType.easeOutBack);
        }

        public virtual void HelpContent(LanguageData data)
        {
            // If the id does not parse, TryParse leaves gameId at 0, so the text falls into the
            // lowest range below.
            int gameId = 0;
            int.TryParse(AdaptiveGameManager.Instance.CurrentGameId, out gameId);

            if (titleWild != null)
            {
                titleWild.GetComponent<EasyFontTextMesh>().Text = data.titleWild;
            }

            if (titlePaytableWild != null)
            {
                // The split here is at 100 but the next one is at 99, so game id 99 takes the old
                // wild text here, then enters the else branch and matches none of its ranges,
                // leaving the amount texts unchanged.
                if (gameId < 100)
                {
                    titlePaytableWild.GetComponent<EasyFontTextMesh>().Text = data.titlePaytableWild;
                }
                else
                {
                    titlePaytableWild.GetComponent<EasyFontTextMesh>().Text = data.titlePaytableNewWild;
                }


            }

            for (int i = 0; i < titleFreeSpins.Length; i++)
            {
                if (titleFreeSpins[i] != null)
                {
                    titleFreeSpins[i].GetComponent<EasyFontTextMesh>().Text = data.titleFreeSpins;
                }
            }

            if (titlePaytableFreeSpins != null)
            {
                titlePaytableFreeSpins.GetComponent<EasyFontTextMesh>().Text = data.titlePaytableFreeSpins;
            }

            if (titleBonus != null)
            {
                titleBonus.GetComponent<EasyFontTextMesh>().Text = data.titleBonus;
            }

            if (titlePaytableBonus != null)
            {
                titlePaytableBonus.GetComponent<EasyFontTextMesh>().Text = data.titlePaytableBonus;
            }
            // The ranges are: below 99 uses the first amount table plus the stacked wild texts;
            // 100–199 the second table; 200–299 the bonus spin texts and the first table; 300–399
            // the multiplier texts and the third table. Ids of 400 and above set none of these.
            if (gameId < 99)
            {
                for (int i = 0; i < titleStackedWild.Length; i++)
                {
                    if (titleStackedWild[i] != null)
                    {
                        titleStackedWild[i].GetComponent<EasyFontTextMesh>().Text = data.titleStackedWild;
                    }
                }
                for (int i = 0; i < paytableAmountTxtObject.Length; i++)
                {
                    if (paytableAmountTxtObject[i] != null)
                    {
                        paytableAmountTxtObject[i].GetComponent<EasyFontTextMesh>().Text = paytableAmountTxtObjectBanana[i];
                    }
                }
                if (titlePaytableStackedWildOne != null)
                {
                    titlePaytableStackedWildOne.GetComponent<EasyFontTextMesh>().Text = data.titlePaytableStackedWildOne;
                }

                if (titlePaytableStackedWildTwo != null)
                {
                    titlePaytableStackedWildTwo.GetComponent<EasyFontTextMesh>().Text = data.titlePaytableStackedWildTwo;
                }
            }
            else
            {

                if (gameId < 200 && gameId >= 100)
                {
                    for (int i = 0; i < paytableAmountTxtObject.Length; i++)
                    {
                        if (paytableAmountTxtObject[i] != null)
                        {
                            paytableAmountTxtObject[i].GetComponent<EasyFontTextMesh>().Text = paytableAmountTxtObjectCoconut[i];
                        }
                    }

                }
                else if (gameId < 300 && gameId >= 200)
                {
                    if (titleBonusSpin != null)
                    {
                        titleBonusSpin.GetComponent<EasyFontTextMesh>().Text = data.titleBonusSpin;
                    }

                    if (titleBonusSpinDescription != null)
                    {
                        titleBonusSpinDescription.GetComponent<EasyFontTextMesh>().Text = data.titleBonusSpinDescription;
                    }

                    // This overwrites the free spins and bonus texts set just above, so this block
                    // must stay after those assignments.
                    if (titlePaytableFreeSpins != null)
                    {
                        titlePaytableFreeSpins.GetComponent<EasyFontTextMesh>().Text = data.titlePaytableFreeSpinsForDragon;
                    }

                    if (titlePaytableBonus != null)
                    {
                        titlePaytableBonus.GetComponent<EasyFontTextMesh>().Text = data.titlePaytableBonusForDragon;
                    }

                    for (int i = 0; i < paytableAmountTxtObject.Length; i++)
                    {
                        if (paytableAmountTxtObject[i] != null)
                        {
                            paytableAmountTxtObject[i].GetComponent<EasyFontTextMesh>().Text = paytableAmountTxtObjectBanana[i];
                        }
                    }
                }
                else if (gameId < 400 && gameId >= 300)
                {
                    if (titleMultiplier != null)
                    {
                        titleMultiplier.GetComponent<EasyFontTextMesh>().Text = data.titleMultiplier;
                    }
                    if (titleMultiplierDescription != null)
                    {
                        titleMultiplierDescription.GetComponent<EasyFontTextMesh>().Text = data.titleMultiplierDescription;
                    }

                    for (int i = 0; i < paytableAmountTxtObject.Length; i++)
                    {
                        if (paytableAmountTxtObject[i] != null)
                        {
                            paytableAmountTxtObject[i].GetComponent<EasyFontTextMesh>().Text = paytableAmountTxtObjectEgghead[i];

                        }
                    }

                }
            }

            // The remaining titles are set for every game id, each skipped when its object is not
            // assigned.
            if (titleTermAndCondition != null)
            {
                titleTermAndCondition.GetComponent<EasyFontTextMesh>().Text = data.titleTermAndCondition;
            }

            if (titlePaytableJackpotTitle != null)
            {
                titlePaytableJackpotTitle.GetComponent<EasyFontTextMesh>().Text = data.titlePaytableJackpotTitle;
            }


            if (titlePaytableJackpotDescription != null)
            {
                titlePaytableJackpotDescription.GetComponent<EasyFontTextMesh>().Text = data.titlePaytableJackpotDescription;
            }

            if (titlePaytableTotalBet != null)
            {
                titlePaytableTotalBet.GetComponent<EasyFontTextMesh>().Text = data.titleTotalBet;
            }

            if (titlePaytableGrand != null)
            {
                titlePaytableGrand.GetComponent<EasyFontTextMesh>().Text = data.titleGrand;
            }

            if (titlePaytableMajor != null)
            {
                titlePaytableMajor.GetComponent<EasyFontTextMesh>().Text = data.titleMajor;
            }

            if (titlePaytableMinor != null)
            {
                titlePaytableMinor.GetComponent<EasyFontTextMesh>().Text = data.titleMinor;
            }

            if (titlePaytableMini != null)
            {
                titlePaytableMini.GetComponent<EasyFontTextMesh>().Text = data.titleMini;
            }

            // Each slot i gets the same rate string in all four tiers, for example slot 2 shows
            // "30%" for grand, major, minor and mini.
            for (int i = 0; i < miniPayOutRateObject.Length; i++)
            {
                if (grandPayOutRateObject[i] != null)
                {
                    grandPayOutRateObject[i].GetComponent<EasyFontTextMesh>().Text = paytableRateofJackpot[i];
                }

                if (majorPayOutRateObject[i] != null)
                {
                    majorPayOutRateObject[i].GetComponent<EasyFontTextMesh>().Text = paytableRateofJackpot[i];
                }
                if (minorPayOutRateObject[i] != null)
                {
                    minorPayOutRateObject[i].GetComponent<EasyFontTextMesh>().Text = paytableRateofJackpot[i];
                }

                if (miniPayOutRateObject[i] != null)
                {
                    miniPayOutRateObject[i].GetComponent<EasyFontTextMesh>().Text = paytableRateofJackpot[i];
                }
            }
        }

        /// <summary>
        /// The ILanguageManager entry point, which hands the new language data straight to
        /// HelpContent.
        /// </summary>
        public void ChangeLanguage(ValbeTia.Utils.LanguageData data)
        {
            HelpContent(data);
        }
    }
}
