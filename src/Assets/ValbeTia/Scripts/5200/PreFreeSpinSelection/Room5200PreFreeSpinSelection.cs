/*
 * Runs the pick game shown before free spins. It splits the free-spin total into random shares,
 * reveals one share and one drawn icon per click, and then starts the free spins. When enabled in
 * the initial free-spin mode, OnEnable prepares the board and fills totalFSWinResult from
 * getNumbers before any click. Each OnClickSelectionRespond call reads the next share in click
 * order, whichever tile was picked, and adds it to totalFSWin with a delayed count-up.
 * ShowJackpotWin plays the end sounds, then calls DoPreFreeSpin and shows the free-spin popup.
 * ResetGame restores the instruction overlay for the next entry.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    public class Room5200PreFreeSpinSelection : FlipThreeJackpotGame
    {
        public GameObject[] continueButton;
        [Header("Special Case MultipleSprite")]
        public Sprite[] grandSprite;
        public Sprite[] majorSprite;
        public Sprite[] minorSprite;
        public Sprite[] miniSprite;

        /// <summary>
        /// One share per required click; the n-th click reveals entry n-1, so the tile position
        /// never changes which value appears.
        /// </summary>
        public int[] totalFSWinResult;
        /// <summary>
        /// Running sum of the shares revealed so far; OnEnable resets it to 0 on each entry in the
        /// initial free-spin mode.
        /// </summary>
        public int totalFSWin;
        public tk2dTextMesh totalFSWinObj;

        /// <summary>
        /// Found by a scene search in Awake and may stay null, which ShowJackpotWin checks before
        /// using it.
        /// </summary>
        private PopUpManagerV2 popUpManager;

        public GameObject instructions;
        public GameObject teeth_selections;

        public float delayProgressSprite = 2f;

        protected override void Awake()
        {
            base.Awake();
            transform.localPosition = new Vector3(0, 0, -2000);
            popUpManager = FindObjectOfType<PopUpManagerV2>();
        }

        protected override void OnEnable()
        {
            // Only the initial free-spin mode sets up a new round; in any other mode only
            // base.OnEnable runs. The jackpot type passed on is 4 minus the free-spin type (type 1
            // gives 3), with a board size of 9 and 3 clicks needed.
            if (spinManager.currentMode == SlotMachineCore.GameMode.INIT_FREE)
            {
                // 进入被选中关卡-场景中
                PrepareJackpotGame(4 - ((Room5200SpinManager)spinManager).GetFreeSpinType(), 9, 3);
                // This count is the total that the shares produced below must add up to.
                var free_spins = spinManager.slotdata.freeSpinTotalCount;
                AddClickListener();
                ((Room5200AudioManager)audioManager).EnterBonus();

                int sum = 0;
                string result = "";
                this.totalFSWin = 0;
                this.totalFSWinObj.text = totalFSWin.ToString();
                // Shares are drawn before any click, so their sum already equals free_spins and
                // each click only reads the next entry.
                totalFSWinResult = getNumbers(jackpotHandler.totalClickNeeded, free_spins);

                for (int i = 0; i < totalFSWinResult.Length; i++)
                {
                    result += "/" + totalFSWinResult[i];
                    sum += totalFSWinResult[i];
                }
               
                // 翻牌开始选择引导动画状态
                if (teeth_selections != null && instructions != null)
                {
                    // Tiles start hidden behind the instructions. After 2 seconds they swap, and
                    // the instructions stop blocking raycasts so the tiles can receive clicks.
                    teeth_selections.GetComponent<CanvasGroup>().alpha = 0;
                    instructions.GetComponent<CanvasGroup>().alpha = 1;
                    LeanTween.delayedCall(instructions, 2f, () => {
                        teeth_selections.GetComponent<CanvasGroup>().alpha = 1;
                        instructions.GetComponent<CanvasGroup>().alpha = 0;
                        instructions.GetComponent<CanvasGroup>().blocksRaycasts = false;
                    });
                }
            }

            // The base runs in every mode and after the round setup above.
            base.OnEnable();
        }

        //此计算方法可以适用于不同份数，不过数字总量需要大于份额
        public int[] getNumbers(int count, int total)
        {
            // Splits total into count random parts that sum exactly to total. For count 3 and
            // total 10, sub is 1 and the first draw has the range 1..8 (say 4). The second has
            // 1..5 (say 2), and the last is forced to 4. Each part also lies between sub and
            // total, and the ranges stay valid only while total is at least sub times count.
            int sub = 1;
            // Nine parts of at least 1 would need 9, so with 8 or fewer zeros are allowed. From 20
            // up, each part gets at least a tenth, e.g. total 35 gives a minimum of 3.
            if (total <= 8 && count == 9) sub = 0;
            if (total >= 20) sub = total / 10;
            int total_max = total;
            int[] result = new int[count];
            int current_total = 0;

            int min, max, number;
            System.Random rand = new System.Random();
            for (int i = 0; i < count; i++)
            {
                // The lower bound is what the remaining slots, each capped at total_max, could not
                // make up. The upper bound leaves sub for each remaining slot. On the last slot
                // both equal the remainder, which makes the sum exact.
                number = total - current_total - total_max * (count - 1 - i);
                min = number < sub ? sub : number;
                number = total - current_total - sub * (count - 1 - i);
                max = number > total_max ? total_max : number;
                result[i] = rand.Next(min, max + 1);
                current_total += result[i];
            }
            // Early slots tend to draw larger values, so random swaps mix the order. Next excludes
            // its upper bound, giving 15 to 29 swaps for count 3; swapping an index with itself
            // changes nothing.
            int swapCount = rand.Next(count * 5, count * 10);

            while (swapCount-- > 0)
                swap(ref result[rand.Next(0, count)], ref result[rand.Next(0, count)]);

            return result;
        }

        /// <summary>
        /// Exchanges the two referenced array elements in place.
        /// </summary>
        public void swap(ref int item1, ref int item2)
        {
            int temp = item1;
            item1 = item2;
            item2 = temp;
        }

        protected override void SetSelectionChildrenIndex()
        {
            SetupSelection(0, -1, 1);
        }

        protected override void CollectableRespond(GameObject collectable)
        {

        }

        protected override void OnClickSelectionRespond(int index)
        {
            // Ignores a repeat click on the same tile and any click after the required count is
            // reached.
            if (selection[index].hasClicked || disableClick)
                return;

            selection[index].hasClicked = true;
            // Dropping the listeners keeps this tile from firing again.
            selection[index].buttonComponent.onClick.RemoveAllListeners();
            // The counter is incremented first, so clickCounter - 1 is the 0-based number of this
            // click, and clicks lock once it reaches totalClickNeeded.
            disableClick = (++clickCounter >= jackpotHandler.totalClickNeeded);
            
            // A zero share shows as blank text rather than 0.
            if (totalFSWinResult[clickCounter - 1] == 0)
                selection[index].effect.transform.GetChild(1).GetComponent<tk2dTextMesh>().text = "";
            else
                selection[index].effect.transform.GetChild(1).GetComponent<tk2dTextMesh>().text = "" + totalFSWinResult[clickCounter - 1];

            // The old total is captured so the delayed count-up starts from the value shown before
            // this click.
            int pre_free = totalFSWin;
            totalFSWin += totalFSWinResult[clickCounter - 1];
            // Cancelling drops any count-up still pending from an earlier click. The new tween
            // then runs only from the previous total to the new one.
            LeanTween.cancel(totalFSWinObj.gameObject);
            LeanTween.delayedCall(totalFSWinObj.gameObject, 1,()=> {
                ((Room5200AudioManager)audioManager).PlayBonusFSpinCountUpSfx();
                LeanTween.value(totalFSWinObj.gameObject, pre_free, totalFSWin, 0.5f)
                .setOnUpdate(
                (float v) => { totalFSWinObj.text = "" + (int)v; }
                );
            });

            // 选择开口显示
            var win = (JackpotGameManagerV2.CollectableType)jackpotHandler.PickOneFromTheGame();

            // Values 0 to 3 pick the matching sprite. Any other value leaves the icon's sprite as
            // it was, and the icon is still activated below.
            switch ((int)win)
            {
                case 0: // grand
                    selection[index].effect.transform.GetChild(0).GetComponent<Image>().overrideSprite = collectableSprite.grandSprite;
                    break;
                case 1: // major
                    selection[index].effect.transform.GetChild(0).GetComponent<Image>().overrideSprite = collectableSprite.majorSprite;        
                    break;
                case 2: // minor
                    selection[index].effect.transform.GetChild(0).GetComponent<Image>().overrideSprite = collectableSprite.minorSprite;
                    break;
                case 3: // mini
                    selection[index].effect.transform.GetChild(0).GetComponent<Image>().overrideSprite = collectableSprite.miniSprite;
                    break;
            }
            selection[index].effect.transform.GetChild(0).gameObject.SetActive(true);


            ((Room5200AudioManager)audioManager).PlayBonusClickSfx();
            // The clickable hides after 0.32 seconds, the same delay EffectRespond uses for the
            // hit sound.
            LeanTween.delayedCall(gameObject, 0.32f, () =>
                {
                    ClickableRespond(selection[index].clickable);
                }
            );

            if (selection[index].effect != null)
            {
                EffectRespond(selection[index].effect);
            }

            // The progression bar receives the type drawn for this click.
            UpdateProgressionBar(win);
        }

        protected override void EffectRespond(GameObject effect)
        {
            effect.SetActive(true);
            // The delay matches the one before ClickableRespond, so the sound lands when the tile
            // disappears.
            LeanTween.delayedCall(gameObject, 0.32f, () => ((Room5200AudioManager)audioManager).PlayBonusHitTargetSfx());
        }

        protected override void ClickableRespond(GameObject clickable)
        {
            clickable.SetActive(false);
        }

        protected override GameObject ShowEffectAtProgressionBar(GameObject effectPrefab, Vector3 position)
        {
            return null;// 减少 Debug报错
        }

        protected override void ShowCollectableAtProgressionBar(GameObject collectable)
        {
            // The scale is captured before zeroing so that, once the base places the collectable,
            // it can grow back to that size over 0.5 seconds.
            Vector3 size = collectable.transform.localScale;
            collectable.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
            base.ShowCollectableAtProgressionBar(collectable);

            ((Room5200AudioManager)audioManager).PlayBonusCollectSfx();
            LeanTween.scale(collectable, size, 0.5f);
        }

        protected override void ResetGame()
        {
            // Hides the icons that OnClickSelectionRespond activated.
            for (int i = 0; i < selection.Length; i++)
            {
                selection[i].effect.transform.GetChild(0).gameObject.SetActive(false);
            }
            if (teeth_selections != null)
            {
                teeth_selections.GetComponent<CanvasGroup>().alpha = 0;
            }
            // 遮罩恢复：开始选择时恢复，否则第二次弹出不显示
            if (instructions != null)
            {
                instructions.GetComponent<CanvasGroup>().alpha = 1;
                instructions.GetComponent<CanvasGroup>().blocksRaycasts = true;
            }
            base.ResetGame();
        }

        protected override IEnumerator ShowJackpotWin()
        {
          
            // Locks further picks for the whole end sequence.
            disableClick = true;

            // The end sound and the result sound are each preceded by winSoundPlayDelay, and
            // winSoundPlayDuration passes before the free spins start.
            yield return new WaitForSeconds(winSoundPlayDelay);
            audioManager.PlayMultiSfx(((Room5200AudioManager)audioManager).preFreeSpinEnd, audioManager.asMultiSource, false); 

            // 显示总赛点数
            yield return new WaitForSeconds(winSoundPlayDelay);

            audioManager.PlayMultiSfx(((Room5200AudioManager)audioManager).preFreeSpinResult, audioManager.asMultiSource, false);
            yield return new WaitForSeconds(winSoundPlayDuration);
            
            if (spinManager != null)
            {
                // Pre-free spins start first, then the free-spin popup, each only if its manager
                // exists.
                spinManager.DoPreFreeSpin(0);
            }
            if (popUpManager != null)
            {
                popUpManager.PlayFreeSpinPopup(false);
            }
        }
    }
}
