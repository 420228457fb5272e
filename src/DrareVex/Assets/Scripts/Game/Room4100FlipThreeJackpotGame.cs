/*
 * Plays a jackpot reveal game in which each pick uncovers a share of the win amount, and one extra
 * pick ends the round with a defeat animation. PrepareJackpotGame splits the amount into
 * totalClickNeeded random shares that add up to it. OnClickSelectionRespond counts the picks, and
 * EffectRespond writes each pick's share onto its tile. The pick after the last share plays "Die",
 * shows dmgEffect after a delay and lets UpdateProgressionBar call CheckJackpotWin. Empty
 * overrides turn off the collectable display, the progression bar and language changes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    public class Room4100FlipThreeJackpotGame : FlipThreeJackpotGame
    {
        public float delayProgressSprite = 2f;

        public float delayDmgEffect = 1f;
        public GameObject[] continueButton;
        public int[] winResult;
        public GameObject dmgEffect;
        public AudioClip jackpotGameOverSfx;

        protected override void Awake()
        {
            base.Awake();
            // Hidden and pushed back on z until InitializeJackpot fades the canvas in.
            this.GetComponent<CanvasGroup>().alpha = 0f;
            this.transform.localPosition = new Vector3(0, 0, -2000);
        }

        protected override void PrepareJackpotGame(int jackpotType, int size = 12, int clickNeeded = 3)
        {
            base.PrepareJackpotGame(jackpotType, size, clickNeeded);
            // The long win amount is capped at int.MaxValue before splitting, and one share is
            // made for each needed click.
            winResult = getNumbers(jackpotHandler.totalClickNeeded, (int)Math.Min(jackpotWinAmount, int.MaxValue));
        }

        public override void InitializeJackpot(int jackpotType, long jackpotWinAmount, Action onFinishedAction)
        {
            // With no jackpot type or a non-positive amount, the callback runs at once and nothing
            // is prepared.
            if(jackpotType == (int)SpinManager.JACKPOT_TYPE.NONE || jackpotWinAmount <= 0)
            {
                onFinishedAction();
                return;
            }

            HelpManagerV3.GetInstance().Show(8);

            // Type and amount are set before PrepareJackpotGame because that override reads
            // jackpotWinAmount to build winResult; in the other order it would split the previous
            // round's amount.
            this.jackpotType = jackpotType;
            this.jackpotWinAmount = jackpotWinAmount;

            onCompleteAction = onFinishedAction;
            PrepareJackpotGame(jackpotType);

            if(jackpotIntroSfx != null){
                audioManager.PlaySfx(jackpotIntroSfx, null);
            }
            audioManager.EnterJackpot();

            jackpotBackground.SetActive(true);
            jackpotGame.SetActive(true);
            this.gameObject.GetComponent<CanvasGroup>().alpha = 0;
            // Fades the canvas alpha from 0 to 1 over one second, tied to the now-active
            // jackpotGame.
            LeanTween.value(jackpotGame, 0f, 1f, 1f ).setOnUpdate((float alpha)=>{
                this.gameObject.GetComponent<CanvasGroup>().alpha = alpha;
            });
        }

        protected override void SetSelectionChildrenIndex()
        {
            SetupSelection(0,-1,1);
        }

        protected override void CollectableRespond(GameObject collectable)
        {
            // Do Nothing
        }

        protected override void ResetProgressionBar()
        {
            // Do Nothing
        }

        protected override void OnClickSelectionRespond(int index)
        {
            if(selection[index].hasClicked || disableClick)
                return;

            selection[index].hasClicked = true;

            selection[index].buttonComponent.onClick.RemoveAllListeners();

            // Clicking ends at totalClickNeeded + 1. For example, with 3 needed, picks 1 to 3
            // reveal shares and the fourth sets disableClick, which sends this method,
            // EffectRespond and UpdateProgressionBar down their game-over branches.
            disableClick = (++clickCounter) == jackpotHandler.totalClickNeeded +1;

            JackpotGameManagerV2.CollectableType collectableType = (JackpotGameManagerV2.CollectableType)jackpotHandler.PickOneFromTheGame();

            ClickableRespond(selection[index].clickable);

            if (selection[index].effect != null)
            {
                EffectRespond(selection[index].effect);
                // Sounds play only when the tile has an effect object; the final pick plays the
                // game-over clip instead of the click clip.
                if (disableClick)
                {
                    audioManager.PlaySfx(jackpotGameOverSfx);
                }
                else if(onClickClickableSfx != null){
                    audioManager.PlaySfx(onClickClickableSfx);
                }
            }

            UpdateProgressionBar(collectableType);
        }

        protected override void EffectRespond(GameObject effect)
        {
            base.EffectRespond(effect);
            // show animation
            if(disableClick)
            {
                // On the final pick the effect plays its defeat state, and dmgEffect appears after
                // delayDmgEffect seconds.
                effect.GetComponent<Animator>().Play("Die");
                // attack effect
                LeanTween.delayedCall(dmgEffect, delayDmgEffect, () => {
                    dmgEffect.SetActive(true);
                });
            }
            else
            {
                // Here clickCounter runs from 1 to totalClickNeeded, so each share in winResult is
                // shown once in pick order. The format groups digits by thousands and its trailing
                // 0 makes zero print as 0; for example, 1234567 becomes 1,234,567.
                effect.transform.Find("JackpotWinText").GetComponent<tk2dTextMesh>().text = winResult[clickCounter-1].ToString("###,###,###,##0");
            }
        }

        protected override void ShowCollectableAtProgressionBar(GameObject collectable)
        {
            //Do nothing
        }

        public override void ChangeLanguage(LanguageData data)
        {
            
        }

        protected override void ClickableRespond(GameObject clickable)
        {
            clickable.SetActive(false);
        }

        protected override void UpdateProgressionBar(JackpotGameManagerV2.CollectableType newEntryType)
        {
            // Nothing is collected per pick; the win check runs once, on the final pick.
            if(disableClick)
            {
                CheckJackpotWin();
            }
        }

        protected override void ResetGame()
        {
            base.ResetGame();
            // Hides the damage effect so the next round does not start with it showing.
            dmgEffect.SetActive(false);
        }
        /// <summary>
        /// Splits total into count random integers that sum to total, each between total / 10 and
        /// total. For example, with count 3 and total 1000 the minimum is 100: the first value
        /// falls in 100..800, say 500; the second in 100..400, say 300; and the third is forced to
        /// 200.
        /// </summary>
        private int[] getNumbers(int count, int total)
        {
            int minimum = 1;
            minimum = total / 10;
            if (minimum < 0)
            {
                minimum = 1;
            }
            int maximum = total;
            int[] arrayNumbers = new int[count];
            int currentTotal = 0;

            System.Random random = new System.Random();

            for (int i = 0; i < count; i++)
            {
                // This is the lowest value that still lets the later slots, each at most maximum,
                // reach the total.
                int delta = total - currentTotal - (maximum * (count - 1 - i));
                int newMin = delta < minimum ? minimum : delta;
                // This is the highest value that still leaves at least minimum for each later
                // slot.
                delta = total - currentTotal - (minimum * (count - 1 - i));
                int newMax = delta > maximum ? maximum : delta;
                arrayNumbers[i] = random.Next(newMin, newMax + 1);

                currentTotal += arrayNumbers[i];
            }

            // Swaps random pairs between count*5 and count*10-1 times, so the forced last value
            // does not always end up last.
            int times = random.Next(count * 5, count * 10);
            while (times-- > 0)
            {
                swap(ref arrayNumbers[random.Next(0, count)], ref arrayNumbers[random.Next(0, count)]);
            }

            return arrayNumbers;
        }
        private void swap(ref int item1, ref int item2)
        {
            int temp = item1;
            item1 = item2;
            item2 = temp;
        }
    }
}
