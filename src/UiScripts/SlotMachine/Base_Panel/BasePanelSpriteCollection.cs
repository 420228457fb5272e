/*
 * Shows the slot machine's base-game and free-spin panel sprites in one of two language variants.
 * Awake calls AssignImage, which puts the CN variant on every wired Image and also sets the
 * language-neutral ones, the bet plus and minus buttons and the backgrounds. Start then registers
 * the component with LanguageManager. ChangeLanguage, the ILanguageManager method, picks the CN
 * sprites for LocaleCode.CN and the default sprites for any other locale. Every change goes
 * through Image.overrideSprite, so each Image's own sprite field is left as it was.
 */
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class BasePanelSpriteCollection : MonoBehaviour, ILanguageManager
    {
        /// <summary>
        /// Each plain sprite is the default variant and its Cn partner is the one used for
        /// LocaleCode.CN; minusBetBtn and increaseBetBtn have no partner and are applied only in
        /// AssignImage.
        /// </summary>
        [Header("Base Spin")]
        [SerializeField] Sprite spinBtn;
        [SerializeField] Sprite spinBtnCn;
        [SerializeField] Sprite stopBtn;
        [SerializeField] Sprite stopBtnCn;
        [SerializeField] Sprite autoSpinBtn;
        [SerializeField] Sprite autoSpinBtnCn;
        [SerializeField] Sprite stopAutoBtn;
        [SerializeField] Sprite stopAutoBtnCn;
        [SerializeField] Sprite maxBetBtn;
        [SerializeField] Sprite maxBetBtnCn;
        [SerializeField] Sprite minusBetBtn;
        [SerializeField] Sprite increaseBetBtn;
        [SerializeField] Sprite fastOnBtn;
        [SerializeField] Sprite fastOnBtnCn;
        [SerializeField] Sprite fastOffBtn;
        [SerializeField] Sprite fastOffBtnCn;
        [SerializeField] Sprite totalBetBg;
        /// <summary>
        /// Text sprite arrays hold the default variant at index 0 and the CN variant at index 1, as
        /// do winTxt and the free-spin text arrays; when the matching Image is set, an array
        /// shorter than two throws IndexOutOfRangeException.
        /// </summary>
        [SerializeField] Sprite[] totalBetTxt;
        [SerializeField] Sprite winBg;
        [SerializeField] Sprite[] winTxt;
        [Header("Free Spin")]
        [SerializeField] Sprite freeSpinStartBtn;
        [SerializeField] Sprite freeSpinStartBtnCn;
        [SerializeField] Sprite freeSpinLeftBg;
        [SerializeField] Sprite[] freeSpinLeftTxt;
        [SerializeField] Sprite freeSpinTotalBetBg;
        [SerializeField] Sprite[] freeSpinTotalBetTxt;
        [SerializeField] Sprite freeSpinTotalWinBg;
        [SerializeField] Sprite[] freeSpinTotalWinTxt;
        [SerializeField] Sprite freeSpinWinBg;
        [SerializeField] Sprite[] freeSpinWinTxt;

        /// <summary>
        /// Any of these targets may be left unassigned; every use is null-checked, and because
        /// UnityEngine.Object overloads !=, a destroyed Image is skipped too.
        /// </summary>
        [Header("Base GameObject")]
        [SerializeField] Image spinBtnImg;
        [SerializeField] Image stopBtnImg;
        [SerializeField] Image autoSpinImg;
        [SerializeField] Image autoStopImg;
        [SerializeField] Image maxBetImg;
        [SerializeField] Image increaseBetImg;
        [SerializeField] Image minusBetImg;
        [SerializeField] Image fastBtnOnImg;
        [SerializeField] Image fastBtnOffImg;
        [SerializeField] Image totalBetBgImg;
        [SerializeField] Image totalBetTxtImg;
        [SerializeField] Image winBgImg;
        [SerializeField] Image winTxtImg;

        /// <summary>
        /// freeSpinSpinBtnImg and freeSpinStopBtnImg have no sprite fields of their own and take
        /// the base spin and stop sprites.
        /// </summary>
        [Header("FreeSpin GameObject")]
        [SerializeField] Image freeSpinStartBtnImg;
        [SerializeField] Image freeSpinSpinBtnImg;
        [SerializeField] Image freeSpinStopBtnImg;
        [SerializeField] Image freeSpinLeftBgImg;
        [SerializeField] Image freeSpinLeftTxtImg;
        [SerializeField] Image freeSpinTotalBetBgImg;
        [SerializeField] Image freeSpinTotalBetTxtImg;
        [SerializeField] Image freeSpinTotalWinBgImg;
        [SerializeField] Image freeSpinTotalWinTxtImg;
        [SerializeField] Image freeSpinWinBgImg;
        [SerializeField] Image freeSpinWinTxtImg;

        /// <summary>
        /// Runs before Start, so the panel shows the CN sprites and its neutral sprites before the
        /// component is registered for language changes.
        /// </summary>
        void Awake()
        {
            AssignImage();
        }

        /// <summary>
        /// Registers after AssignImage has set the CN variants, so a language applied through this
        /// registration replaces them.
        /// </summary>
        void Start()
        {
            LanguageManager.Register(this);
        }

        /// <summary>
        /// Chooses a branch only by whether the locale is CN; every other locale gets the default
        /// sprites and index 0. Language-neutral images are not touched here and keep what
        /// AssignImage gave them. Calling it again just overwrites the same overrideSprite values.
        /// </summary>
        public void ChangeLanguage(LanguageData data)
        {
            // Example: with localeCode CN, totalBetTxtImg shows totalBetTxt[1]; with any other
            // locale it shows totalBetTxt[0].
            if(data.localeCode == LocaleCode.CN)
            {
                if(spinBtnImg != null)
                {
                    spinBtnImg.overrideSprite = spinBtnCn;
                }
                if(stopBtnImg != null)
                {
                    stopBtnImg.overrideSprite = stopBtnCn;
                }
                if(autoSpinImg != null)
                {
                    autoSpinImg.overrideSprite = autoSpinBtnCn;
                }
                if(autoStopImg != null)
                {
                    autoStopImg.overrideSprite = stopAutoBtnCn;
                }
                if(maxBetImg != null)
                {
                    maxBetImg.overrideSprite = maxBetBtnCn;
                }
                if(fastBtnOnImg != null)
                {
                    fastBtnOnImg.overrideSprite = fastOnBtnCn;
                }
                if (fastBtnOffImg != null)
                {
                    fastBtnOffImg.overrideSprite = fastOffBtnCn;
                }
                if(totalBetTxtImg != null)
                {
                    // Needs totalBetTxt to have at least two elements whenever totalBetTxtImg is
                    // assigned.
                    totalBetTxtImg.overrideSprite = totalBetTxt[1];
                }
                if(winTxtImg != null)
                {
                    winTxtImg.overrideSprite = winTxt[1];
                }
                if(freeSpinStartBtnImg != null)
                {
                    freeSpinStartBtnImg.overrideSprite = freeSpinStartBtnCn;
                }
                if(freeSpinSpinBtnImg != null)
                {
                    // The free-spin spin button shares the base spin button's CN sprite.
                    freeSpinSpinBtnImg.overrideSprite = spinBtnCn;
                }
                if(freeSpinStopBtnImg != null)
                {
                    freeSpinStopBtnImg.overrideSprite = stopBtnCn;
                }
                if(freeSpinLeftTxtImg != null)
                {
                    freeSpinLeftTxtImg.overrideSprite = freeSpinLeftTxt[1];
                }
                if(freeSpinTotalBetTxtImg != null)
                {
                    freeSpinTotalBetTxtImg.overrideSprite = freeSpinTotalBetTxt[1];
                }
                if(freeSpinTotalWinTxtImg != null)
                {
                    freeSpinTotalWinTxtImg.overrideSprite = freeSpinTotalWinTxt[1];
                }
                if(freeSpinWinTxtImg != null)
                {
                    freeSpinWinTxtImg.overrideSprite = freeSpinWinTxt[1];
                }
            }
            else
            {
                // Mirrors the CN branch one Image at a time; when an Image is added, both branches
                // and AssignImage need the matching assignment.
                if(spinBtnImg != null)
                {
                    spinBtnImg.overrideSprite = spinBtn;
                }
                if(stopBtnImg != null)
                {
                    stopBtnImg.overrideSprite = stopBtn;
                }
                if(autoSpinImg != null)
                {
                    autoSpinImg.overrideSprite = autoSpinBtn;
                }
                if(autoStopImg != null)
                {
                    autoStopImg.overrideSprite = stopAutoBtn;
                }
                if(maxBetImg != null)
                {
                    maxBetImg.overrideSprite = maxBetBtn;
                }
                if (fastBtnOnImg != null)
                {
                    fastBtnOnImg.overrideSprite = fastOnBtn;
                }
                if (fastBtnOffImg != null)
                {
                    fastBtnOffImg.overrideSprite = fastOffBtn;
                }
                if (totalBetTxtImg != null)
                {
                    totalBetTxtImg.overrideSprite = totalBetTxt[0];
                }
                if (winTxtImg != null)
                {
                    winTxtImg.overrideSprite = winTxt[0];
                }
                if(freeSpinStartBtnImg != null)
                {
                    freeSpinStartBtnImg.overrideSprite = freeSpinStartBtn;
                }
                if(freeSpinSpinBtnImg != null)
                {
                    // Shares the base spin button's default sprite, as the CN branch shares
                    // spinBtnCn.
                    freeSpinSpinBtnImg.overrideSprite = spinBtn;
                }
                if(freeSpinStopBtnImg != null)
                {
                    freeSpinStopBtnImg.overrideSprite = stopBtn;
                }
                if (freeSpinLeftTxtImg != null)
                {
                    freeSpinLeftTxtImg.overrideSprite = freeSpinLeftTxt[0];
                }
                if (freeSpinTotalBetTxtImg != null)
                {
                    freeSpinTotalBetTxtImg.overrideSprite = freeSpinTotalBetTxt[0];
                }
                if (freeSpinTotalWinTxtImg != null)
                {
                    freeSpinTotalWinTxtImg.overrideSprite = freeSpinTotalWinTxt[0];
                }
                if (freeSpinWinTxtImg != null)
                {
                    freeSpinWinTxtImg.overrideSprite = freeSpinWinTxt[0];
                }
            }
        }

        /// <summary>
        /// Repeats the CN branch of ChangeLanguage and then sets the language-neutral images, so
        /// the panel shows CN from Awake until ChangeLanguage is first called.
        /// </summary>
        void AssignImage()
        {
            if (spinBtnImg != null)
            {
                spinBtnImg.overrideSprite = spinBtnCn;
            }
            if (stopBtnImg != null)
            {
                stopBtnImg.overrideSprite = stopBtnCn;
            }
            if (autoSpinImg != null)
            {
                autoSpinImg.overrideSprite = autoSpinBtnCn;
            }
            if (autoStopImg != null)
            {
                autoStopImg.overrideSprite = stopAutoBtnCn;
            }
            if (maxBetImg != null)
            {
                maxBetImg.overrideSprite = maxBetBtnCn;
            }
            if (fastBtnOnImg != null)
            {
                fastBtnOnImg.overrideSprite = fastOnBtnCn;
            }
            if (fastBtnOffImg != null)
            {
                fastBtnOffImg.overrideSprite = fastOffBtnCn;
            }
            if (totalBetTxtImg != null)
            {
                // Indexing [1] here runs during Awake; an array that is too short throws there and
                // the assignments after it in this method do not run.
                totalBetTxtImg.overrideSprite = totalBetTxt[1];
            }
            if (winTxtImg != null)
            {
                winTxtImg.overrideSprite = winTxt[1];
            }
            if (freeSpinStartBtnImg != null)
            {
                freeSpinStartBtnImg.overrideSprite = freeSpinStartBtnCn;
            }
            if (freeSpinSpinBtnImg != null)
            {
                freeSpinSpinBtnImg.overrideSprite = spinBtnCn;
            }
            if (freeSpinStopBtnImg != null)
            {
                freeSpinStopBtnImg.overrideSprite = stopBtnCn;
            }
            if (freeSpinLeftTxtImg != null)
            {
                freeSpinLeftTxtImg.overrideSprite = freeSpinLeftTxt[1];
            }
            if (freeSpinTotalBetTxtImg != null)
            {
                freeSpinTotalBetTxtImg.overrideSprite = freeSpinTotalBetTxt[1];
            }
            if (freeSpinTotalWinTxtImg != null)
            {
                freeSpinTotalWinTxtImg.overrideSprite = freeSpinTotalWinTxt[1];
            }
            if (freeSpinWinTxtImg != null)
            {
                freeSpinWinTxtImg.overrideSprite = freeSpinWinTxt[1];
            }

            // These images have one sprite for every language and are set only here;
            // ChangeLanguage leaves them as AssignImage set them.
            if(increaseBetImg != null)
            {
                increaseBetImg.overrideSprite = increaseBetBtn;
            }

            if (minusBetImg != null)
            {
                minusBetImg.overrideSprite = minusBetBtn;
            }

            if(totalBetBgImg != null)
            {
                totalBetBgImg.overrideSprite = totalBetBg;
            }

            if(winBgImg != null)
            {
                winBgImg.overrideSprite = winBg;
            }

            // The free-spin backgrounds follow the same rule and are set once, whatever the
            // locale.
            if(freeSpinLeftBgImg != null)
            {
                freeSpinLeftBgImg.overrideSprite = freeSpinLeftBg;
            }

            if(freeSpinTotalBetBgImg != null)
            {
                freeSpinTotalBetBgImg.overrideSprite = freeSpinTotalBetBg;
            }

            if(freeSpinTotalWinBgImg != null)
            {
                freeSpinTotalWinBgImg.overrideSprite = freeSpinTotalWinBg;
            }

            if(freeSpinWinBgImg != null)
            {
                freeSpinWinBgImg.overrideSprite = freeSpinWinBg;
            }
        }
    }
}
