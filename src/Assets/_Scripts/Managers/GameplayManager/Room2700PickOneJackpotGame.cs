/*
 * Customises the pick-one jackpot bonus for this room. PrepareJackpotGame records the jackpot
 * type, shows the matching localized result object, lets the base class build the board, then
 * opens help page 7. A click plays the clickable's "OnClick" animation and, after resultPlayDelay
 * seconds, the shared result animation. Unselect and reveal-others do nothing. ChangeLanguage
 * picks the English or Chinese result set and calls SetResult again, so the shown result follows
 * both the jackpot type and the locale.
 */
using UnityEngine;
using System.Collections;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    public class Room2700PickOneJackpotGame : PickOneJackpotGame
    {
        [Header("Custom")]
        public float resultPlayDelay = 1f;
        public Animator resultAnimator;
        /// <summary>
        /// Parallel to resultChinese: the same index is the same jackpot type in either language.
        /// </summary>
        public GameObject[] resultEnglish;
        public GameObject[] resultChinese;
        GameObject[] targetResult;

        /// <summary>
        /// Index into targetResult: jackpot type 2 shows targetResult[2], the third object.
        /// </summary>
        int currentJackpotType;

        protected override void PrepareJackpotGame(int jackpotType, int size = 12, int clickNeeded = 3)
        {
            // Must be stored before SetResult, which reads it to pick the result object.
            currentJackpotType = jackpotType;
            SetResult();
            base.PrepareJackpotGame(jackpotType, size, clickNeeded);

            //Show Help image
            HelpManagerV1.GetInstance().Show(7);
        }

        protected override void ResetSelectionObject()
        {
            // Returns every slot to its unpicked look: clickable shown at its default alpha,
            // optional collectable and effect hidden, hasClicked cleared. Each clickable needs a
            // CanvasGroup.
            for (int i = 0; i < selection.Length; i++)
            {
                selection[i].clickable.SetActive(true);
                if (selection[i].collectable != null)
                {
                    selection[i].collectable.SetActive(false);
                }
                if (selection[i].effect != null)
                {
                    selection[i].effect.SetActive(false);
                }
                selection[i].hasClicked = false;
                selection[i].clickable.GetComponent<CanvasGroup>().alpha = selection[i].defaultClickableAlpha;
            }
        }

        protected override void SetSelectionChildrenIndex()
        {
            SetupSelection(0, -1, -1);
        }

        protected override void ClickableRespond(GameObject clickable)
        {
            clickable.GetComponent<Animator>().Play("OnClick");

            // With the default resultPlayDelay of 1, the result animation starts one second after
            // the click animation, through DelayCall on this component.
            CommonFunction.DelayCall(this, resultPlayDelay, () =>
                {
                    resultAnimator.Play("Play");
                });
        }

        protected override void ClickableRespond_UnSelect(GameObject clickable)
        {
        }

        /// <summary>
        /// Ends after a zero-second wait, so no other selections are revealed.
        /// </summary>
        public override IEnumerator RevealOtherCollectable()
        {
            yield return new WaitForSeconds(0);
        }

        public override void ChangeLanguage(LanguageData data)
        {
            // Any locale other than EN and CN leaves targetResult as it was.
            switch (data.localeCode)
            {
                case LocaleCode.EN:
                    targetResult = resultEnglish;       
                    break;
                case LocaleCode.CN:
                    targetResult = resultChinese;
                    break;
            }
            SetResult();
        }

        void SetResult()
        {
            // Both language sets are hidden first, so switching language leaves no object from the
            // old set visible.
            for (int i = 0; i < resultEnglish.Length; i++)
            {
                resultEnglish[i].SetActive(false);
            }
            for (int i = 0; i < resultChinese.Length; i++)
            {
                resultChinese[i].SetActive(false);
            }

            // Same as activating targetResult[currentJackpotType] when that index is in range. An
            // out-of-range type shows nothing.
            for (int i = 0; i < targetResult.Length; i++)
            {
                if (i == currentJackpotType)
                {
                    targetResult[i].SetActive(true);
                    break;
                }
            }
        }
    }
}
